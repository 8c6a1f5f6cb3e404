// Stand-in for the Unity engine's Vector2Int: a 2D integer vector.
namespace UnityEngine
{
    [System.Serializable]
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int zero { get { return new Vector2Int(0, 0); } }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }
}

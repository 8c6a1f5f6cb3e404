// Stand-in for the Unity engine's LineRenderer (no rendering): keeps its points, widths and colours.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> positions = new List<Vector3>();
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public Gradient colorGradient;

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                if (value < positions.Count)
                    positions.RemoveRange(value, positions.Count - value);
                while (positions.Count < value)
                    positions.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }

        // Fills as many of the given points as the line has (the count is not changed).
        public void SetPositions(Vector3[] points)
        {
            for (int i = 0; i < points.Length && i < positions.Count; i++)
                positions[i] = points[i];
        }

        public int GetPositions(Vector3[] points)
        {
            int n = Mathf.Min(points.Length, positions.Count);
            positions.CopyTo(0, points, 0, n);
            return n;
        }
    }
}

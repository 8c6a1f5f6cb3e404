// Stand-in for the Unity engine's Gradient: colour and alpha keys blended linearly.
namespace UnityEngine
{
    [System.Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [System.Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [System.Serializable]
    public class Gradient
    {
        // In time order; a new gradient is opaque white throughout.
        public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (colorKeys.Length > 0)
            {
                int i = 0;
                while (i < colorKeys.Length - 1 && time > colorKeys[i + 1].time) i++;
                if (i == colorKeys.Length - 1 || time <= colorKeys[i].time) c = colorKeys[i].color;
                else c = Color.Lerp(colorKeys[i].color, colorKeys[i + 1].color, (time - colorKeys[i].time) / (colorKeys[i + 1].time - colorKeys[i].time));
            }
            if (alphaKeys.Length > 0)
            {
                int i = 0;
                while (i < alphaKeys.Length - 1 && time > alphaKeys[i + 1].time) i++;
                if (i == alphaKeys.Length - 1 || time <= alphaKeys[i].time) c.a = alphaKeys[i].alpha;
                else c.a = Mathf.Lerp(alphaKeys[i].alpha, alphaKeys[i + 1].alpha, (time - alphaKeys[i].time) / (alphaKeys[i + 1].time - alphaKeys[i].time));
            }
            return c;
        }
    }
}

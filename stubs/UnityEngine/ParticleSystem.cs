// Stand-in for the Unity engine's ParticleSystem (no particles): keeps its settings and whether it
// plays. Its modules are views on the system, as in the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the settings and a playing flag only; Play and Pause change just this system, whereas
    /// Unity's by default also play or pause its child particle systems.
    /// </summary>
    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        [SerializeField] MinMaxCurve rateOverTime = new MinMaxCurve(10f);
        [SerializeField] ParticleSystemShapeType shapeType;
        [SerializeField] Mesh shapeMesh;
        [NonSerialized] bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return system.rateOverTime; }
                set { system.rateOverTime = value; }
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public ParticleSystemShapeType shapeType
            {
                get { return system.shapeType; }
                set { system.shapeType = value; }
            }

            public Mesh mesh
            {
                get { return system.shapeMesh; }
                set { system.shapeMesh = value; }
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant;
        }
    }

    public enum ParticleSystemShapeType
    {
        Cone,
        Mesh
    }
}

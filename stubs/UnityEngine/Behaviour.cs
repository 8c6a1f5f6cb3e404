// Stand-in for the Unity engine's Behaviour: a component that can be switched on and off; the
// engine's lifecycle messages (found by name) are delivered to every Behaviour.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;
        internal Engine.Messages messages;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (destroyed || go == null || !go.activeInHierarchyFlag)
                    return;
                if (value)
                    Engine.Activate(this);
                else
                    Engine.Deactivate(this, false);
            }
        }

        // True from OnEnable until OnDisable, as in the engine.
        public bool isActiveAndEnabled => enableCalled && !destroyed;
    }
}

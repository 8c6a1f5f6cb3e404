// Stand-in for the Unity engine's PointerEventData (the argument of drag handlers); carries nothing here.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}

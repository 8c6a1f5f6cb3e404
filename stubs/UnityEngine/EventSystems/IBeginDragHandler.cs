// Stand-in for the Unity engine's IBeginDragHandler (called by the event system when a drag starts).
namespace UnityEngine.EventSystems
{
    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }
}

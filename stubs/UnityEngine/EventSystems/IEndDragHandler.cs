// Stand-in for the Unity engine's IEndDragHandler (called by the event system when a drag ends).
namespace UnityEngine.EventSystems
{
    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

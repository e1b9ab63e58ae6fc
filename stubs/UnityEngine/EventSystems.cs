// Stands in for UnityEngine.EventSystems: the pointer handler interfaces and their event data, delivered by whoever presses.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    /// <summary>
    /// Empty here. Unity's EventSystem raycasts input and dispatches these handler calls itself.
    /// </summary>
    public class EventSystem : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
        public PointerEventData(EventSystem eventSystem = null) : base(eventSystem) { }
    }
}

// Stand-in for UnityEngine.EventSystems: UIBehaviour (base of the UI components), EventSystem
// (no input routing: whether the pointer is over UI is a field tests set), event data and the
// pointer handler interfaces.
namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; }
        // Stand-in only: what IsPointerOverGameObject answers.
        public bool pointerOverGameObject;

        protected virtual void OnEnable() { current = this; }
        protected virtual void OnDisable() { if (current == this) current = null; }

        public bool IsPointerOverGameObject(int pointerId) { return pointerOverGameObject; }
    }

    public class BaseEventData {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
}

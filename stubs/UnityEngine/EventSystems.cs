// Stand-in for Unity's event system: the pointer handlers and the event data they get.
namespace UnityEngine.EventSystems;

public class PointerEventData {}

public interface IPointerDownHandler {
    void OnPointerDown( PointerEventData eventData );
}

public interface IDropHandler {
    void OnDrop( PointerEventData eventData );
}

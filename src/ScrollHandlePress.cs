/*
 * Swaps the handle's Image to the pressed sprite on pointer down and back to normal when a drop
 * event reaches this object.
 */
using UnityEngine;
using NovelData;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollHandlePress : MonoBehaviour, IPointerDownHandler, IDropHandler {
    [SerializeField] Sprite normal;
    [SerializeField] Sprite pressed;
    
    public void OnPointerDown( PointerEventData eventData ) {
        GetComponent<Image>().sprite = pressed;
    }

    public void OnDrop( PointerEventData eventData ) {
        GetComponent<Image>().sprite = normal;
    }
}

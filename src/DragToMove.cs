/*
 * Receives click and drag events; the click checks whether the pointer is over UI, and the drag
 * handler has an empty body.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragToMove : MonoBehaviour, IPointerClickHandler, IDragHandler {
	public void OnPointerClick(PointerEventData eventData) {
		if ( UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject()) {
        }
	}
	public void OnDrag(PointerEventData eventData)
	{
	}
}

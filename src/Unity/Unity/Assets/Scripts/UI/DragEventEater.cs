/*
 * Implements all three drag handlers with empty bodies, so drag events stop at this object instead
 * of reaching a parent handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragEventEater : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
	public void OnBeginDrag(PointerEventData eventData)
	{

	}

	public void OnDrag(PointerEventData eventData)
	{

	}

	public void OnEndDrag(PointerEventData eventData)
	{

	}
}

/*
 * Connects a rotation slider to the part's carousel. Activate hooks the slider to the carousel and
 * loads its current rotation, and Deactivate unhooks it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CarouselHUD : HUD {

	public Slider rotationSlider;

	EventTrigger.Entry _dragEndEntry;
	EventTrigger _rotationSliderDragEnd;

	private Carousel carousel;

	EventTrigger.Entry _dragEntry;
	EventTrigger _rotationSliderDrag;

	private void Awake(){
		GameObject rotationSliderGo = rotationSlider.gameObject;
		_rotationSliderDragEnd = rotationSliderGo.AddComponent<EventTrigger> ();
		// The trigger and its entry are made once per object; each activation only adds a listener
		// and registers the entry.
		_dragEndEntry = new EventTrigger.Entry();
		_dragEndEntry.eventID = EventTriggerType.EndDrag;
	}

	public override void Activate(Part part){

		carousel = part.Carousel;

		rotationSlider.onValueChanged.AddListener (carousel.OnRotationValueChanged);
		// The listener is already attached, so this assignment also sends the value to the
		// carousel whenever it differs from the slider's current value.
		rotationSlider.value = carousel.GetRotationValueForHUDSlider ();

		AddOnDragEndEventTrigger ();
	}

	public override void Deactivate(Part part){

		rotationSlider.onValueChanged.RemoveListener (carousel.OnRotationValueChanged);
		RemoveOnDragEndEventTrigger ();

		carousel = null;
	}

	public void OnSliderDragEnd(){
	}

	private void AddOnDragEndEventTrigger(){
		_dragEndEntry.callback.AddListener (delegate(BaseEventData eventData) {
			OnSliderDragEnd();
		});
		_rotationSliderDragEnd.triggers.Add (_dragEndEntry);
	}

	private void RemoveOnDragEndEventTrigger(){
		if (_dragEndEntry != null) {
			_dragEndEntry.callback.RemoveAllListeners ();
			_rotationSliderDragEnd.triggers.Remove (_dragEndEntry);
		}
	}
}

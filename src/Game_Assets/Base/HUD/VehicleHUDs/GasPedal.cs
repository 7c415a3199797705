/*
 * Tracks whether the gas pedal is held by the pointer that first pressed it. Releases from any
 * other pointer are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GasPedal : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	private int pointerId;
	private bool isPressingPedal = false;

	public void Reset(){
		// Clears a press whose release was never received, for example when the HUD is reopened.
		isPressingPedal = false;
	}

	public void OnPointerDown(PointerEventData eventData){
		if(!isPressingPedal){
			pointerId = eventData.pointerId;
			isPressingPedal = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData){
		if(isPressingPedal && eventData.pointerId == pointerId){
			isPressingPedal = false;
		}
	}

	public bool IsPressed{
		get{ return isPressingPedal; }
	}

}

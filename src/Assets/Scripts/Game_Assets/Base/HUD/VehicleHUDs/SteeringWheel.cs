/*
 * Turns horizontal drags into a steering angle clamped to ±35 degrees. The first pointer to start
 * dragging owns the wheel, and it springs back to centre once released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SteeringWheel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public RectTransform steeringWheel;

	// Query based on pointer id so our "flow" of data doesn't get confused with a second pointer.
	private float angle = 0f;
	private int pointerId;
	private float rotationSpeed = 10f;
	private float maxAngle = 35f;
	private bool isSteering = false;
	private bool isTestSteering = false;

	public void Reset(){
		angle = 0f;
		steeringWheel.rotation = Quaternion.identity;
	}

	public void OnBeginDrag(PointerEventData eventData){
		if(!isSteering){
			isSteering = true;
			// A second finger that starts dragging while one is already steering is ignored.
			pointerId = eventData.pointerId;
		}
	}

	public void OnDrag(PointerEventData eventData){
		if(isSteering && eventData.pointerId == pointerId){
			float delta = eventData.delta.x;
			// For example, a 20-pixel drag in a 0.016 s frame moves the angle by 3.2 degrees;
			// dragging right lowers it.
			angle -= delta * rotationSpeed * Time.deltaTime;
			angle = Mathf.Clamp(angle,-maxAngle,maxAngle);
			steeringWheel.rotation = Quaternion.Euler (Vector3.forward * angle);
		}
	}

	public void OnEndDrag(PointerEventData eventData){
		if (isSteering && eventData.pointerId == pointerId) {
			isSteering = false;
		}
	}

	void Update(){
		if (!IsSteering) {
			// Returns toward centre at 360 degrees per second, so a full 35-degree turn recenters
			// in about 0.1 s.
			angle = Mathf.MoveTowards (angle, 0, 360f * Time.deltaTime);
			steeringWheel.rotation = Quaternion.Euler (Vector3.forward * angle);
		}
	}

	public bool IsSteering {
		get {
			return isSteering || isTestSteering;
		}
	}

	public float GetDirection(){
		// The sign is reversed: a positive angle reports -1.
		if (angle > 0f) {
			return -1f;
		} else if (angle < 0f) {
			return 1f;
		} else {
			return 0f;
		}
	}

	public float GetForce(){
		// Normalised to the range -1 to 1; at 17.5 degrees it returns 0.5.
		return angle / maxAngle;
	}

}

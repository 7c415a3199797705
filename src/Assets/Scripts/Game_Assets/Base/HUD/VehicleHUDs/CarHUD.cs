/*
 * Lets the player drive a land vehicle from an on-screen steering wheel, gas pedal and
 * forward/reverse stick. UpdateHUD turns the stick into direction flags. FixedUpdate then steers,
 * accelerates or decelerates the connected vehicle each physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarHUD : HUD {

	public SteeringWheel steeringWheel;
	public GasPedal gasPedal;
	public Slider shiftStick;
	public Animator speedIndicatorAnimator;
	public Transform currentSpeedMeter;

	//secondary
	public Button gasButton;
	public Button hornButton;

	public AudioClip clip;

	private LandVehicle connectedVehicle;

	private float speed = 0f;
	private float maxSpeed = 0f;
	private bool driveForward = false;
	private bool driveReverse = false;

	public override void Activate(Part part){
		hornButton.onClick.AddListener (HornToot);
		shiftStick.value = 0f;
		// The stick's value drives the speed indicator animation directly.
		shiftStick.onValueChanged.AddListener (delegate(float value) {
			speedIndicatorAnimator.SetFloat("TargetSpeed",value);
		});
		steeringWheel.Reset ();
		gasPedal.Reset ();

		connectedVehicle = part.Vehicle as LandVehicle;
		maxSpeed = connectedVehicle.maxSpeed;
		speed = 0f;

		// maxSpeed is read from the vehicle once here, so later changes to the vehicle's maxSpeed
		// are not seen until the next Activate.
		connectedVehicle.OnConnectedHUD ();
	}

	public override void Deactivate(Part part){
		hornButton.onClick.RemoveListener (HornToot);
		shiftStick.onValueChanged.RemoveAllListeners ();
		DeacticateFlags ();
		connectedVehicle = null;
	}

	public void HornToot(){
		AudioSource.PlayClipAtPoint (clip, Vector3.zero);
	}
		
	public override void UpdateHUD(){
		// Only the exact end values count, so a stick anywhere between them selects neither
		// direction.
		driveForward = shiftStick.value == 1f;
		driveReverse = shiftStick.value == -1f;
	}

	private void FixedUpdate ()
	{
		if (connectedVehicle != null) {
			if (steeringWheel.IsSteering) {
				connectedVehicle.Steer (steeringWheel.GetForce ());
			} 

			bool accelerate = false;

			if(gasPedal.IsPressed){
				if (driveForward) {
					// A change of direction keeps the magnitude and flips the sign, so the vehicle
					// doesn't ramp through zero.
					if (speed < 0f) {
						speed *= -1;
					}
					// Speed grows by maxSpeed each second held. For example, with maxSpeed 10 and
					// a 0.02 s step it rises by 0.2 per step and reaches full speed in 50 steps.
					speed += maxSpeed * Time.fixedDeltaTime;
					accelerate = true;
				} else if (driveReverse) {
					if (speed > 0f) {
						speed *= -1;
					}
					speed -= maxSpeed * Time.fixedDeltaTime;
					accelerate = true;
				}
			}

			if(accelerate){
				speed = Mathf.Clamp (speed, -maxSpeed, maxSpeed);
				connectedVehicle.Drive (speed);
			}else{
				// The stored speed isn't reduced here, so the next press continues from the last
				// value.
				connectedVehicle.Decelerate ();
			}
		}
	}

	private void DeacticateFlags(){
		driveForward = false;
		driveReverse = false;
	}
}

/*
 * Runs a rotating crane part that swings from slider input and performs one lift cycle at a time.
 * Every frame, Update first turns the crane toward a smoothed target angle and then calls
 * DoCranePickup, which subclasses override to move the magnet. A lift click starts CraneRoutine as
 * a coroutine and locks rotation; the subclass routines in this document clear the lock and the
 * routine handle when they finish. Engine audio follows the requested movement, and it stops with
 * a one-shot sound when input ends or a rotation limit is hit. The fields shared with subclasses
 * carry the magnet distance, the target distance and the held cargo between the routine and the
 * per-frame pickup code.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Crane : PartComponent, IHUDComponent {
	public enum CraneState {
		Stopped,
		Up,
		Down
	}
	public Transform magnet;
	public Transform craneRotationTransform;
	public float rotationSpeedModifier = 20f;
	public Vector2 limits = new Vector2(-100, 100);

	public float magnetMaxDistance = 3f;
	protected float magnetMaxDistanceDivisor;

	protected float _magnetCurrentDistance = 0f;
	protected float magnetTargetDistance = 0f;

	protected CraneHUD _attachedHUD;
	protected float _requestedMovement = 0;
	protected float _currentAngle = 0;
	protected float _targetAngle = 0;

	protected Part eventTarget;

	protected Cargo _heldCargo;

	protected bool _rotationLocked = false;

	protected IEnumerator _craneRoutine;
	protected CraneState _currentCraneState = CraneState.Stopped;


	public AudioSource engineAudioSource;
	public AudioClip engineStopSound;

	public Crane() {
		
	}

	protected virtual void Start() {
		// Subclasses multiply a distance by this to get its fraction of the maximum. For example,
		// with a maximum of 3, a distance of 1.5 gives 0.5.
		magnetMaxDistanceDivisor = 1f / magnetMaxDistance;
		MissionManager.AddPartToMissionTargetQueue(part);
		GameEventManager.onSwitchedGameStateEvent += OnGameStateChanged;

	}

	/// <summary>
	/// Registers this part as a crane and as a HUD component on its Part, then registers it with
	/// the mission manager.
	/// </summary>
	public override void Init(Part initializer) {
		base.Init(initializer);
		part.MakeCrane(this);
		part.MakeHUDComponent(this);
		MissionManager.RegisterCrane(part);
	}

	protected virtual void SetEventTarget() {
		eventTarget = part;
	}

	/// <summary>
	/// The HUD passed in must be a CraneHUD, because the cast yields null otherwise and the next
	/// line would throw.
	/// </summary>
	public void AttachHUD(HUD hud) {
		_attachedHUD = hud as CraneHUD;
		_attachedHUD.Activate(part);
	}

	public void DetachHUD() {
		_attachedHUD.Deactivate(part);
		_attachedHUD = null;
	}

	public float GetCraneRotation() {
		return craneRotationTransform.rotation.eulerAngles.y;
	}

	public bool IsSpeedValueCloseToZero(float speed) {
		return speed > -0.2f && speed < 0.2f;
	}

	private bool IsAngularVelocityCloseToZero(float speed) {
		return speed > -0.01f && speed < 0.01f;
	}

	protected bool _isAtRotationLimit = false;

	public void OnLiftButtonClick() {
		StartCraneRoutine();
	}

	public void StartCraneRoutine() {
		// Only one lift cycle can run at a time, and rotation stays frozen while it runs. Both
		// flags are reset at the end of the subclass routines.
		if(!_rotationLocked && _craneRoutine == null) {
			_rotationLocked = true;
			_craneRoutine = CraneRoutine();
			StartCoroutine(_craneRoutine);
		}
	}

	public virtual IEnumerator CraneRoutine() {
		yield return null;
	}

	public void OnSliderDragEnd() {
		_requestedMovement = 0;
	}
	public void OnRotationValueChanged(float newValue) {
		// Slider values between -0.2 and 0.2 snap to zero. So 0.15 means no movement, while 0.3
		// passes through unchanged.
		_requestedMovement = IsSpeedValueCloseToZero(newValue) ? 0 : newValue;
	}
	public void OnSwitchWagonButtonClick() {
		// Acts only when this part is a docking spot and a vehicle is docked there.
		if(part.IsVehicleDockingSpot) {
			Debug.Log("switch wagon!");
			MotorizedVehicle train = part.VehicleDockingSpot.DockedVehicle;
			if(train != null) {
				train.PathingAI.DockingHelper.SwitchWagon();
			}
		}
	}
	public void OnTrainGoButtonClick() {
		if(part.IsVehicleDockingSpot) {
			Debug.Log("go!");
			MotorizedVehicle train = part.VehicleDockingSpot.DockedVehicle;
			if(train != null) {
				train.PathingAI.DockingHelper.Go();
			}
		}
	}

	void Update() {
		DoCraneRotation();

		DoCranePickup();
	}

	protected virtual void DoCraneRotation() {
		if(!_rotationLocked) {
			// The sign is flipped, so a positive slider value turns to a negative angle. For
			// example, 0.5 times 20 gives -10, and a 60 fps frame with t = 0.016 * 4 moves the
			// target about -0.64 degrees.
			_currentAngle = _requestedMovement * -1 * rotationSpeedModifier;
			_targetAngle = Mathf.LerpAngle(_targetAngle, _targetAngle + _currentAngle, Time.deltaTime * 4);
			// The limit flag is taken before clamping, so it is true on any frame whose step
			// pushed past limits.x or limits.y. This flag silences the engine.
			_isAtRotationLimit = _targetAngle < limits.x || _targetAngle > limits.y;
			_targetAngle = Mathf.Clamp(_targetAngle, limits.x, limits.y);
			Quaternion eulerRotation = Quaternion.Euler(0, _targetAngle, 0);
			// The transform eases toward the clamped target instead of jumping, so the visible
			// rotation lags behind _targetAngle.
			Quaternion slerp = Quaternion.Slerp(craneRotationTransform.localRotation, eulerRotation, Time.deltaTime * 6);
			craneRotationTransform.localRotation = slerp;
		}
		// Runs even while rotation is locked, so the engine sound still reacts to the slider
		// during a lift.
		UpdateEngineSound();
	}

	private void OnGameStateChanged(GameState oldState, GameState newState) {
		if(engineAudioSource != null) {
			// Any state other than play mode silences the engine immediately, without the stop
			// sound.
			if(newState != GameState.PlayMode) {
				engineAudioSource.Stop();
			}
			
		}
	}

	protected bool _isCraneEngineStopped = true;

	private void UpdateEngineSound() {
		if(engineAudioSource != null) {
			// The engine should play only while meaningful input is held and the crane is not
			// pressing against a limit.
			bool isPlaying = !IsSpeedValueCloseToZero(_requestedMovement) && !_isAtRotationLimit;
			if(isPlaying) {
				if(!engineAudioSource.isPlaying) {
					_isCraneEngineStopped = false;
					engineAudioSource.Play();
				}
			} else if(engineAudioSource.isPlaying && !_isCraneEngineStopped) {
				_isCraneEngineStopped = true;
				engineAudioSource.Stop();
				engineAudioSource.PlayOneShot(engineStopSound);
			}
		}
	}

	protected virtual void DoCranePickup() {

	}

	/// <summary>
	/// Returns the first slot whose horizontal (XZ) distance to the point is 0.3 or less, ignoring
	/// height. It returns false and index -1 when no slot is close enough or the array is empty.
	/// </summary>
	protected virtual bool IsPointInDistanceOfCargoSlot(Vector3 point, CargoContainer cargoContainer, out int indexOfSlot) {
		indexOfSlot = -1;
		float dist;
		for(int i = 0; i < cargoContainer.cargoSlots.Length; i++) {
			dist = Utilities.DistanceXZ(cargoContainer.cargoSlots[i].position, point);
			if(dist <= 0.3f) {
				indexOfSlot = i;
				return true;
			}
		}
		return false;
    }

    protected virtual void OnDestroy()
    {
		// Undoes the subscription made in Start.
		GameEventManager.onSwitchedGameStateEvent -= OnGameStateChanged;
	}
}

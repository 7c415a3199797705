/*
 * Drives a motorized hinge joint from a HUD slider value, which is scaled into a motor target
 * velocity on every physics step while play mode is active. Outside play mode the listed
 * rigidbodies are made kinematic and snapped back to the local pose recorded in Start, and the
 * motor target is zeroed when the state switches. Start has to run before state changes are
 * handled, because it caches the joint motor, records the reset poses and subscribes to the
 * game-state event that OnDestroy removes. Engine audio pitch follows the joint's measured speed
 * every frame, and a stop sound plays once it comes to rest.
 */
using UnityEngine;

public class Carousel : PartComponent, IHUDComponent
{
	public enum CarouselType
	{
		FerrisWheel
	}

	/// <summary>
	/// Local position and rotation of one moving rigidbody's transform, captured once so the wheel
	/// can be put back when play mode ends.
	/// </summary>
	private struct RigidbodyResetData
	{
		public Vector3 initialPos;
		public Quaternion initialRotation;
		public RigidbodyResetData(Vector3 initialPos, Quaternion initialRotation)
		{
			this.initialPos = initialPos;
			this.initialRotation = initialRotation;
		}
	}
	
	public CarouselType type;
    public HingeJoint baseToWheelJoint;
    /// <summary>
    /// JointMotor is a struct, so changes to this copy reach the joint only when it is assigned
    /// back in SetMotorVelocity.
    /// </summary>
    private JointMotor baseToWheelMotor;
	public Rigidbody[] movingRigidbodies;
	private Transform[] _resetTransforms;
	private RigidbodyResetData[] _resetDatas;

	protected CarouselHUD _attachedHUD;
	/// <summary>
	/// Slider value after the ±0.2 dead zone; DoCarouselRotation multiplies it by _maxVelocity, so
	/// 0.5 becomes a target velocity of 50.
	/// </summary>
	protected float _requestedVelocity;
	public AudioSource engineAudioSource;
	public AudioClip engineStopSound;

	/// <summary>
	/// Starts locked, so no motor velocity is pushed before Start or a switch to play mode unlocks
	/// it.
	/// </summary>
	protected bool _rotationLocked = true;
	private float _maxVelocity = 100.0f;
	/// <summary>
	/// Set to false when the engine loop starts and back to true after the stop sound, so the stop
	/// sound plays only once per run-down.
	/// </summary>
	protected bool _isEngineStopped = true;

	public override void Init(Part initializer)
	{
		base.Init(initializer);

		part.MakeCarousel(this);
		part.MakeHUDComponent(this);
	}

	protected virtual void Start()
	{
		type = CarouselType.FerrisWheel;
		// Must be read before any SetMotorVelocity call; otherwise a default motor would be
		// written to the joint.
		baseToWheelMotor = baseToWheelJoint.motor;

		// Poses are recorded before the freeze below, so the reset target is the pose the part
		// started with.
		InitRigidBodies();

		if (GameController.InPlayMode)
		{
			_rotationLocked = false;
			ResumePhysics();
		}
		else
		{
			_rotationLocked = true;
			ResetAndFreezePhysics();
		}

		GameEventManager.onSwitchedGameStateEvent += OnGameStateChanged;
	}

	public override void AddStateData(PartStateData partStateData, LevelData levelData)
	{
		base.AddStateData(partStateData, levelData);
		partStateData.requestedVelocity = _requestedVelocity;
	}

	public override void ApplyStateData(PartStateData partStateData, LevelData levelData)
	{
		base.ApplyStateData(partStateData, levelData);
		_requestedVelocity = partStateData.requestedVelocity;
	}

	private void InitRigidBodies()
	{
		_resetDatas = new RigidbodyResetData[movingRigidbodies.Length];
		_resetTransforms = new Transform[movingRigidbodies.Length];
		
		for (int i = 0; i < movingRigidbodies.Length; i++)
		{
			_resetTransforms[i] = movingRigidbodies[i].transform;
			_resetDatas[i] = new RigidbodyResetData(_resetTransforms[i].localPosition, _resetTransforms[i].localRotation);
		}
	}

	private void ResumePhysics()
	{
		for (int i = 0; i < movingRigidbodies.Length; i++)
		{
			movingRigidbodies[i].isKinematic = false;
		}
	}

	private void ResetAndFreezePhysics()
	{
		// Skips the reset when InitRigidBodies has not filled the arrays yet.
		if (_resetTransforms != null)
		{
			for (int i = 0; i < movingRigidbodies.Length; i++)
			{
				_resetTransforms[i].localPosition = _resetDatas[i].initialPos;
				_resetTransforms[i].localRotation = _resetDatas[i].initialRotation;
				movingRigidbodies[i].isKinematic = true;
			}
		}
	}

	public void AttachHUD(HUD hud)
	{
		// Only a CarouselHUD works here; any other HUD makes the cast yield null before Activate
		// is called.
		_attachedHUD = hud as CarouselHUD;
		_attachedHUD.Activate(part);
	}

	public void DetachHUD()
	{
		_attachedHUD.Deactivate(part);
		_attachedHUD = null;
	}

	/// <summary>
	/// Exclusive ±0.2 band, used both for slider input and to decide whether the joint counts as
	/// moving for audio.
	/// </summary>
	public bool IsSpeedValueCloseToZero(float speed)
	{
		return speed > -0.2f && speed < 0.2f;
	}

	private bool IsAngularVelocityCloseToZero(float speed)
	{
		return speed > -0.01f && speed < 0.01f;
	}

	public void OnSliderDragEnd()
	{
		// Do nothing
	}

	public void OnRotationValueChanged(float newValue)
	{
		// For example, 0.15 becomes 0, while -0.3 stays -0.3 and turns the wheel the other way.
		_requestedVelocity = (IsSpeedValueCloseToZero(newValue) ? 0.0f : newValue);
	}

	private void FixedUpdate()
	{
		// The motor is set on the physics step; audio is handled per frame in Update.
		DoCarouselRotation();
	}

	private void Update()
	{
		UpdateEngineSound();
	}

	protected virtual void DoCarouselRotation()
	{
		if (!_rotationLocked)
		{
			SetMotorVelocity(_requestedVelocity * _maxVelocity);
		}
	}

	private void SetMotorVelocity(float velocity)
	{
		baseToWheelMotor.targetVelocity = velocity;
		// Assigning the struct back is what pushes the new target velocity to the joint.
		baseToWheelJoint.motor = baseToWheelMotor;
	}

	private void OnGameStateChanged(GameState oldState, GameState newState)
	{
		if(newState == GameState.PlayMode)
		{
			_rotationLocked = false;
			ResumePhysics();
		}
		else
		{
			_rotationLocked = true;
			// Clearing the target keeps the joint from driving while the bodies are kinematic.
			SetMotorVelocity(0f);
			ResetAndFreezePhysics();
		}

		// Leaving play mode cuts the loop directly, without the stop sound.
		if(engineAudioSource != null && newState != GameState.PlayMode)
		{
			engineAudioSource.Stop();
		}
	}

	private void UpdateEngineSound()
	{
		if (engineAudioSource != null)
		{
			bool isMoving = (!IsSpeedValueCloseToZero(baseToWheelJoint.velocity));
			if (isMoving)
			{
				// Absolute joint speed raises the pitch by 0.01 per unit; for example, a velocity
				// of -50 gives a pitch of 1.5.
				float absValue = baseToWheelJoint.velocity < 0 ? -baseToWheelJoint.velocity : baseToWheelJoint.velocity;
				engineAudioSource.pitch = 1 + (absValue * 0.01f);
				if (!engineAudioSource.isPlaying)
				{
					_isEngineStopped = false;
					engineAudioSource.Play();
				}
			}
			else if (engineAudioSource.isPlaying && !_isEngineStopped)
			{
				// Reached when the joint is inside the dead zone while a loop started above is
				// still playing.
				_isEngineStopped = true;
				engineAudioSource.Stop();
				engineAudioSource.PlayOneShot(engineStopSound);
			}
		}
	}

	protected virtual void OnDestroy()
	{
		// Removes the handler from the static event so it is not called on a destroyed component.
		GameEventManager.onSwitchedGameStateEvent -= OnGameStateChanged;
	}

	public float GetRotationValueForHUDSlider()
	{
		// Returns the stored slider value, not the joint's actual speed.
		return _requestedVelocity;
	}
}

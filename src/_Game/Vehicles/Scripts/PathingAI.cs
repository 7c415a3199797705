/*
 * Moves a vehicle and its trailing followers along connected track paths during play mode. The
 * position on the current path is a normalized time from 0 to 1, advanced each frame from a speed
 * that eases toward a target. When that time leaves 0..1, the AI moves on to the next path. Each
 * frame the collision helper raycasts ahead and can force a stop, while the docking helper scales
 * speed through DockingSpeedAdjust. AttachToPath (or ApplyStateData) must place the vehicle on a
 * path before Update does anything, and followers are repositioned from the leader's path and time
 * after the leader moves.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ixrinix;

public class PathingAI : AI
{
	/// <summary>
	/// Default normalized position for AttachToPath: 0.5 places the vehicle at the middle of the
	/// path.
	/// </summary>
	public const float START_AT_PERCENT = 0.5f;

	[SerializeField]
	private LimitedStack<Path> _forwardPathHistory = new LimitedStack<Path>(4);

	[Range(0.1f, 1f)]
	public float acceleration = 0.4f;

	[Range(-1f, 1f)]
	public float targetSpeed = 0.4f;

	public float speedMultiplier = 3f;

	public AudioSource engineAudioSource;

	public AudioClip engineStopSound;

	private Path _currentPath;

	/// <summary>
	/// Captured once in Awake, and 0 when a tutorial is running. AttachToPath and
	/// ResetTargetSpeedForStoppedAI restore requests from it.
	/// </summary>
	private float _initialTargetSpeed;

	/// <summary>
	/// The speed asked for in the vehicle's own facing. Update multiplies it by _currentFlip to get
	/// targetSpeed, so a flipped vehicle moves the opposite way along the path.
	/// </summary>
	private float _requestedSpeed;

	private float _currentSpeed;

	/// <summary>
	/// A +1/-1 sign applied to the per-frame step. On a path transition it is reset from the sign
	/// of _currentSpeed.
	/// </summary>
	private int _currentDir;

	/// <summary>
	/// +1 normally and -1 when flipped. It inverts both the requested speed and the look direction.
	/// </summary>
	private int _currentFlip;

	/// <summary>
	/// The sign of the current speed. DetermineHeading keeps the previous value while speed is
	/// approximately zero, so a stopped vehicle remembers which way it was going.
	/// </summary>
	private int _currentHeading = 1;

	private int _lastHeading;

	/// <summary>
	/// The normalized position on _currentPath. Within a single frame it may go past 0 or 1, and
	/// that triggers the move to the next path.
	/// </summary>
	private float _elapsedTime;

	/// <summary>
	/// The distance covered in the latest frame, in curve length units. It is not a running total.
	/// </summary>
	private float _travelDistance;

	private bool _isForcedStop;

	private PathingCollisionHelper _collisionHelper;

	private PathingDockingHelper _dockingHelper;

	private bool _isPlayerControlling;

	private FollowerAI _rearmostFollower;

	private List<FollowerAI> _followerAIs = new List<FollowerAI>();

	private MotionState _motionState;

	private float _timeStep;

	private bool collisionDetected;

	private float checkedDistance;

	private RaycastHit vehicleHit;

	private bool _isEngineSoundPlaying;

	public float CurrentSpeed
	{
		get
		{
			return _currentSpeed;
		}
	}

	public Path CurrentPath
	{
		get
		{
			return _currentPath;
		}
	}

	public int CurrentHeading
	{
		get
		{
			return _currentHeading;
		}
	}

	public int CurrentDir
	{
		get
		{
			return _currentDir;
		}
	}

	public int CurrentFlip
	{
		get
		{
			return _currentFlip;
		}
	}

	public bool IsFlipped
	{
		get
		{
			return _currentFlip < 0;
		}
		set
		{
			if (value)
			{
				_currentFlip = -1;
			}
			else
			{
				_currentFlip = 1;
			}
		}
	}

	public float ElapsedTime
	{
		get
		{
			return _elapsedTime;
		}
	}

	public bool HasFollowers
	{
		get
		{
			return _followerAIs.Count > 0;
		}
	}

	public LimitedStack<Path> ForwardPathHistory
	{
		get
		{
			return _forwardPathHistory;
		}
	}

	public bool IsPlayerControlling
	{
		get
		{
			// Always false during a tutorial, whatever SetPlayerInControl stored.
			if (Tutorial.TutorialInProgress)    
            {
				return false;
			}
			return _isPlayerControlling;
		}
	}

	public List<FollowerAI> FollowerAIs
	{
		get
		{
			return _followerAIs;
		}
	}

	public float RequestedSpeed
	{
		get
		{
			return _requestedSpeed;
		}
		set
		{
			_requestedSpeed = value;
		}
	}

	public MotionState GetMotionState()
	{
		return _motionState;
	}

	public PathingDockingHelper DockingHelper
	{
		get
		{
			return _dockingHelper;
		}
	}

	public FollowerAI RearmostFollower
	{
		get
		{
			return _rearmostFollower;
		}
	}

	public float TravelDistance
	{
		get
		{
			return _travelDistance;
		}
	}

	public float TimeStep
	{
		get
		{
			return _timeStep;
		}
	}

	public void TakeManualControl()
	{
		// Scales the current target by the docking adjustment and runs it through the ±0.2 dead
		// zone. Because targetSpeed is then copied back from the result, targetSpeed and the
		// request agree when manual control begins.
		RequestTargetSpeed(targetSpeed * _dockingHelper.DockingSpeedAdjust);
		targetSpeed = RequestedSpeed;
		_dockingHelper.TakeManualControl();
	}

	public void SetTrailerVehicleCollidersEnabled(bool isEnabled)
	{
		// Toggles colliders on the leader and every follower. IsValidPlacement turns them off so
		// that placement raycasts do not hit the train itself.
		Vehicle.SetVehicleColliderEnabled(isEnabled);
		for (int i = 0; i < FollowerAIs.Count; i++)
		{
			FollowerAIs[i].Vehicle.SetVehicleColliderEnabled(isEnabled);
		}
	}

	private float DetermineTrailerLength()
	{
		// Sums the full length of the leader and of each follower.
		float length = Vehicle.Length;
		for (int i = 0; i < FollowerAIs.Count; i++)
		{
			length += FollowerAIs[i].Vehicle.Length;
		}
		return length;
	}

	public override void AddStateData(PartStateData partStateData, LevelData levelData)
	{
		base.AddStateData(partStateData, levelData);
		partStateData.elapsedTime = _elapsedTime;
		partStateData.currentFlip = _currentFlip;
		partStateData.currentDir = _currentDir;
		partStateData.currentHeading = _currentHeading;
		partStateData.currentSpeed = _currentSpeed;
		partStateData.isForcedStop = _isForcedStop;
		partStateData.requestedSpeed = _requestedSpeed;
		// Stored as false when there is no current path.
		partStateData.currentPathIsReversed = _currentPath != null && _currentPath.isReversed;
	}

	public override void ApplyStateData(PartStateData partStateData, LevelData levelData)
	{
		base.ApplyStateData(partStateData, levelData);
		_elapsedTime = partStateData.elapsedTime;
		// Casts a ray downward from 10 units above the vehicle for up to 100 units to find the
		// track part under it. The first hit part that has snap points decides the outcome,
		// because the loop breaks there even if no path is found.
		RaycastHit[] hits = Physics.RaycastAll(new Ray(part.Transform.position + Vector3.up * 10f, Vector3.down), 100f);
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider != null)
			{
				Part trackPart = ReferenceManager.GetPart(hits[i].collider);
				if (trackPart != null && trackPart.HasSnapPoints)
				{
					SnapPoint closestSnapPoint = (part.PartMover as VehicleMover).GetClosestSnapPoint(part.Transform.position, trackPart.snapPoints);
					if (closestSnapPoint.CurrentPath != null)
					{
						Debug.Log("Found underlying path!");
						// The snap point nearest the vehicle only locates the track. The saved
						// reversed flag then picks the path's to or from endpoint, and that
						// endpoint's path is the one attached.
						closestSnapPoint = (partStateData.currentPathIsReversed ? closestSnapPoint.CurrentPath.to : closestSnapPoint.CurrentPath.from);
						_forwardPathHistory.Clear();
						// AttachToPath resets direction, heading, speed and forced stop, so the
						// saved values are restored after it. During a tutorial both speeds are
						// restored as 0.
						AttachToPath(closestSnapPoint.CurrentPath, _elapsedTime, partStateData.currentFlip < 0);
						_currentDir = partStateData.currentDir;
						_currentHeading = partStateData.currentHeading;
						_currentSpeed = ((!Tutorial.TutorialInProgress) ? partStateData.currentSpeed : 0f);
						_isForcedStop = partStateData.isForcedStop;
						_requestedSpeed = ((!Tutorial.TutorialInProgress) ? partStateData.requestedSpeed : 0f);
						UpdateRotation(_elapsedTime);
					}
					break;
				}
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Both handlers are removed again in OnDestroy.
		GameEventManager.onSwitchedGameStateEvent += OnGameStateChanged;
		GameEventManager.onVehicleDockingSpotReleaseVehicle += OnStationReleaseVehicle;
		_initialTargetSpeed = ((!Tutorial.TutorialInProgress) ? targetSpeed : 0f);
		Debug.Log("Tutorial in progress (pathing ai) " + Tutorial.TutorialInProgress);
		// Both helpers are added to this GameObject and given this AI. PlaceOnPath later replaces
		// the docking helper with a fresh instance.
		_collisionHelper = gameObject.AddComponent<PathingCollisionHelper>();
		_collisionHelper.Init(this);
		_dockingHelper = gameObject.AddComponent<PathingDockingHelper>();
		_dockingHelper.Init(this);
	}

	private void OnGameStateChanged(GameState oldState, GameState newState)
	{
		if (engineAudioSource != null && newState != GameState.PlayMode)
		{
			engineAudioSource.Stop();
		}
	}

	private void OnStationReleaseVehicle(VehicleDockingSpot spot)
	{
		_dockingHelper.Go();
	}

	public bool IsSpeedValueCloseToZero(float speed)
	{
		// Dead zone of ±0.2, with both ends excluded. For example, 0.15 or -0.19 count as zero and
		// 0.2 does not.
		return speed > -0.2f && speed < 0.2f;
	}

	public float GetIndicatorSpeedForUIAnimations()
	{
		float speed = targetSpeed;
		if (IsSpeedValueCloseToZero(speed))
		{
			speed = 0f;
		}
		return speed;
	}

	public void FlipMomentum()
	{
		// Negates all three speeds together so the eased speed, the target and the request keep
		// the same relation after a reversal.
		targetSpeed *= -1f;
		_currentSpeed *= -1f;
		_requestedSpeed *= -1f;
	}

	public void RequestTargetSpeed(float speed)
	{
		// A request inside the dead zone is snapped to exactly 0. During a tutorial the speed
		// changes at once instead of easing through DetermineSpeed.
		if (IsSpeedValueCloseToZero(speed))
		{
			speed = 0f;
		}
		_requestedSpeed = speed;
		if (Tutorial.TutorialInProgress)
		{
			_currentSpeed = _requestedSpeed;
		}
	}

	public void AddFollowerAI(FollowerAI followerAI)
	{
		// Order matters: the last follower added becomes RearmostFollower once
		// DetermineRearmostFollower runs, and the distance calculations walk the list in this
		// order.
		followerAI.Leader = this;
		_followerAIs.Add(followerAI);
	}

	public void RemoveFollowerAI(FollowerAI followerAI)
	{
		_followerAIs.Remove(followerAI);
	}

	public void ClearFollowerAIs()
	{
		_followerAIs.Clear();
	}

	public void SetPlayerInControl(bool enablePlayerControl)
	{
		_isPlayerControlling = enablePlayerControl;
	}

	/// <summary>
	/// Resets all motion state, puts the leader at elapsedTime on the path and then places the
	/// followers. It returns false when the placement raycast finds a blocker or a follower cannot
	/// get a path.
	/// </summary>
	public bool AttachToPath(Path path, float elapsedTime = START_AT_PERCENT, bool flipped = false)
	{
		_forwardPathHistory.Clear();
		_currentPath = path;
		_currentSpeed = 0f;
		_isForcedStop = false;
		_currentHeading = 1;
		_currentDir = 1;
		_currentFlip = flipped ? -1 : 1;
		_requestedSpeed = _initialTargetSpeed;
		PlaceOnPath(path, elapsedTime);
		// The collision check for placement runs only for an unflipped attach.
		return PlaceFollowers(!flipped);
	}

	private bool PlaceFollowers(bool needsPositionValidation)
	{
		// When validation is not needed it counts as passed, and only followers are placed.
		bool isValidPlacement = !needsPositionValidation || IsValidPlacement();
		if (isValidPlacement && UpdateFollowers())
		{
			DetermineRearmostFollower();
			return true;
		}
		return false;
	}

	private bool IsValidPlacement()
	{
		// The check covers the train's length minus the leader's front part. It looks from the
		// leader's position toward its rear.
		float length = DetermineTrailerLength() - Vehicle.FrontLength;
		SetTrailerVehicleCollidersEnabled(false);
		bool result = !_collisionHelper.CheckPlacementCollision(length);
		SetTrailerVehicleCollidersEnabled(true);
		return result;
	}

	private bool UpdateFollowers()
	{
		if (_followerAIs.Count > 0)
		{
			// Each follower gets the path and time left by the one before it, and gets the running
			// length and time through ref. The first follower starts from the leader's rear
			// length. A null path from any follower stops the chain and returns false.
			float leaderLength = Vehicle.RearLength;
			Path path = _currentPath;
			float elapsedTime = _elapsedTime;
			for (int i = 0; i < _followerAIs.Count; i++)
			{
				path = _followerAIs[i].UpdateFollower(path, ref elapsedTime, ref leaderLength, i);
				if (path == null)
				{
					return false;
				}
			}
		}
		return true;
	}

	private void PlaceOnPath(Path path, float elapsedTime)
	{
		_currentPath = path;
		_elapsedTime = elapsedTime;
		// Blocks the part at the path's end. Update releases it with CeaseBlock when it moves to
		// the next path.
		part.EnforceBlock(path.to.Part);
		// With speed at 0 after a fresh attach, DetermineHeading falls back to this value, so the
		// heading starts forward.
		_lastHeading = 1;
		UpdatePositionInstantly(_elapsedTime); 
		UpdateRotation(_elapsedTime);
		_currentSpeed = DetermineSpeed(); 
		_currentHeading = DetermineHeading();
		if (_dockingHelper != null)
		{
			Destroy(_dockingHelper);
			_dockingHelper = gameObject.AddComponent<PathingDockingHelper>();
			_dockingHelper.Init(this);
		}
		_dockingHelper.DetermineFollowerStorageTypes();
	}

	private void UpdateMotionState()
	{
        // Start and stop events fire only on a change of state, not every frame, using the same
        // ±0.2 dead zone.
        switch (_motionState)
        {
            case MotionState.running:
                if (IsSpeedValueCloseToZero(_currentSpeed))
                {
                    GameEventManager.ThrowTrainStoppingEvent(Vehicle);
                    TutorialEventManager.ThrowTrainStoppingEvent(Vehicle);
                    _motionState = MotionState.stopped;
                }
                break;
            case MotionState.stopped:
                if (!IsSpeedValueCloseToZero(_currentSpeed))
                {
                    GameEventManager.ThrowTrainStartingEvent(Vehicle);
                    TutorialEventManager.ThrowTrainStartingEvent(Vehicle);
                    _motionState = MotionState.running;
                }
                break;
        }
    }


	private void Update()
	{
    
		// Nothing moves outside play mode or before the vehicle is attached to a path.
		if (!GameController.InPlayMode || _currentPath == null) return;

		_currentSpeed = DetermineSpeed();
		// Stores the heading first, so DetermineHeading can return it if the new speed is
		// approximately zero.
		_lastHeading = _currentHeading;
		_currentHeading = DetermineHeading();

		// Get absolute speed
		float absoluteSpeed = Mathf.Abs(_currentSpeed);

		// Update collision
		bool wasCollisionDetected = collisionDetected;
		// The look-ahead grows with speed: at speed 0.5 the helper checks 2 + 0.5 × 2 = 3 units of
		// track ahead.
		collisionDetected = _collisionHelper.CheckVehicleCollision(2f + absoluteSpeed * 2f, 0f, out vehicleHit, out checkedDistance);

		// Get distance we can move this frame
		float step = _currentSpeed * speedMultiplier * CurrentDir * Time.deltaTime * _currentPath.GetVelocity();
		
		// Add distance on this frame to progression parameter
		float nextElapsedTime = _elapsedTime + step;

		// Outside of normalized time range, we are finished with the path
		float overshoot = 0f;
		// The step is speed × multiplier × dir × deltaTime × path velocity. For example, 0.4 × 3 ×
		// 1 × 0.02 × v = 0.024v. If elapsed time 0.99 plus that reaches 1.05, the overshoot is
		// 0.05, which is then turned into track length by multiplying by the path's generated
		// length.
		if (nextElapsedTime < 0f || nextElapsedTime > 1f)
		{
			// Get distance past the end of the path
			overshoot = (nextElapsedTime < 0f) ? -nextElapsedTime : (nextElapsedTime - 1f);
			if (nextElapsedTime < -1f)
			{
				Debug.LogError("overlap bigger than curve!!");
			}
			overshoot *= _currentPath.GetGeneratedLength();
		}
		// The raw signed step is applied first. The absolute value is used only for the distance
		// calculation.
		_elapsedTime += step;
		// Ensure the step is positive
		step = Mathf.Abs(step);

		// Update docking
		_dockingHelper.DockingUpdate();

		// Determine traveled distance.
		// Sometimes we moved more distance than we had available, in which case we add that extra distance here
		if (_elapsedTime < 0f || _elapsedTime > 1f)
		{
			// On leaving the path, the distance is the frame's step length minus the part that
			// went past the end. The history is updated and the block moves from the old path's
			// end part to the new one.
			_travelDistance = step * _currentPath.curve.GeneratedLength - overshoot;
			UpdateForwardHistory(_currentPath);
			part.CeaseBlock(_currentPath.to.Part);
			// GetNextPath picks the continuation for this AI. The new direction sign comes from
			// the sign of the current speed.
			_currentPath = _currentPath.GetNextPath(this, false);
			part.EnforceBlock(_currentPath.to.Part);
			_currentDir = (_currentSpeed < 0f) ? -1 : 1;
			// The vehicle always enters the next path at time 0, and the overshoot is not carried
			// into the new path's time.
			_elapsedTime = 0f;
			_travelDistance += _elapsedTime * _currentPath.curve.GeneratedLength;
		}
		else
		{
			_travelDistance = step * _currentPath.curve.GeneratedLength;
		}

		// In a tutorial the obstacle event fires only on the frame the collision first appears.
		if (Tutorial.TutorialInProgress && wasCollisionDetected != collisionDetected && collisionDetected)
		{
			TutorialEventManager.ThrowDetectedObstacleEvent();
		}
		_dockingHelper.DockingFixedUpdate();
		if (collisionDetected)
		{
			// An obstacle closer than 1 unit stops the vehicle at once, with no easing. That also
			// sets _isForcedStop, so the else branch below still lets it back away.
			if (checkedDistance < 1f)
			{
				_isForcedStop = true;
				targetSpeed = 0f;
				_currentSpeed = 0f;
			}
			// On the first frame of a collision the vehicle only aims for 0 and eases down.
			if (!_isForcedStop)
			{
				_isForcedStop = true;
				targetSpeed = 0f;
        	}
        	else
			{
				// While stopped, motion is allowed only if the requested direction points away
				// from the current heading, such as reversing from the obstacle. A request toward
				// the obstacle keeps the target at 0.
				int requestedHeading = _requestedSpeed * _currentFlip < 0f ? -1 : 1;
				if (_currentHeading != requestedHeading)
				{
					targetSpeed = _requestedSpeed * _currentFlip;
				}
				else
				{
					targetSpeed = 0f;
				}
			}
		}
		else
		{
			// With no collision, the forced stop clears and the target follows the request again,
			// inverted when flipped.
			_isForcedStop = false;
			targetSpeed = _requestedSpeed * _currentFlip;
		}
		// Position and rotation are applied only after speed, path transitions and collision have
		// settled for this frame, and followers are updated last from the leader's final state.
		UpdateEngineSound();
		UpdateMotionState();
		UpdatePosition(_elapsedTime);
		UpdateRotation(_elapsedTime); 
		UpdateFollowers();
	}

	private void UpdateEngineSound()
	{
		if (engineAudioSource != null)
		{
			// Uses a tighter ±0.05 threshold than the motion state, so the engine runs while the
			// train is slowly stopping.
			if (!IsSpeedValueCloseTo(_currentSpeed, 0.05f))
			{
				float pitchWobble = Mathf.Sin(Time.time) * 0.05f;
				// For example, speed 0.4 gives a pitch of 1 + 0.2 = 1.2, with a slow sine wobble
				// of ±0.05.
				engineAudioSource.pitch = 1f + Mathf.Abs(_currentSpeed) * 0.5f + pitchWobble;
				if (!_isEngineSoundPlaying)
				{
					_isEngineSoundPlaying = true;
					engineAudioSource.Play();
				}
			}
			else if (_isEngineSoundPlaying)
			{
				engineAudioSource.Stop();
				engineAudioSource.PlayOneShot(engineStopSound);
				_isEngineSoundPlaying = false;
			}
		}
	}

	public bool IsSpeedValueCloseTo(float speed, float halfSpan)
	{
		return speed > -halfSpan && speed < halfSpan;
	}

	private void UpdateForwardHistory(Path path)
	{
		// Moving forward relative to the vehicle's facing records the path just left. Moving
		// backward undoes the most recent entry.
		if (_currentHeading * CurrentFlip > 0)
		{
			_forwardPathHistory.Push(path);
		}
		else if (_forwardPathHistory.Count > 0)
		{
			_forwardPathHistory.Pop();
		}
	}

	private float DetermineSpeed()
	{
		float speedChangeRate;
		// While docking scales speed down, speed changes at a fixed 3 per second. Otherwise the
		// rate is twice the acceleration.
		if (_dockingHelper.DockingSpeedAdjust < 1f)
		{
			speedChangeRate = 3f;
		}
		else
		{
			speedChangeRate = acceleration * 2f;
		}
		// For example, current 0, target 0.4 × adjust 1, rate 0.8 and deltaTime 0.02 give 0.016
		// after one frame.
		return Mathf.MoveTowards(_currentSpeed, targetSpeed * _dockingHelper.DockingSpeedAdjust, speedChangeRate * Time.deltaTime);
	}

	public int DetermineHeading()
	{
		// Returns the previous heading while stopped, so a stop never flips the heading sign.
		if (Mathf.Approximately(CurrentSpeed, 0f))
		{
			return _lastHeading;
		}
		return (_currentSpeed < 0f) ? -1 : 1;
	}

	private void UpdatePosition(float elapsedTime)
	{
		_transform.position = _currentPath.GetGeneratedPoint(elapsedTime);
	}

	private void UpdatePositionInstantly(float elapsedTime)
	{
		_transform.position = _currentPath.GetGeneratedPoint(elapsedTime);
	}

	private void UpdateRotation(float elapsedTime)
	{
		// Looks at a point one direction vector ahead. That vector is signed by direction, flip
		// and the path's reversed flag, so the model faces the way it travels along the track.
		Vector3 worldPosition = _transform.position + _currentPath.GetDirection(elapsedTime) * _currentDir * _currentFlip * _currentPath.ReversedInt;
		_transform.LookAt(worldPosition);
	}

	public void DetermineRearmostFollower()
	{
		if (_followerAIs.Count > 0)
		{
			// Keeps the previous value when the list is empty.
			_rearmostFollower = _followerAIs[_followerAIs.Count - 1];
		}
	}

	public void SetFollowersVisible(bool isVisible)
	{
		for (int i = 0; i < _followerAIs.Count; i++)
		{
			if (_followerAIs[i] != null)
			{
				_followerAIs[i].Vehicle.Part.SetVisible(isVisible);
			}
		}
	}

	public void ResetTargetSpeedForStoppedAI(float requestedSpeedBeforeDocking)
	{
		// A meaningful speed from before docking is restored. Otherwise, if the current request is
		// also near zero, the initial target speed is used, with its sign taken from the target
		// speed just before docking.
		if (!IsSpeedValueCloseToZero(requestedSpeedBeforeDocking))
		{
			_requestedSpeed = requestedSpeedBeforeDocking;
		}
		else if (IsSpeedValueCloseToZero(_requestedSpeed))
		{
			_requestedSpeed = _initialTargetSpeed * (_dockingHelper.TargetSpeedWasPositiveRightBeforeDocking ? 1f : (-1f));
		}
	}

	public void SetSpeedForSwappingWagons()
	{
		// Requests full speed 1 in the direction the vehicle had before docking.
		_requestedSpeed = 1f * (_dockingHelper.TargetSpeedWasPositiveRightBeforeDocking ? 1f : (-1f));
	}

	public void OnPickUp()
	{
		// Releases every part this vehicle was blocking and tells each follower the leader was
		// picked up.
		part.CeaseAllBlocks();
		for (int i = 0; i < FollowerAIs.Count; i++)
		{
			FollowerAIs[i].LeaderPickUp();
		}
	}

	public float GetDistanceFromLeaderToTailVehicle(int followerIndex)
	{
		// Direction defaults to the travel direction in the vehicle's own frame.
		return GetDistanceFromLeaderToTailVehicle(followerIndex, CurrentHeading * CurrentFlip);
	}

	public float GetDistanceFromLeaderToTailVehicle(int followerIndex, int direction)
	{
		float distance = 0f;
		if (HasFollowers)
		{
			// Moving backward, it measures from the tail. With three followers and index 1, it
			// adds the rear length of follower 2 and then the front length of follower 1.
			if (direction < 0)
			{
				int lastIndex = FollowerAIs.Count - 1;
				// The rearmost follower gets distance 0 when measuring backward.
				if (followerIndex != lastIndex)
				{
					for (int i = lastIndex; i >= 0; i--)
					{
						if (i == followerIndex)
						{
							if (i == lastIndex)
							{
								distance += FollowerAIs[i].Vehicle.RearLength;
							}
							else
							{
								distance += FollowerAIs[i].Vehicle.FrontLength;
							}
							break;
						}
						if (i == lastIndex)
						{
							distance += FollowerAIs[i].Vehicle.RearLength;
						}
						else
						{
							distance += FollowerAIs[i].Vehicle.Length;
						}
					}
				}
			}
			else
			{
				// Moving forward, it measures from the leader. With rear length 1, follower
				// lengths of 4 and a front length of 2, index 1 gives 1 + 4 + 2 = 7.
				distance += Vehicle.RearLength;
				for (int i = 0; i < FollowerAIs.Count; i++)
				{
					if (i == followerIndex)
					{
						distance += FollowerAIs[i].Vehicle.FrontLength;
						break;
					}
					distance += FollowerAIs[i].Vehicle.Length;
				}
			}
		}
		return distance;
	}

	public void Flip()
	{
		if (_currentPath != null)
		{
			Debug.Log("Flip");
			// Inverts the facing: when flip × dir is positive (for example 1 × 1), it attaches as
			// flipped (flip -1). Otherwise it attaches as unflipped.
			bool flipped = _currentFlip * _currentDir > 0;
			if (_followerAIs.Count > 0)
			{
				// With followers, the train is re-attached at the rearmost follower's path and
				// time, so the old tail becomes the new head.
				FollowerAI followerAI = _followerAIs[_followerAIs.Count - 1];
				AttachToPath(followerAI.CurrentPath, followerAI.ElapsedTime, flipped);
			}
			else
			{
				AttachToPath(_currentPath, _elapsedTime, flipped);
			}
		}
	}

	private void OnDestroy()
	{
		// Removes the handlers added in Awake.
		GameEventManager.onVehicleDockingSpotReleaseVehicle -= OnStationReleaseVehicle;
		GameEventManager.onSwitchedGameStateEvent -= OnGameStateChanged;
	}
}

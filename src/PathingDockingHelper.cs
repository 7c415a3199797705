/*
 * Eases a vehicle to a stop at crane and station docks and decides how long it stays. Init must
 * come first, since every method reads the stored PathingAI, and DetermineFollowerStorageTypes
 * fills the follower lists that decide which docks count. Each physics step DockingFixedUpdate
 * handles a player-driven stop or steps the AI states Roaming, Docking, Docked and Undocking;
 * DockingUpdate counts docked time and counts down distance on the final approach or a wagon
 * switch. The result is exposed as DockingSpeedAdjust, eased from 1 toward 0, at which point the
 * dock is asked to accept the vehicle.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathingDockingHelper : MonoBehaviour
{
    private enum DockingStatus
    {
        Roaming,
        Docking,
        Undocking,
        Docked,
        SwitchingWagon
    }

    /// <summary>
    /// Docked time only accumulates up to this cap, and an AI vehicle leaves a dock once it has
    /// passed it.
    /// </summary>
    private const float MAX_DOCKED_TIME = 3f;

    /// <summary>
    /// Forward scans stop after this many path segments or once the summed distance reaches the
    /// range.
    /// </summary>
    private static float _detectionRange = 6f;
    private static int _detectionTrackLimit = 10;

    private PathingAI _pathingAI;
    private Part _dockingPart;
    private Part _lastDockingPart;
    private bool _isManuallyDocked;
    private float _dockingDistance;
    private bool _isDocked;
    private float _remainingDistance;
    private float _dockedTime;
    private DockingStatus status;
    private CameraMover _playCameraMover;
    private bool _isOnDockingPart;
    private float _requestedSpeedBeforeDocking;
    private bool _isMomentumFlipped;
    /// <summary>
    /// Reciprocal of the distance at first detection, so remaining distance times this gives the
    /// fraction of the approach still left, 1 at the start and 0 at the dock.
    /// </summary>
    private float _distanceDivisor = 1f;
    private float _dockingSpeedAdjust = 1f;
    /// <summary>
    /// -1 means no matching container has been recorded.
    /// </summary>
    private int _currentCargoIndex = -1;
    private int _currentCharacterIndex = -1;
    /// <summary>
    /// Follower positions whose parts are cargo or character containers, in follower order; filled
    /// by DetermineFollowerStorageTypes.
    /// </summary>
    private List<int> _followerIndexWithCargoContainers = new List<int>();
    private List<int> _followerIndexWithCharacterContainers = new List<int>();
    /// <summary>
    /// Set when a stop is planned, from the heading sign for manual stops and from targetSpeed for
    /// AI approaches.
    /// </summary>
    private bool _targetSpeedWasPositiveBeforeDocking = true;

    public float DockingSpeedAdjust
    {
        get { return _dockingSpeedAdjust; }
        set { _dockingSpeedAdjust = value; }
    }

    public bool TargetSpeedWasPositiveRightBeforeDocking
    {
        get { return _targetSpeedWasPositiveBeforeDocking; }
    }

    void Start()
    {
        // Cached for Docked, which holds a vehicle at the dock while the play camera is zoomed in
        // on it.
        _playCameraMover = CameraManager.PlayCameraMover;
    }

    public void Init(PathingAI pathingAI)
    {
        _pathingAI = pathingAI;
    }

    public void DockingFixedUpdate()
    {
        // Vehicles with neither followers nor a character-carrying part never dock.
        if (_pathingAI.HasFollowers || _pathingAI.Part.IsCharacterContainer)
        {
            if (_pathingAI.IsPlayerControlling)
            {
                ManualDocking();
            }
            else
            {
                AI_Docking();
            }
        }
    }

    public void DockingUpdate()
    {
        // The counter stops once it has passed MAX_DOCKED_TIME; e.g. frames of 0.02 s take it from
        // 2.99 to 3.01 and then freeze it.
        if (_isDocked && _dockedTime < MAX_DOCKED_TIME)
        {
            _dockedTime += Time.deltaTime;
        }

        if (!_pathingAI.IsPlayerControlling)
        {
            // Once the travelled path ends at the dock, Docking no longer rescans, so the
            // remaining distance is counted down here by TravelDistance every frame.
            if (status == DockingStatus.Docking && _isOnDockingPart)
            {
                _remainingDistance -= _pathingAI.TravelDistance;
                AdjustToDockingSpeed(_remainingDistance);
            }

            if (status == DockingStatus.SwitchingWagon)
            {
                SwitchingWagonSpot();
            }
        }
    }

    public void TakeManualControl()
    {
        // Full speed goes back to the player whatever stage an AI approach had reached.
        _dockingSpeedAdjust = 1f;
    }

    private void ResetDocking()
    {
        _dockingSpeedAdjust = 1f;
        _dockingPart = null;
        _isDocked = false;
        _isManuallyDocked = false;
        _isOnDockingPart = false;
        // Undoes any momentum flip a wagon switch made before returning to Roaming.
        ResetFlippedMomentum();
        status = DockingStatus.Roaming;
    }

    private void ResetFlippedMomentum()
    {
        // The flag pairs each flip made in SwitchWagon with exactly one flip back.
        if (_isMomentumFlipped)
        {
            _isMomentumFlipped = false;
            _pathingAI.FlipMomentum();
        }
    }

    private void ManualDocking()
    {
        // A player-driven vehicle docks only once it has come to rest; meanwhile the AI state is
        // held at Roaming.
        if (_pathingAI.IsSpeedValueCloseToZero(_pathingAI.CurrentSpeed))
        {
            if (status != DockingStatus.Roaming)
            {
                status = DockingStatus.Roaming;
            }

            if (!_isDocked)
            {
                _targetSpeedWasPositiveBeforeDocking = _pathingAI.CurrentHeading > 0;

                // A refused attempt clears the dock through ResetDocking, so it is retried on the
                // next step while the vehicle stands still.
                if (_dockingPart == null)
                {
                    _dockingPart = GetFirstDetectedVehiclePartWithDocking();

                    if (_dockingPart == null)
                    {
                        _isDocked = false;
                    }
                    else
                    {
                        _isDocked = _dockingPart.VehicleDockingSpot.TryDockVehicle(_pathingAI.Vehicle as MotorizedVehicle);

                        if (_isDocked)
                        {
                            // Sets _currentCargoIndex, the slot SwitchWagon advances from; e.g.
                            // moving forward with three cargo wagons it becomes 2, so the next
                            // switch wraps to 0.
                            DetermineTailVehicleIndexForManualStop(_dockingPart, _pathingAI.CurrentHeading);
                            _isManuallyDocked = true;
                            _dockedTime = 0f;
                        }
                        else
                        {
                            ResetDocking();
                        }
                    }
                }
            }
        }
        else
        {
            // Any movement ends a manual dock and releases the dock, so the next stop searches
            // again.
            if (_isDocked)
            {
                _isManuallyDocked = false;
                _isDocked = false;
                _isOnDockingPart = false;
                _dockingSpeedAdjust = 1f;
            }

            if (_dockingPart != null)
            {
                _lastDockingPart = _dockingPart;
                _dockingPart = null;
            }
        }
    }

    private void AI_Docking()
    {
        switch (status)
        {
            case DockingStatus.Roaming:
                Roaming();
                break;
            case DockingStatus.Docking:
                Docking();
                break;
            case DockingStatus.Docked:
                Docked();
                break;
            case DockingStatus.SwitchingWagon:
                // Wagon switching advances per frame in DockingUpdate, not here.
                break;
            case DockingStatus.Undocking:
                Undocking();
                break;
        }
    }

    private void Roaming()
    {
        if (!_isDocked)
        {
            float distance;
            _dockingPart = DetectDockingSpot(out distance, out _isOnDockingPart);

            // A zero distance is what DetectDockingSpot returns when it finds nothing, so this
            // also rules out a dock found at distance 0.
            if (_dockingPart != null && distance > 0f)
            {
                status = DockingStatus.Docking;
                _dockingDistance = distance;
                _remainingDistance = distance;
                // E.g. a dock detected 4 units ahead gives a divisor of 0.25, so 1 unit remaining
                // later means a quarter of the approach is left.
                _distanceDivisor = 1f / distance;

                if (Tutorial.TutorialInProgress)
                {
                    TutorialEventManager.ThrowTrainDetectedDockingSpotEvent();
                }
            }
        }
    }

    private void Docking()
    {
        // While the dock is still on a later path it is rescanned each step; losing it or finding
        // a different dock returns the vehicle to Roaming.
        if (!_isOnDockingPart)
        {
            Part detectedPart = DetectDockingSpot(out _remainingDistance, out _isOnDockingPart);

            if (detectedPart != null && detectedPart == _dockingPart)
            {
                AdjustToDockingSpeed(_remainingDistance);
            }
            else
            {
                status = DockingStatus.Roaming;
            }
        }
    }

    private void AdjustToDockingSpeed(float remainingDistance)
    {
        // E.g. half the approach left gives 1 - 3^-5, about 0.996, and a tenth left about 0.667,
        // so speed stays high until late; a negative fraction after overshooting clamps to 0.
        float speedAdjust = remainingDistance * _distanceDivisor;
        speedAdjust = Mathf.Clamp01(EaseOutExpo(0f, 1f, speedAdjust));

        // Reached when under roughly 0.09 percent of the approach remains, e.g. under about 0.0055
        // of a 6-unit approach.
        if (speedAdjust < 0.01f)
        {
            speedAdjust = 0f;

            if (_dockingPart != null)
            {
                _isDocked = _dockingPart.VehicleDockingSpot.TryDockVehicle(_pathingAI.Vehicle as MotorizedVehicle);
            }
            else
            {
                _isDocked = false;
            }

            // A refused dock resets everything to Roaming; an accepted one also undoes a
            // wagon-switch flip and starts the docked timer.
            if (!_isDocked)
            {
                ResetDocking();
            }
            else
            {
                ResetFlippedMomentum();
                _dockedTime = 0f;
                status = DockingStatus.Docked;
            }
        }

        // Written on every call, including the 0 that holds the vehicle still at the dock.
        _dockingSpeedAdjust = speedAdjust;
    }

    private void Docked()
    {
        // A zoomed-in camera on this dock, or a running tutorial, keeps the vehicle docked past
        // the time limit.
        bool isWatched = _playCameraMover.IsZoomedIn && _dockingPart != null && _dockingPart.IsInFocus;

        if (!isWatched && _dockedTime > MAX_DOCKED_TIME && !Tutorial.TutorialInProgress)
        {
            status = DockingStatus.Undocking;
        }
    }

    private void Undocking()
    {
        // Undocking lasts a single step: the dock is released and the next step is Roaming again.
        _lastDockingPart = _dockingPart;
        _dockingPart = null;
        _isDocked = false;
        _isManuallyDocked = false;
        _dockedTime = 0f;
        _dockingSpeedAdjust = 1f;
        status = DockingStatus.Roaming;
    }

    private Part DetectDockingSpot(out float dockingDistance, out bool isOnDockingPart)
    {
        isOnDockingPart = false;
        Part detectedPart = null;
        dockingDistance = 0f;

        Ixrinix.Path path;
        float elapsedTime;
        // A negative product means the vehicle is moving backwards, so with followers the scan
        // starts from the rearmost follower's path.
        int direction = _pathingAI.CurrentHeading * _pathingAI.CurrentFlip;

        if (direction < 0 && _pathingAI.HasFollowers)
        {
            FollowerAI rearmostFollower = _pathingAI.RearmostFollower;
            path = rearmostFollower.CurrentPath;
            elapsedTime = rearmostFollower.ElapsedTime;
        }
        else
        {
            path = _pathingAI.CurrentPath;
            elapsedTime = Mathf.Clamp01(_pathingAI.ElapsedTime);
        }

        // If the current path already ends at the chosen dock, the distance is just the dock's
        // offset along that final curve, and the speeds Go later restores are saved.
        if (_dockingPart == path.to.Part && IsRelevantVehicleDock(path.to.Part))
        {
            float offset = path.to.Part.VehicleDockingSpot.GetDirectionalDockingOffset(path, _pathingAI);
            dockingDistance += offset * path.curve.GeneratedLength;
            detectedPart = path.to.Part;
            _targetSpeedWasPositiveBeforeDocking = _pathingAI.targetSpeed > 0f;
            _requestedSpeedBeforeDocking = _pathingAI.RequestedSpeed;
            isOnDockingPart = true;
        }
        else
        {
            // Otherwise the scan starts with what is left of the current curve and adds whole next
            // paths; e.g. 1.5 left, a 2-unit path, then a 2-unit path ending at a dock with offset
            // 0.5 gives 1.5 + 2 + 1 = 4.5.
            dockingDistance += path.GetRemainingCurveLength(elapsedTime, _pathingAI);

            for (int i = 0; i < _detectionTrackLimit; i++)
            {
                path = path.GetNextPath(_pathingAI, false);

                // Range is checked before the next path is added, so a dock whose offset takes the
                // total past 6 is still returned.
                if (path == null || dockingDistance >= _detectionRange)
                {
                    break;
                }

                if (path.to.Part.IsVehicleDockingSpot && IsRelevantVehicleDock(path.to.Part))
                {
                    float offset = path.to.Part.VehicleDockingSpot.GetDirectionalDockingOffset(path, _pathingAI);
                    dockingDistance += offset * path.curve.GeneratedLength;
                    detectedPart = path.to.Part;
                    break;
                }

                dockingDistance += path.curve.GeneratedLength;
            }
        }

        if (_pathingAI.HasFollowers)
        {
            // With followers the stop point moves back by the leader-to-tail distance of the wagon
            // that must sit at the dock; -1 leaves it unchanged.
            int tailIndex = DetermineTailVehicleIndexForStop(detectedPart, _pathingAI.CurrentHeading);

            if (tailIndex != -1)
            {
                dockingDistance += _pathingAI.GetDistanceFromLeaderToTailVehicle(tailIndex);
            }
        }

        if (detectedPart == null)
        {
            // Distance summed while scanning is discarded when no dock was found.
            dockingDistance = 0f;
        }

        return detectedPart;
    }

    private int DetermineTailVehicleIndexForStop(Part dockingPart, int heading)
    {
        int tailIndex = -1;

        // dockingPart is only non-null here after passing IsRelevantVehicleDock, so for a crane
        // the cargo list has at least one entry.
        if (dockingPart != null && _pathingAI.HasFollowers)
        {
            if (dockingPart.IsCrane)
            {
                // Moving backwards the last cargo wagon in the list stops at the crane; moving
                // forwards, the first.
                if (heading * _pathingAI.CurrentFlip < 0)
                {
                    _currentCargoIndex = _followerIndexWithCargoContainers.Count - 1;
                }
                else
                {
                    _currentCargoIndex = 0;
                }

                tailIndex = _followerIndexWithCargoContainers[_currentCargoIndex];
            }
            else if (dockingPart.IsStation && _currentCharacterIndex > -1)
            {
                // Stations always use the first character wagon; the -1 check keeps an empty list
                // from being indexed.
                _currentCharacterIndex = 0;
                tailIndex = _followerIndexWithCharacterContainers[_currentCharacterIndex];
            }
        }

        return tailIndex;
    }

    private void DetermineTailVehicleIndexForManualStop(Part dockingPart, int heading)
    {
        if (dockingPart != null && _pathingAI.HasFollowers)
        {
            if (dockingPart.IsCrane)
            {
                if (heading * _pathingAI.CurrentFlip < 0)
                {
                    if (_pathingAI.FollowerAIs.Count == 1)
                    {
                        _currentCargoIndex = 0;
                    }
                    else
                    {
                        _currentCargoIndex = _followerIndexWithCargoContainers.Count - 2;
                    }
                }
                else
                {
                    _currentCargoIndex = _followerIndexWithCargoContainers.Count - 1;
                }
            }
            else if (dockingPart.IsStation && _currentCharacterIndex > -1)
            {
                _currentCharacterIndex = 0;
            }
        }
    }

    private bool IsRelevantVehicleDock(Part partWithVehicleDock)
    {
        // A crane counts only with cargo wagons, a station only with character wagons or a
        // character-carrying leader.
        return (partWithVehicleDock.IsCrane && _followerIndexWithCargoContainers.Count > 0)
            || (partWithVehicleDock.IsStation && (_followerIndexWithCharacterContainers.Count > 0 || _pathingAI.Part.IsCharacterContainer));
    }

    public Part GetFirstDetectedVehiclePartWithDocking()
    {
        Part dockingPart = null;

        // The leader's current path is checked first, then each follower's in order; the first
        // path ending at a docking spot wins, without checking whether that dock is relevant.
        if (_pathingAI.CurrentPath.to.Part.IsVehicleDockingSpot)
        {
            dockingPart = _pathingAI.CurrentPath.to.Part;
        }
        else
        {
            List<FollowerAI> followers = _pathingAI.FollowerAIs;

            for (int i = 0; i < followers.Count; i++)
            {
                Part followerPart = followers[i].CurrentPath.to.Part;

                if (followerPart != null && followerPart.IsVehicleDockingSpot)
                {
                    dockingPart = followerPart;
                    break;
                }
            }
        }

        return dockingPart;
    }

    private float EaseOutExpo(float start, float end, float value)
    {
        end -= start;
        // With start 0 and end 1 this is 1 - 3^(-10 value): 0 gives 0 and 1 gives about 0.99998.
        return end * (-Mathf.Pow(3f, -10f * value / 1f) + 1f) + start;
    }

    public void DetermineFollowerStorageTypes()
    {
        // E.g. followers cargo, character, cargo give cargo list [0, 2] and character list [1].
        for (int i = 0; i < _pathingAI.FollowerAIs.Count; i++)
        {
            if (_pathingAI.FollowerAIs[i].Part.IsCargoContainer)
            {
                if (_currentCargoIndex == -1)
                {
                    _currentCargoIndex = i;
                }

                _followerIndexWithCargoContainers.Add(i);
            }

            if (_pathingAI.FollowerAIs[i].Part.IsCharacterContainer)
            {
                if (_currentCharacterIndex == -1)
                {
                    _currentCharacterIndex = i;
                }

                _followerIndexWithCharacterContainers.Add(i);
            }
        }
    }

    private int GetNextCargoSlotIndex()
    {
        int nextIndex;

        // Wraps after the last slot; with three cargo wagons, 2 goes to 0 and 0 goes to 1.
        if (_currentCargoIndex == _followerIndexWithCargoContainers.Count - 1)
        {
            nextIndex = 0;
        }
        else
        {
            nextIndex = _currentCargoIndex + 1;
        }

        return nextIndex;
    }

    private int GetNextCharacterSlotIndex()
    {
        // Wraps the same way; callers reach it only once a character container has been recorded,
        // so the count is not zero.
        return (_currentCharacterIndex + 1) % _followerIndexWithCharacterContainers.Count;
    }

    private void SwitchingWagonSpot()
    {
        // Uses the same easing as a dock approach, so a switch ends with the vehicle docked again
        // or reset to Roaming.
        _remainingDistance -= _pathingAI.TravelDistance;
        AdjustToDockingSpeed(_remainingDistance);
    }

    public void SwitchWagon()
    {
        // Needs at least two cargo wagons, a current dock and no switch already running.
        if (status != DockingStatus.SwitchingWagon && _followerIndexWithCargoContainers.Count > 1)
        {
            if (_dockingPart != null)
            {
                int followerIndex;
                FollowerAI follower;
                DetermineNextFollowerForWagonSwitch(out followerIndex, out follower);

                if (follower != null)
                {
                    int targetDir;
                    float distance = FindDockingDistanceDifference(follower, _dockingPart, follower.CurrentPath.to.Part, out targetDir);

                    // A next wagon already within 0.5 of the dock is skipped for the one after it.
                    if (IsDistanceCloseToZero(distance))
                    {
                        DetermineNextFollowerForWagonSwitch(out followerIndex, out follower);
                        distance = FindDockingDistanceDifference(follower, _dockingPart, follower.CurrentPath.to.Part, out targetDir);
                    }

                    // From here DockingUpdate counts the distance down each frame until
                    // AdjustToDockingSpeed stops the vehicle.
                    _pathingAI.SetSpeedForSwappingWagons();
                    _remainingDistance = distance;
                    status = DockingStatus.SwitchingWagon;

                    int speedSign = _pathingAI.RequestedSpeed > 0f ? 1 : -1;
                    // E.g. with three cargo wagons, slot 2 wrapping to 0 while the requested speed
                    // is positive and the target lies behind (targetDir -1) requires reversing.
                    bool mustReverseToFirst = targetDir * speedSign < 0 && _currentCargoIndex == 0;
                    // Moving on to any later slot while the requested speed is negative also
                    // reverses.
                    bool mustReverseToNext = speedSign < 0 && _currentCargoIndex > 0;

                    if (mustReverseToFirst || mustReverseToNext)
                    {
                        _pathingAI.FlipMomentum();
                        // The flag lets ResetFlippedMomentum undo this flip once the switch ends.
                        _isMomentumFlipped = true;
                    }
                }
            }
        }
    }

    private void DetermineNextFollowerForWagonSwitch(out int followerIndex, out FollowerAI followerAI)
    {
        followerIndex = -1;
        followerAI = null;

        // Advances the current slot before reading it, so each call moves one wagon along; cranes
        // use cargo slots and stations character slots.
        if (_dockingPart.IsCrane && _currentCargoIndex != -1)
        {
            _currentCargoIndex = GetNextCargoSlotIndex();
            followerIndex = _followerIndexWithCargoContainers[_currentCargoIndex];
            followerAI = _pathingAI.FollowerAIs[followerIndex];
        }
        else if (_dockingPart.IsStation && _currentCharacterIndex != -1)
        {
            _currentCharacterIndex = GetNextCharacterSlotIndex();
            followerIndex = _followerIndexWithCharacterContainers[_currentCharacterIndex];
            followerAI = _pathingAI.FollowerAIs[followerIndex];
        }
    }

    public bool IsDistanceCloseToZero(float distance)
    {
        // Open interval: exactly plus or minus 0.5 does not count as close.
        return distance > -0.5f && distance < 0.5f;
    }

    private float FindDockingDistanceDifference(FollowerAI follower, Part dockingPathPart, Part wagonPathPart, out int targetDir)
    {
        float distance = _detectionRange;
        Ixrinix.Path followerPath = follower.CurrentPath;
        int direction = _pathingAI.CurrentHeading * _pathingAI.CurrentFlip;

        // When the wagon's path already ends at the dock, the gap is the dock offset minus how far
        // it has travelled along that curve; e.g. offset 0.75 on a 4-unit curve with 1 travelled
        // gives 2.
        if (dockingPathPart == wagonPathPart)
        {
            targetDir = direction;
            float elapsedLength = follower.CurrentPath.GetElapsedCurveLength(follower.ElapsedTime, _pathingAI);
            float offset = dockingPathPart.VehicleDockingSpot.GetDirectionalDockingOffset(followerPath, _pathingAI);
            float dockingLength = offset * followerPath.curve.GeneratedLength;
            distance = dockingLength - elapsedLength;
        }
        else
        {
            targetDir = direction;
            // Otherwise the dock is looked for ahead first and, if absent or beyond range, behind,
            // with targetDir recording which way to go.
            bool found = CheckForDockingPartNearFollower(follower, false, dockingPathPart, out distance);

            if (!found || distance > _detectionRange)
            {
                targetDir = -direction;
                CheckForDockingPartNearFollower(follower, true, dockingPathPart, out distance);
            }
        }

        if (distance < 0f)
        {
            // Only the size is returned; the direction is carried by targetDir.
            distance = -distance;
        }

        return distance;
    }

    private bool CheckForDockingPartNearFollower(FollowerAI follower, bool useReverseHeading, Part dockingPathPart, out float resultingDistance)
    {
        bool found = false;
        Ixrinix.Path path = follower.CurrentPath;

        if (useReverseHeading)
        {
            // Backwards, the part already travelled on the current curve lies between wagon and
            // the paths behind; forwards, the part still ahead does.
            resultingDistance = path.GetElapsedCurveLength(follower.ElapsedTime, _pathingAI);
        }
        else
        {
            resultingDistance = path.GetRemainingCurveLength(follower.ElapsedTime, _pathingAI);
        }

        for (int i = 0; i < _detectionTrackLimit; i++)
        {
            path = path.GetNextPath(_pathingAI, useReverseHeading);

            if (path == null || resultingDistance >= _detectionRange)
            {
                break;
            }

            if (path.to.Part == dockingPathPart)
            {
                float offset = dockingPathPart.VehicleDockingSpot.GetDirectionalDockingOffset(path, _pathingAI);

                // The offset is mirrored when scanning backwards while heading and direction
                // disagree, measuring it from the other end of the curve.
                if (useReverseHeading && _pathingAI.CurrentHeading * _pathingAI.CurrentDir < 0)
                {
                    offset = 1f - offset;
                }

                resultingDistance += offset * path.curve.GeneratedLength;
                found = true;
                break;
            }

            resultingDistance += path.curve.GeneratedLength;
        }

        return found;
    }

    public void Go()
    {
        status = DockingStatus.Undocking;
        // Restores the requested speed saved when the vehicle reached its dock's path; Undocking
        // then hands over to Roaming on the next AI step.
        _pathingAI.ResetTargetSpeedForStoppedAI(_requestedSpeedBeforeDocking);
    }
}

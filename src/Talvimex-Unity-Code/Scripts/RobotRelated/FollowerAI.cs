using UnityEngine;
using Ixrinix;

public class FollowerAI : AI
{
    PathingAI   _leader;
    Path        _currentPath;
    Path        _trailHeadedPath;
    float       _elapsedTime;
    int         _retries = 10;

    public PathingAI Leader { get { return _leader; } set { _leader = value; } }
    public Path CurrentPath { get { return _currentPath; } set { _currentPath = value; } }
    public float ElapsedTime { get { return _elapsedTime; } set { _elapsedTime = value; } }

    public void LeaderPickUp()
    {
        part.CeaseAllBlocks();
    }

    /// <summary>
    /// Releases the block on the previous path's target part before repositioning, then blocks the
    /// new one. curveTime and distance come back ready for the next follower in the chain.
    /// </summary>
    public Path UpdateFollower(Path processPath, ref float curveTime, ref float distance, int debugID)
    {
        if (_currentPath != null)
            part.CeaseBlock(_currentPath.to.Part);

        _currentPath = GetValidFollowerPositionOnPath(processPath, ref curveTime, ref distance, debugID);
        if (_currentPath != null)
        {
            UpdateRotation(_elapsedTime);
            //Set the part's blocked status of the next part
            part.EnforceBlock(_currentPath.to.Part);
        }

        return _currentPath;
    }

    /// <summary>
    /// Places this follower behind a point on the leader's path, hopping to trailing paths when the
    /// offset falls off the current one. Example: length 10, curveTime 0.5, distance 1, FrontLength
    /// 2, moving forward gives 5 - 3 = 2.
    /// </summary>
    Path GetValidFollowerPositionOnPath(Path path, ref float curveTime, ref float distance, int debugID)
    {
        //               current movement direction
        float physicsDir = (_leader.CurrentFlip * _leader.CurrentDir);
        //    Final Offset      =  position - (distance + vehicleLength) * direction and path flips
        float offsetTemp = path.curve.GeneratedLength * curveTime - (distance + Vehicle.FrontLength) * physicsDir;
        curveTime = 0; //We are now trying to figure out where on the path we should be placed

        // At most _retries hops. If none fits, the last path reached is returned and the follower
        // is not moved.
        for (int i = 0; i < _retries; i++)
        {
            //If our offset is valid 
            bool valid = offsetTemp >= 0 && offsetTemp <= path.curve.GeneratedLength;
            if (valid)
            {
                _elapsedTime = Mathf.Clamp01(offsetTemp * path.curve.GeneratedLengthDivisor);
                _transform.position = path.GetGeneratedPoint(_elapsedTime);

                // With curveTime now 0, the next follower's offset becomes this offset minus
                // RearLength and its own FrontLength (plus, when moving backward), so followers
                // line up end to end.
                if (physicsDir > 0) distance = -offsetTemp + Vehicle.RearLength * physicsDir;
                else distance = offsetTemp - Vehicle.RearLength * physicsDir;                

                break;
            }

            //We know the path was not valid so iterate onto the next one
            float toSubtract = path.curve.GeneratedLength;

            //Based on direction get the next path
            path = path.GetTrailingConnectedPath(_leader);

            if (path == null)
                break;

            //If the offset is below zero... it needs to be changed to above zero
            if (offsetTemp < 0)
            {
                // For example, -3 carried onto a trailing path of length 8 becomes 5.
                offsetTemp = path.curve.GeneratedLength + offsetTemp;
            }
            //Offset is above the length of the path. So we can add some, while subtracting the length of the previous path
            else
            {
                offsetTemp -= toSubtract;
            }
        }

        return path;
    }

    void UpdatePosition(float elapsedTime)
    {
        _transform.position = Vector3.MoveTowards(_transform.position, _currentPath.GetGeneratedPoint(elapsedTime), _leader.TimeStep);
    }

    void UpdateRotation(float elapsedTime)
    {
        // The look direction takes the sign of path reversal, leader direction and flip combined.
        Vector3 point = _transform.position + _currentPath.GetDirection(elapsedTime) * 
                        _currentPath.ReversedFloat * _leader.CurrentDir * _leader.CurrentFlip;
        _transform.LookAt(point, Vector3.up);
    }
}

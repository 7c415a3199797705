/*
 * Raycasts along the track ahead of a PathingAI to find vehicles in the way within a distance
 * budget. The rays follow the curve's precomputed ray points: first from the vehicle to the next
 * point, then along the rest of the current curve, then through the following paths given by
 * GetNextPath. checkedDistance adds up the length covered, ending at the hit distance when
 * something blocks. A missing next path counts as blocked. Init must be called before any check.
 */
using Ixrinix;
using UnityEngine;

public class PathingCollisionHelper : MonoBehaviour
{
	/// <summary>
	/// Rays are cast 0.5 units above the track points.
	/// </summary>
	private static readonly Vector3 _pathCheckHeight = Vector3.up * 0.5f;

	private PathingAI _pathingAI;

	public void Init(PathingAI pathingAI)
	{
		_pathingAI = pathingAI;
	}

	/// <summary>
	/// Returns true when a vehicle lies within clearPathDistance plus the avoidance distance along
	/// the track. checkedDistance reports how far along the track the check got, and Update
	/// force-stops the train when it is under 1.
	/// </summary>
	public bool CheckVehicleCollision(float clearPathDistance, float frontalCollisionAvoidanceDistance, out RaycastHit hit, out float checkedDistance)
	{
		hit = default(RaycastHit);
		float maxDistance = clearPathDistance + frontalCollisionAvoidanceDistance;
		bool isBlocked = false;
		Path path;
		Transform startTransform;
		float elapsedTime;

		// Find initial transform, relative path and relative elapsed time
		if (_pathingAI.CurrentHeading * _pathingAI.CurrentFlip < 0 && _pathingAI.HasFollowers)
		{
			// Moving backward with followers, the check starts from the rearmost follower instead
			// of the leader.
			FollowerAI rearmostFollower = _pathingAI.RearmostFollower;
			path = rearmostFollower.CurrentPath;
			startTransform = rearmostFollower.Transform;
			elapsedTime = rearmostFollower.ElapsedTime;
		}

		else
		{
			startTransform = _pathingAI.Transform;
			path = _pathingAI.CurrentPath;
			// The leader's time can briefly be outside 0..1, so it is clamped before being turned
			// into a ray index.
			elapsedTime = Mathf.Clamp01(_pathingAI.ElapsedTime);
		}

		// Ensure elapsed time direction agrees with path direction
		elapsedTime = (path.isReversed ? (1f - elapsedTime) : elapsedTime);

		// Get relative path curve
		BezierCurve curve = path.curve;

		// Determine final heading while considering movement reversal due flipped vehicles or reverse direction flags
		int heading = _pathingAI.CurrentHeading * path.ReversedInt * _pathingAI.CurrentDir;
		checkedDistance = 0f;
		// The last valid index into the curve's ray points.
		int lastRayIndex = curve.RaycastPath.Length - 1;

		// Determined current raycast transform index by current elapsed time on curves, then determine next raycast index in based on computed heading
		int rayIndex;
		int endRayIndex;
		// Example with lastRayIndex 10 and time 0.37: moving backward starts at index 3 and heads
		// to 0, while moving forward starts at index 4 and heads to 10.
		if (heading < 0)
		{
			rayIndex = (int)(lastRayIndex * elapsedTime);
			endRayIndex = 0;
		}
		else
		{
			rayIndex = (int)(lastRayIndex * elapsedTime) + 1;
			endRayIndex = lastRayIndex;
		}
		// The first ray goes from the vehicle itself to the next ray point, limited to the budget
		// that remains.
		if (rayIndex >= 0 && rayIndex < curve.RaycastPath.Length)
		{
			Vector3 from = startTransform.position + _pathCheckHeight;
			Vector3 to = curve.GetRayPoint(rayIndex) + _pathCheckHeight;
			float distanceToRayPoint = Vector3.Distance(from, to);
			float remainingDistance = maxDistance - checkedDistance;
			float checkDistance = Mathf.Min(remainingDistance, distanceToRayPoint);
			isBlocked = CollisionCheckPoints(from, to, out hit, checkDistance, Color.green);
			if (isBlocked)
			{
				// A hit ends the budget at the hit distance. A clear ray adds the length checked.
				checkedDistance += hit.distance;
			}
			else
			{
				checkedDistance += checkDistance;
			}
		}
		
		// Clear collision path segment, iterate over the curve
		if (!isBlocked && checkedDistance < maxDistance)
		{
			// Walks ray points in the heading direction until it reaches the end index or index 0,
			// the budget runs out, or a hit occurs.
			int i = rayIndex;
			while (i != endRayIndex && i > 0 && i < curve.RaycastPath.Length)
			{
				if (checkedDistance > maxDistance)
				{
					break;
				}

				Vector3 from = curve.GetRayPoint(i) + _pathCheckHeight;
				Vector3 to = curve.GetRayPoint(i + heading) + _pathCheckHeight;
				int previousIndex = Mathf.Max(i - 1, 0);
				float remainingDistance = maxDistance - checkedDistance;
				float segmentLength = curve.RaycastDistance[previousIndex];
				float checkDistance = Mathf.Min(remainingDistance, segmentLength);
				isBlocked = CollisionCheckPoints(from, to, out hit, checkDistance, Color.yellow);
				if (isBlocked)
				{
					checkedDistance += hit.distance;
					break;
				}
				checkedDistance += checkDistance;
				i += heading;
			}
		}

		// While there is nothing in the way, and we are within the clear path distance
		while (!isBlocked && checkedDistance < maxDistance)
		{
			// Get next path and determine whether it's a valid candidate
			path = path.GetNextPath(_pathingAI, false);
			// End of track counts as an obstacle, so the train stops before running off.
			if (path == null)
			{
				isBlocked = true;
				break;
			}
			curve = path.curve;


			// Determine reversed path
			if (path.ReversedInt < 0)
			{
				// On a reversed path the ray points are walked from last to first.
				for (int i = curve.RaycastPath.Length - 1; i > 0; i--)
				{
					if (checkedDistance > maxDistance)
					{
						break;
					}
					Vector3 from = curve.GetRayPoint(i) + _pathCheckHeight;
					Vector3 to = curve.GetRayPoint(i - 1) + _pathCheckHeight;
					float remainingDistance = maxDistance - checkedDistance;
					float segmentLength = curve.RaycastDistance[i - 1];
					float checkDistance = Mathf.Min(remainingDistance, segmentLength);
					isBlocked = CollisionCheckPoints(from, to, out hit, checkDistance, Color.magenta);
					if (isBlocked)
					{
						checkedDistance += hit.distance;
						break;
					}
					checkedDistance += checkDistance;
				}

			}

			// Determine normal path
			else
			{
				// On a normal path the ray points are walked first to last, with each ray raised a
				// further 0.1.
				for (int i = 0; i < curve.RaycastPath.Length - 1; i++)
				{
					if (checkedDistance > maxDistance)
					{
						break;
					}
					Vector3 from = curve.GetRayPoint(i) + _pathCheckHeight;
					Vector3 to = curve.GetRayPoint(i + 1) + _pathCheckHeight;
					float remainingDistance = maxDistance - checkedDistance;
					float segmentLength = curve.RaycastDistance[i];
					float checkDistance = Mathf.Min(remainingDistance, segmentLength);
					isBlocked = CollisionCheckPoints(from + Vector3.up * 0.1f, to + Vector3.up * 0.1f, out hit, checkDistance, Color.magenta);
					if (isBlocked)
					{
						checkedDistance += hit.distance;
						break;
					}
					checkedDistance += checkDistance;
				}
			}
		}
		return isBlocked;
	}

	/// <summary>
	/// Used only when attaching: it checks distanceToCheck units of track from the leader. Without
	/// followers it always reports clear.
	/// </summary>
	public bool CheckPlacementCollision(float distanceToCheck)
	{
		bool isBlocked = false;
		if (_pathingAI.HasFollowers)
		{
			RaycastHit hit = default(RaycastHit);
			Transform startTransform = _pathingAI.Transform;
			Path nextPath = _pathingAI.CurrentPath;
			BezierCurve curve = nextPath.curve;
			float elapsedTime = Mathf.Clamp01(_pathingAI.ElapsedTime);
			// Turns the time into the curve's own orientation, as in CheckVehicleCollision.
			elapsedTime = (nextPath.isReversed ? (1f - elapsedTime) : elapsedTime);
			int heading = _pathingAI.CurrentHeading * nextPath.ReversedInt * _pathingAI.CurrentDir;
			float checkedDistance = 0f;
			int lastRayIndex = curve.RaycastPath.Length - 1;
			int startIndex = 0;
			// Rounded up, so time 0.37 with lastRayIndex 10 gives 4.
			int endRayIndex = Mathf.CeilToInt(lastRayIndex * elapsedTime);
			if (startIndex >= 0 && startIndex < curve.RaycastPath.Length)
			{
				// The first ray goes from the leader to the first ray point of its current curve.
				Vector3 from = startTransform.position + _pathCheckHeight;
				Vector3 to = curve.GetRayPoint(startIndex) + _pathCheckHeight;
				float distanceToRayPoint = Vector3.Distance(from, to);
				float remainingDistance = distanceToCheck - checkedDistance;
				float checkDistance = Mathf.Min(remainingDistance, distanceToRayPoint);
				isBlocked = CollisionCheckPoints(from, to, out hit, checkDistance, Color.green, isPlacement: true);
				if (isBlocked)
				{
					checkedDistance += hit.distance;
				}
				else
				{
					checkedDistance += checkDistance;
				}
			}
			if (!isBlocked && checkedDistance < distanceToCheck)
			{
				int i = startIndex;
				while (i != endRayIndex && i > 0 && i < curve.RaycastPath.Length)
				{
					if (checkedDistance > distanceToCheck)
					{
						break;
					}
					Vector3 from = curve.GetRayPoint(i) + _pathCheckHeight;
					Vector3 to = curve.GetRayPoint(i - 1) + _pathCheckHeight;
					int previousIndex = Mathf.Max(i - 1, 0);
					float remainingDistance = distanceToCheck - checkedDistance;
					float segmentLength = curve.RaycastDistance[previousIndex];
					float checkDistance = Mathf.Min(remainingDistance, segmentLength);
					isBlocked = CollisionCheckPoints(from, to, out hit, checkDistance, Color.yellow, isPlacement: true);
					if (isBlocked)
					{
						checkedDistance += hit.distance;
						break;
					}
					checkedDistance += checkDistance;
					i += heading;
				}
			}
			while (!isBlocked && checkedDistance < distanceToCheck)
			{
				// The second argument is true only while nextPath is still the leader's current
				// path.
				nextPath = nextPath.GetNextPath(_pathingAI, nextPath == _pathingAI.CurrentPath);
				if (nextPath == null)
				{
					// Running out of track during placement counts as blocked, so AttachToPath
					// returns false.
					isBlocked = true;
					break;
				}
				curve = nextPath.curve;
				if (nextPath.ReversedInt < 0)
				{
					for (int i = curve.RaycastPath.Length - 1; i > 0; i--)
					{
						if (checkedDistance > distanceToCheck)
						{
							break;
						}
						Vector3 from = curve.GetRayPoint(i) + _pathCheckHeight;
						Vector3 to = curve.GetRayPoint(i - 1) + _pathCheckHeight;
						float remainingDistance = distanceToCheck - checkedDistance;
						float segmentLength = curve.RaycastDistance[i - 1];
						float checkDistance = Mathf.Min(remainingDistance, segmentLength);
						isBlocked = CollisionCheckPoints(from, to, out hit, checkDistance, Color.magenta, isPlacement: true);
						if (isBlocked)
						{
							checkedDistance += hit.distance;
							break;
						}
						checkedDistance += checkDistance;
					}
					// The reversed walk is done for this path, so the next one is fetched without
					// running the forward loop.
					continue;
				}
				for (int i = 0; i < curve.RaycastPath.Length - 1; i++)
				{
					if (checkedDistance > distanceToCheck)
					{
						break;
					}
					Vector3 from = curve.GetRayPoint(i) + _pathCheckHeight;
					Vector3 to = curve.GetRayPoint(i + 1) + _pathCheckHeight;
					float remainingDistance = distanceToCheck - checkedDistance;
					float segmentLength = curve.RaycastDistance[i];
					float checkDistance = Mathf.Min(remainingDistance, segmentLength);
					isBlocked = CollisionCheckPoints(from + Vector3.up * 0.1f, to + Vector3.up * 0.1f, out hit, checkDistance, Color.magenta, isPlacement: true);
					if (isBlocked)
					{
						checkedDistance += hit.distance;
						break;
					}
					checkedDistance += checkDistance;
				}
			}
		}
		else
		{
			isBlocked = false;
		}
		return isBlocked;
	}

	private bool CollisionCheckPoints(Vector3 point1, Vector3 point2, out RaycastHit hit, float maxDistance, Color debugColor, bool isPlacement = false)
	{
		// Casts from point1 toward point2 against the vehicle layer mask only, up to maxDistance.
		// That limit can be shorter than the segment once the budget is nearly used up.
		return Physics.Raycast(point1, (point2 - point1).normalized, out hit, maxDistance, Layers.vehicleMask);
	}
}

using Ixrinix;
using UnityEngine;

public class PathingCollisionHelper : MonoBehaviour
{
	private static readonly Vector3 _pathCheckHeight = Vector3.up * 0.5f;

	private PathingAI _pathingAI;

	public void Init(PathingAI pathingAI)
	{
		_pathingAI = pathingAI;
	}

	public bool CheckVehicleCollision(float clearPathDistance, float frontalCollisionAvoidanceDistance, out RaycastHit hit, out float checkedDistance)
	{
		hit = default(RaycastHit);
		float num = clearPathDistance + frontalCollisionAvoidanceDistance;
		bool flag = false;
		Path path;
		Transform transform;
		float num2;

		// Find initial transform, relative path and relative elapsed time
		if (_pathingAI.CurrentHeading * _pathingAI.CurrentFlip < 0 && _pathingAI.HasFollowers)
		{
			FollowerAI rearmostFollower = _pathingAI.RearmostFollower;
			path = rearmostFollower.CurrentPath;
			transform = rearmostFollower.Transform;
			num2 = rearmostFollower.ElapsedTime;
		}

		else
		{
			transform = _pathingAI.Transform;
			path = _pathingAI.CurrentPath;
			num2 = Mathf.Clamp01(_pathingAI.ElapsedTime);
		}

		// Ensure elapsed time direction agrees with path direction
		num2 = (path.isReversed ? (1f - num2) : num2);

		// Get relative path curve
		BezierCurve curve = path.curve;

		// Determine final heading while considering movement reversal due flipped vehicles or reverse direction flags
		int num3 = _pathingAI.CurrentHeading * path.ReversedInt * _pathingAI.CurrentDir;
		checkedDistance = 0f;
		int num4 = curve.RaycastPath.Length - 1;

		// Determined current raycast transform index by current elapsed time on curves, then determine next raycast index in based on computed heading
		int num5;
		int num6;
		if (num3 < 0)
		{
			num5 = (int)((float)num4 * num2);
			num6 = 0;
		}
		else
		{
			num5 = (int)((float)num4 * num2) + 1;
			num6 = num4;
		}
		if (num5 >= 0 && num5 < curve.RaycastPath.Length)
		{
			Vector3 point = transform.position + _pathCheckHeight;
			Vector3 point2 = curve.GetRayPoint(num5) + _pathCheckHeight;
			float num7 = Vector3.Distance(point, point2);
			float num8 = num - checkedDistance;
			float num9 = ((!(num8 < num7)) ? num7 : num8);
			flag = CollisionCheckPoints(point, point2, out hit, num9, Color.green);
			if (flag)
			{
				checkedDistance += hit.distance;
			}
			else
			{
				checkedDistance += num9;
			}
		}
		
		// Clear collision path segment, iterate over the curve
		if (!flag && checkedDistance < num)
		{
			int num10 = num5;
			while (num10 != num6 && num10 > 0 && num10 < curve.RaycastPath.Length)
			{
				if (checkedDistance > num)
				{
					break;
				}

				Vector3 point3 = curve.GetRayPoint(num10) + _pathCheckHeight;
				Vector3 point4 = curve.GetRayPoint(num10 + num3) + _pathCheckHeight;
				int num11 = Mathf.Max(num10 - 1, 0);
				float num12 = num - checkedDistance;
				float num13 = curve.RaycastDistance[num11];
				float num14 = ((!(num12 < num13)) ? num13 : num12);
				flag = CollisionCheckPoints(point3, point4, out hit, num14, Color.yellow);
				if (flag)
				{
					checkedDistance += hit.distance;
					break;
				}
				checkedDistance += num14;
				num10 += num3;
			}
		}

		// While there is nothing in the way, and we are within the clear path distance
		while (!flag && checkedDistance < num)
		{
			// Get next path and determine whether it's a valid candidate
			path = path.GetNextPath(_pathingAI, false);
			if (path == null)
			{
				flag = true;
				break;
			}
			curve = path.curve;


			// Determine reversed path
			if (path.ReversedInt < 0)
			{
				for (int num15 = curve.RaycastPath.Length - 1; num15 > 0; num15--)
				{
					if (checkedDistance > num)
					{
						break;
					}
					Vector3 point5 = curve.GetRayPoint(num15) + _pathCheckHeight;
					Vector3 point6 = curve.GetRayPoint(num15 - 1) + _pathCheckHeight;
					float num16 = num - checkedDistance;
					float num17 = curve.RaycastDistance[num15 - 1];
					float num18 = ((!(num16 < num17)) ? num17 : num16);
					flag = CollisionCheckPoints(point5, point6, out hit, num18, Color.magenta);
					if (flag)
					{
						checkedDistance += hit.distance;
						break;
					}
					checkedDistance += num18;
				}

			}

			// Determine normal path
			else
			{
				for (int num19 = 0; num19 < curve.RaycastPath.Length - 1; num19++)
				{
					if (checkedDistance > num)
					{
						break;
					}
					Vector3 point7 = curve.GetRayPoint(num19) + _pathCheckHeight;
					Vector3 point8 = curve.GetRayPoint(num19 + 1) + _pathCheckHeight;
					float num20 = num - checkedDistance;
					float num21 = curve.RaycastDistance[num19];
					float num22 = ((!(num20 < num21)) ? num21 : num20);
					flag = CollisionCheckPoints(point7 + Vector3.up * 0.1f, point8 + Vector3.up * 0.1f, out hit, num22, Color.magenta);
					if (flag)
					{
						checkedDistance += hit.distance;
						break;
					}
					checkedDistance += num22;
				}
			}
		}
		return flag;
	}

	public bool CheckPlacementCollision(float distanceToCheck)
	{
		bool flag = false;
		if (_pathingAI.HasFollowers)
		{
			RaycastHit hit = default(RaycastHit);
			Transform transform = _pathingAI.Transform;
			Path nextPath = _pathingAI.CurrentPath;
			BezierCurve curve = nextPath.curve;
			float elapsedTime = Mathf.Clamp01(_pathingAI.ElapsedTime);
			elapsedTime = (nextPath.isReversed ? (1f - elapsedTime) : elapsedTime);
			int num = _pathingAI.CurrentHeading * nextPath.ReversedInt * _pathingAI.CurrentDir;
			float num2 = 0f;
			int num3 = curve.RaycastPath.Length - 1;
			int num4 = 0;
			int num5 = Mathf.CeilToInt((float)num3 * elapsedTime);
			if (num4 >= 0 && num4 < curve.RaycastPath.Length)
			{
				Vector3 point = transform.position + _pathCheckHeight;
				Vector3 point2 = curve.GetRayPoint(num4) + _pathCheckHeight;
				float num6 = Vector3.Distance(point, point2);
				float num7 = distanceToCheck - num2;
				float num8 = ((!(num7 < num6)) ? num6 : num7);
				flag = CollisionCheckPoints(point, point2, out hit, num8, Color.green, isPlacement: true);
				if (flag)
				{
					num2 += hit.distance;
				}
				else
				{
					num2 += num8;
				}
			}
			if (!flag && num2 < distanceToCheck)
			{
				int num9 = num4;
				while (num9 != num5 && num9 > 0 && num9 < curve.RaycastPath.Length)
				{
					if (num2 > distanceToCheck)
					{
						break;
					}
					Vector3 point3 = curve.GetRayPoint(num9) + _pathCheckHeight;
					Vector3 point4 = curve.GetRayPoint(num9 - 1) + _pathCheckHeight;
					int num10 = Mathf.Max(num9 - 1, 0);
					float num11 = distanceToCheck - num2;
					float num12 = curve.RaycastDistance[num10];
					float num13 = ((!(num11 < num12)) ? num12 : num11);
					flag = CollisionCheckPoints(point3, point4, out hit, num13, Color.yellow, isPlacement: true);
					if (flag)
					{
						num2 += hit.distance;
						break;
					}
					num2 += num13;
					num9 += num;
				}
			}
			while (!flag && num2 < distanceToCheck)
			{
				nextPath = nextPath.GetNextPath(_pathingAI, nextPath == _pathingAI.CurrentPath);
				if (nextPath == null)
				{
					flag = true;
					break;
				}
				curve = nextPath.curve;
				if (nextPath.ReversedInt < 0)
				{
					for (int num14 = curve.RaycastPath.Length - 1; num14 > 0; num14--)
					{
						if (num2 > distanceToCheck)
						{
							break;
						}
						Vector3 point5 = curve.GetRayPoint(num14) + _pathCheckHeight;
						Vector3 point6 = curve.GetRayPoint(num14 - 1) + _pathCheckHeight;
						float num15 = distanceToCheck - num2;
						float num16 = curve.RaycastDistance[num14 - 1];
						float num17 = ((!(num15 < num16)) ? num16 : num15);
						flag = CollisionCheckPoints(point5, point6, out hit, num17, Color.magenta, isPlacement: true);
						if (flag)
						{
							num2 += hit.distance;
							break;
						}
						num2 += num17;
					}
					continue;
				}
				for (int num18 = 0; num18 < curve.RaycastPath.Length - 1; num18++)
				{
					if (num2 > distanceToCheck)
					{
						break;
					}
					Vector3 point7 = curve.GetRayPoint(num18) + _pathCheckHeight;
					Vector3 point8 = curve.GetRayPoint(num18 + 1) + _pathCheckHeight;
					float num19 = distanceToCheck - num2;
					float num20 = curve.RaycastDistance[num18];
					float num21 = ((!(num19 < num20)) ? num20 : num19);
					flag = CollisionCheckPoints(point7 + Vector3.up * 0.1f, point8 + Vector3.up * 0.1f, out hit, num21, Color.magenta, isPlacement: true);
					if (flag)
					{
						num2 += hit.distance;
						break;
					}
					num2 += num21;
				}
			}
		}
		else
		{
			flag = false;
		}
		return flag;
	}

	private bool CollisionCheckPoints(Vector3 point1, Vector3 point2, out RaycastHit hit, float maxDistance, Color debugColor, bool isPlacement = false)
	{
		Vector3 a = (point2 - point1).normalized;
		bool flag = Physics.Raycast(point1, a, out hit, maxDistance, Layers.vehicleMask);
		return flag;
	}
}

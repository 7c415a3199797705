/*
 * Holds a single scene-wide grid defined by its transform position, cell size and world size, and
 * exposes it through static members that read the last awakened instance. Awake derives the world
 * bounds, slightly smaller placement bounds, and a horizontal plane through the origin. Static
 * helpers snap positions to cells, clamp them into the bounds, and project screen points onto the
 * plane. Most statics dereference the instance without a null check, so they need a live
 * WorldGrid.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldGrid : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// Edge length of one cell in world units, also used as the snapping range; positions are
	/// divided by it when snapping.
	/// </summary>
	public float gridSize;
	/// <summary>
	/// The x component is the extent along world X, and the y component is the extent along world
	/// Z.
	/// </summary>
	public Vector2 worldSize;

	Vector3 gridOrigin;
	Bounds worldBounds;
	Bounds placementBounds;
	Plane gridPlane;

	#endregion // Variables

	#region Statics
	public static Vector3 Origin
	{
		get
		{
			return instance.gridOrigin;
		}
	}

	public static float SnappingRange
	{
		get
		{
			return instance.gridSize;
		}
	}

	public static float SqrSnappingRange
	{
		get
		{
			// For example, a gridSize of 2 gives 4.
			return SnappingRange * SnappingRange;
		}
	}

	public static Plane GridPlane
	{
		get
		{
			return instance.gridPlane;
		}
	}

	public static Vector3 GetClosestGridPosition(Vector3 position, bool ignoreBounds)
	{
		Vector3 retval = Vector3.zero;
		// Without a grid instance the result is Vector3.zero.
		if (instance != null)
		{
			// Snaps relative to the origin; with origin x 0 and size 2, x 3.1 gives Round(1.55) =
			// 2, so x is 4. Mathf.Round sends .5 to the even number, so x 1 gives 0.
			float x = instance.gridOrigin.x + Mathf.Round((position.x - instance.gridOrigin.x) / instance.gridSize) * instance.gridSize;
			float z = instance.gridOrigin.z + Mathf.Round((position.z - instance.gridOrigin.z) / instance.gridSize) * instance.gridSize;

			// Height is always set to the origin's height.
			retval = new Vector3(x, instance.gridOrigin.y, z);

			if(!ignoreBounds)
				retval = GetPositionWithinBounds(retval);
		}
		return retval;
	}

	public static Vector3 GetPositionWithinBounds(Vector3 position, bool isForced = false)
	{
		// Only X and Z are clamped, and Y passes through unchanged; isForced runs the clamp even
		// for points the bounds already contain.
		if (isForced || !instance.worldBounds.Contains(position))
		{
			Vector3 max = instance.worldBounds.max;
			Vector3 min = instance.worldBounds.min;

			if (position.x < min.x)
			{
				position.x = min.x;

			}
			else if (position.x > max.x)
			{
				position.x = max.x;
			}

			if (position.z < min.z)
			{
				position.z = min.z;
			}
			else if (position.z > max.z)
			{
				position.z = max.z;
			}
		}
		
		return position;
	}

	public static Vector3 GetClosestPointWithinBounds(Vector3 position)
	{
		// Unlike GetPositionWithinBounds, this also clamps Y, onto the zero-height bounds at
		// origin height.
		return instance.worldBounds.ClosestPoint(position);
	}

	public static Vector3 GetPositionWithinPlacementBounds(Vector3 position)
	{
		// Placement bounds are 99% of the world size, so a 100-unit-wide world clamps X to within
		// 49.5 of the origin.
		return instance.placementBounds.ClosestPoint(position);
	}

	public static Vector3 GetWorldPositionOnGridPlane(Camera camera, Vector3 screenPosition)
	{
		Ray ray = camera.ScreenPointToRay(screenPosition);
		
		float distance;
		
		instance.gridPlane.Raycast(ray, out distance);
		
		Vector3 result = ray.GetPoint(distance);
		
		return result;
	}

	public static bool IsPositionWithinBounds(Vector3 position)
	{
		Vector3 positionOnGrid = position;
		// Y is flattened to origin height so that only X and Z decide containment against the
		// zero-height bounds.
		positionOnGrid.y = instance.gridOrigin.y;

		return instance.worldBounds.Contains(positionOnGrid);
	}

	/// <summary>
	/// This only returns the vector in GridUnits.  It does not multiply by the gridSize.
	/// </summary>
	/// <returns>The to even grid units.</returns>
	/// <param name="vector">Vector.</param>
	public static Vector3 ConvertToEvenGridUnits(Vector3 vector)
	{
		// Unlike GetClosestGridPosition, this ignores the origin; with size 2, x 5 gives
		// Round(2.5) = 2.
		float x = Mathf.Round(vector.x / instance.gridSize);
		float z = Mathf.Round(vector.z / instance.gridSize);

		return new Vector3(x, 0.0f, z);
	}

	public static float Size
	{
		get
		{
			// The only static member here that tolerates a missing instance, returning 0.
			if (instance == null)
				return 0;
			
			return instance.gridSize;
		}
		
	}

	public static Vector2 WorldSize
	{
		get
		{
			return instance.worldSize;
		}
	}
	#endregion // Statics

	#region MonoBehaviour
	void Awake()
	{
		// The last WorldGrid to awaken becomes the one all statics read.
		instance = this;

		gridOrigin = transform.position;

		worldBounds = new Bounds(
			gridOrigin,
			new Vector3(worldSize.x, 0, worldSize.y));

		placementBounds = new Bounds(
			gridOrigin,
			new Vector3(worldSize.x * 0.99f, 0, worldSize.y * 0.99f));
		
		// The plane faces up and passes through the origin, at the same height as the bounds.
		gridPlane = new Plane(Vector3.up, instance.gridOrigin);
	}

	void OnDestroy()
	{
		// After this, the unguarded statics throw a NullReferenceException until another WorldGrid
		// awakens.
		instance = null;
	}
	#endregion // MonoBehaviour

	#region Singleton
	private static WorldGrid instance;
	#endregion // Singleton

	#region SnappingViewInfo
	private Dictionary<SnapPoint, GameObject> highlightAreas;
	#endregion // SnappingViewInfo
}

/*
 * Maps collider instance IDs to their owning Part in three static dictionaries: every registered
 * collider, touch colliders and collision colliders. Registering a touch or collision collider
 * also adds it to the general map, so GetPart resolves all of them, while IsTouchCollider and
 * IsCollisionCollider report which role a collider was registered with. Unregistering removes the
 * ID from all three maps.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ReferenceManager
{
	/// <summary>
	/// Keyed by Collider.GetInstanceID rather than by the collider itself.
	/// </summary>
	private static Dictionary<int, Part> colliderIdToPartMapping = new Dictionary<int, Part>();
	private static Dictionary<int, Part> touchColliderIdToPartMapping = new Dictionary<int, Part>();
	private static Dictionary<int, Part> collisionColliderIdToPartMapping = new Dictionary<int, Part>();

	//part collider
	public static Part GetPart(Collider collider)
	{
		Part part = null;
		
		if (collider != null)
		{
			// A null collider yields null instead of throwing.
			part = GetPart(collider.GetInstanceID());
		}
		
		return part;
	}

	public static bool IsPart(Collider collider)
	{
		if (collider != null)
		{
			return colliderIdToPartMapping.ContainsKey(collider.GetInstanceID());
		}

		return false;
	}

	//touch collider
	public static bool IsTouchCollider(Collider collider)
	{
		if (collider != null)
		{
			return touchColliderIdToPartMapping.ContainsKey(collider.GetInstanceID());
		}

		return false;
	}
	
	//collision collider
	public static bool IsCollisionCollider(Collider collider)
	{
		if (collider != null)
		{
			return collisionColliderIdToPartMapping.ContainsKey(collider.GetInstanceID());
		}
		
		return false;
	}

	//get part
	public static Part GetPart(int childInstanceId)
	{
		Part part = null;
		
		// TryGetValue leaves part null when the ID was never registered.
		colliderIdToPartMapping.TryGetValue(childInstanceId, out part);
		
		return part;
	}

	public static void RegisterTouchCollider(Part owner, Collider touchCollider)
	{
		if (owner != null && touchCollider != null)
		{
			int id = touchCollider.GetInstanceID();
			
			// A repeat registration is ignored and keeps the first owner; RegisterCollider is only
			// reached for a new ID.
			if (!touchColliderIdToPartMapping.ContainsKey(id))
			{
				touchColliderIdToPartMapping.Add(id, owner);

				RegisterCollider(owner, touchCollider);
			}
		}
		else
		{
			Debug.LogWarning("ReferenceManager failed to register touch collider!", owner);
		}
	}
	
	public static void RegisterCollisionCollider(Part owner, Collider collisionCollider)
	{
		if (owner != null && collisionCollider != null)
		{
			int id = collisionCollider.GetInstanceID();
			
			if (!collisionColliderIdToPartMapping.ContainsKey(id))
			{
				collisionColliderIdToPartMapping.Add(id, owner);

				RegisterCollider(owner, collisionCollider);
			}
		}
		else
		{
			Debug.LogWarning("ReferenceManager failed to register collision collider!");
		}
	}

	public static void RegisterCollider(Part owner, Collider collider)
	{
		if (owner != null && collider != null)
		{
			int id = collider.GetInstanceID();

			// Also ignores duplicates, so an ID already in the general map keeps its first owner
			// even if a later touch or collision registration names another part.
			if (!colliderIdToPartMapping.ContainsKey(id))
			{
				colliderIdToPartMapping.Add(id, owner);
			}
		}
		else
		{
			Debug.LogWarning("ReferenceManager failed to register collider!");
		}
	}

	public static void UnregisterCollider(Collider collider)
	{
		if (collider != null)
		{
			int id = collider.GetInstanceID();

			// Dictionary.Remove returns false on a missing key without throwing, so unregistering
			// an unknown collider is harmless.
			colliderIdToPartMapping.Remove(id);
			touchColliderIdToPartMapping.Remove(id);
			collisionColliderIdToPartMapping.Remove(id);
		}
	}
}

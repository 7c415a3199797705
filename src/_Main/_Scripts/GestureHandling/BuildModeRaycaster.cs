using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Physics raycaster that also routes pointer events to the build camera object when the ray hits
/// nothing, so empty space can still be clicked or dragged.
/// </summary>
public class BuildModeRaycaster : PhysicsRaycaster 
{
	public GameObject buildModeCameraObject;
	private PointerEventData eventDataFromRaycast;

	public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
	{
		if (eventCamera == null)
		{ 
			return;
		}

		eventDataFromRaycast = eventData;
		Ray ray = eventCamera.ScreenPointToRay(eventData.position);
		// The ray covers the camera's whole clip range.
		float dist = eventCamera.farClipPlane - eventCamera.nearClipPlane;

		RaycastHit[] hits = Physics.RaycastAll(ray, dist, finalEventMask);

		//If more than one part is on the way of the ray, sort them to find closest to camera
		if(hits.Length > 1)
		{
			// The camera's world height is used as the depth for this point. Hits are then ordered
			// by squared distance from it to each collider's bounds center, not by hit distance
			// along the ray.
			Vector3 pointerWorldPosition = eventCamera.ScreenToWorldPoint(new Vector3(eventDataFromRaycast.position.x, eventDataFromRaycast.position.y, eventCamera.transform.position.y));

			//sort hits by dist to camera
			System.Array.Sort(hits, delegate(RaycastHit hit1, RaycastHit hit2)
			{
				return (pointerWorldPosition - hit1.collider.bounds.center).sqrMagnitude.CompareTo((pointerWorldPosition - hit2.collider.bounds.center).sqrMagnitude);
			});
		}

		//Provide camera directly as event receiver if nothing else is hit by the raycast
		if(hits.Length == 0)
		{
			ProvideBuildCameraWithEventData(eventData, resultAppendList);
		}
		else
		{
			for (int i = 0, imax = hits.Length; i < imax; ++i) 
			{
				var result = new RaycastResult
				{
					gameObject = hits[i].collider.gameObject,
					module = this,
					distance = hits[i].distance,
					worldPosition = hits[i].point,
					worldNormal = hits[i].normal,
					index = resultAppendList.Count,
				};

				resultAppendList.Add(result);
			}
		}
	}

	/// <summary>
	/// Provide build camera with event data if it would otherwise not be clicked or dragged.
	/// </summary>
	private void ProvideBuildCameraWithEventData(PointerEventData eventData, List<RaycastResult> resultAppendList)
	{
		var result = new RaycastResult
		{
			gameObject = buildModeCameraObject,
			module = this,
			distance = float.MaxValue,
			worldPosition = eventCamera.ScreenToWorldPoint(eventData.position),
			worldNormal = Vector3.up,
			index = resultAppendList.Count
		};
		
		resultAppendList.Add(result);
	}
}

/*
 * Each frame turns this object to look at a set target with world up; does nothing while the
 * target is null.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
	private Transform _transform;
	public Transform facingCameraTransform;

	private void Start()
	{
		_transform = transform;
	}

	private void Update()
	{
		if (facingCameraTransform != null)
			_transform.LookAt(facingCameraTransform, Vector3.up);
	}
}

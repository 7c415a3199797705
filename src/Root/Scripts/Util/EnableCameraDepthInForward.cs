using UnityEngine;

[RequireComponent(typeof(Camera))]
public class  EnableCameraDepthInForward : MonoBehaviour
{ 
	void Start () {
		// enable this to be able to see dirtification on the water
		Set();
	}

	private void Set()
	{
		// Only None is changed, so an existing mode such as DepthNormals stays.
		if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}

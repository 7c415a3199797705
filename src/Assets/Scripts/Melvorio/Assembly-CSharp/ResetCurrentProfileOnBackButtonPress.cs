using UnityEngine;

/// <summary>
/// Clears the active profile when this scene starts. Update does nothing.
/// </summary>
public class ResetCurrentProfileOnBackButtonPress : MonoBehaviour
{
	void Start()
	{
		// Remove the current user on start in this scene.
		UserProfileManager.ActiveProfile = null;
	}

	void Update()
	{
	}
}

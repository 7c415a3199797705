/*
 * Deletes the autosave file if it exists, and otherwise logs that it is missing.
 */
using UnityEngine;

public class DeleteLevel : MonoBehaviour {
	public void DeleteAutoSave() {
		if(WonderIO.FileExists("AUTOSAVE", string.Empty)) {
			WonderIO.DeleteFile("AUTOSAVE", string.Empty);
		} else {
			Debug.Log("AUTOSAVE file does not exist!");
		}

	}
}

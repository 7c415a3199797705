/*
 * Open activates the object, remembers a world index and copies the caller's icon texture;
 * DestroyWorld reports the deletion, passes the index to the saved-levels menu and hides the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeleteWorldDialogue : MonoBehaviour
{
	#region Factory
	private static DeleteWorldDialogue instance = null;
	#endregion

	public RawImage worldIcon;
	private int worldToDelete;

	public void Open(int worldIndex, RawImage worldIconImage)
	{
		gameObject.SetActive(true);
		this.worldToDelete = worldIndex;
		worldIcon.texture = worldIconImage.texture;
	}

	public void Close()
	{
		worldIcon.texture = null;
		gameObject.SetActive(false);
    }

    public void DestroyWorld()
    {
		IxrinixAnalytics.DestroyedWorld();//Achievement update
		SavedLevelsMenu.OnDeletedLevel(this.worldToDelete);
		
		gameObject.SetActive(false);
	}
}

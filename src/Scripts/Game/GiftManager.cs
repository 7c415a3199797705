/*
 * Handles two startup tasks tied to updates. UnlockNewPackagesOnUpdate compares the version stored
 * in PlayerPrefs with the built-in GAME_VERSION and unlocks any missing gift packages. For
 * returning players it also shows the unlock ceremony until GameEventManager reports that it is
 * complete. CheckLatestGameVersionWithServer posts platform and language to an announcements
 * endpoint and reads tagged fields from the reply. If the server reports a newer version, it
 * downloads an announcement image into the update window and reveals the gift icon. The server
 * check runs at Start and again each time the app regains focus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GiftManager : MonoBehaviour {

	public GameObject updateWindow;
	public GameObject giftCermony;
	public GameObject giftIcon;

	/// <summary>
	/// Package IDs 2 up to this value count as update gifts, and a server version above this value
	/// triggers the announcement download.
	/// </summary>
	private static int GAME_VERSION = 3;

	/// <summary>
	/// PlayerPrefs key that stores the last version this install ran; it reads as -1 when it has
	/// never been set.
	/// </summary>
	const string OLD_VERSION_UPGRADE_KEY = "OLD_VERSION_UPGRADE_KEY";

	private int latestGameVersion;
	private string announcementUrl;
	private Texture2D announcementPic;

	/// <summary>
	/// Defaults to "ios" and is changed in Start to "android" on every platform that is not iPhone.
	/// Both strings go into the request and the image file name.
	/// </summary>
	private string platform = "ios";
	private string language = "se";

	private System.DateTime releaseDate = System.DateTime.MaxValue;

	private void Start()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer)
			platform = "android";
		giftIcon.SetActive (false);
		// Subscribed here and removed in OnDestroy, because the event is static.
		GameEventManager.onGiftCeremonyFromUpdateCompleted += OnGiftCeremonyCompleted;
		StartCoroutine (CheckLatestGameVersionWithServer ());
		UnlockNewPackagesOnUpdate ();
	}

	void UnlockNewPackagesOnUpdate()
	{
		// Example: a fresh install reads -1, unlocks packages 2 and 3 without a ceremony and
		// stores 3. An install that stored 2 unlocks package 3 if it is missing, shows the
		// ceremony and stores 3. An install that stored 3 skips the whole block.
		int oldVersion = PlayerPrefs.GetInt(OLD_VERSION_UPGRADE_KEY, -1);

		if(oldVersion < GAME_VERSION) 
		{
			for(int i = 2; i <= GAME_VERSION; i++)
			{
				// The list is re-read on each pass, so a package unlocked in an earlier iteration
				// is seen as unlocked.
				int[] unlockedPackageIDs = PartDatabase.Instance.GetUnlockedPackages();

				if(!IsPackageIDUnlocked(i, unlockedPackageIDs))
				{
					PartDatabase.Instance.UnlockGiftPackage(i);
				}
			}
			if(oldVersion >= 0) // Only do ceremony and stuff if latest version was even played by the user
			{
				StartUnlockCermony();
				IxrinixAnalytics.RecievedUpdateGift(GAME_VERSION);
			}

			// Stored and flushed right away, so the upgrade block does not run again on the next
			// launch.
			PlayerPrefs.SetInt(OLD_VERSION_UPGRADE_KEY, GAME_VERSION);
			PlayerPrefs.Save();
		}
	}

	bool IsPackageIDUnlocked(int packageId, int[] unlockedPackageIDs) {

		for (int i = 0; i < unlockedPackageIDs.Length; i++) {
			if(unlockedPackageIDs[i] == packageId) return true;
		}
		return false;
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if(focusStatus == true)
			StartCoroutine(CheckLatestGameVersionWithServer());
	}

	public void PressedGiftSiluette()
	{
		IxrinixAnalytics.PressedGiftButtonInProfilePage();
	}

	public void PressedGiftButton()
	{
		IxrinixAnalytics.PressedGiftButtonInProfilePage();
	}

	public void CompletedParentalGateForUpgradeButton()
	{
		// Opens the store page for the current platform; every platform other than iPhone and
		// Android gets the Windows store link.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("https://itunes.apple.com/us/app/APP_NAME/idAPP_ID?ls=1&mt=8");
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
		}
		else // windows
		{
			Application.OpenURL("https://www.microsoft.com/store/apps/APP_STORE_ID");
		}
	}

	IEnumerator CheckLatestGameVersionWithServer()
	{
		// Fetch the latest game version from the server
		WWWForm playerContent = new WWWForm();
		playerContent.AddField("platform", platform);
		playerContent.AddField("language", language);
		WWW www;
		if(Debug.isDebugBuild)
		{
			www = new WWW("https://updates.example/announcements_dev.php", playerContent);
		}
		else
		{
			www = new WWW("https://updates.example/announcements.php", playerContent);
		}

		// Suspends the coroutine until the request completes or fails.
		yield return www;

		if(www.error == null)
		{
			string wwwStr = www.text;
			string bucketAddress = GetStringInsideTagsFromString(wwwStr, "[bucketaddress]", "[/bucketaddress]");
			string versionStr = GetStringInsideTagsFromString(wwwStr, "[gameversion]", "[/gameversion]");
			string releaseDateStr = GetStringInsideTagsFromString(wwwStr, "[releasedate]", "[/releasedate]");
			int parsedVersion;
			System.DateTime parsedReleaseDate;
			// A missing bucket tag, a non-integer version or an unparsable date stops the check
			// and leaves the previous version, date and URL untouched.
			if(bucketAddress == null || !int.TryParse(versionStr, out parsedVersion) || !System.DateTime.TryParse(releaseDateStr, out parsedReleaseDate))
			{
				Debug.Log("[WWWError] Unexpected announcement response");
				www.Dispose();
				yield break;
			}
			latestGameVersion = parsedVersion;
			releaseDate = parsedReleaseDate;
			// Example: bucket "B/", version 4, language "se" and platform "android" give
			// "B/4_se_android.jpg".
			announcementUrl = bucketAddress + 
												latestGameVersion + 
												"_" + 
												language +
												"_" +
												platform +
												 ".jpg";

			// An equal or older server version only updates the stored fields, and no image is
			// downloaded.
			if(GAME_VERSION < latestGameVersion) // We don't have the latest game version, go fetch the announcement image
			{

				StartCoroutine(DownloadAndShowUpdateAnnouncement());
			}
		}
		else
		{
			Debug.Log("[WWWError] " + www.error);
		}		
		www.Dispose();
	}

	IEnumerator DownloadAndShowUpdateAnnouncement()
	{
		WWW www = new WWW(announcementUrl);
		yield return www;

		if(www.error == null)
		{
			announcementPic = www.texture;
			// Assign the announcement image to the image on the announcement window
			Image img = updateWindow.transform.FindChild("Window").FindChild("Main").FindChild("DownloadedImage").gameObject.GetComponent<Image>();
			// The sprite covers the whole downloaded texture and uses the Image's own pivot.
			img.sprite = Sprite.Create(announcementPic, new Rect(Vector2.zero, new Vector2(announcementPic.width, announcementPic.height)), img.GetComponent<RectTransform>().pivot);
			giftIcon.SetActive(true);
		}
		else
		{
			Debug.Log("[WWWError] " + www.error);
		}
		www.Dispose();
	}

	void SetGraphicsForGiftIcon(bool byServerCallBack)
	{
		giftIcon.SetActive(true);
	}

	/// <summary>
	/// Returns the text between the first start tag and the next end tag after it, or null if the
	/// input or either tag is missing. Example: "x[a]5[/a]" with "[a]" and "[/a]" finds the start
	/// at 1, moves to 4, finds the end at 5 and returns "5".
	/// </summary>
	string GetStringInsideTagsFromString(string item, string start, string end)
	{
		if(item == null) return null;
		int startIndex = item.IndexOf(start);
		if(startIndex < 0) return null;
		startIndex += start.Length;
		int endIndex = item.IndexOf(end, startIndex);
		if(endIndex < 0) return null;
		return item.Substring(startIndex, endIndex - startIndex);
	}

	void StartUnlockCermony()
	{
		giftCermony.SetActive(true);
		Debug.Log("UNLOCKING CERMONY");
	}

	public void OnGiftCeremonyCompleted()
	{
		giftCermony.SetActive(false);
		Debug.Log("UNLOCKING CERMONY OVER");
	}

	public void ClosedWindow()
	{
	}

	void OnDestroy() {
		GameEventManager.onGiftCeremonyFromUpdateCompleted -= OnGiftCeremonyCompleted;
	}
}

/*
 * Both static entry points go through the instance set in Awake and rebuild the whole list. Each
 * entry's buttons capture its level index, and selecting an entry stores that index on the active
 * profile and loads BuildScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The worlds list of the active profile in level select: an entry for each of its worlds (with its preview where there is one)
/// and one for a new world. Choosing an entry opens that world; a saved world has a trash button.
/// </summary>
public class SavedLevelsMenu : MonoBehaviour
{
    public Transform content;
    public GameObject levelEntry;

    private static SavedLevelsMenu instance;
    private readonly List<GameObject> entries = new List<GameObject>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static void LoadLevels()
    {
        instance.CreateEntries();
    }

    /// <summary>
    /// The profile is saved only when DeleteLevel reports success, but the list is rebuilt either
    /// way.
    /// </summary>
    public static void OnDeletedLevel(int levelIndex)
    {
        UserProfile profile = UserProfileManager.ActiveProfile;
        if (profile.DeleteLevel(levelIndex))
        {
            UserProfileManager.SaveUserProfile(profile, false);
        }
        instance.CreateEntries();
    }

    private void CreateEntries()
    {
        // Destroy takes effect at the end of the frame, so the old entries still sit under content
        // while the new ones are added.
        for (int i = 0; i < entries.Count; i++)
        {
            Destroy(entries[i]);
        }
        entries.Clear();

        UserProfile profile = UserProfileManager.ActiveProfile;
        // There is one entry more than there are levels: with 3 levels, indices 0 to 3 give 4
        // entries.
        for (int i = 0; i <= profile.levels.Count; i++)
        {
            entries.Add(CreateEntry(profile, i));
        }
    }

    private GameObject CreateEntry(UserProfile profile, int levelIndex)
    {
        // Placed under content with its local layout kept (worldPositionStays false).
        GameObject entry = Instantiate(levelEntry, content, false);
        entry.name = "World" + levelIndex;
        entry.SetActive(true);
        bool isNew = profile.IsNewLevel(levelIndex);

        entry.GetComponentInChildren<Text>().text = GetLabel(profile, levelIndex);
        RawImage preview = entry.GetComponentInChildren<RawImage>();
        // profile.levels is indexed only for entries that are not new, so IsNewLevel must be true
        // for the extra index that equals levels.Count.
        preview.texture = isNew ? null : profile.GetLevelPreview(profile.levels[levelIndex]);
        // The lambda captures this call's levelIndex parameter, so each button keeps its own
        // index.
        entry.GetComponent<Button>().onClick.AddListener(() => SelectLevel(levelIndex));

        Button trashButton = entry.transform.Find("Trash").GetComponent<Button>();
        // The trash button is shown only for a saved level whose file WonderIO finds.
        trashButton.gameObject.SetActive(!isNew && WonderIO.FileExists(profile.levels[levelIndex], string.Empty));
        trashButton.onClick.AddListener(() => OnPressedTrash(levelIndex, preview));
        return entry;
    }

    /// <summary>
    /// Checked in order: new, tutorial, predefined, then the stored level name.
    /// </summary>
    private static string GetLabel(UserProfile profile, int levelIndex)
    {
        if (profile.IsNewLevel(levelIndex))
        {
            return "+";
        }
        if (profile.IsTutorial(levelIndex))
        {
            return Localization.Instance.Localize(LocalizationKeys.Tutorial);
        }
        if (profile.IsPredefinedLevel(levelIndex))
        {
            return profile.GetPredefinedLevelName(levelIndex);
        }
        return profile.levels[levelIndex];
    }

    private void OnPressedTrash(int levelIndex, RawImage preview)
    {
        // When delete buttons are disabled in settings, the player is asked to enable them instead
        // of seeing the delete dialog.
        if (IxrinixSettingsWindow.AreDeleteButtonsEnabled())
        {
            TransitionController.OpenDeleteWorldDialogue(levelIndex, preview);
        }
        else
        {
            TransitionController.OpenDialogActivateDeleteButtonLevels();
        }
    }

    private void SelectLevel(int levelIndex)
    {
        UserProfileManager.ActiveProfile.selectedLevelIndex = levelIndex;
        SceneLoader._instance.LoadScene("BuildScene");
    }
}

/*
 * Shows one menu slot bound to slotIndex. Start builds a portrait, looks up the profile stored for
 * that slot, and shows either the filled view or the empty view. A click on either view goes to
 * OnSelectedProfile, which makes a new profile for an empty slot and opens the editor, or else
 * makes the stored profile active and moves to level select. Saved-profile and deleted-profile
 * events reload the slot only when their slotIndex matches.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Initializes the profile from local data and keeps track if it is in need of further modifcations.
/// </summary>
public class ProfileSlot : MonoBehaviour
{
    public int slotIndex;
    UserProfile userProfile;
    Button selectButton;
    Button createButton;
    AvatarPortrait userPortrait;

    public Button trashButton;
    public Button deactivatedTrashButton;

    public GameObject activeProfile;
    public GameObject emptyProfile;
    

    void Start()
    {
        // The portrait must exist before LoadUserProfile runs, because LoadUserProfile draws the
        // profile into it.
        userPortrait = AvatarPortrait.Create(activeProfile.transform);
        LoadUserProfile();
        selectButton = GetComponent<Button>();
        createButton = emptyProfile.GetComponent<Button>();
        selectButton.onClick.AddListener(OnSelectedProfile);
        createButton.onClick.AddListener(OnSelectedProfile);
        GameEventManager.onSavedProfile += OnSavedProfileEventHandler;
        // These are static events, and OnDestroy removes the handlers again.
        GameEventManager.onDeletedUserProfileEvent += OnDeletedProfileEventHandler;
    }

    public void OnSelectedProfile()
    {
        
        if (userProfile == null)
        {
            UserProfile newProfile = UserProfile.CreateEmptyProfile();
            // Tagging the new profile with this slot lets the saved-profile event find this slot
            // again.
            newProfile.slotIndex = slotIndex;
            TransitionController.StartProfileEditor(newProfile);
            IxrinixAnalytics.CreatedProfile();
        }
        else
        {
            UserProfileManager.ActiveProfile = userProfile;
            TransitionController.GoToLevelSelect();
        }
    }
    public void EditProfile()
    {
        TransitionController.StartProfileEditor(userProfile);
        IxrinixAnalytics.EditProfile();
    }

    public void DeleteProfile()
    {
        UserProfileManager.DeleteUserProfile(userProfile);
         // Reloading right after deletion finds no profile for the slot and switches to the empty
         // view.
         LoadUserProfile();
    }


    void LoadUserProfile()
    {
        // Null when no stored profile has this slot's index.
        userProfile = UserProfileManager.GetUserProfileInSlot(slotIndex);
        if (userProfile == null)
        {
            activeProfile.SetActive(false);
            emptyProfile.SetActive(true);
        }
        else
        {
            emptyProfile.SetActive(false);
            activeProfile.SetActive(true);
            userPortrait.LoadPortrait(userProfile);
        }
    }
    
    public void SetTrashButtonActive(bool isActive)
    {
        trashButton.gameObject.SetActive(isActive);
        deactivatedTrashButton.gameObject.SetActive(!isActive);
    }

    public void OnSavedProfileEventHandler(UserProfile profile)
    {
        // Every slot receives every save, so the slot index check keeps the other slots from
        // reloading.
        if (profile.slotIndex == slotIndex)
        {
            LoadUserProfile();
        }
    }

    public void OnDeletedProfileEventHandler(UserProfile deletedProfile)
    {
        if (deletedProfile.slotIndex == slotIndex)
        {
            LoadUserProfile();
        }
    }
    public UserProfile GetUserProfile()
    {
        return userProfile;
    }


    void OnDestroy()
    {
        GameEventManager.onSavedProfile -= OnSavedProfileEventHandler;
        GameEventManager.onDeletedUserProfileEvent -= OnDeletedProfileEventHandler;
    }
}

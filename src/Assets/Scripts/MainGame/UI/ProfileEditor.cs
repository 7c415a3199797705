/*
 * Drives the avatar and name editing screen for one UserProfile at a time through a static
 * instance set in Awake. EditProfile shows the screen and turns the profile's stored sprite names
 * into head, body and face indices. The Step methods move those indices through
 * AvatarAssetsDatabase and redraw the portrait, and SaveProfile turns the indices back into names
 * and hands the profile to UserProfileManager. Name entry runs as a coroutine held in typeRoutine,
 * and each step or save stops it first, which pans the camera back and re-enables the buttons. The
 * trash button pair follows the settings window's delete-buttons toggle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Can receive Profile Data. Allowing the User to edit it. 
/// </summary>
public class ProfileEditor : MonoBehaviour
{
    public Button trashButton;
    public Button disabledTrashButton;
    public Button doneButton;

    /// <summary>
    /// Current positions in the AvatarAssetsDatabase head, body and face lists; they become sprite
    /// names again only in SaveProfile.
    /// </summary>
    int headIndex = 0;
    int bodyIndex = 0;
    int faceIndex = 0;

    /// <summary>
    /// Skin tone of the current head; body sprites are looked up with this flag, so stepping keeps
    /// the body tone in line with the head.
    /// </summary>
    bool darkSkin = false;


    GameObject mGameObject;
    AvatarPortrait avatarPortrait;


    UserProfile profileToEdit;
    /// <summary>
    /// Running name-entry coroutine, or null when none; the routine clears it when it finishes, and
    /// StopTypeRoutine clears it when it stops the routine early.
    /// </summary>
    public Coroutine typeRoutine;

    static ProfileEditor instance;
    public static ProfileEditor Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // Static methods such as EditProfile and SaveProfile go through this instance, so Awake
        // must have run before they are called.
        instance = this;
        mGameObject = gameObject;
        avatarPortrait = GetComponentInChildren<AvatarPortrait>();
    }

    void Start()
    {
        // The screen starts hidden, and EditProfile turns it back on.
        mGameObject.SetActive(false);
        if (trashButton != null)
        {
            trashButton.onClick.AddListener(OpenDeleteProfileDialogue);
        }

        //set initial state of trash button;
        HandleToggleDeleteButtonsVisibleEvent(IxrinixSettingsWindow.AreDeleteButtonsEnabled());
        // This is a static event, so OnDestroy has to remove the handler or the event keeps
        // calling a destroyed editor.
        IxrinixSettingsWindow.onToggledDeleteButtonsVisible += HandleToggleDeleteButtonsVisibleEvent;
    }

    public static void EditProfile(UserProfile selectedProfile, bool isFromProfileCreation = true)
    {
        instance.mGameObject.SetActive(true);
        instance.LoadAvatar(selectedProfile);
        instance.profileToEdit = selectedProfile;
        // Analytics logs an edit only when an existing profile is opened, not a newly created one.
        if (!isFromProfileCreation)
        {
            IxrinixAnalytics.EditProfile();
        }
    }

    public void HandleToggleDeleteButtonsVisibleEvent(bool  visible)
    {
        Debug.Log("toggled delete buttons " + visible);
        trashButton.gameObject.SetActive(visible);
        disabledTrashButton.gameObject.SetActive(!visible);
    }


    void LoadAvatar(UserProfile selectedProfile) 
    {
        avatarPortrait.LoadPortrait(selectedProfile);

        headIndex = AvatarAssetsDatabase.GetIndexOfHeadAsset(selectedProfile.headSpriteName);
        // Skin tone is read from the head sprite name, so a head whose name contains "DarkSkin"
        // sets the flag that later body lookups use.
        darkSkin = selectedProfile.headSpriteName.Contains("DarkSkin");

        bodyIndex = AvatarAssetsDatabase.GetIndexOfBodyAsset(selectedProfile.bodySpriteCollectionName);
        faceIndex = AvatarAssetsDatabase.GetIndexOfFaceAsset(selectedProfile.faceSpriteCollectionName);

    }



    public void StepHeads(int direction)
    {
        StopTypeRoutine();

        headIndex = AvatarAssetsDatabase.GetNextHeadAssetIndex(direction, headIndex);
        
        avatarPortrait.SetHeadSprite(AvatarAssetsDatabase.GetAvatarPortraitHead(headIndex));

        bool newDarkSkin = AvatarAssetsDatabase.HeadHasDarkSkin(headIndex);
        // The body is swapped only when the new head changes skin tone, so stepping between two
        // heads of the same tone leaves the body sprite as it is.
        if (newDarkSkin != darkSkin)
        {
            SwitchBodySkinTone(newDarkSkin);
        }
        darkSkin = newDarkSkin;
    }

    public void StepFaces(int direction)
    {
        StopTypeRoutine();
        faceIndex = AvatarAssetsDatabase.GetNextFaceAssetIndex(direction, faceIndex);

        avatarPortrait.SetFaceSprites(AvatarAssetsDatabase.GetAvatarFaceSpriteCollection(faceIndex));
    }

    public void StepBodies(int direction)
    {
        StopTypeRoutine();

        bodyIndex = AvatarAssetsDatabase.GetNextBodyAssetIndex(direction, bodyIndex);
        avatarPortrait.SetPortraitBodySprite(AvatarAssetsDatabase.GetAvatarBodySpriteCollection(bodyIndex, darkSkin));
    }

    void SwitchBodySkinTone(bool switchToDarkSkinTone)
    {
        avatarPortrait.SetPortraitBodySprite(AvatarAssetsDatabase.GetAvatarBodySpriteCollection(bodyIndex, switchToDarkSkinTone));
    }



    public void TypeUserName()
    {
        IxrinixAnalytics.PressedProfileNameButton();
        // Stopping any earlier keyboard session first keeps a single coroutine in typeRoutine.
        StopTypeRoutine();
        typeRoutine = StartCoroutine(TouchScreenTypeRoutine());
    }
    void StopTypeRoutine()
    {
        if (typeRoutine != null)
        {
            StopCoroutine(typeRoutine);
            // Pans the camera back and re-enables the buttons, because a stopped coroutine never
            // reaches its own cleanup.
            ShowEditNamePannedView(false);
            typeRoutine = null;
        }
    }
    void ShowEditNamePannedView(bool isEnabled)
    {
        // While the camera is panned to the name field, the done and trash buttons are locked so
        // the profile cannot be saved or deleted during entry.
        trashButton.interactable = !isEnabled;
        doneButton.interactable = !isEnabled;
        disabledTrashButton.interactable = !isEnabled;
        LevelMenuCamera.PanToEditName(isEnabled);
    }

    IEnumerator TouchScreenTypeRoutine()
    {
        ShowEditNamePannedView(true);
        TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(profileToEdit.userName, TouchScreenKeyboardType.NamePhonePad, false, false);
        // Waits frame by frame until the on-screen keyboard exists and reports active.
        while (keyboard == null || !keyboard.active)
        {
            yield return null;
        }
        while (!keyboard.done && !keyboard.wasCanceled)
        {
            // Copies the keyboard text into the portrait every frame so the name updates as the
            // user types.
            avatarPortrait.userNameText.text = keyboard.text;
            yield return null;
        }
        ShowEditNamePannedView(false);
        if (keyboard.wasCanceled)
        {
            // On cancel the shown name goes back to the stored one, so the assignment below leaves
            // the profile unchanged.
            avatarPortrait.userNameText.text = profileToEdit.userName;
        }
        profileToEdit.userName = avatarPortrait.userNameText.text;
        typeRoutine = null;
    }

    IEnumerator KeyboardTypeRoutine()
    {
        avatarPortrait.userNameText.text = string.Empty;
        string input = profileToEdit.userName;
        float elapsedTime = 0;
        bool writeUnderscore = true;

        // Loops once per frame until Return is pressed; input starts from the stored name even
        // though the display was cleared above.
        while (!Input.GetKeyDown(KeyCode.Return))
        {
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                //recognize backspace - works only one character forward
                if (input.Length > 0)
                {
                    // Trims one character from the end, so "abc" becomes "ab", and an empty string
                    // is left as it is.
                    input = input.Substring(0, input.Length - 1);
                }
            }
            else
            {
                // Input.inputString holds the characters typed during this frame and is often
                // empty.
                input += Input.inputString;
            }


            if (string.IsNullOrEmpty(input))
            {                
                // While the name is empty an underscore blinks, switching between "_" and nothing
                // each time elapsedTime has gone past 0.25 seconds.
                if (writeUnderscore)
                {
                    avatarPortrait.userNameText.text = "_";
                }
                else
                {
                    avatarPortrait.userNameText.text = string.Empty;
                }
                if (elapsedTime > 0.25f)
                {
                    elapsedTime = 0;
                    writeUnderscore = !writeUnderscore;
                }
                elapsedTime += Time.deltaTime;
            }
            else
            {
                avatarPortrait.userNameText.text = input;    
            }
            

            yield return null;
        }
        // Whatever is currently displayed becomes the new name.
        profileToEdit.userName = avatarPortrait.userNameText.text;
        typeRoutine = null;
    }


    /// <summary>
    /// Saves Profile data and throws an event if necessary, so everyone who needs to know about it can.
    /// This  if for example use for the slots in the main menu - to update from displaying an empty slot
    /// to a name/portrait slot.
    /// </summary>
    public static void SaveProfile(bool setAsActiveProfile)
    {
        // Stopping the name coroutine first restores the view; the displayed text, including any
        // half-typed name, is then taken as the name.
        instance.StopTypeRoutine();

        instance.profileToEdit.userName = instance.avatarPortrait.userNameText.text;

        // Indices are turned back into asset names here, and the body name uses the current skin
        // tone.
        instance.profileToEdit.headSpriteName = AvatarAssetsDatabase.GetAvatarPortraitHeadName(instance.headIndex);
        instance.profileToEdit.faceSpriteCollectionName = AvatarAssetsDatabase.GetAvatarFaceSpriteCollectionName(instance.faceIndex);
        instance.profileToEdit.bodySpriteCollectionName = AvatarAssetsDatabase.GetAvatarBodySpriteCollectionName(instance.bodyIndex, instance.darkSkin);

        // Saving with the event on lets listeners such as ProfileSlot refresh the slot whose index
        // matches the profile's slotIndex.
        UserProfileManager.SaveUserProfile(instance.profileToEdit, true);
        if (setAsActiveProfile)
        {
            UserProfileManager.ActiveProfile = instance.profileToEdit;
        }
    }
   


    public void OpenDeleteProfileDialogue()
    {
        DeleteProfileDialogue.Open(profileToEdit);
    }

    void OnDestroy()
    {
        IxrinixSettingsWindow.onToggledDeleteButtonsVisible -= HandleToggleDeleteButtonsVisibleEvent;
    }
}

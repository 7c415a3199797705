/*
 * Builds the two runnable scenes, LevelMenu and BuildScene, entirely in code, and Build picks one
 * by name. Each scene method first creates its roots inactive through Root, then fills in
 * component fields and adds calls to UnityEvents. Only at the end does it activate those roots
 * with Wake. Small helpers make UI children, prefab copies, buttons and cameras. Wire appends a
 * call, named by target, method and an optional text argument, to an event. Both scenes begin with
 * the same music and sound manager built by Audio.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scenes' root objects, made in code with the game's components and wired as the scene files would wire them:
/// serialized fields set before the objects wake, and inspector events as persistent calls.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Any other name throws, so a mistyped scene argument fails before anything is built.
    /// </summary>
    public static void Build(string name)
    {
        switch (name)
        {
            case "LevelMenu": LevelMenu(); break;
            case "BuildScene": BuildScene(); break;
            default: throw new ArgumentException("No scene " + name);
        }
    }

    // Roots are made inactive and woken together once everything in them is set, as a scene loads.
    static GameObject Root(string name, bool ui = false)
    {
        // UI roots get a RectTransform at creation, so a Canvas added later sits on a rect; world
        // roots keep a plain Transform.
        GameObject go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : new Type[0]);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // With false the local values are kept, so the child starts at its parent's origin instead
        // of holding on to a world position.
        go.transform.SetParent(parent.transform, false);
        // Passing false keeps a dialogue hidden even after its root wakes.
        go.SetActive(active);
        return go;
    }

    static GameObject WorldChild(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject Prefab(GameObject parent, string path, string name)
    {
        // Instantiate names the copy after the asset with a clone suffix; renaming gives it the
        // name the other code and the printed hierarchy expect.
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path), parent.transform, false);
        go.name = name;
        return go;
    }

    static GameObject Image(GameObject parent, string name, Vector2 position, Vector2 size, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        // This cast always holds, because Child creates every object with a RectTransform.
        RectTransform rect = (RectTransform)go.transform;
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
        go.AddComponent<Image>();
        return go;
    }

    static Camera CameraAt(string name, Vector3 position, Vector3 rotation, bool orthographic)
    {
        GameObject go = Root(name);
        // Every camera built here carries the MainCamera tag, which Camera.main searches for;
        // BuildScene makes three of them.
        go.tag = "MainCamera";
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(rotation);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = orthographic;
        // The size is half the view's height in world units, so the view is 20 units tall.
        // BuildScene derives the train set group's scale from this value.
        camera.orthographicSize = 10f;
        return camera;
    }

    static GameObject CanvasRoot(string name)
    {
        GameObject canvas = Root(name, true);
        // The canvas sits at the screen's centre and is as large as the screen. A 1280 by 720
        // screen gives position (640, 360) and size (1280, 720).
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        return canvas;
    }

    static Button ButtonAt(GameObject parent, string name, bool active = true)
    {
        GameObject go = Child(parent, name, active);
        Button button = go.AddComponent<Button>();
        // The Image becomes the button's target graphic, giving it something to be hit and tinted.
        button.targetGraphic = go.AddComponent<Image>();
        return button;
    }

    static void Wire(UnityEventBase e, UnityEngine.Object target, string method, string argument = null)
    {
        // Calls run in the order they were added. The argument travels as text, such as "-1" or
        // "false", for methods that take one.
        e.persistentCalls.Add(new PersistentCall { target = target, methodName = method, argument = argument });
    }

    static void Wake(params GameObject[] roots)
    {
        // Roots are activated one after another in argument order, so the order of the list is the
        // order in which each root's components wake.
        foreach (GameObject root in roots) root.SetActive(true);
    }

    // The music and sound manager (it lives on across scenes; a second one removes itself).
    static GameObject Audio()
    {
        // Both scenes call this first, so a fresh manager with the same clips and snapshots is
        // built on every load.
        GameObject go = Root("IxrinixAudioManager");
        IxrinixAudioManager manager = go.AddComponent<IxrinixAudioManager>();
        manager.masterMixer = Resources.Load<UnityEngine.Audio.AudioMixer>("BC2_MasterMixer");
        manager.menuMusic = Music(go, "Menu");
        manager.playMusic = Music(go, "Play");
        manager.buildMusic = Music(go, "Build");
        // The SFX source is created at the scene's top level and then moved under the manager;
        // false keeps its local offsets at zero.
        manager.sfx = new GameObject("SFX").AddComponent<AudioSource>();
        manager.sfx.transform.SetParent(go.transform, false);
        // The frame counter lives on with the audio manager.
        GameObject fps = Child(go, "FPS");
        fps.AddComponent<HUDFPS>().uiText = fps.AddComponent<Text>();
        // Each snapshot is found by name in the loaded mixer, and the names match the three music
        // sources above.
        manager.menuMusicSnapshot = manager.masterMixer.FindSnapshot("Menu");
        manager.playMusicSnapshot = manager.masterMixer.FindSnapshot("Play");
        manager.buildMusicSnapshot = manager.masterMixer.FindSnapshot("Build");
        return go;
    }

    static AudioSource Music(GameObject parent, string name)
    {
        // The source's name and clip follow the argument: "Menu" gives a MenuMusic object playing
        // Sound/Music/Menu, looped.
        AudioSource source = new GameObject(name + "Music").AddComponent<AudioSource>();
        source.transform.SetParent(parent.transform, false);
        source.clip = Resources.Load<AudioClip>("Sound/Music/" + name);
        source.loop = true;
        return source;
    }

    static void LevelMenu()
    {
        GameObject audio = Audio();
        GameObject cameraObject = Root("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<Animator>();
        LevelMenuCamera menuCamera = cameraObject.AddComponent<LevelMenuCamera>();
        menuCamera.profilesViewPosition = new Vector3(0f, 0f, -10f);
        menuCamera.levelsViewPosition = new Vector3(0f, -12f, -10f);
        menuCamera.editNameViewPosition = new Vector3(0f, 4f, -7f);
        // The camera starts at the profiles view, (0, 0, -10), so the first screen shown is the
        // profiles screen.
        cameraObject.transform.position = menuCamera.profilesViewPosition;

        GameObject eventSystem = Root("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<SceneLoader>();
        eventSystem.AddComponent<DisableNavigationEvents>();

        // Built by hand instead of through CanvasRoot, this canvas gets no size set. It also
        // carries an Animator used as the overlay animator.
        GameObject canvas = Root("Canvas", true);
        canvas.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<GraphicRaycaster>();
        Animator overlayAnimator = canvas.AddComponent<Animator>();
        TransitionController transition = canvas.AddComponent<TransitionController>();
        // The transition holds both animators: the camera's, which receives states below, and the
        // canvas's own.
        transition.cameraAnimator = cameraObject.GetComponent<Animator>();
        transition.overlayGUIAnimator = overlayAnimator;
        transition.logo = Child(canvas, "Logo");
        transition.logo.AddComponent<Image>();

        GameObject levelSelect = Child(canvas, "LevelSelect");
        GoBackFromLevelSelect goBackFromLevelSelect = levelSelect.AddComponent<GoBackFromLevelSelect>();

        transition.profilesGroup = Child(canvas, "Profiles");
        // Escape quits on the profiles screen; the camera's clips hide the quit as level select shows and hand Escape to it.
        AndroidBackButton quitOnEscape = Child(transition.profilesGroup, "Quit").AddComponent<AndroidBackButton>();
        quitOnEscape._onEscapeClicked = new AndroidBackButton.EscapePressedEvent();
        Wire(quitOnEscape._onEscapeClicked, quitOnEscape, "QuitApplication");
        Animator cameraAnimator = cameraObject.GetComponent<Animator>();
        // The two camera states share the CameraDown clip and differ in the boolean. Each state
        // turns the quit handler one way and the level-select listener the other.
        cameraAnimator.AddState("Profiles", "CameraDown", false);
        cameraAnimator.AddState("Levels", "CameraDown", true);
        cameraAnimator.AddEvent("Profiles", quitOnEscape.gameObject, "SetActive", "true");
        cameraAnimator.AddEvent("Profiles", goBackFromLevelSelect, "RemoveListener");
        cameraAnimator.AddEvent("Levels", quitOnEscape.gameObject, "SetActive", "false");
        cameraAnimator.AddEvent("Levels", goBackFromLevelSelect, "AddListener");
        // Three slots, indexed 0 to 2. Each has an active look and an empty look; its enabled
        // trash button starts hidden while the disabled one shows.
        for (int i = 0; i < 3; i++)
        {
            GameObject slotObject = Child(transition.profilesGroup, "Slot" + i);
            slotObject.AddComponent<Image>();
            slotObject.AddComponent<Button>();
            ProfileSlot slot = slotObject.AddComponent<ProfileSlot>();
            slot.slotIndex = i;
            slot.activeProfile = Child(slotObject, "ActiveProfile");
            slot.emptyProfile = ButtonAt(slotObject, "EmptyProfile").gameObject;
            slot.trashButton = ButtonAt(slot.activeProfile, "Trash", false);
            slot.deactivatedTrashButton = ButtonAt(slot.activeProfile, "TrashDisabled");
            Wire(slot.trashButton.onClick, slot, "DeleteProfile");
        }

        GameObject editorObject = Child(canvas, "ProfileEditor");
        ProfileEditor editor = editorObject.AddComponent<ProfileEditor>();
        transition.profileEditor = editorObject;
        Prefab(editorObject, "GUI/AvatarPortrait", "AvatarPortrait");
        string[] steps = { "Heads", "Faces", "Bodies" };
        // Each part gets a pair of stepping buttons, so HeadsPrevious calls StepHeads with "-1"
        // and HeadsNext calls it with "1".
        foreach (string part in steps)
        {
            Wire(ButtonAt(editorObject, part + "Previous").onClick, editor, "Step" + part, "-1");
            Wire(ButtonAt(editorObject, part + "Next").onClick, editor, "Step" + part, "1");
        }
        Wire(ButtonAt(editorObject, "Name").onClick, editor, "TypeUserName");
        editor.doneButton = ButtonAt(editorObject, "Done");
        // Done gets the same GoBackFromProfileMenu component as the dialogue close buttons further
        // down.
        editor.doneButton.gameObject.AddComponent<GoBackFromProfileMenu>();
        Wire(editor.doneButton.onClick, transition, "OnProfileEditorDone");
        editor.trashButton = ButtonAt(editorObject, "Trash");
        editor.disabledTrashButton = ButtonAt(editorObject, "TrashDisabled");

        GameObject selectedUser = Prefab(levelSelect, "GUI/AvatarPortrait", "SelectedUser");
        transition.selectedUser = selectedUser.GetComponent<AvatarPortrait>();
        transition.selectedUser.isEditButton = true;
        Button editSelected = selectedUser.AddComponent<Button>();
        Wire(editSelected.onClick, transition, "StartProfileEditorFromLevelSelect");
        Button profileMenuButton = ButtonAt(levelSelect, "ProfileMenuButton");
        // A single click runs both calls in order: the transition ends level select, then
        // ShowLevelsView is called with "false".
        Wire(profileMenuButton.onClick, transition, "EndLevelSelect");
        Wire(profileMenuButton.onClick, menuCamera, "ShowLevelsView", "false");
        SavedLevelsMenu worlds = levelSelect.AddComponent<SavedLevelsMenu>();
        worlds.content = Child(levelSelect, "Worlds").transform;
        // The world entry is a template under Worlds, with a preview, a label and a trash button.
        // It starts inactive so the template itself never shows.
        worlds.levelEntry = ButtonAt(worlds.content.gameObject, "WorldEntry", false).gameObject;
        Child(worlds.levelEntry, "Preview").AddComponent<RawImage>();
        Child(worlds.levelEntry, "Label").AddComponent<Text>();
        ButtonAt(worlds.levelEntry, "Trash");

        GameObject deleteProfile = Child(canvas, "DeleteProfileDialogue", false);
        DeleteProfileDialogue deleteProfileDialogue = deleteProfile.AddComponent<DeleteProfileDialogue>();
        // The dialogue component is handed its own object as mGameObject.
        deleteProfileDialogue.mGameObject = deleteProfile;
        deleteProfileDialogue.avatarPortrait = Prefab(deleteProfile, "GUI/AvatarPortrait", "AvatarPortrait").GetComponent<AvatarPortrait>();
        Wire(ButtonAt(deleteProfile, "Delete").onClick, deleteProfileDialogue, "DeleteProfile");
        Button cancelDeleteProfile = ButtonAt(deleteProfile, "Cancel");
        // Cancel only hides the dialogue, through GameObject.SetActive with the text argument
        // "false".
        Wire(cancelDeleteProfile.onClick, deleteProfile, "SetActive", "false");
        // Inserting at index 0 puts the call that shows the dialogue ahead of any other call on
        // the editor's trash button.
        editor.trashButton.onClick.persistentCalls.Insert(0, new PersistentCall { target = deleteProfile, methodName = "SetActive", argument = "true" });

        GameObject deleteWorld = Child(canvas, "DeleteWorldDialogue", false);
        transition.deleteWorldDialogue = deleteWorld.AddComponent<DeleteWorldDialogue>();
        transition.deleteWorldDialogue.worldIcon = Child(deleteWorld, "Icon").AddComponent<RawImage>();
        // Delete calls DestroyWorld and Cancel calls Close, both on the dialogue component itself
        // and not on its object.
        Wire(ButtonAt(deleteWorld, "Delete").onClick, transition.deleteWorldDialogue, "DestroyWorld");
        Button cancelDeleteWorld = ButtonAt(deleteWorld, "Cancel");
        Wire(cancelDeleteWorld.onClick, transition.deleteWorldDialogue, "Close");

        transition.dialogActivateDeleteButtonLevels = Child(canvas, "TurnOnDeleteButtonsDialogue", false);
        Child(transition.dialogActivateDeleteButtonLevels, "Message").AddComponent<Text>().text = "Turn on the delete buttons in the settings";
        Button closeTurnOn = ButtonAt(transition.dialogActivateDeleteButtonLevels, "Close");
        // The close button hides the notice directly, as the profile dialogue's Cancel does.
        Wire(closeTurnOn.onClick, transition.dialogActivateDeleteButtonLevels, "SetActive", "false");
        // Escape closes an open dialogue first, as its Cancel or Close does.
        foreach (Button close in new[] { cancelDeleteProfile, cancelDeleteWorld, closeTurnOn }) close.gameObject.AddComponent<GoBackFromProfileMenu>();

        GameObject settings = Child(canvas, "Settings");
        IxrinixSettingsWindow settingsWindow = settings.AddComponent<IxrinixSettingsWindow>();
        GameObject deleteButtonsToggle = Child(settings, "DeleteButtons");
        deleteButtonsToggle.AddComponent<Image>();
        settingsWindow.deleteButtonsToggle = deleteButtonsToggle.AddComponent<Toggle>();
        // Passing true also finds slots under inactive objects, so each of the three slots gets
        // its own SetTrashButtonActive call on the toggle's onValueChanged.
        foreach (ProfileSlot slot in transition.profilesGroup.GetComponentsInChildren<ProfileSlot>(true))
            Wire(settingsWindow.deleteButtonsToggle.onValueChanged, slot, "SetTrashButtonActive");
        // The two sliders sit 40 and 80 pixels below the settings window's origin, each 200 by 30.
        settingsWindow.musicSlider = Image(settings, "Music", new Vector2(0f, -40f), new Vector2(200f, 30f)).AddComponent<Slider>();
        settingsWindow.sfxSlider = Image(settings, "Sounds", new Vector2(0f, -80f), new Vector2(200f, 30f)).AddComponent<Slider>();

        // The update gifts: the ceremony (its animation ends in state Done), the news window with the downloaded picture, its icon.
        GiftManager gifts = Child(canvas, "GiftManager").AddComponent<GiftManager>();
        gifts.giftCermony = Child(canvas, "GiftCeremony", false);
        Animator ceremony = gifts.giftCermony.AddComponent<Animator>();
        // The ceremony has two states, Unwrap with length 3 and Done with 0, followed by the
        // CompletedGiftCermonyBehaviour added to the same animator.
        ceremony.AddState("Unwrap", 3f);
        ceremony.AddState("Done", 0f);
        ceremony.AddBehaviour(ScriptableObject.CreateInstance<CompletedGiftCermonyBehaviour>());
        gifts.updateWindow = Child(canvas, "UpdateWindow", false);
        // DownloadedImage lies at UpdateWindow/Window/Main, centred and 400 by 300.
        Image(Child(Child(gifts.updateWindow, "Window"), "Main"), "DownloadedImage", Vector2.zero, new Vector2(400f, 300f));
        Wire(ButtonAt(gifts.updateWindow, "Upgrade").onClick, gifts, "CompletedParentalGateForUpgradeButton");
        Button closeUpdate = ButtonAt(gifts.updateWindow, "Close");
        // Close reports ClosedWindow to the manager first, then hides the window.
        Wire(closeUpdate.onClick, gifts, "ClosedWindow");
        Wire(closeUpdate.onClick, gifts.updateWindow, "SetActive", "false");
        Button giftIcon = ButtonAt(canvas, "GiftIcon");
        gifts.giftIcon = giftIcon.gameObject;
        // The gift icon reports the press first, then shows the update window.
        Wire(giftIcon.onClick, gifts, "PressedGiftButton");
        Wire(giftIcon.onClick, gifts.updateWindow, "SetActive", "true");

        // The more-apps button, its page in the in-app browser and the page's messages back.
        CrossPromo crossPromo = Child(canvas, "CrossPromo").AddComponent<CrossPromo>();
        Button moreApps = ButtonAt(crossPromo.gameObject, "MoreApps");
        moreApps.gameObject.AddComponent<Animator>();
        crossPromo.buttonObject = moreApps.gameObject;
        crossPromo.buttonGraphics = moreApps.GetComponent<Image>();
        crossPromo.buttonGraphics.sprite = Resources.Load<Sprite>("GUI/MoreApps");
        Wire(moreApps.onClick, crossPromo, "GoToMoreAppsPage");
        // The browser bridge is a separate root outside the canvas, woken with the others at the
        // end.
        GameObject browser = Root("InAppBrowserBridge");
        browser.AddComponent<InAppBrowserBridge>();
        browser.AddComponent<InAppBrowserCommuncation>();

        // The older sound manager: it lives on after the menu when APP_SETTINGS says so.
        GameObject olderAudio = Root("AudioManager");
        AudioManager audioManager = olderAudio.AddComponent<AudioManager>();
        // The older manager loads the same mixer and has its own Menu music source; it also looks
        // up a NoMusic snapshot.
        audioManager.masterMixer = Resources.Load<UnityEngine.Audio.AudioMixer>("BC2_MasterMixer");
        audioManager.music = Music(olderAudio, "Menu");
        audioManager.sfx = olderAudio.AddComponent<AudioSource>();
        audioManager.musicSnapshot = audioManager.masterMixer.FindSnapshot("Menu");
        audioManager.noMusicSnapshot = audioManager.masterMixer.FindSnapshot("NoMusic");

        // The back button's listener updates after the profile screen's quit, so one Escape does one of them.
        eventSystem.AddComponent<AndroidBackButtonListener>();
        // Six roots wake here. The canvas brings all the menu's UI with it, dialogues included,
        // though those stay hidden.
        Wake(audio, olderAudio, cameraObject, eventSystem, canvas, browser);
    }

    // The game: the world grid, the build, play and garage cameras, the parts tray and the general buttons.
    static void BuildScene()
    {
        GameObject audio = Audio();
        GameObject game = Root("GameController");
        GameController controller = game.AddComponent<GameController>();
        game.AddComponent<SceneLoader>();
        AndroidBackButton backToMenu = game.AddComponent<AndroidBackButton>();
        backToMenu._onEscapeClicked = new AndroidBackButton.EscapePressedEvent();
        // Escape in the game runs the component's own LoadLevel with "LevelMenu" as the scene
        // name.
        Wire(backToMenu._onEscapeClicked, backToMenu, "LoadLevel", "LevelMenu");

        GameObject grid = Root("WorldGrid");
        WorldGrid worldGrid = grid.AddComponent<WorldGrid>();
        worldGrid.gridSize = 2f;
        worldGrid.worldSize = new Vector2(60f, 40f);

        // The build camera looks straight down from 100 units up and is orthographic with size 10.
        Camera buildCamera = CameraAt("BuildCamera", new Vector3(0f, 100f, 0f), new Vector3(90f, 0f, 0f), true);
        buildCamera.gameObject.AddComponent<BuildModeCameraMover>();
        buildCamera.gameObject.AddComponent<BuildModeRaycaster>().buildModeCameraObject = buildCamera.gameObject;
        // Tilted 45 degrees down from 20 up and 20 back, the play camera looks straight at the
        // origin.
        Camera playCamera = CameraAt("PlayCamera", new Vector3(0f, 20f, -20f), new Vector3(45f, 0f, 0f), false);
        playCamera.gameObject.AddComponent<BuildModeRaycaster>().buildModeCameraObject = playCamera.gameObject;
        playCamera.gameObject.AddComponent<EnableCameraDepthInForward>();
        playCamera.gameObject.AddComponent<AudioListenerReference>().audioListener = playCamera.gameObject.AddComponent<AudioListener>();
        // The garage camera also looks down, but sits 200 units back along z from the build
        // camera.
        Camera stallCamera = CameraAt("TrainStallCamera", new Vector3(0f, 100f, -200f), new Vector3(90f, 0f, 0f), true);
        // A pinch zooms by a usable step: 40 px of spread to a unit of the camera's size.
        stallCamera.gameObject.AddComponent<PinchZoom>().orthoZoomSpeed = 0.025f;
        GameObject cameras = Root("CameraManager");
        CameraManager cameraManager = cameras.AddComponent<CameraManager>();
        cameraManager.playCamera = playCamera;
        cameraManager.buildCamera = buildCamera;
        cameraManager.trainStallCamera = stallCamera;

        GameObject light = Root("DirectionalLight");
        light.transform.rotation = Quaternion.Euler(50f, -30f, 0f);
        DirectionalLightLogic lightLogic = light.AddComponent<DirectionalLightLogic>();
        lightLogic.trainGarageLightDirection = new GameObject("TrainGarageLightDirection").transform;
        lightLogic.trainGarageLightDirection.SetParent(light.transform, false);
        // Rotation is set in world space after parenting, so the child's direction stays (60, 90,
        // 0) whatever the light's own turn is.
        lightLogic.trainGarageLightDirection.rotation = Quaternion.Euler(60f, 90f, 0f);

        GameObject eventSystem = Root("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<VisibilityManager>();
        eventSystem.AddComponent<SpecializedRaycaster>();
        eventSystem.AddComponent<DisableNavigationEvents>();

        // Both trays open with a blue frame, since their last tabs, Tracks and Trains, are Blue
        // while the rest are Green.
        GameObject tray = Tray("BuildGUI", GameState.BuildMode, Tab("Buildings", "Green"), Tab("Characters", "Green"), Tab("Nature", "Green"), Tab("Tracks", "Blue"));
        GameObject garageTray = Tray("TrainStallGUI", GameState.TrainGarageMode, Tab("Cargo", "Green"), Tab("Trains", "Blue"));
        Button garageHome = ButtonAt(garageTray, "HomeButton");
        ((RectTransform)garageHome.transform).anchoredPosition = new Vector2(-580f, -300f);
        Wire(garageHome.onClick, controller, "ClickedAHomeButton");

        GameObject gui = CanvasRoot("GeneralGUI");
        // The general buttons' canvas is drawn by the play camera (the joy stars fly to the meter through its projection).
        gui.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        gui.GetComponent<Canvas>().worldCamera = playCamera;
        // DestroyImmediate removes the raycaster at once, so only SortedGraphicsRaycaster is on
        // the canvas when it wakes.
        UnityEngine.Object.DestroyImmediate(gui.GetComponent<GraphicRaycaster>());
        gui.AddComponent<SortedGraphicsRaycaster>();
        GeneralGUI generalGUI = gui.AddComponent<GeneralGUI>();
        GameObject toggle = Image(gui, "GameModeToggle", new Vector2(-580f, 300f), new Vector2(80f, 80f));
        generalGUI.gameModeToggle = toggle.AddComponent<Toggle>();
        generalGUI.homeButton = Image(gui, "HomeButton", new Vector2(-580f, -300f), new Vector2(80f, 80f));
        // The home button goes to the menu, or out of the garage when it is open.
        Button home = generalGUI.homeButton.AddComponent<Button>();
        Wire(home.onClick, controller, "ClickedAHomeButton");
        // The controller's event is created here and wired to GoHome on a HomeButton on the same
        // object, apart from the button's onClick.
        controller._onPlayBuildHomeButtonClicked = new GameController.ClickedBuildPlayHomeButtonEvent();
        Wire(controller._onPlayBuildHomeButtonClicked, generalGUI.homeButton.AddComponent<HomeButton>(), "GoHome");
        ButtonEffects homeEffects = generalGUI.homeButton.AddComponent<ButtonEffects>();
        homeEffects.effectTarget = generalGUI.homeButton;
        homeEffects.effectDuration = 0.5f;
        homeEffects.punchScaleAmount = new Vector3(0.2f, 0.2f, 0f);
        // A click runs ClickedAHomeButton and then PunchScale, a punch of 0.2 in x and y over half
        // a second.
        Wire(home.onClick, homeEffects, "PunchScale");
        generalGUI.joyMeterButton = Image(gui, "JoyMeter", new Vector2(0f, 320f), new Vector2(300f, 60f));
        JoyMeter joyMeter = generalGUI.joyMeterButton.AddComponent<JoyMeter>();
        // The HUD and its animator sit on the meter object itself; the slider, the three particle
        // systems and the two texts are its children.
        joyMeter.joyMeterHUD = generalGUI.joyMeterButton.AddComponent<HUD>();
        joyMeter.joyMeterHUD.hudAnimator = generalGUI.joyMeterButton.AddComponent<Animator>();
        joyMeter.meter = Child(generalGUI.joyMeterButton, "Meter").AddComponent<Slider>();
        joyMeter.joyParticles = Child(generalGUI.joyMeterButton, "JoyParticles").AddComponent<ParticleSystem>();
        joyMeter.levelParticles = Child(generalGUI.joyMeterButton, "LevelParticles").AddComponent<ParticleSystem>();
        joyMeter.starHitParticles = Child(generalGUI.joyMeterButton, "StarHitParticles").AddComponent<ParticleSystem>();
        joyMeter.levelText = Child(generalGUI.joyMeterButton, "Level").AddComponent<Text>();
        joyMeter.levelTextHighlight = Child(generalGUI.joyMeterButton, "LevelHighlight").AddComponent<Text>();
        game.AddComponent<JoyManager>();
        AnimalAudioManager animals = game.AddComponent<AnimalAudioManager>();
        // Each animal's clips are loaded by name, so "Cow" gives CowHappy, CowEat and CowIdle.
        animals.cow = AnimalSounds("Cow");
        animals.monkey = AnimalSounds("Monkey");
        GameObject trainButton = Image(gui, "TrainGarageButton", new Vector2(-580f, 200f), new Vector2(80f, 80f));
        trainButton.AddComponent<Button>();
        controller._onTrainGarageHomeButtonClicked = new GameController.ClickedTrainGarageHomeButtonEvent();
        // The controller's garage event is wired to OnClickedButton on an
        // EnterExitTrainStallButton on the same object.
        Wire(controller._onTrainGarageHomeButtonClicked, trainButton.AddComponent<EnterExitTrainStallButton>(), "OnClickedButton");
        TrainSetButton trainSetButton = trainButton.AddComponent<TrainSetButton>();
        trainSetButton.touchShield = trainButton;
        trainSetButton.trainSetGroup = new GameObject("TrainSetGroup").transform;
        trainSetButton.trainSetGroup.SetParent(buildCamera.transform, false);
        // Scaled to the screen's pixels, where the button's width is: a train rolls in from the left edge to just under the button,
        // and the longest set the garage makes lies within the view.
        trainSetButton.trainSetGroup.localScale = Vector3.one * (2f * buildCamera.orthographicSize / Screen.height);
        // The offset is in the camera's unscaled space, and for a camera looking down the local y
        // axis is world +z.
        trainSetButton.trainSetGroup.localPosition = new Vector3(-19.6f, 3.2f, 0f);
        // This button sits 120 pixels right of the mode toggle and calls DeleteAutoSave on a
        // DeleteLevel component added to the canvas itself.
        Wire(Image(gui, "DeleteAutoSaveButton", new Vector2(-460f, 300f), new Vector2(60f, 60f)).AddComponent<Button>().onClick, gui.AddComponent<DeleteLevel>(), "DeleteAutoSave");
        GameObject forbidden = Image(gui, "ForbiddenAction", Vector2.zero, new Vector2(60f, 60f));
        ForbiddenActionVisualizer visualizer = forbidden.AddComponent<ForbiddenActionVisualizer>();
        // The visualizer gets its own RectTransform and Image, starting at the centre at 60 by 60.
        visualizer.rectTransfrom = (RectTransform)forbidden.transform;
        visualizer.image = forbidden.GetComponent<Image>();

        // The guide: it waves when tapped, shows the speech bubbles the game sends and plays its idle variants.
        GameObject guide = Image(gui, "Guide", new Vector2(-440f, -280f), new Vector2(120f, 160f));
        guide.AddComponent<Character2D>().speechBubbleContentGroup = Child(guide, "SpeechBubble").transform;
        GameObject guideCharacter = Child(guide, "Character");
        Animator guideAnimator = guideCharacter.AddComponent<Animator>();
        // Idle has length 4 and Random4 has 0; the Random4Behaviour is added after both states.
        guideAnimator.AddState("Idle", 4f);
        guideAnimator.AddState("Random4", 0f);
        guideAnimator.AddBehaviour(ScriptableObject.CreateInstance<Random4Behaviour>());
        ParticleAnimationEvents guideParticles = guideCharacter.AddComponent<ParticleAnimationEvents>();
        // A one-element list holding the Sparkles system under the character.
        guideParticles.particleSystems = new System.Collections.Generic.List<ParticleSystem> { Child(guideCharacter, "Sparkles").AddComponent<ParticleSystem>() };
        PlaySound guideVoice = guideCharacter.AddComponent<PlaySound>();
        guideVoice.audioSource = guideCharacter.AddComponent<AudioSource>();
        guideVoice.audioSource.clip = Resources.Load<AudioClip>("Sound/SFX/GUI/star");

        // The hidden switch that unlocks every part: three quick taps show it.
        Button cheat = ButtonAt(gui, "ItemUnlockCheatButton");
        ((RectTransform)cheat.transform).anchoredPosition = new Vector2(0f, -330f);
        // Alpha 0 hides the cheat button, but its Image still takes raycasts, so taps still reach
        // it.
        cheat.image.color = new Color(1f, 1f, 1f, 0f);
        Child(cheat.gameObject, "Text").AddComponent<Text>();
        cheat.gameObject.AddComponent<ItemUnlockCheatButton>();

        // The cover that fades away as the world opens.
        GameObject loading = CanvasRoot("LoadingBarOverlay");
        LoadingBarOverlay overlay = loading.AddComponent<LoadingBarOverlay>();
        overlay.fadePanel = Image(loading, "FadePanel", Vector2.zero, new Vector2(Screen.width, Screen.height)).GetComponent<Image>();
        // The panel covers the screen but takes no raycasts, so taps pass through while it goes
        // from alpha 1 to 0.01.
        overlay.fadePanel.raycastTarget = false;
        overlay.fromAlpha = 1f;
        overlay.toAlpha = 0.01f;

        // Scenery beyond the world's edge: a pond whose water flows, a windmill, a sign that faces the play camera, a robot on its path.
        GameObject scenery = Root("Scenery");
        // Every scenery child is placed relative to (0, 0, 30).
        scenery.transform.position = new Vector3(0f, 0f, 30f);
        GameObject pond = WorldChild(scenery, "Pond");
        // The pond gets its own copy of the water material, so changing it leaves the loaded asset
        // unchanged.
        pond.AddComponent<MeshRenderer>().material = new Material(Resources.Load<Material>("Materials/Water"));
        pond.AddComponent<AnimatedUV>().animationVector = new Vector2(0.1f, 0.05f);
        WorldChild(WorldChild(scenery, "Windmill"), "Blades").AddComponent<ObjectRotator>();
        WorldChild(scenery, "Sign").AddComponent<FaceCamera>().facingCameraTransform = playCamera.transform;
        GameObject robotPath = WorldChild(scenery, "RobotPath");
        // The curves mirror each other: side 1 runs (-8,0,0) to (8,0,0) through z 6, and side -1
        // runs (8,0,0) to (-8,0,0) through z -6. Together they close a loop around the scenery's
        // origin.
        foreach (float side in new[] { 1f, -1f })
            WorldChild(robotPath, "Curve").AddComponent<BezierCurve>().points = new[] { new Vector3(-8f * side, 0f, 0f), new Vector3(-8f * side, 0f, 6f * side), new Vector3(8f * side, 0f, 6f * side), new Vector3(8f * side, 0f, 0f) };
        WorldChild(scenery, "Robot").AddComponent<BezierTraveler>().bezierGroup = robotPath.transform;

        // All fourteen roots of this scene wake here; the objects made with new GameObject were
        // parented under one of them.
        Wake(audio, game, grid, buildCamera.gameObject, playCamera.gameObject, stallCamera.gameObject, cameras, light, eventSystem, tray, garageTray, gui, loading, scenery);
    }

    // A parts tray on the right of the screen: its tabs (the last is selected), its scroll area and its touch shield.
    static GameObject Tray(string name, GameState state, params string[][] tabs)
    {
        // Four full-height panels stack at x 540, each 200 by 720. The touch shield keeps
        // raycasts, with DragEventEater on it, while the other three and the frame top take none.
        GameObject tray = CanvasRoot(name);
        BuildGUI buildGUI = tray.AddComponent<BuildGUI>();
        buildGUI.showInGameState = state;
        buildGUI.animator = tray.AddComponent<Animator>();
        buildGUI.touchShield = Image(tray, "TouchShield", new Vector2(540f, 0f), new Vector2(200f, 720f));
        buildGUI.touchShield.AddComponent<DragEventEater>();
        buildGUI.bg = (RectTransform)Image(tray, "Background", new Vector2(540f, 0f), new Vector2(200f, 720f)).transform;
        buildGUI.menuBorderImage = Image(tray, "Border", new Vector2(540f, 0f), new Vector2(200f, 720f)).GetComponent<Image>();
        buildGUI.menuBackGroundImage = Image(tray, "Color", new Vector2(540f, 0f), new Vector2(200f, 720f)).GetComponent<Image>();
        buildGUI.menuFrameTopImage = Image(tray, "FrameTop", new Vector2(540f, 330f), new Vector2(200f, 60f)).GetComponent<Image>();
        foreach (Image image in new[] { buildGUI.bg.GetComponent<Image>(), buildGUI.menuBorderImage, buildGUI.menuBackGroundImage, buildGUI.menuFrameTopImage }) image.raycastTarget = false;
        // The frame in the colour of the tab shown first (the last).
        string color = tabs[tabs.Length - 1][1];
        // A colour of Blue loads PartsMenuFrameBlue, PartsMenuColorBlue and PartsMenuFrameTopBlue
        // from GUI/PartsMenu.
        buildGUI.menuBorderImage.sprite = Resources.Load<Sprite>("GUI/PartsMenu/PartsMenuFrame" + color);
        buildGUI.menuBackGroundImage.sprite = Resources.Load<Sprite>("GUI/PartsMenu/PartsMenuColor" + color);
        buildGUI.menuFrameTopImage.sprite = Resources.Load<Sprite>("GUI/PartsMenu/PartsMenuFrameTop" + color);
        GameObject tabGroup = Child(tray, "Tabs");
        buildGUI.tabs = new MenuTab[tabs.Length];
        for (int i = 0; i < tabs.Length; i++)
        {
            // Tabs step down from y 250 by 90 pixels, so the build tray's four sit at 250, 160, 70
            // and -20.
            GameObject go = Image(tabGroup, tabs[i][0], new Vector2(420f, 250f - i * 90f), new Vector2(60f, 80f));
            buildGUI.tabs[i] = go.AddComponent<MenuTab>();
            buildGUI.tabs[i].partCategory = tabs[i][0];
            buildGUI.tabs[i].color = tabs[i][1];
        }
        GameObject scroll = Child(tray, "Scroll");
        ((RectTransform)scroll.transform).anchoredPosition = new Vector2(540f, 250f);
        scroll.AddComponent<ScrollRect>();
        scroll.AddComponent<AudioOnScrollRectValueChanged>();
        return tray;
    }

    static AnimalAudio AnimalSounds(string animal)
    {
        AnimalAudio sounds = new AnimalAudio();
        // Each mood holds one clip loaded by name; Resources.Load gives null for a missing path,
        // which then sits in the array.
        sounds.happy = new[] { Resources.Load<AudioClip>("Sound/Animals/" + animal + "Happy") };
        sounds.eat = new[] { Resources.Load<AudioClip>("Sound/Animals/" + animal + "Eat") };
        sounds.idle = new[] { Resources.Load<AudioClip>("Sound/Animals/" + animal + "Idle") };
        return sounds;
    }

    static string[] Tab(string category, string color)
    {
        // A tab is a pair of strings, category then colour, read by Tray as [0] and [1].
        return new[] { category, color };
    }
}

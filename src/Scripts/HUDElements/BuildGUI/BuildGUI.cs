/*
 * Runs the parts menu for one game state, either build mode or train garage mode, and registers
 * itself with GameController under the matching slot. Start binds the canvas camera, loads every
 * tab's content into the scroll view and selects the last tab. A state-change event then shows or
 * hides the whole object. Static helpers look up whichever registered menu fits the current mode,
 * in order to test touch-shield hits, return the scroll view and measure menu width.
 * OpenAndShowReward briefly opens the menu with the main camera to play a reward on one part
 * button, then closes it again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildGUI : MonoBehaviour {
	public GameState showInGameState;

	public Animator animator;

	public RectTransform bg;

	public GameObject touchShield;

	public Image menuBorderImage;
	public Image menuBackGroundImage;
	public Image menuFrameTopImage;

	public MenuTab[] tabs;

	private MenuTab selectedTab;

	private Canvas canvas;

	private Camera defaultCamera;

	ScrollRect scrollRectScript;
	GameObject scrollRect;

	/// <summary>
	/// The hash is cached so the animator can be driven without hashing the name on every call.
	/// </summary>
	private int _visibleHash = Animator.StringToHash("Visible");

	private void Awake() {
		// Only build mode and train garage mode register. A menu set to any other state stays
		// unreachable from the static helpers.
		if(showInGameState == GameState.BuildMode) {
			GameController.BuildModePartsMenu = this;
		} else if(showInGameState == GameState.TrainGarageMode) {
			GameController.TrainStallPartsMenu = this;
		}
		canvas = GetComponent<Canvas>();
	}

	private void Start() {
		Debug.Log("BuildGUI start");
		GameEventManager.onSwitchedGameStateEvent += OnSwitchedGameStateEvent;
		defaultCamera = CameraManager.GetCameraMatchingGameState(showInGameState);
		canvas.worldCamera = defaultCamera;
		scrollRectScript = GetComponentInChildren<ScrollRect>();
		scrollRect = scrollRectScript.gameObject;

		animator.SetBool(_visibleHash, GameController.CurrentGameState == showInGameState);
		SetSystemDragTreshold();
		LoadMenuContent();
		// The last tab in the array is the one selected at startup.
		selectedTab = tabs[tabs.Length - 1];
		selectedTab.Select();
		scrollRectScript.content = selectedTab.buttonGroup.GetComponent<RectTransform>();

		if(GameController.InPlayMode) {
			gameObject.SetActive(false);
		}
	}

	private bool inputAllowed = true;

    /// <summary>
    /// Input counts as allowed only while this menu's state is current and nothing has disabled it
    /// through the setter.
    /// </summary>
    public bool AllowInput {
        get {
			if(GameController.CurrentGameState == showInGameState && inputAllowed == true) {
				return true;
			}
			return false;
		}
        set {
			inputAllowed = value;
		}
    }

	public Canvas Canvas {
		get {
			return canvas;
		}
	}

	public void OnSwitchedGameStateEvent(GameState oldState, GameState newState) {
		// The object is deactivated for every state but its own. Visibility is only ever set to
		// true here.
		bool show = newState == showInGameState;
		gameObject.SetActive(show);
		if(show) {
			animator.SetBool(_visibleHash, true);
		}
    }

	public void Activate() {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Uses the main camera while the reward shows and resets the scroll to the top. The first tab
	/// whose category matches the part is force-selected.
	/// </summary>
	public void OpenAndShowReward(PartData partData, int amount) {
		canvas.worldCamera = Camera.main;
		Activate();

		MenuTab tabWithPart = null;
		for(int i = 0; i < tabs.Length; i++) {
			if(tabs[i].partCategory == partData.partCategory) {
				tabWithPart = tabs[i];
				break;
			}
		}
		scrollRectScript.velocity = Vector2.zero;
		scrollRectScript.verticalNormalizedPosition = 1;

		if(tabWithPart != null) {
			tabWithPart.ForceSelect(partData.partPrefabName);
		}
		
		animator.SetBool("OnlyTrayVisible", true);

		StartCoroutine(ShowRewardAndCloseRoutine(partData, amount, tabWithPart));
	}

	/// <summary>
	/// Timeline: wait 1 second, play the reward on the button, wait 2 seconds, hide the tray, wait
	/// 0.25 seconds, then restore the camera and deactivate. If no tab matched, no button is
	/// rewarded.
	/// </summary>
	private IEnumerator ShowRewardAndCloseRoutine(PartData partData, int amount, MenuTab tabWithPart) {
		yield return new WaitForSeconds(1);
		if(tabWithPart != null) {
			CreatePartButton partButton = tabWithPart.GetPartButton(partData.partPrefabName);
			partButton.OnLevelUpReward(amount);
		}

		yield return new WaitForSeconds(2);

		animator.SetBool("OnlyTrayVisible", false);

		yield return new WaitForSeconds(0.25f);

		canvas.worldCamera = defaultCamera;
		gameObject.SetActive(false);
	}

	public void OnSwitchedTab(MenuTab newTab) {

		// no real deselect wanted in this case
		int count = 0;
		// The other tabs are packed into sibling indices 0 to n-2 in array order, which leaves the
		// chosen tab after them among these siblings.
		for(int i = 0; i < tabs.Length; i++) {
			if(tabs[i] != newTab) {
				if(tabs[i].Selected) {
					tabs[i].Deselect();
				}
				tabs[i].Transform.SetSiblingIndex(count);
				count++;
			}
		}

		SetColor(newTab.color);

		selectedTab = newTab;
		scrollRectScript.content = selectedTab.buttonGroup.GetComponent<RectTransform>();
	}

	/// <summary>
	/// Checks every UI hit under the pointer against the touch shield of the menu for the current
	/// mode.
	/// </summary>
	public static bool PointerIsOverTouchShield(PointerEventData eventData) {
		var cast = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, cast);
		for(int i = 0; i < cast.Count; i++) {
			if(GameController.InTrainGarageMode) {
				if(cast[i].gameObject == GameController.TrainStallPartsMenu.touchShield) {
					return true;
				}
			}else if(cast[i].gameObject == GameController.BuildModePartsMenu.touchShield) {
				return true;
			}
		}
		return false;
	}

	public static GameObject GetScrollRectGameObject() {
		BuildGUI gui;
		if(GameController.InTrainGarageMode) {
			gui = GameController.TrainStallPartsMenu;
		} else {
			gui = GameController.BuildModePartsMenu;
		}
		return gui.scrollRect;
	}



	void LoadMenuContent() {
		RectTransform scrollContent = scrollRect.GetComponent<RectTransform>();
		for(int i = 0; i < tabs.Length; i++) {
			tabs[i].owner = this;
			tabs[i].LoadContent(scrollContent);
		}
	}

	/// <summary>
	/// The color string is appended to the sprite paths, so each color needs a frame sprite and a
	/// background sprite under GUI/PartsMenu. The top-frame sprite is needed only when a top image
	/// is set.
	/// </summary>
	void SetColor(string color) {
		menuBorderImage.sprite = Resources.Load<Sprite>("GUI/PartsMenu/PartsMenuFrame" + color);

		menuBackGroundImage.sprite = Resources.Load<Sprite>("GUI/PartsMenu/PartsMenuColor" + color);
		
		if(menuFrameTopImage != null)
		{
			menuFrameTopImage.sprite = Resources.Load<Sprite>("GUI/PartsMenu/PartsMenuFrameTop" + color);
		}
	}

    /// <summary>
    /// The scale is screen pixels per world unit of the build-mode camera. For example, a
    /// 1080-pixel screen with an orthographic size of 5 gives 108, so the menu threshold is 44 and
    /// the part threshold is 22.
    /// </summary>
    private void SetSystemDragTreshold() {
		float camHeight = CameraManager.GetCameraMatchingGameState(GameState.BuildMode).orthographicSize * 2f;
		int screenHeight = Screen.height;
		float scale = screenHeight / camHeight;
		dragTresholdMenu = Mathf.CeilToInt(scale * 0.4f);
		dragTresholdPart = Mathf.CeilToInt(scale * 0.2f);
		EventSystem.current.pixelDragThreshold = dragTresholdMenu;
	}

	public static void SetDragTresholdForMenu() {
		EventSystem.current.pixelDragThreshold = dragTresholdMenu;
	}
	public static void SetDragTresholdForPart() {
		EventSystem.current.pixelDragThreshold = dragTresholdPart;
	}

	/// <summary>
	/// These are static, so both menus share the same values, and whichever Start ran last sets
	/// them.
	/// </summary>
	static int dragTresholdMenu;
	static int dragTresholdPart;

	public static float GetMenuPixelWidth() {
		return GameController.BuildModePartsMenu.bg.rect.width * GameController.BuildModePartsMenu.canvas.scaleFactor;// this is to use the new canvas in build mode

	}

	public static float GetTrainMenuPixelWidth() {
		return GameController.TrainStallPartsMenu.bg.rect.width * GameController.TrainStallPartsMenu.canvas.scaleFactor;
	}

	/// <summary>
	/// Converts the menu's left edge and the screen's right edge on the bottom row to world points.
	/// The distance between those points is the menu width in world units.
	/// </summary>
	public static float GetMenuWidthInWorldSpace() {
		BuildGUI menu = GameController.BuildModePartsMenu;
		Vector3 farLeftButtonPoint = menu.defaultCamera.ScreenToWorldPoint(new Vector3(menu.defaultCamera.pixelWidth - GetMenuPixelWidth(), 0, menu.defaultCamera.nearClipPlane));
		Vector3 edgePoint = menu.defaultCamera.ScreenToWorldPoint(new Vector3(menu.defaultCamera.pixelWidth, 0, menu.defaultCamera.nearClipPlane));
		float menuWidthInWorldSpace = Vector3.Distance(farLeftButtonPoint, edgePoint);
		return menuWidthInWorldSpace;
	}

	/// <summary>
	/// Collects the user mods from every tab, in tab order, into a new list.
	/// </summary>
	public List<PartDataUserMod> GetUserInventoryData() {
		List<PartDataUserMod> userMods = new List<PartDataUserMod>();

		for(int i = 0; i < tabs.Length; i++) {
			List<PartDataUserMod> mods = tabs[i].GetUserInventoryMods();
			userMods.AddRange(mods);
		}

		return userMods;
	}

    private void OnDestroy()
    {
		GameEventManager.onSwitchedGameStateEvent -= OnSwitchedGameStateEvent;

		// Clears the registration made in Awake so the static helpers stop reaching this menu.
		if(showInGameState == GameState.BuildMode) {
			GameController.BuildModePartsMenu = null;
		} else if(showInGameState == GameState.TrainGarageMode) {
			GameController.TrainStallPartsMenu = null;
		}
	}

    public bool HasPartCategory(string categoryName) {
		for(int i = 0; i < tabs.Length; i++) {
			if(tabs[i].partCategory == categoryName) {
				return true;
            }
        }
		return false;
    }
}

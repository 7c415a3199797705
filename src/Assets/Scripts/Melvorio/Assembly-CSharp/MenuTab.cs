/*
 * One tab of the build parts menu. LoadContent builds a hidden panel holding one button per part
 * in the tab's category, stacked top to bottom. The panel's total height is recorded for
 * scrolling. Select and Deselect show and hide that panel, a click switches tabs through the
 * owner, and ForceSelect also scrolls to a named part. LoadContent must run before any of the
 * other members use buttonGroup or menuButtons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuTab : MonoBehaviour, IPointerClickHandler
{
	public string partCategory;
	public string color;
	
	[HideInInspector] public BuildGUI owner;
	[HideInInspector] public GameObject buttonGroup;

	public float MenuContentHeight
	{
		get
		{
			return menuContentHeight;
		}
	}

	public Transform Transform
	{
		get
		{
			return mTransform;
		}
	}

	public bool Selected
	{
		get
		{
			return isSelected;
		}
	}

	private List<CreatePartButton> menuButtons;
	private RectTransform panelRectTransform;
	private float menuContentHeight;
	// Hardcoded value of the screen that contains the content.
	private float menuContentScreenHeight = 542.7f; 
	private Transform mTransform;
	private bool isSelected;

    public int nrLoadedContent; // Amount of buttons attached to this tab.
	public float menuButtonHeight;

	private void Awake()
	{
		mTransform = transform;
	}

	public void Select()
	{
		isSelected = true;
		buttonGroup.SetActive( true );
	}

	public void Deselect()
	{
		isSelected = false;
		buttonGroup.SetActive( false );
	}

	public void LoadContent( RectTransform parent )
	{
		buttonGroup = (GameObject)Instantiate(Resources.Load("GUI/ButtonPanel"));
		buttonGroup.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("GUI/PartsMenu/PartsMenuBG" + color);

		panelRectTransform = buttonGroup.GetComponent<RectTransform>();
		panelRectTransform.SetParent(parent, false);

		menuButtons = new List<CreatePartButton>();

		var partSpecs = PartDatabase.Instance.GetPartsInCategory( partCategory );

		Vector3 localOffset = Vector3.zero;
		CreatePartButton lastCreatedButton = null;
		for ( int i = 0; i < partSpecs.Count; ++i )
		{
			// The owner check marks buttons built for the train-stall menu.
			bool isTrainStallButton = owner == GameController.TrainStallPartsMenu;
			lastCreatedButton = CreatePartButton.CreateButton( color, partSpecs[i], partCategory, isTrainStallButton );
			lastCreatedButton.rectTransform.SetParent( panelRectTransform, false);
			lastCreatedButton.rectTransform.localPosition += localOffset;
			lastCreatedButton.owner = owner;
			menuButtons.Add( lastCreatedButton );
			// Each button is placed directly below the previous one. For example, three buttons
			// 100 tall sit at y 0, −100 and −200, for a total of 300.
			localOffset.y -= lastCreatedButton.rectTransform.sizeDelta.y;
		}
		nrLoadedContent = partSpecs.Count;

		// Resize the menu panel so that everything fits perfectly.
		panelRectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, Mathf.Abs(localOffset.y));
		menuContentHeight = Mathf.Abs(localOffset.y);

		if( lastCreatedButton != null )
			menuButtonHeight = lastCreatedButton.rectTransform.sizeDelta.y;

		buttonGroup.SetActive(false);
	}

	// This is used to scroll to the part's button on the menu.
	public void ForceSelect( string itemToShow )
	{
		if( !isSelected )
		{
			Select();
			mTransform.SetAsLastSibling();
			owner.OnSwitchedTab( this );
		}

		if( !string.IsNullOrEmpty( itemToShow ) )
		{
			// Don't allow scrolling pass boundaries.
			var boundaryHeight = Mathf.Max( menuContentHeight-menuContentScreenHeight, 0f );
			
			// Find the height of the button which fits the part.
			float buttonHeight = 0f;
			// This sums the heights of the buttons above the match. If no name matches, the sum is
			// the whole content height.
			for( int i = 0; i < menuButtons.Count; i++ )
			{
				if( menuButtons[i].PartName == itemToShow )
					break;

				buttonHeight += menuButtons[i].rectTransform.sizeDelta.y;
			}
			// Adjust the height so that it doesn't lie at the bottom of the screen.
			var sizeAdjust = Mathf.Max(buttonHeight-menuContentScreenHeight/2.5f, 0f);

			// The cases are checked in order. For example, with a boundary of 457.3, buttonHeight
			// 500 scrolls to 282.92. buttonHeight 800 gives 582.92, which is not below the
			// boundary, so the scroll clamps to 457.3.
			if( sizeAdjust < boundaryHeight && sizeAdjust < menuContentHeight )
				panelRectTransform.anchoredPosition = new Vector2( 0f, sizeAdjust );
			
			else if( buttonHeight < boundaryHeight )
				panelRectTransform.anchoredPosition = new Vector2( 0f, buttonHeight );
			
			else
				panelRectTransform.anchoredPosition = new Vector2( 0f, boundaryHeight );
		}
	}
	
	public void OnPointerClick (PointerEventData eventData)
	{
		// Clicks are ignored while the owner blocks input, during the tutorial, or on a tab that
		// is already open.
		if (owner.AllowInput
		    && !Tutorial.TutorialInProgress
		    && !isSelected)
		{
			Select();
			mTransform.SetAsLastSibling();
			owner.OnSwitchedTab(this);			
		}
	}

	public CreatePartButton GetPartButton( string partName )
	{
		for( int i = 0; i < menuButtons.Count; i++ )
		{
			if( menuButtons[i].PartName == partName )
				return menuButtons[i];
		}

		return null;
	}

	/// <summary>
	/// Buttons that report no user modification are left out of the list.
	/// </summary>
	public List<PartDataUserMod> GetUserInventoryMods()
	{
		var userMods = new List<PartDataUserMod>();

		PartDataUserMod userMod;
		for( int i = 0; i < menuButtons.Count; i++ )
		{
			userMod = menuButtons[i].GetPartDataUserMod();
			if( userMod != null )
				userMods.Add( userMod );
		}

		return userMods;
	}
}

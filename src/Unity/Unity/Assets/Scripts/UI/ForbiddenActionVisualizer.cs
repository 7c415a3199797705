/*
 * Shows an image over a part to mark a forbidden action. The active instance is kept statically:
 * Attach sets the part to follow, Show enables the image only while a part is attached, and Update
 * keeps it over the part while shown. On each game state change the image moves to that state's
 * canvas.
 */
using UnityEngine;

public class ForbiddenActionVisualizer : MonoBehaviour 
{	
	public RectTransform rectTransfrom;
	public UnityEngine.UI.Image image;
	
	private bool _isAttached = false;
	private Part _attachedPart;
	private static ForbiddenActionVisualizer instance;

	void Start() 
	{
		instance = this;
		UpdateParent(GameController.CurrentGameState);
		instance.image.enabled = false;
		GameEventManager.onSwitchedGameStateEvent += OnGameStateChange;
	}
	
	public static void Attach(Part part)
	{
		if(part != null) {
			instance._isAttached = true;
			instance._attachedPart = part;
			instance.UpdatePosition();
		}		
	}
	
	public static void Detach()
	{
		instance._isAttached = false;
		instance._attachedPart = null;
		Show(false);
	}
	
	public static void Show(bool show)
	{
		// Hiding is always allowed; showing needs an attached part.
		if(!show || show && instance._isAttached) {
			instance.image.enabled = show;
		}
	}
	
	public void OnGameStateChange(GameState oldState, GameState newState) {
		UpdateParent(newState);
	}
	
	private void UpdateParent(GameState gameState) {
		switch(gameState) {
		case GameState.BuildMode:
			instance.rectTransfrom.SetParent(GameController.BuildModePartsMenu.Canvas.transform, false);
			break;
		case GameState.TrainGarageMode:
			instance.rectTransfrom.SetParent(GameController.TrainStallPartsMenu.Canvas.transform, false);
			break;
		case GameState.PlayMode:
			instance.rectTransfrom.SetParent(GeneralGUI.Canvas.transform, false);
			break;
		}
	}
	
	private void UpdatePosition()
	{
		// Converts through the general canvas even when the image sits on a parts menu canvas, and
		// fixes z at -200.
		Vector3 newPosition = GeneralGUI.Canvas.WorldToCanvas(_attachedPart.Transform.position);
		newPosition.z = -200f;
		instance.rectTransfrom.anchoredPosition3D = newPosition;
	}
	
	void Update() 
	{
		if(instance.image.enabled && instance._attachedPart != null) {
			instance.UpdatePosition();
		}
	}

	void OnDestroy() 
	{
		GameEventManager.onSwitchedGameStateEvent -= OnGameStateChange;
	}
}

/*
 * Base for panels that drive one part. Create loads a prefab by resource name and spawns it, and
 * subclasses override Activate, Deactivate and UpdateHUD.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class HUD : MonoBehaviour{

	public Animator hudAnimator;

	public Button cameraButton;

	public static HUD Create(HUDResource hudResource){
		// The prefab path is "HUD/" followed by the enum value's name.
		HUD hud = Instantiate (Resources.Load<HUD> ("HUD/" + hudResource.ToString ()));
		return hud;
	}

	public virtual void Activate(Part part){

	}

	public virtual void Deactivate(Part part){

	}

	public virtual void UpdateHUD(){
		
	}

	public virtual bool IsVisible(){
		bool isVisible = false;
		// With no animator, the HUD reports hidden and SetVisable does nothing.
		if (hudAnimator != null) {
			isVisible = hudAnimator.GetBool ("HUDVisible");
		}
		return isVisible;
	}

	public virtual void SetVisable(bool isVisible){
		if (hudAnimator != null) {
			hudAnimator.SetBool ("HUDVisible", isVisible);
		}
	}

}

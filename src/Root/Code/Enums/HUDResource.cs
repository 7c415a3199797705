/// <summary>
/// If you add a HUD as a resource you will have to do many things!!!
/// 1. Raat a not to this enum
/// 2. Expose the HUD param in: LocomotiveStateSelectMenu, LocomotivePlayModeController, StationStateSelectMenu, StationPlayModeController, TrainCrane, TrainAttractionFerrisWheel
/// 3. Instatiate the resource in each state (think saving state between levels): LocomotiveStateSelectMenu.LateUpdate - it is handle in LoadResourcesAsGameobjectPublic
/// 4. Add reference in the Quantum Inspector
/// 5. Remove the reference from LocomotiveHUD.cs and StationHUD.cs
/// </summary>
public enum HUDResource
{
	/// <summary>
	/// None is value 0, so an unset HUDResource field reads as None.
	/// </summary>
	None,
	LocomotiveHUD,
	StationHUD,
	LocomotiveSteamBlackHUD,
	LocomotiveSteamGreenHUD,
	LocomotiveSteamOrangeHUD,
	LocomotiveSteamDarkRedHUD,
	LocomotiveSteamRedHUD,
	LocomotiveIndustrialRedHUD,
	LocomotiveIndustrialBlueHUD,
	LocomotiveIndustrialOrangeHUD,
	LocomotiveModernWhiteRedHUD,
	LocomotiveModernWhiteHUD,
	LocomotiveModernRedHUD,
	LocomotiveModernGreyRedHUD,
	LocomotiveModernGreyBlueHUD,
	CraneBigHUD,
	CraneYellowHUD,
	FerrisWheelHUD,
	LocomotiveFunparkYellowHUD,
	LocomotiveFunparkWhiteHUD,
	LocomotiveFunparkRedHUD,
	LocomotiveSafariYellowBrownHUD,
	LocomotiveSafariYellowGreenHUD,
	LocomotiveSafariGreenHUD,
	/// <summary>
	/// Append new HUDs after this member, because inserting one mid-list renumbers every later
	/// member. The trailing comma lets a new line be added without editing this one.
	/// </summary>
	CarTestHud,
}

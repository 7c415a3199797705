/// <summary>
/// Slots and SlotPoints are used for attaching items onto the Lok.
/// Roof = 3D model placed on the roof onto the smokestak/chimney.
/// Front = 3D model placed on the front of the Lok under the cow catcher.
/// </summary>
public enum SlotAccessType
{
	/// <summary>
	/// None is value 0, so an unset slot type is None.
	/// </summary>
	None,
	Roof,
	Front
}

/// <summary>
/// Character pose.
/// </summary>
public enum CharacterPose {
	/// <summary>
	/// Stand is value 0, so an unset pose reads as Stand.
	/// </summary>
	Stand,
	Sit
}

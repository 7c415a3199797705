/// <summary>
/// Platform for yor target device
/// All the 64bit devices (iPhone 5s on end for iOS and the eight generation ATV) has been merged into on Platform
/// Requires libraries pacakged for 64 bit and both the 64 and 64 bit availible on all devices?
/// </summary>
public enum Platform {
	/// <summary>
	/// Unknown is value 0, so an unset Platform reads as Unknown.
	/// </summary>
	Unknown,
	iPad,	// every OS version
	iPhone,	// every OS version
	Android,// Every platform (Tablet, ATV etc)
	Windows,// Any atv running on windows
}

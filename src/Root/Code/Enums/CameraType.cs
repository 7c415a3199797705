public enum CameraType
{
	/// <summary>
	/// PlayModeCamera is value 0, the default for an unset CameraType.
	/// </summary>
	PlayModeCamera, // Used in playMode and buildMode
	BuildModeCamera, // Used in buildMode
	TrainStallCamera	// Used in MOTB
}

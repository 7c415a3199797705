/// <summary>
/// Walker mode for moving along the spline
/// </summary>
public enum SplineWalkerMode
{
	/// <summary>
	/// Once is value 0, the default for an unset walker mode.
	/// </summary>
	Once,	// Running until the end goal and stop
	Loop,	// Start over again
	PingPong//Back and forth
}

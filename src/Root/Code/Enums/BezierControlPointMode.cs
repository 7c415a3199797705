/// <summary>
/// Desribes on how to move the two opposing control points
/// </summary>
public enum BezierControlPointMode
{
	/// <summary>
	/// Free is value 0 and is therefore the default mode.
	/// </summary>
	Free,
	Aligned,
	Mirrored
}

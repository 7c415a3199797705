/// <summary>
/// Motion state.
/// </summary>
public enum MotionState {
	/// <summary>
	/// running is value 0, so default(MotionState) is running, not stopped.
	/// </summary>
	running,
	stopped,
}

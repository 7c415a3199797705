/// <summary>
/// Lists four camera states; World is member zero, so it is the default value.
/// </summary>
public enum CameraState
{
	World,
	First,
	Third,
	EventView
}

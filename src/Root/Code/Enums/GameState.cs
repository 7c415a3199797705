/// <summary>
/// These are the high level states that the game can be in
/// </summary>
public enum GameState
{
	BuildMode,//Depricate implies redundant states
	PlayMode,//Depricate implies redundant states
	/// <summary>
	/// TrainGarageMode is value 2; removing earlier states would renumber it.
	/// </summary>
	TrainGarageMode
}

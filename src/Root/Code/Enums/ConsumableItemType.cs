/// <summary>
/// Inventory Enums used in TrainInventoryMgr.
/// All items in the TrainInventoryMgr needs to be present here for identification.
/// Access is done through the InventoryHUD in the Inspector per Locomotive.
/// Change the string descriptions in the TrainInventoryMgr also when modifying this enum!
/// (Right now we realy don't like this intertwined code.)
/// </summary>
public enum ConsumableItemType
{
	/// <summary>
	/// None is value 0, so default(ConsumableItemType) is None rather than Hay.
	/// </summary>
	None,
	Hay
}

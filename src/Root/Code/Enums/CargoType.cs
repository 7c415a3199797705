using System;

/// <summary>
/// Gift type.
/// Enum used by RoadMgr, GiftMgr and CargoMgr in the meta-data for 
/// creating, logic updating and removing between missions.
/// </summary>
public enum CargoType
{
	/// <summary>
	/// This is the only member and value 0, so default(CargoType) is Standard.
	/// </summary>
	Standard,	// A default cargo without properties, just meta data for identifying receivers in Missions.
}

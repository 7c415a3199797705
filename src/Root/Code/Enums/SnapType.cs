/// <summary>
/// Snap-type defines how a Lok or wagon can be connected in the building phase.
/// Coupling system with pegs and holes.
/// </summary>
public enum SnapType {
	/// <summary>
	/// Peg is value 0, so default(SnapType) is Peg, not Hole.
	/// </summary>
	Peg,
	Hole
}

/// <summary>
/// The physics layers of the parts as masks: the collision boxes that build mode checks (8),
/// vehicles (9), cargo (10) and characters (11).
/// </summary>
public static class Layers
{
    public static readonly int buildModeMask = 1 << 8;
    public static readonly int vehicleMask = 1 << 9;
    public static readonly int cargoMask = 1 << 10;
    public static readonly int characterMask = 1 << 11;
    public static readonly int vehicleCargoBuildModeMask = vehicleMask | cargoMask | buildModeMask;
    public static readonly int allPartsMask = buildModeMask | vehicleMask | cargoMask | characterMask;
}

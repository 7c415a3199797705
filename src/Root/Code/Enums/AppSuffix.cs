/// <summary>
/// Lists app suffix values; none is member zero, so a default-initialized AppSuffix is none.
/// </summary>
public enum AppSuffix
{
	none,
	L,
	AMAZON,
	FENSANIA,
	FREETIME,
	STEAM
}

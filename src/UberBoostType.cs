/// <summary>
/// Ultra boost offered by the popup. Loops run from UBERBOOST_CHAINBOMBS up to UBERBOOST_NONE,
/// so NONE is last; names are saved as keys.
/// </summary>
public enum UberBoostType
{
	UBERBOOST_CHAINBOMBS,
	UBERBOOST_FIREORANGE,
	UBERBOOST_MEGABOMB,
	UBERBOOST_UBERCHAINS,
	UBERBOOST_NONE
}

/// <summary>
/// Blast pattern of a DestroyTile.
/// </summary>
public enum DestroyTileType
{
	Neighbors,
	Row,
	Column,
	FourWay
}

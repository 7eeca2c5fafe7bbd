/// <summary>
/// Direction of a neighbour in a tile chain. The eight directions are the indices 0 to 7 of
/// TileChainObject.neighbors; INVALID (not adjacent) lies outside that range.
/// </summary>
public enum eTileNeighbor
{
	TILE_NEIGHBOR_TOP_LEFT,
	TILE_NEIGHBOR_TOP_CENTER,
	TILE_NEIGHBOR_TOP_RIGHT,
	TILE_NEIGHBOR_LEFT,
	TILE_NEIGHBOR_RIGHT,
	TILE_NEIGHBOR_BOTTOM_LEFT,
	TILE_NEIGHBOR_BOTTOM_CENTER,
	TILE_NEIGHBOR_BOTTOM_RIGHT,
	TILE_NEIGHBOR_INVALID
}

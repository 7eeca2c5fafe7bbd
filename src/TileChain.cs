/*
 * Builds a chain of tiles in which each entry links to the other entries in any of its eight
 * surrounding cells. The links are kept on both ends as tiles are added and removed. hasMatchThree
 * follows these links from the first tile to find three tiles in a straight line along one
 * direction, considering only tiles reachable from that first tile.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileChainObject
{
    public Tile tile;
    /// <summary>
    /// One slot per direction, indexed by the integer value of an eTileNeighbor flag.
    /// </summary>
    public TileChainObject[] neighbors;

    public TileChainObject(Tile t)
    {
        tile = t;
        neighbors = new TileChainObject[8];
        clearNeighbors();
    }

    private void clearNeighbors()
    {
        for (int i=0;i<8;++i)
        {
            neighbors[i] = null;
        }
    }
	
	/// <summary>
	/// Matches by tile reference among the eight linked entries.
	/// </summary>
	public bool isTileNeighbor(ref Tile targetedTile) {
		foreach(TileChainObject neighbor in neighbors)
		{
			if(neighbor != null && neighbor.tile == targetedTile) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Clears only the first slot that holds the target; attachNeighbors stores each pair in one
	/// slot per side.
	/// </summary>
	public void detachNeighbor(ref TileChainObject targetedTile) {
		for(int i = 0; i < 8; ++i) {
			TileChainObject currentTile = neighbors[i];
			if(currentTile == targetedTile) {
				neighbors[i] = null;
				return;
			}
		}
	}
}

public class TileChain
{
    private List<TileChainObject> _tiles;

    public List<TileChainObject> tiles
    {
        get { return _tiles; }
    }

    private TileType _primaryType;
    /// <summary>
    /// Pairs of tile and direction already visited by the current hasMatchThree call.
    /// </summary>
    private HashSet<KeyValuePair<TileChainObject, eTileNeighbor>> _searched;

    public TileType type
    {
        get { return _primaryType; }
    }

    public TileChain(TileType type)
    {
        _tiles = new List<TileChainObject>();
        _primaryType = type;
    }
	
	/// <summary>
	/// Maps per-axis differences of -1, 0 or +1 to a direction; e.g. xDiff 0 and yDiff +1 give
	/// TILE_NEIGHBOR_BOTTOM_CENTER, and xDiff +1 with yDiff -1 falls to the last branch, giving
	/// TILE_NEIGHBOR_BOTTOM_LEFT. A difference of 0,0 gives TILE_NEIGHBOR_TOP_CENTER.
	/// </summary>
	private eTileNeighbor getNeighborFlagWithCoordDifference(ref int xDiff, ref int yDiff) {
		if (xDiff == 0) {
	        return yDiff == +1 ? eTileNeighbor.TILE_NEIGHBOR_BOTTOM_CENTER : eTileNeighbor.TILE_NEIGHBOR_TOP_CENTER;
	    } else if (yDiff == 0) {
	        return xDiff == +1 ? eTileNeighbor.TILE_NEIGHBOR_RIGHT : eTileNeighbor.TILE_NEIGHBOR_LEFT;
	    } else if (xDiff == yDiff) {
	        return xDiff == +1 ? eTileNeighbor.TILE_NEIGHBOR_BOTTOM_RIGHT : eTileNeighbor.TILE_NEIGHBOR_TOP_LEFT;
	    } else {
	        return xDiff == +1 ? eTileNeighbor.TILE_NEIGHBOR_BOTTOM_LEFT : eTileNeighbor.TILE_NEIGHBOR_TOP_RIGHT;
	    }
	}

    /// <summary>
    /// Returns TILE_NEIGHBOR_INVALID when the tiles are more than one cell apart on either axis.
    /// </summary>
    private eTileNeighbor tilesAdjacent(ref Tile mainTile, ref Tile tile) {
        int xDiff = (mainTile.coord.x - tile.coord.x);
        int yDiff = (mainTile.coord.y - tile.coord.y);

        if (Mathf.Abs(xDiff) > 1 || Mathf.Abs(yDiff) > 1) {
            return eTileNeighbor.TILE_NEIGHBOR_INVALID;
        }

        return getNeighborFlagWithCoordDifference(ref xDiff,ref yDiff);
    }
	
	private void attachNeighbors(ref TileChainObject tile) {
		foreach(TileChainObject otherTile in _tiles) {
            int xDiff = (tile.tile.coord.x - otherTile.tile.coord.x);
	        int yDiff = (tile.tile.coord.y - otherTile.tile.coord.y);
	
	        if (Mathf.Abs(xDiff) > 1 || Mathf.Abs(yDiff) > 1) {
				continue;
	        }
			eTileNeighbor neighborFlag = getNeighborFlagWithCoordDifference(ref xDiff,ref yDiff);
			// The direction from the new tile to the other is stored on the new tile, and the
			// negated difference gives the opposite direction stored on the other tile.
			tile.neighbors[(int)neighborFlag] = otherTile;
			
			xDiff *= -1; // invert the x difference
			yDiff *= -1; // invert the y difference
			
			neighborFlag = getNeighborFlagWithCoordDifference(ref xDiff,ref yDiff);
			otherTile.neighbors[(int)neighborFlag] = tile;
		}
	}
	
	/// <summary>
	/// Every remaining entry drops its link to the removed tile, while the removed object keeps its
	/// own neighbor references.
	/// </summary>
	private void detachNeighbors(ref TileChainObject tile) {
		foreach(TileChainObject currenTile in _tiles) {
			currenTile.detachNeighbor(ref tile);
		}
	}

    public void addTile(Tile tile)
    {
		TileChainObject tileObject = new TileChainObject(tile);
		// Linking before the Add keeps the new object out of _tiles during the loop, so it never
		// links to itself.
		attachNeighbors(ref tileObject);
        _tiles.Add(tileObject);
    }

    public void removeTile(Tile tile)
    {
        TileChainObject chainObject = containsTile(tile);
        if(chainObject != null) {
        	_tiles.Remove(chainObject);
			detachNeighbors(ref chainObject);
		}
    }

    public TileChainObject containsTile(Tile tile)
    {
        foreach (TileChainObject obj in _tiles)
        {
            // Uses ==, not the overridden Tile.Equals, so only the same tile object is found.
            if (tile == obj.tile)
            {
                return obj;
            }
        }

        return null;
    }
	
	/// <summary>
	/// Depth counts steps in one direction; reaching 2 means a link in that direction has been
	/// followed twice in a row, so three tiles stand in a line. Each tile is searched once per
	/// direction.
	/// </summary>
	private bool matchThreeFound(TileChainObject tile, eTileNeighbor dominantDirection, int depth) {
		if(depth >= 2) {
			return true;
		}
		// Revisiting a tile in a direction it has already been reached from cannot find anything
		// new, which also stops cycles in the links.
		if(!_searched.Add(new KeyValuePair<TileChainObject, eTileNeighbor>(tile, dominantDirection))) {
			return false;
		}
		
		// look at all the neigbors
		for(int i = 0; i < 8; ++i) {
			// Following the same direction as the link just taken adds one to depth; any other
			// direction restarts at 1, because that link is itself the first step of a new line.
			TileChainObject tmp = tile.neighbors[i];
			if(tmp == null) {
				continue;
			}
			// only increase depth only check for chains in the same direction
			bool foundMatchThree = matchThreeFound(tmp, (eTileNeighbor)i, i == (int)dominantDirection ? depth + 1 : 1);
            if (foundMatchThree)
			{
				return true;	
			}
		}
		return false;
	}
	
	public bool hasMatchThree() {
		// no tile -> no match
		if(_tiles.Count == 0) {
			return false;
		}
		
		// A fresh set on each call keeps earlier searches from blocking this one.
		_searched = new HashSet<KeyValuePair<TileChainObject, eTileNeighbor>>();
		// From depth 0 the first step gives depth 1 in every direction, so the starting direction
		// does not bias the result.
		return matchThreeFound(_tiles[0], eTileNeighbor.TILE_NEIGHBOR_BOTTOM_CENTER, 0);
	}

    public void printContents()
    {
        Debug.Log("Chain of type: " + _primaryType + " tiles:");
        foreach (TileChainObject chainObj in _tiles)
        {
            Debug.Log("Tile at: x" + chainObj.tile.coord.x + " y" + chainObj.tile.coord.y);
        }
    }
}

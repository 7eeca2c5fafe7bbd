/*
 * Splits the grid into chains. analyzeGrid visits every tile and reuses the chain that already
 * holds it, or builds a new one by recursively adding 8-connected neighbours that mix with the
 * tile being expanded. It then prints each chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GridChainsManager  
{
	private List<TileChain> _chains;
	private TileGrid _grid;

	public GridChainsManager(TileGrid grid)
	{
		_grid = grid;
		_chains = new List<TileChain>();
	}
	
	private bool tileMixesWithTile(ref Tile tile, ref Tile newTile)
	{
		// A neighbour joins if it is a bonus tile, is white, or has the same colour as the tile it
		// was reached from, not the chain's first tile.
		if(newTile.bonus == true)
			return true;
		
		bool isWhite = newTile.color.Equals(Color.white);
		if(isWhite == true)
		{
			return true;
		}
		
		bool isEqual = tile.color.Equals(newTile.color);
		if(isEqual == true)
		{
			return true;
		}
		
		return false;
	}
	
	
	private void addTilesToChain(ref Tile targetTile, ref TileChain chain)
	{
		chain.addTile(targetTile);
		
		for(int x = -1; x <= 1; x++)
		{
			for(int y = -1; y <= 1; y++)
			{
				if(x == 0 && y == 0)
				{
					continue;
				}
				
				Tile tileToCheck = _grid.GetTileAt(new Coord(targetTile.coord.x + x, targetTile.coord.y + y));
				
				// Tiles already in the chain are skipped, which stops the recursion from cycling.
				if(chain.containsTile(tileToCheck) != null)
				{
					continue;
				}
				
				if(tileToCheck != null && tileMixesWithTile(ref targetTile, ref tileToCheck) == true)
				{	
					addTilesToChain(ref tileToCheck, ref chain);
				}
			}
		}
	}
	
	private TileChain getChainWithTile(ref Tile tile){
		foreach(TileChain currentChain in _chains)
		{
			if(currentChain.containsTile(tile) != null) return currentChain;
		}
		
		return null;
	}
	
	
	private TileChain mapChainOffTile(ref Tile tile)
	{
		TileChain currentChain = getChainWithTile(ref tile);
		
		if(currentChain == null)
		{
			currentChain = new TileChain(tile.type);
			
			addTilesToChain(ref tile, ref currentChain);
		}
		
		return currentChain;
	}
	
	public void analyzeGrid()
	{
		_chains.Clear();
		
		Tile[] tiles = _grid.GetAllTiles();
		
		// Find all the chains in the grid
		for(int x = 0; x < _grid.dimensions.columns; x++)
		{
			for(int y = 0; y < _grid.dimensions.rows; y++)
			{
				// Tiles are stored row by row, so cell (x, y) sits at x + y * columns.
				int idx = x + y * _grid.dimensions.columns;
				
				Tile tile = tiles[idx];
				
				if(tile == null) continue;
				
				TileChain currentChain = mapChainOffTile(ref tile);
				// A tile found in an existing chain returns that chain, so this check keeps each
				// chain listed once.
				if(_chains.Contains(currentChain) == false)
				{
					_chains.Add(currentChain);
				}
			}
		}
		
		// Print out all the chains
		foreach(TileChain chain in _chains)
		{
			chain.printContents();
		}
	}
	
	~GridChainsManager()
	{
		_grid = null;
		_chains = null;
	}
}

/*
 * The player's current chain of tiles, kept as parallel lists of coords and tiles. AddTile and
 * RemoveTile refold chain length and color through each tile's AffectChainLength and
 * AffectChainColor. ValidAddition uses that color to accept the next tile if it is selectable, not
 * already in the chain, in the 8 cells around the last one, and either a bonus tile or a color
 * match. Coords can also be converted to and from ArrayLists of x/y Hashtables.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class TileSelection
{
	private List<Coord> _coords;
	private List<Tile> _tiles;
	private int _chainLength;
	private Color _chainColor;

	public bool isAutoSelected;
	
	public TileSelection()
	{
		this._coords = new List<Coord>();
		this._tiles = new List<Tile>();
	}

	/// <summary>
	/// Copies through AddTile, so the copy's chain length and color are recomputed.
	/// </summary>
	public TileSelection(TileSelection selection) : this()
	{
		for (int i = 0; i < selection.length; i++) {
			AddTile(selection.GetTile(i));
		}
	}

	public void Clear()
	{
		ClearTileSelection();
		
		_coords.Clear();
		_tiles.Clear();
		_chainLength = 0;
		_chainColor = Color.white;
		isAutoSelected = false;
	}
	
	public void ClearTileSelection()
	{
		for (int i = 0; i < _tiles.Count; i++) {
			if (_tiles[i] != null)
				_tiles[i].ClearTileSelection();
		}
	}

	public void UpdateTileSelection()
	{
		for(int i = 0; i < _tiles.Count; i++) {
			// Clears only tiles that are neither highlighted nor targeted.
			if(_tiles[i] != null && !_tiles[i].highlighted && !_tiles[i].targeted) {
				_tiles[i].ClearTileSelection();
			}
		}
	}
	
	public int length
	{
		get { return _coords.Count; }
	}
	
	public bool inPlay
	{
		get {
			for(int i = 0; i < _tiles.Count; i++) {
				// A tile destroyed as a Unity object compares equal to null, so one such entry
				// marks the whole chain as out of play.
				if(_tiles[i] == null) {
					return false;
				}
			}
			
			return true;
		}
	}
	
	public int chainLength
	{
		get { return _chainLength; }
		set {
			this._chainLength = value;
		}
	}
	
	public Color chainColor
	{
		get { return _chainColor; }
		set {
			this._chainColor = value;
		}
	}
	
	private void UpdateChainLength()
	{
		_chainLength = 0;
		foreach (Tile tile in _tiles) {
			// Folds from 0 through each tile in order; each StandardTile adds 1.
			_chainLength = tile.AffectChainLength(_chainLength);
		}
	}
	
	private void UpdateChainColor()
	{
		_chainColor = Color.white;
		foreach (Tile tile in _tiles) {
			// Folds from white: a StandardTile sets its own color and a PrismTile resets to white,
			// so the last such tile decides.
			_chainColor = tile.AffectChainColor(_chainColor);
		}
	}
	
	public bool ValidAddition(Tile tile)
	{
		if(!tile.selectable) {
			return false;
		}
		
		if (length > 0) {
			// Check if the tile is already in the selection
			for (int i = 0; i < length; i++) {
				// Duplicates are detected by coord, not by tile reference.
				if (GetCoord(i).Equals(tile.coord)) {
					return false;
				}
			}
			
			// Verify proximity to the last tile
			Coord last = GetCoord(length - 1);
			// Accepts any of the 8 surrounding cells, diagonals included.
			bool nearby = Mathf.Abs(tile.coord.x - last.x) <= 1 && Mathf.Abs(tile.coord.y - last.y) <= 1;
			
			if (!nearby) {
				return false;
			}
			
			if (tile.bonus) {
				return true;
			}
			
			Color chainColor = this.chainColor;
			// A white chain, i.e. an empty chain or one ending in a prism, accepts any color.
			return (chainColor.Equals(Color.white) || tile.color.Equals(chainColor));
		}

		return true;
	}

	public bool ContainsCoord(Coord coord)
	{
		return _coords.Contains(coord);
	}

	public bool ContainsTile(Tile tile)
	{
		return _tiles.Contains(tile);
	}

	public int IndexOfTile(Tile tile)
	{
		return _tiles.IndexOf(tile);
	}

	public Coord GetCoord(int index)
	{
		if (index >= 0 && index < _coords.Count)
			return _coords[index];

		return null;
	}
	
	public Tile GetTile(int index)
	{
		if (index >= 0 && index < _tiles.Count)
			return _tiles[index];

		return null;
	}

	public void AddTile(Tile tile)
	{
		// FastAddTile skips the chain length and color refold, so those values go stale until the
		// next AddTile or RemoveTile.
		FastAddTile(tile);
		UpdateChainLength();
		UpdateChainColor();
	}
	
	public void FastAddTile(Tile tile)
	{
		_tiles.Add(tile);
		_coords.Add(tile.coord);
	}

	public void AddCoord(Coord coord)
	{
		_coords.Add(coord);
	}

	public void RemoveTile(Tile tile)
	{
		_coords.Remove(tile.coord);
		_tiles.Remove(tile);
		UpdateChainLength();
		UpdateChainColor();
	}
	
	public override bool Equals(System.Object obj)
	{
		TileSelection other = (TileSelection)obj;
		if (length == other.length) {
			for (int i = 0; i < length; i++) {
				if (_tiles[i] == null || !_tiles[i].Equals(other.GetTile(i))) {
					return false;
				}
			}
			
			return true;
		}
		
		return false;
	}
	
	public override int GetHashCode()
	{
		// Order-sensitive hash that starts from the length and multiplies by 31 per tile. It
		// matches Equals, which compares tiles position by position.
		int hash = length;
		for (int i = 0; i < length; i++) {
			Tile tile = GetTile(i);
			hash = hash * 31 + (tile == null ? 0 : tile.GetHashCode());
		}
		return hash;
	}
	
	public ArrayList toArrayList() {
		ArrayList coordList = new ArrayList();
		
		// Each coord becomes a Hashtable with "x" and "y" entries; fromArrayList reverses this.
		foreach(Coord coord in _coords) {
			Hashtable coordHash = new Hashtable();
			coordHash.Add("x", coord.x);
			coordHash.Add("y", coord.y);
			coordList.Add(coordHash);
		}
		
		return coordList;
	}
	
	public static List<Coord> fromArrayList(ArrayList arraylist) {
		List<Coord> coordList = new List<Coord>();		
				
		foreach(System.Object obj in arraylist) {
			Hashtable hash = (Hashtable)obj;
			// Parsing through ToString accepts any stored value whose text is an integer.
			Coord coord = new Coord(int.Parse(hash["x"].ToString()), int.Parse(hash["y"].ToString()));
			coordList.Add(coord);
		}
		
		return coordList;
	}
}

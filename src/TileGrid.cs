/*
 * Holds the board as a 2D array of tiles and maps between board coords, world positions and screen
 * taps. The geometry comes from the tablet or the default TileGridGeometry. SetTileAt places and
 * parents a tile, throwing away any tile already in that cell. Detach and destroy clear cells.
 * TileGridTemplate stores level layouts as rows listed top to bottom.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using UnityEngine;

public class TileGrid : MonoBehaviour {
	public TileGridGeometry defaultGeometry;
	public TileGridGeometry tabletGeometry;
	public bool debugTabletGeometry;

	private Tile[,] _tiles;
	/// <summary>
	/// Filled lazily by GetPositionForCoord, one entry per coord the first time it is asked for.
	/// </summary>
	public Dictionary<Coord, Vector3> _positionCache = new Dictionary<Coord, Vector3>();

	public Coord dimensions
	{
		get
		{
			if(isTablet)
				return tabletGeometry.dimensions;

			return defaultGeometry.dimensions;
		}
	}
	public Vector2 spacing
	{
		get
		{
			if(isTablet)
				return tabletGeometry.spacing;
			
			return defaultGeometry.spacing;
		}
	}
	
	public Vector3 boardOffset
	{
		get
		{
			if(isTablet)
				return tabletGeometry.boardOffset;
			
			return defaultGeometry.boardOffset;
		}
	}
	
	public float tileHitRadius
	{
		get
		{
			if(isTablet)
				return tabletGeometry.tileHitRadius;
			
			return defaultGeometry.tileHitRadius;
		}
	}
	
	private bool isTablet
	{
		get
		{
			// Tablet geometry is used on tablets or whenever the debug flag is set.
			return debugTabletGeometry || Device.isTablet();
		}
	}

	public Vector3 GetPositionForCoord(Coord coord)
	{
		if(_positionCache.ContainsKey(coord)) {
			return _positionCache[coord];
		}
		
		// Centers the board on boardOffset. With 5 columns at spacing 40, offset x is -(4)·40·0.5
		// = -80, so column 0 sits at -80 and column 4 at +80.
		Vector3 offset = new Vector3(-(dimensions.x - 1) * spacing.x * 0.5f, -(dimensions.y - 1) * spacing.y * 0.5f, 0);
		Vector3 position = new Vector3(coord.x * spacing.x, coord.y * spacing.y, 0) + boardOffset + offset;

		_positionCache.Add(coord, position);

		return position;
	}

	public Coord GetCoordForScreenPosition(Vector2 point)
	{
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(point);
		return GetCoordForPosition(worldPoint);
	}

	public Coord GetCoordForPosition(Vector2 point)
	{
		Vector3 offset = new Vector3(-(dimensions.x - 1) * spacing.x * 0.5f, -(dimensions.y - 1) * spacing.y * 0.5f, 0);
		
		// The inverse of GetPositionForCoord: removes boardOffset and the centering offset, then
		// divides by spacing to get fractional cell indices.
		float fX = (point.x - boardOffset.x - offset.x) / spacing.x;
		float fY = (point.y - boardOffset.y - offset.y) / spacing.y;

		int iX = Mathf.RoundToInt(fX);
		int iY = Mathf.RoundToInt(fY);

		// Points that round to a cell outside the board return null.
		if(iX < 0 || iX >= dimensions.columns || iY < 0 || iY >= dimensions.rows)
			return null;

		// Distance from the nearest cell center in world units. Points beyond tileHitRadius return
		// null, so taps in the gaps between tiles select nothing.
		float closeX = (fX - iX) * spacing.x;
		float closeY = (fY - iY) * spacing.y;

		float distFromCenter = Mathf.Sqrt(closeX * closeX + closeY * closeY);
		
		if(distFromCenter > tileHitRadius)
			return null;

		return new Coord(iX, iY);
	}

	public Tile GetTileAt(Coord coord)
	{
		if(_tiles != null && IsValidCoord(coord)) {
			return _tiles[coord.x, coord.y];
		}
		
		return null;
	}
	
	public bool IsValidCoord(Coord coord) {
		// A null coord is invalid, so GetTileAt and IsValidTileAt return null and false for it.
		return (coord != null && coord.x >= 0 && coord.x < dimensions.x && coord.y >= 0 && coord.y < dimensions.y);
	}
	
	public bool IsValidTileAt(Coord coord) {
		return (GetTileAt(coord) != null);
	}
	
	void Awake()
	{
		// The array size is fixed from the geometry active at Awake.
		_tiles = new Tile[dimensions.columns, dimensions.rows];
	}

	public void SetTileAt(Coord coord, Tile tile)
	{
		bool validTile = true;
		Coord c = new Coord(coord.x, coord.y);
		if(IsValidCoord(c)) {
			if(_tiles[c.x, c.y] != null) {
				Tile other = _tiles[c.x, c.y];
				DetachTile(other);
				// An occupied cell is not an error: the old tile is detached, logged and its
				// GameObject destroyed.
				Debug.LogWarning(tile + " placed on top of another tile at " + c + ".  Previous tile " + other + " at " + other.coord + " thrown away!");
				Destroy(other.gameObject);
			}
		
			_tiles[c.x, c.y] = tile;
		}
		else {
			validTile = false;
			Debug.LogError("Placing tile at invalid coord: " + c);
		}
		
		if(validTile) {
			tile.grid = this;
			tile.inPlay = true;
			// Unparenting first makes the world position apply directly before the tile is
			// reparented under the grid.
			tile.transform.parent = null;
			tile.transform.position = GetPositionForCoord(coord);
			tile.transform.parent = transform;
			tile.coord = coord;
		}
	}
	
	public Tile DetachTileAt(Coord coord)
	{
		Tile tile = GetTileAt(coord);
		if(tile != null) {
			DetachTile(tile);
			return tile;
		}
		
		return null;
	}
	
	public void DetachTile(Tile tile)
	{
		tile.inPlay = false;
		// Clears the cell named by the tile's own coord, which SetTileAt recorded.
		_tiles[tile.coord.x, tile.coord.y] = null;
	}
	
	public void DestroyTileAt(Coord coord)
	{
		Tile tile = DetachTileAt(coord);
		if(tile != null) {
			Destroy(tile.gameObject);
		}
	}
	
	public Tile[] GetAllTiles()
	{
		Tile[] tiles = new Tile[dimensions.columns * dimensions.rows];
		
		for(int col = 0; col < dimensions.columns; col++) {
			for(int row = 0; row < dimensions.rows; row++) {
				// Row-major flattening: with 5 columns, cell (2,1) goes to index 2 + 1·5 = 7.
				// Empty cells stay null.
				int index = col + row * dimensions.columns;
				tiles[index] = GetTileAt(new Coord(col, row));
			}
		}
		
		return tiles;
	}
	
	void OnDrawGizmos()
	{
		for(int col = 0; col < dimensions.columns; col++) {
			for(int row = 0; row < dimensions.rows; row++) {
				Coord coord = new Coord(col, row);
				Vector3 position = GetPositionForCoord(coord);
				Gizmos.color = new Color(0, 1, 1, 0.5f);
				// Editor gizmos draw each cell's hit radius, plus a 34-unit box tinted with the
				// tile's color where a tile exists.
				Gizmos.DrawWireSphere(position, tileHitRadius);
				
				Tile tile = GetTileAt(coord);
				if(tile != null) {
					Gizmos.color = tile.color;
					Gizmos.DrawWireCube(position, new Vector3(34, 34, 0));
				}
			}
		}
	}
}
[Serializable]
public class TileGridTemplateRow{
	public Tile[] tiles;
}

[Serializable]
public class TileGridTemplate{
	public TileGridTemplateRow[] tiles;
	public int width{
		// Width is taken from the first row only.
		get { return tiles[0].tiles.Length; }
	}
	public int height{
		get { return tiles.Length; }
	}
	//accessing tile arrays
	public Tile GetTileAt(int x, int y) {
		if(y < 0 || y >= tiles.Length) return null;
		// Rows are stored top to bottom, so y is flipped: with height 4, y = 0 reads tiles[3].
		TileGridTemplateRow currentYTiles = tiles[height - y - 1];
		if(currentYTiles == null || x < 0 || x >= currentYTiles.tiles.Length) return null;
		return currentYTiles.tiles[x];	
	}
}

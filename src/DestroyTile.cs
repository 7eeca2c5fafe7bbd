/*
 * A bomb tile that marks an area of other tiles as targeted while it is selected or targeted. The
 * area is its neighbors within destroyRadius, its row, its column, or both row and column.
 * ClearTileSelection walks the same area to undo the marks. When destroyed, the tile hands its
 * destroyType and coord to a DestroyTilesSpectrumGameCommand, which performs the actual
 * destruction.
 */
using UnityEngine;

public class DestroyTile : BehaviorTile
{
	public DestroyTileType destroyType;
	public int destroyRadius = 1;
	
	/// <summary>
	/// Makes TargetTiles run once per selection. ClearTileSelection resets it, so repeated
	/// selection or targeting events don't re-mark the area.
	/// </summary>
	private bool _hasTargeted;
	
	public override void Awake()
	{
		base.Awake();
		_hasTargeted = false;
	}
	
	private void TargetTiles()
	{
		if(_hasTargeted)
			return;
		
		_hasTargeted = true;
		
		switch (destroyType) {
		case DestroyTileType.Neighbors:
			// Covers a (2r+1)² square minus the center: radius 1 marks 8 coords and radius 2 marks
			// 24. Coords off the board are passed on unchanged.
			for (int x = -destroyRadius; x <= destroyRadius; x++) {
				for (int y = -destroyRadius; y <= destroyRadius; y++) {
					if (x != 0 || y != 0) {
						TargetTileAt(new Coord(coord.x + x, coord.y + y));
					}
				}
			}
			break;
		case DestroyTileType.Row:
			for (int col = 0; col < grid.dimensions.x; col++) {
				if (col != coord.x) {
					TargetTileAt(new Coord(col, coord.y));
				}
			}
			break;
		case DestroyTileType.Column:
			for (int row = 0; row < grid.dimensions.y; row++) {
				if (row != coord.y) {
					TargetTileAt(new Coord(coord.x, row));
				}
			}
			break;
		case DestroyTileType.FourWay:
			// FourWay combines the Row and Column passes and skips this tile's own cell in each.
			for (int col = 0; col < grid.dimensions.x; col++) {
				if (col != coord.x) {
					TargetTileAt(new Coord(col, coord.y));
				}
			}
			
			for (int row = 0; row < grid.dimensions.y; row++) {
				if (row != coord.y) {
					TargetTileAt(new Coord(coord.x, row));
				}
			}
			break;
		}
	}
	
	public override void ClearTileSelection()
	{
		base.ClearTileSelection();
		
		switch (destroyType) {
		case DestroyTileType.Neighbors:
			for (int x = -destroyRadius; x <= destroyRadius; x++) {
				for (int y = -destroyRadius; y <= destroyRadius; y++) {
					if (x != 0 || y != 0) {
						ClearTileSelection(new Coord(coord.x + x, coord.y + y));
					}
				}
			}
			break;
		case DestroyTileType.Row:
			for (int col = 0; col < grid.dimensions.x; col++) {
				if (col != coord.x) {
					ClearTileSelection(new Coord(col, coord.y));
				}
			}
			break;
		case DestroyTileType.Column:
			for (int row = 0; row < grid.dimensions.y; row++) {
				if (row != coord.y) {
					ClearTileSelection(new Coord(coord.x, row));
				}
			}
			break;
		case DestroyTileType.FourWay:
			for (int col = 0; col < grid.dimensions.x; col++) {
				if (col != coord.x) {
					ClearTileSelection(new Coord(col, coord.y));
				}
			}
			
			for (int row = 0; row < grid.dimensions.y; row++) {
				if (row != coord.y) {
					ClearTileSelection(new Coord(coord.x, row));
				}
			}
			break;
		}
		
		// Reset last, so the next selection can mark the area again.
		_hasTargeted = false;
	}
	
	private void ClearTileSelection(Coord coord)
	{
		Tile tile = grid.GetTileAt(coord);
		if(tile != null) {
			// Only cells that are currently marked are touched.
			if(tile.targeted || tile.highlighted) {
				// Other bomb tiles are cleared through their own ClearTileSelection, so their
				// areas are unmarked too. Plain tiles only have their status cleared.
				switch(tile.type) {
				case TileType.DestroyNeighbors:
				case TileType.DestroyColumn:
				case TileType.DestroyRow:
				case TileType.DestroyFourWay:
					tile.ClearTileSelection();
					break;
				default:
					tile.ClearSelectionStatus();
					break;
				}
			}
		}
	}
	
	public override void UpdateTileSelection(TileSelection selection)
	{
		base.UpdateTileSelection(selection);
		AudioManager.Play("select_bomb");
		TargetTiles();
	}
	
	public override void TileTargeted()
	{
		base.TileTargeted();
		TargetTiles();
	}
	
	public override void TileDestroyed()
	{
		base.TileDestroyed();
		// The command receives this tile's type and coord and runs against Spectrum.instance right
		// away.
		DestroyTilesSpectrumGameCommand command = 
			new DestroyTilesSpectrumGameCommand(destroyType, coord);
		command.initializeWith(Spectrum.instance);
		command.begin();
	}
}

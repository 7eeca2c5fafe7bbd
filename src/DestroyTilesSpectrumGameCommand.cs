using AssemblyCSharp;

/// <summary>
/// Sets off a destroy tile's pattern (neighbours, row, column, four ways) around a cell.
/// DestroyTile runs it with initializeWith and begin.
/// </summary>
public class DestroyTilesSpectrumGameCommand : SpectrumGameCommand
{
	protected DestroyTileType	_type;
	protected Coord				_coord;

	public DestroyTilesSpectrumGameCommand(DestroyTileType type, Coord coord)
	{
		_type = type;
		_coord = coord;
	}

	// Inherited methods ---------------------------------
	/// <summary>
	/// Destroys every tile of the pattern at once, the cell itself left out; bombs among them go
	/// off in turn.
	/// </summary>
	public override void begin()
	{
		Coord dimensions = _game.grid.dimensions;

		switch (_type) {
		case DestroyTileType.Neighbors:
			for (int x = -1; x <= 1; x++) {
				for (int y = -1; y <= 1; y++) {
					if (x != 0 || y != 0) {
						_game.DestroyTileAt(new Coord(_coord.x + x, _coord.y + y));
					}
				}
			}
			break;
		case DestroyTileType.Row:
			destroyRow(dimensions);
			break;
		case DestroyTileType.Column:
			destroyColumn(dimensions);
			break;
		case DestroyTileType.FourWay:
			destroyRow(dimensions);
			destroyColumn(dimensions);
			break;
		}

		_complete = true;
	}

	private void destroyRow(Coord dimensions)
	{
		for (int col = 0; col < dimensions.columns; col++) {
			if (col != _coord.x) {
				_game.DestroyTileAt(new Coord(col, _coord.y));
			}
		}
	}

	private void destroyColumn(Coord dimensions)
	{
		for (int row = 0; row < dimensions.rows; row++) {
			if (row != _coord.y) {
				_game.DestroyTileAt(new Coord(_coord.x, row));
			}
		}
	}
}

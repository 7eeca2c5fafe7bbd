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
	public override void begin()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}
}

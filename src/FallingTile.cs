/// <summary>
/// A tile on its way down to its destination cell. Spectrum moves it each frame by fallVelocity.
/// </summary>
public class FallingTile
{
	public Tile tile;
	public Coord destination;
	public float fallVelocity;
	/// <summary>
	/// Set when a tile in the destination's column exploded this turn.
	/// </summary>
	public bool explosionBelow;

	public FallingTile(Tile tile, Coord destination)
	{
		this.tile = tile;
		this.destination = destination;
		// TODO(#4): the starting fall speed (SpectrumGlobalRules fallRate, fallRateBomb, maxFallRate)
		throw new System.NotImplementedException();
	}
}

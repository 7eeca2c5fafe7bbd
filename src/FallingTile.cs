using UnityEngine;

/// <summary>
/// A tile on its way down to its destination cell. Spectrum moves it each frame by fallVelocity.
/// </summary>
public class FallingTile
{
	public Tile tile;
	public Coord destination;
	/// <summary>
	/// Set when a tile in the destination's column exploded this turn.
	/// </summary>
	public bool explosionBelow;

	private float _startedAt;

	public FallingTile(Tile tile, Coord destination)
	{
		this.tile = tile;
		this.destination = destination;
		_startedAt = Time.time;
	}

	/// <summary>
	/// Starts at the fall rate (changed by fallRateBomb over an explosion), speeds up by the fall
	/// acceleration to at most maxFallRate, and is scaled by Spectrum.tileFallRate (fever doubles it).
	/// </summary>
	public float fallVelocity
	{
		get {
			SpectrumGlobalRules rules = SpectrumGlobalRules.instance;
			float start = rules.fallRate + (explosionBelow ? rules.fallRateBomb : 0f);
			float speed = Mathf.Clamp(start + rules.fallAcceleration * (Time.time - _startedAt), start, Mathf.Max(start, rules.maxFallRate));
			return speed * Spectrum.instance.tileFallRate;
		}
	}
}

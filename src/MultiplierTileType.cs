/// <summary>
/// Mode of a MultiplierTile. No value is read by the code.
/// </summary>
public enum MultiplierTileType
{
}

using UnityEngine;

/// <summary>
/// Supplies the tile types (and their prefabs) that refill the board: a per-level batch, plus
/// types injected at random places or pushed to the front.
/// </summary>
public class BoardGenerator : MonoBehaviour
{
	/// <summary>
	/// The level whose batch is dealt; Spectrum sets it from the depth.
	/// </summary>
	public int levelIndex;

	public TileType GetNextTileType()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// The prefab for a tile type; it carries a Tile.
	/// </summary>
	public GameObject GetTilePrefab(TileType type)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Puts count tiles of the type at random places among the upcoming ones.
	/// </summary>
	public void InsertRandom(TileType type, int count)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Makes the type the next one dealt.
	/// </summary>
	public void PushTile(TileType type)
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}

	/// <summary>
	/// Starts a fresh batch for the current level.
	/// </summary>
	public void ResetBatch()
	{
		// TODO(#4)
		throw new System.NotImplementedException();
	}
}

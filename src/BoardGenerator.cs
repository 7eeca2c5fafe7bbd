using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Supplies the tile types (and their prefabs) that refill the board: a per-level batch, plus
/// types injected at random places or pushed to the front.
/// </summary>
public class BoardGenerator : MonoBehaviour
{
	/// <summary>
	/// The tiles of one level's batch: each type as many times as it is listed, dealt shuffled.
	/// </summary>
	[Serializable]
	public class Batch
	{
		public TileType[] tiles;
	}

	/// <summary>
	/// The level whose batch is dealt; Spectrum sets it from the depth.
	/// </summary>
	public int levelIndex;
	/// <summary>
	/// One batch per level; levels past the last deal the last.
	/// </summary>
	public Batch[] levels;
	/// <summary>
	/// One prefab per type dealt; the Tile on each says its type.
	/// </summary>
	public GameObject[] tilePrefabs;

	private List<TileType> _upcoming = new List<TileType>();

	/// <summary>
	/// The next type to deal; an emptied batch is followed by a fresh one of the current level.
	/// </summary>
	public TileType GetNextTileType()
	{
		if (_upcoming.Count == 0) {
			DealBatch();
		}
		TileType type = _upcoming[0];
		_upcoming.RemoveAt(0);
		return type;
	}

	/// <summary>
	/// The prefab for a tile type; it carries a Tile.
	/// </summary>
	public GameObject GetTilePrefab(TileType type)
	{
		foreach (GameObject prefab in tilePrefabs) {
			if (prefab.GetComponent<Tile>().type == type) {
				return prefab;
			}
		}
		Debug.LogError("No tile prefab for " + type);
		return null;
	}

	/// <summary>
	/// Puts count tiles of the type at random places within the next board's worth of upcoming
	/// ones, so a round's start tiles show on its first board. Each later tile may push an earlier
	/// one back a place, so the places end count short of the board's end.
	/// </summary>
	public void InsertRandom(TileType type, int count)
	{
		if (_upcoming.Count == 0) {
			DealBatch();
		}
		int last = Mathf.Min(_upcoming.Count, GetComponent<Spectrum>().totalTiles - count);
		for (int i = 0; i < count; i++) {
			_upcoming.Insert(UnityEngine.Random.Range(0, last + 1), type);
		}
	}

	/// <summary>
	/// Makes the type the next one dealt.
	/// </summary>
	public void PushTile(TileType type)
	{
		_upcoming.Insert(0, type);
	}

	/// <summary>
	/// Starts a fresh batch for the current level.
	/// </summary>
	public void ResetBatch()
	{
		_upcoming.Clear();
		DealBatch();
	}

	private void DealBatch()
	{
		Batch batch = levels[Mathf.Min(levelIndex, levels.Length - 1)];
		List<TileType> tiles = new List<TileType>(batch.tiles);
		while (tiles.Count > 0) {
			int pick = UnityEngine.Random.Range(0, tiles.Count);
			_upcoming.Add(tiles[pick]);
			tiles.RemoveAt(pick);
		}
	}
}

/*
 * Injects uber bombs while the command runs. begin subscribes to the game's tileDestroyed event
 * and end unsubscribes. The first spawn is forced after 10 destroyed tiles, and later ones get a
 * chance after every 15.
 */
using System;
using UnityEngine;

public class SpawnUberBombSpectrumGameCommand : AssemblyCSharp.SpectrumGameCommand
{
	private int tilesDestroyed;
	private int tilesDestroyedSpawnCount = 15;
	private int initialTilesDestroyedSpawnCount = 10;
	private int appearanceChance = 25;
	private bool firstRun = true;
	
	public SpawnUberBombSpectrumGameCommand ()
	{	
		
	}
	
	// Event Logic
	private void tileDestroyed(Tile tile)
	{
		if(++tilesDestroyed >= (firstRun ? initialTilesDestroyedSpawnCount : tilesDestroyedSpawnCount))
		{
			// Spawn
			attemptSpawnUberBomb(firstRun);
			firstRun = false;
			tilesDestroyed = 0;
		}
	}
	
	
	
	private void attemptSpawnUberBomb(bool force)
	{
		// Range(0, 101) on ints yields 0 to 100, so chance <= 25 hits 26 of 101 values, about
		// 25.7%.
		int chance = UnityEngine.Random.Range(0, 101);
		if (force || chance <= appearanceChance) 
		{
			Debug.Log("SPAWNING MEGABOMB");
			_game.InjectRandomTile(TileType.UberBomb);
		}
	}
	
	public override void begin ()
	{
		base.begin ();
		_game.tileDestroyed += tileDestroyed;
		tilesDestroyed = 0;
		tilesDestroyedSpawnCount 	= 15;
		appearanceChance			= 25;
		firstRun					= true;
	}
	
	public override void end ()
	{
		base.end ();

		_game.tileDestroyed -= tileDestroyed;
	}
}

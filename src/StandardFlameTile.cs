/*
 * A standard tile with an optional fire mode switched by the global activeFireFruit rule. Start
 * turns the passive flame particles on or off to match the rule. When the rule is on, destroying
 * the tile also destroys the four orthogonally adjacent cells and spawns a burst effect, then runs
 * the normal StandardTile destruction.
 */
using UnityEngine;

public class StandardFlameTile : StandardTile {
	public GameObject specialBurstPrefab;
	public ParticleSystem passiveFlames;
		
	public override void Start()
	{
		base.Start();
		
		//this is a Fire Fruit iff this rule is on
		passiveFlames.enableEmission = SpectrumGlobalRules.instance.activeFireFruit;
		// The particle system is explicitly played or stopped to match the emission flag just set.
		if(passiveFlames.enableEmission)
			passiveFlames.Play();
		else
			passiveFlames.Stop();
	}
	
	public override void TileDestroyed ()
	{
		if(SpectrumGlobalRules.instance.activeFireFruit) {
			AudioManager.Play("fire_fruit_explode");
			
			//special explosion: all things adjacent immediately destroyed
			Coord leftFruitPoint = new Coord(coord.x + 1, coord.y);
			// Only the four orthogonal neighbors are hit, not the diagonals. Coords off the board
			// are still passed to DestroyTileAt.
			Coord rightFruitPoint = new Coord(coord.x - 1, coord.y);
			Coord upFruitPoint = new Coord(coord.x, coord.y + 1);
			Coord downFruitPoint = new Coord(coord.x, coord.y - 1);
			Spectrum.instance.DestroyTileAt(leftFruitPoint);
			Spectrum.instance.DestroyTileAt(rightFruitPoint);
			Spectrum.instance.DestroyTileAt(upFruitPoint);
			Spectrum.instance.DestroyTileAt(downFruitPoint);
			
			// The burst is spawned through the object pool, 50 units toward -z from the tile.
			ObjectPoolController.Instantiate(specialBurstPrefab, _cachedTransform.position - (Vector3.forward*50), Quaternion.identity);
		}
		base.TileDestroyed();
	}
}

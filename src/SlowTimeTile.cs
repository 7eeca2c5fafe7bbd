/*
 * Builds a slow-motion boost once in Awake. When destroyed, it queues that boost on Spectrum and
 * plays the slow-down effect at the tile before base teardown.
 */
using UnityEngine;

public class SlowTimeTile : Tile
{
	GameBoostObject _boost;
	
	public override void Awake()
	{
		base.Awake();
		
		AssemblyCSharp.GameBoostObjectBuilder builder = new AssemblyCSharp.GameBoostObjectBuilder();
		_boost = builder.buildObjectForType(GameBoostTypes.kGAMEBOOST_SLOWMOTION, BoostTypes.ACTIVE_SLOWMOTION, Spectrum.instance);
	}
	
	public override void TileDestroyed()
	{
		// Queued before base.TileDestroyed, while the tile's transform is still read for the burst
		// position.
		Spectrum.instance.queueOneActionBoost(_boost);
		
		// Local position moved 5 units toward -z.
		Vector3 burstPos = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z - 5);
		Spectrum.instance.playSlowDownTimeEffect(burstPos);
		
		base.TileDestroyed();
	}
}

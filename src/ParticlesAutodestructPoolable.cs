/*
 * Caches every particle system under the object once, including inactive ones. Start restarts them
 * all from time zero, and OnDestroy stops and clears any that still exist.
 */
using UnityEngine;

public class ParticlesAutodestructPoolable : MonoBehaviour 
{
	protected ParticleSystem[] _subParticles;
	private bool _isCached;
	
	private void Awake() 
	{
		if (!_isCached) 
		{
			_subParticles =  GetComponentsInChildren<ParticleSystem>(true);
			_isCached = true;
		}
	}
	
 	/// <summary>
 	/// Public, so other code such as Explodes can replay the effect without recreating it.
 	/// </summary>
 	public void Start()
	{
		foreach (ParticleSystem pSystem in _subParticles) 
		{
			pSystem.time = 0;
			pSystem.Play();
		}
	}
	
	public void OnDestroy()
	{
		foreach (ParticleSystem pSystem in _subParticles) 
		{
			if (pSystem != null) 
			{
				pSystem.Stop();
				pSystem.Clear();
			}
		}
	}
}

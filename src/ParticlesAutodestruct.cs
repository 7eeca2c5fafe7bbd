/*
 * Destroys its game object once its particle system is no longer alive.
 */
using UnityEngine;

public class ParticlesAutodestruct : MonoBehaviour 
{
    private void Update()
	{
	    if(!particleSystem.IsAlive())
	    {
	        Destroy(gameObject);
	    }
	}
}

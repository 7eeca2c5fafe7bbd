/*
 * Breaks an object apart. Explode restarts the optional pooled particle effect and walks the
 * transform hierarchy, giving each rigidbody a random-strength explosion impulse from the parent's
 * position and a random spin. When autodestructSeconds is positive, it also returns the object to
 * the pool after that delay. Explode runs from Start unless explodeOnStart is cleared.
 */
using UnityEngine;
using System.Collections;

public class Explodes : MonoBehaviour 
{
	public bool randomOffset;
	public ParticlesAutodestructPoolable explosionParticles;
	public bool explodeOnStart = true;
	public Vector3 positionOffset = Vector3.zero;
	public Vector3 particleOffset = Vector3.zero;
	public float explosionForce = 1.0f;
	public float torqueForce = 1.0f;
	public float autodestructSeconds = 3.0f;
	
	private void Start()
	{
		if (explodeOnStart)
		{
			Explode();
		}
	}
	
	public void Explode()
	{
		createParticles();
		applyPhysics(transform);
		
		if (autodestructSeconds > 0) {
			StartCoroutine(autoDestruct());
		}
	}
	
	private void applyPhysics(Transform xform)
	{
		// Recursion goes down only through children without a rigidbody; a child with a rigidbody
		// is pushed, and its own children are not visited.
		foreach (Transform child in xform)
		{
			if (!child.gameObject.rigidbody)
			{
				applyPhysics(child);
			}
			else 
			{
				if (randomOffset)
				{
					// Only the length of positionOffset is used here, as a radius for a random
					// shift in any direction.
					child.localPosition += Random.insideUnitSphere * positionOffset.magnitude;
					child.gameObject.rigidbody.AddExplosionForce(explosionForce * Random.value, xform.position, 0, 0, ForceMode.VelocityChange);
					child.gameObject.rigidbody.AddRelativeTorque(torqueForce * Random.insideUnitSphere, ForceMode.VelocityChange);
				}
				else
				{
					float initialZ = child.position.z;
					// The offset is expressed along the child's own right, up and forward axes.
					Vector3 offsetDir = child.right * positionOffset.x + child.up * positionOffset.y + child.forward * positionOffset.z;
					child.localPosition += offsetDir;
					child.gameObject.rigidbody.AddExplosionForce(explosionForce * Random.value, xform.position, 0, 0, ForceMode.VelocityChange);
					child.gameObject.rigidbody.AddRelativeTorque(torqueForce * Random.insideUnitSphere, ForceMode.VelocityChange);
					// The child is moved 50 along z, opposite to the z change the offset caused:
					// initialZ 0 and new z -2 give zDiff 2, so z ends at 48. With no z change,
					// zDiff is forced to 1, which means +50.
					float zDiff = initialZ - child.position.z;
					if (zDiff == 0) {
						zDiff = 1;
					}
					child.position += new Vector3(0, 0, 50f * Mathf.Sign(zDiff));
				}
			}
		}
	}
	
	private void createParticles()
	{
		if (explosionParticles) {
			// This calls the pooled effect's public Start, which replays all its particle systems
			// from time zero.
			explosionParticles.Start();
		}
	}
	
	private IEnumerator autoDestruct()
	{
		yield return new WaitForSeconds(autodestructSeconds);
		ObjectPoolController.Destroy(gameObject);
	}
}

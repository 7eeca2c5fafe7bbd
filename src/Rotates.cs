/*
 * Spins the object at a rate chosen once in Awake. Each axis gets a random speed within rate plus
 * or minus variation, in degrees per second. When reversible is set, a coin flip can negate it.
 */
using UnityEngine;

public class Rotates : MonoBehaviour
{
	public Vector3 rate = new Vector3(10, 30, 10);
	public Vector3 variation = new Vector3(5, 5, 5);
	public bool reversible = true;
	
	private Transform _cachedTransform;
	private Vector3 _rotates;
	
	private void Awake()
	{
		_cachedTransform = transform;
		// Each axis flips on its own: rate.y 30 with variation 5 gives 25 to 35, or -35 to -25
		// when flipped.
		_rotates = new Vector3(Random.Range(rate.x - variation.x, rate.x + variation.x) * (reversible && Random.value < 0.5 ? -1 : 1),
							   Random.Range(rate.y - variation.y, rate.y + variation.y) * (reversible && Random.value < 0.5 ? -1 : 1),
							   Random.Range(rate.z - variation.z, rate.z + variation.z) * (reversible && Random.value < 0.5 ? -1 : 1));
	}
	
	private void Update()
	{
		_cachedTransform.rotation *= Quaternion.Euler(_rotates * Time.smoothDeltaTime);
	}
}

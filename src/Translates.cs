/*
 * Moves the object in world space by velocity units per second.
 */
using UnityEngine;

public class Translates : MonoBehaviour
{
	public Vector3 velocity;
	
	private void Update()
	{
		transform.position += velocity * Time.deltaTime;
	}
}

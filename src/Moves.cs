/*
 * Moves the object each frame by velocity plus acceleration times the square of the seconds since
 * Start, scaled by the smoothed frame time.
 */
using UnityEngine;

public class Moves : MonoBehaviour 
{
	public Vector3 velocity;
	public Vector3 acceleration;
	
	private float _startTime;
	
	private void Start()
	{
		_startTime = Time.time;
	}
	
	private void Update()
	{
		float time = Time.time - _startTime;
		transform.position += (velocity + acceleration * time * time) * Time.smoothDeltaTime;
	}
}

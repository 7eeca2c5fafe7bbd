/*
 * Draws a jittering bolt from this object to target with a legacy particle emitter. Start turns
 * automatic emission off and emits zigs particles once. Each Update spaces them along the straight
 * line, displaces them with three Perlin noise samples, keeps them alive and colors them by how
 * far along the bolt they sit. Nothing updates while target is null.
 */
using UnityEngine;

public class Lightning : MonoBehaviour 
{
	public Transform target;
	public int zigs = 100;
	public Color[] colors;
	public float speed = 1;
	public float scale = 1;
	public float smoothing = 10;
	
	private Perlin _noise;
	private float _oneOverZigs;
	private Particle[] _particles;
	
	private void Start() 
	{
		// With zigs 100, particle i sits at i/100 of the way, so the last one is at 0.99, just
		// short of the target.
		_oneOverZigs = 1f / zigs;
		particleEmitter.emit = false;
		particleEmitter.Emit(zigs);
		// The particles array is edited each frame and only takes effect when it is assigned back
		// to the emitter at the end of Update.
		_particles = particleEmitter.particles;
	}
	
	private void Update() 
	{
		if (target == null)
		{
			return;
		}
	
		if (_noise == null) 
		{
			_noise = Perlin.instance;
		}
		
		// Each axis uses a different time rate, so the x, y and z offsets don't move in step.
		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;
		
		for (int i = 0; i < _particles.Length; i++) 
		{
			float distance = _oneOverZigs * i;
			Vector3 position = Vector3.Lerp(transform.position, target.position, distance);
			
			Vector3 offset = new Vector3(_noise.Noise(timex + position.x / smoothing, timex + position.y / smoothing, timex + position.z / smoothing),
										 _noise.Noise(timey + position.x / smoothing, timey + position.y / smoothing, timey + position.z / smoothing),
										 _noise.Noise(timez + position.x / smoothing, timez + position.y / smoothing, timez + position.z / smoothing));
			
			// sin(pi·d) is 0 at both ends and 1 at the middle, which pins the bolt to its
			// endpoints.
			float timeDisplacement = Mathf.Sin(distance * Mathf.PI);
			
			position += offset * scale * timeDisplacement;
			
			_particles[i].position = position;
			// Energy is reset to 1 each frame so the particles never expire.
			_particles[i].energy = 1;
			_particles[i].color = GetColor(distance);
		}
        particleEmitter.particles = _particles;
	}
	
	private Color GetColor(float distance)
	{
		if (colors.Length > 1)
		{
			// With 3 colors, distance 0.75 gives floatIndex 1.5, halfway between colors[1] and
			// colors[2]; distance 1 gives index2 3, which returns colors[2].
			float floatIndex  = distance * (colors.Length - 1);
			int index1 = Mathf.FloorToInt(floatIndex);
			int index2 = index1 + 1;
			if (index2 >= colors.Length)
			{
				return colors[index1];
			}
			else
			{
				return Color.Lerp(colors[index1], colors[index2], floatIndex - index1);
			}
		}
		else
		{
			return (colors.Length != 0) ? colors[0] : Color.white;
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		if (target)
		{
			Gizmos.color = GetColor(0);
			Gizmos.DrawLine(transform.position, target.position);
		}	
	}
}

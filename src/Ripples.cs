/*
 * Distorts a mesh each LateUpdate by adding a 3D Perlin noise offset to each original vertex,
 * scaled per axis by amplitude. Smoothing divides vertex positions and speed scales time. The rest
 * vertices are captured on first use and a fresh array is built every frame, so displacements
 * never build up.
 */
using UnityEngine;

public class Ripples : MonoBehaviour
{
	public bool realtime;
	public Vector3 amplitude = new Vector3(10, 10, 0);
	public Vector3 smoothing = new Vector3(0.1f, 0.1f, 0.1f);
	public Vector3 speed = new Vector3(0.5f, 0.5f, 0.5f);
	/// <summary>
	/// Static, so every Ripples instance shares one noise source.
	/// </summary>
	private static Perlin _noise;
	private Vector3[] _vertices;
	
	private void LateUpdate()
	{
		bool hasSpriteRoot = (GetComponent<SpriteBase>() != null || GetComponent<SpriteText>() != null);
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter) 
		{
			// Sprite objects edit their shared mesh directly; other objects use meshFilter.mesh,
			// which Unity instantiates per object on first access.
			Mesh mesh = hasSpriteRoot ? meshFilter.sharedMesh : meshFilter.mesh;
			if (_vertices == null) 
			{
				_vertices = mesh.vertices;
			}
			if (_noise == null) 
			{
				_noise = Perlin.instance;
			}
			// realtime keeps the ripple moving while Time.timeScale is zero.
			float time = realtime ? Time.realtimeSinceStartup : Time.time;
			float timex = time * speed.x * 0.1365143f;
			float timey = time * speed.y * 1.21688f;
			float timez = time * speed.z * 2.5564f;
		
			Vector3[] newVertices = new Vector3[_vertices.Length];
			for (int i = 0; i < _vertices.Length; i++) 
			{
				Vector3 vector = new Vector3(
						_noise.Noise(timex + (_vertices[i].x / smoothing.x), timex + (_vertices[i].y / smoothing.y), timex + (_vertices[i].z / smoothing.z)),
						_noise.Noise(timey + (_vertices[i].x / smoothing.x), timey + (_vertices[i].y / smoothing.y), timey + (_vertices[i].z / smoothing.z)),
						_noise.Noise(timez + (_vertices[i].x / smoothing.x), timez + (_vertices[i].y / smoothing.y), timez + (_vertices[i].z / smoothing.z)));
				newVertices[i] = _vertices[i] + Vector3.Scale(vector, amplitude);
			}
			mesh.vertices = newVertices;
			mesh.RecalculateBounds();
		}
	}
}

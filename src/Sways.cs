/*
 * Shifts a mesh's vertices sideways each LateUpdate using one Perlin sample over time shared by
 * all vertices. Each vertex's x shift is scaled by its height. The rest vertices are captured on
 * first use, so shifts don't accumulate.
 */
using UnityEngine;

public class Sways : MonoBehaviour
{
	public bool realtime;
	public Vector3 amplitude = new Vector3(10, 10, 0);
	public Vector3 smoothing = new Vector3(0.1f, 0.1f, 0.1f);
	public Vector3 speed = new Vector3(0.5f, 0.5f, 0.5f);
	private Vector3[] _vertices;
	
	private void LateUpdate()
	{
		bool hasSpriteRoot = (GetComponent<SpriteBase>() != null || GetComponent<SpriteText>() != null);
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter) 
		{
			Mesh mesh = hasSpriteRoot ? meshFilter.sharedMesh : meshFilter.mesh;
			if (_vertices == null) 
			{
				_vertices = mesh.vertices;
			}
			float time = realtime ? Time.realtimeSinceStartup : Time.time;
			float timex = time * speed.x * 0.1365143f;
			// Only speed.x and smoothing.x are used, through a one-dimensional noise sample.
			float noise = Perlin.instance.Noise(timex / smoothing.x);
		
			Vector3[] newVertices = new Vector3[_vertices.Length];
			for (int i = 0; i < _vertices.Length; i++) 
			{
				// The height factor (y+50)/100 is 0 at y -50 and 1 at y 50, so vertices at y -50
				// stay put and higher ones move further.
				Vector3 vector = new Vector3(noise * ((_vertices[i].y + 50) / 100f), 0, 0);
				newVertices[i] = _vertices[i] + Vector3.Scale(vector, amplitude);
			}
			mesh.vertices = newVertices;
			mesh.RecalculateBounds();
		}
	}
}

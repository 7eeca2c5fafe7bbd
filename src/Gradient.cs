/*
 * Builds a flat, vertex-colored strip of the given size, centered on the object, with one
 * horizontal band per pair of adjacent colors from top to bottom. SetSize and SetColors rebuild it
 * immediately, and Start rebuilds it once, stretching it to the screen first when autoFullScreen
 * is set. A missing MeshFilter or MeshRenderer is added; a newly added renderer gets a material
 * made from the Gradient shader in Resources.
 */
using UnityEngine;

public class Gradient : MonoBehaviour 
{
	public Vector2 size = new Vector2(1, 1);
	public Color[] colors;
	public bool autoFullScreen;
	
	private Texture2D _texture;
	
	public void SetSize(Vector2 s)
	{
		size = s;
		UpdateMesh();

	}
	
	public void SetColors(Color[] c)
	{
		colors = c;
		UpdateMesh();
	}
	
	private void UpdateMesh()
	{
		MeshFilter meshFliter = GetComponent<MeshFilter>();
		if(meshFliter == null) 
		{
			meshFliter = gameObject.AddComponent<MeshFilter>();
		}
	
		Vector2 ext = size * 0.5f;
		// Three colors give 2 bands, 6 vertices and 12 triangle indices; a single color still
		// gives one band with both rows the same color.
		int gradientsCount = Mathf.Max(1, colors.Length - 1);
		Vector3[] vertices = new Vector3[(gradientsCount + 1) * 2];
		Vector2[] uvs = new Vector2[vertices.Length];
		Color[] meshColors = new Color[vertices.Length];
		int[] triangles = new int[gradientsCount * 6];
		for(int i = 0; i <= gradientsCount; i++)
		{
			// Row 0 sits at +ext.y and the last row at -ext.y, evenly spaced.
			float y = ext.y - (float)i / (float)gradientsCount * size.y;
			vertices[i * 2] = new Vector3(-ext.x, y, 0);
			vertices[i * 2 + 1] = new Vector3(ext.x, y, 0);
			// All UVs are zero, because the look comes entirely from the vertex colors.
			uvs[i * 2] = new Vector2(0,0);
			uvs[i * 2 + 1] = new Vector2(0,0);
			// The clamp covers the single-color case, where there are more rows than colors.
			int colorIndex = Mathf.Min(colors.Length - 1, i);
			meshColors[i * 2] = colors[colorIndex];
			meshColors[i * 2 + 1] = colors[colorIndex];
			if (i < gradientsCount) {
				// Each band has two triangles: (top-left, bottom-left, top-right) and (top-right,
				// bottom-left, bottom-right).
				triangles[i * 6] = i * 2;
				triangles[i * 6 + 1] = i * 2 + 2;
				triangles[i * 6 + 2] = i * 2 + 1;
				triangles[i * 6 + 3] = i * 2 + 1;
				triangles[i * 6 + 4] = i * 2 + 2;
				triangles[i * 6 + 5] = i * 2 + 3;
			}
		}
		
		Mesh mesh = meshFliter.mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = meshColors;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		// A material is created only when the renderer is added here; an existing renderer keeps
		// its own material.
		if (meshRenderer == null) 
		{
			meshRenderer = gameObject.AddComponent<MeshRenderer>();
			Shader shader = Resources.Load("Shaders/Gradient", typeof(Shader)) as Shader;
			Material material = new Material(shader);
			meshRenderer.material = material;		
		}
	} 
	
	
	private void Start()
	{
		if (autoFullScreen) {
			// Screen pixels are divided by Rendering.adjustedScale, and a margin of 10 is added on
			// each axis.
			size.x = (Screen.width / Rendering.adjustedScale) + 10;
			size.y = (Screen.height / Rendering.adjustedScale) + 10;
		}
		UpdateMesh();
	}
	
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.gray;
		Gizmos.DrawWireCube(transform.position, size);
	}
}

// Stand-in for the Vectrosity line-drawing plug-in (1.x API): a line keeps its name, points, colour and width; drawing draws nothing.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous
	}

	public enum Joins
	{
		Weld
	}

	public class VectorLine
	{
		public string name;
		public Vector3[] points3;
		public Color color;
		public float lineWidth;

		GameObject _vectorObject;

		public VectorLine(string lineName, Vector3[] linePoints, Color color, Material lineMaterial, float width, LineType lineType, Joins joins)
		{
			name = lineName;
			points3 = linePoints;
			this.color = color;
			lineWidth = width;
			_vectorObject = new GameObject(lineName);
			MeshRenderer r = _vectorObject.AddComponent<MeshRenderer>();
			r.material = lineMaterial;
		}

		// The object that would hold the line's mesh.
		public GameObject vectorObject
		{
			get { return _vectorObject; }
		}

		public void Resize(Vector3[] linePoints)
		{
			points3 = linePoints;
		}
	}

	public static class Vector
	{
		public static Camera cam { get; set; }

		public static void SetColor(VectorLine line, Color color)
		{
			line.color = color;
		}

		// Nothing is drawn; the line's points are already kept.
		public static void DrawLine(VectorLine line)
		{
		}
	}
}

/*
 * Static helpers for a 2D setup with an orthographic main camera. They provide a cached
 * pixels-per-unit scale for sizing sprites and converting screen size to world units, and hide
 * objects by shifting them far from the camera. They also draw points, rectangles and lines in
 * immediate-mode GUI with one shared 1x1 white texture, build a quad mesh and take screenshots.
 */
using UnityEngine; 

public class Rendering
{
	/** Animation Helpers **/
	public static void ScaleAnimation(GameObject ob)
	{
		PackedSprite packedSprite = ob.GetComponent<PackedSprite>();
		// Only pixel-perfect, auto-resizing sprites are scaled, and objects without the component
		// are untouched. Each call multiplies the scale again, so calling twice scales twice.
		if (packedSprite && packedSprite.pixelPerfect && packedSprite.autoResize)
		{
			packedSprite.gameObject.transform.localScale *= adjustedScale;
		}
	}



	/** Canvas Helpers **/
    private static float _adjustedScale;
	public static float adjustedScale
	{
	    get
	    {
	        // The scale is computed once and cached, with zero meaning not yet computed. For
	        // example, a 960-pixel-high screen and an orthographic size of 5 give 96 pixels per
	        // world unit.
	        if (_adjustedScale != 0) return _adjustedScale;
	        _adjustedScale = Device.screenHeight / (Camera.main.orthographicSize * 2);
	        return _adjustedScale;
	    }
	}

	public static float screenWidth
	{
		get
		{
			return Device.screenWidth / adjustedScale;
		}
	}

	public static float screenHeight
	{
		get
		{
			return Device.screenHeight / adjustedScale;
		}
	}

	public static float defaultAspectRatio
	{
		get
		{
			return 0.666666f;
		}
	}

	public static float adjustedAspectRatio
	{
		get
		{
			// The ratio is relative to 2:3; for example, an aspect ratio of 0.5625 gives about
			// 0.84.
			return Device.aspectRatio / defaultAspectRatio;
		}
	}


	/** Hide / Show Helpers **/

	// Shift the position of the gameobject far into negative space
	// this will hide the gameobject from the camera
	public static void HideObject(GameObject ob)
	{
		HideObject(ob.transform);
	}
	public static void HideObject(Transform t)
	{
		// Hidden state is judged from x alone. An object at x = -10 moves to -5010, where a second
		// call leaves it, and ShowObject brings it back to -10.
		if (t.position.x > -5000)
			t.position -= new Vector3(5000,5000,5000);
	}

	public static void ShowObject(GameObject ob)
	{
		ShowObject(ob.transform);
	}
	public static void ShowObject(Transform t)
	{
		if (t.position.x <= -5000)
			t.position += new Vector3(5000,5000,5000);
	}


	/** GUI Helpers **/

	private static Texture2D _lineTex = null;
	private static Texture2D lineTex
	{
		get {
			// The texture is created lazily and rebuilt if Unity destroyed it. It is white so that
			// GUI.color can tint it to any colour.
			if (!_lineTex)
			{
				_lineTex = new Texture2D(1,1,TextureFormat.ARGB32,false);
				_lineTex.SetPixel(0,0, Color.white);
				_lineTex.Apply();
			}

			return _lineTex;
		}
	}

	public static void DrawPoint(Vector2 point, Color color)
	{
		Color originalColor = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(new Rect(point.x, point.y, 1, 1), lineTex);
		GUI.color = originalColor;
	}

	public static void DrawRect(Rect rect, Color color)
	{
		Color originalColor = GUI.color;
		GUI.color = color;
		GUI.DrawTexture(rect, lineTex);
		GUI.color = originalColor;
	}
	
	public static void DrawLine(Rect rect)
	{
		DrawLine(rect, GUI.contentColor, 1);
	}
	public static void DrawLine(Rect rect, Color color)
	{
		DrawLine(rect, color, 1);
	}
	public static void DrawLine(Rect rect, float width)
	{
		DrawLine(rect, GUI.contentColor, width);
	}
	public static void DrawLine(Rect rect, Color color, float width)
	{
		// The rect is read as two endpoints, its origin and its origin plus size, so a negative
		// width or height draws leftward or upward.
		DrawLine(new Vector2(rect.x, rect.y), new Vector2(rect.x + rect.width, rect.y + rect.height), color, width);
	}
	
	public static void DrawLine(Vector2 pointA, Vector2 pointB)
	{
		DrawLine(pointA, pointB, GUI.contentColor, 1);
	}
	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
	{
		DrawLine(pointA, pointB, color, 1);
	}
	public static void DrawLine(Vector2 pointA, Vector2 pointB, float width)
	{
		DrawLine(pointA, pointB, GUI.contentColor, width);
	}
	public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width)
	{
		Matrix4x4 oldMatrix = GUI.matrix;
		Color oldColor = GUI.color;
		GUI.color = color;
		
		// Vector3.Angle is unsigned (0 to 180), so the sign is flipped when the line goes upward
		// on screen, where y decreases.
		float angle = Vector3.Angle((pointB - pointA), Vector2.right);
		if (pointA.y > pointB.y) angle = -angle;
		
		// The 1x1 texture is stretched to the line's length and width and then rotated around the
		// start point, and the matrix and colour are restored after drawing.
		GUIUtility.ScaleAroundPivot(new Vector2((pointB - pointA).magnitude, width), new Vector2(pointA.x, pointA.y + 0.5f));
		GUIUtility.RotateAroundPivot(angle, pointA);
		GUI.DrawTexture(new Rect(pointA.x,pointA.y, 1, 1), lineTex);
		
		GUI.matrix = oldMatrix;
		GUI.color = oldColor;
	}

	/* Mesh / Screenshot Helpers */

    public static Mesh QuadMesh()
    {
        return QuadMesh(Vector2.one * 2);
    }

    public static Mesh QuadMesh(Vector2 size)
    {
        Mesh mesh = new Mesh();

        Vector2 hsize = size * 0.5f;
        // The corners are centred on the origin in the XY plane, so the default size of 2 puts
        // them at ±1.
        Vector3[] vertices = new Vector3[] {
			new Vector3(hsize.x , hsize.y ,0),
			new Vector3(hsize.x , -hsize.y ,0),
			new Vector3(-hsize.x , hsize.y ,0), 
			new Vector3(-hsize.x , -hsize.y ,0) 
            };

        Vector2[] uv = new Vector2[]{ 
			new Vector2(1,1), 
			new Vector2(1,0), 
			new Vector2(0,1), 
			new Vector2(0,0) 
        };

        int[] triangles = new int[] {
            0,1,2,
            2,1,3
        };

        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    public static void takeScreenshot(string screenShotFile)
    {
        Application.CaptureScreenshot(screenShotFile);
    }
}

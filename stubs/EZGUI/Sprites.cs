// Stand-in for the EZ GUI / SpriteManager 2 plug-in: sprites and sprite text, as plain data holders (no meshes are built).
using UnityEngine;

// Sprites draw through a mesh renderer, which code reads and toggles.
[RequireComponent(typeof(MeshRenderer))]
public abstract class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width;
	public float height;
	public bool pixelPerfect;
	public bool autoResize;

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	// Recomputes pixel-perfect size against the camera; nothing to compute without rendering.
	public void UpdateCamera()
	{
	}
}

public abstract class SpriteBase : SpriteRoot
{
	// Name of the last animation asked for (no frames are played).
	string playingAnim;

	public void PlayAnim(string name)
	{
		playingAnim = name;
	}
}

public abstract class AutoSpriteBase : SpriteBase
{
}

public class PackedSprite : AutoSpriteBase
{
}

[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
	// `text` (the serialised field) and `Text` are one value.
	public string text = "";
	public Color color = Color.white;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public void SetColor(Color c)
	{
		color = c;
	}
}

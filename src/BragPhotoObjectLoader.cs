using System.IO;
using UnityEngine;

/// <summary>
/// Loads the photo taken for a brag (the screenshot file) onto this object's renderer, where the
/// brag screen shows it.
/// </summary>
public class BragPhotoObjectLoader : MonoBehaviour
{
	public void load(string photoPath)
	{
		Texture2D photo = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		photo.LoadImage(File.ReadAllBytes(photoPath));
		renderer.material.mainTexture = photo;
	}
}

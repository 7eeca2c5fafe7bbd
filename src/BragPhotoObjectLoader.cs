using UnityEngine;

/// <summary>
/// Loads the player photo shown on the brag screen.
/// </summary>
public class BragPhotoObjectLoader : MonoBehaviour
{
	// TODO(#10)
}

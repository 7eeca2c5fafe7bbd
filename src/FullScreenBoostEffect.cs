using UnityEngine;

/// <summary>
/// The full-screen overlay shown while a pause boost runs.
/// </summary>
public class FullScreenBoostEffect : MonoBehaviour
{
	public void show()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}

	public void hide()
	{
		// TODO(#6)
		throw new System.NotImplementedException();
	}
}

using UnityEngine;

/// <summary>
/// The game's touch state, read from UnityEngine.Input, in screen pixels. Hides UnityEngine.Touch,
/// which the game does not use.
/// </summary>
public static class Touch
{
	/// <summary>
	/// True while a finger (or the mouse button) is down.
	/// </summary>
	public static bool isTouching
	{
		// TODO(#4)
		get { throw new System.NotImplementedException(); }
	}

	/// <summary>
	/// Where the current touch went down.
	/// </summary>
	public static Vector3 touchedAt
	{
		// TODO(#4)
		get { throw new System.NotImplementedException(); }
	}

	/// <summary>
	/// Where the current touch is now.
	/// </summary>
	public static Vector3 touchingAt
	{
		// TODO(#4)
		get { throw new System.NotImplementedException(); }
	}

	/// <summary>
	/// The touch's recent velocity in pixels per second, read after it is released.
	/// </summary>
	public static Vector3 touchMomentum
	{
		// TODO(#4)
		get { throw new System.NotImplementedException(); }
	}
}

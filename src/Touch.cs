using UnityEngine;

/// <summary>
/// The game's touch state, read from UnityEngine.Input, in screen pixels. Hides UnityEngine.Touch,
/// which the game does not use.
/// </summary>
public static class Touch
{
	private static float _sampledAt = -1f;
	private static bool _touching;
	private static Vector3 _touchedAt;
	private static Vector3 _position;
	private static Vector3 _momentum;

	/// <summary>
	/// Reads Input once a frame: where a touch went down, where it is, and how fast it moved over
	/// the last frame (the release frame included, so a finger that stops before lifting has none).
	/// </summary>
	private static void Sample()
	{
		float now = Time.realtimeSinceStartup;
		if (now == _sampledAt) {
			return;
		}
		float elapsed = now - _sampledAt;
		_sampledAt = now;

		Vector3 position = Input.mousePosition;
		bool touching = Input.GetMouseButton(0);
		if (touching && (!_touching || Input.GetMouseButtonDown(0))) {
			_touchedAt = position;
			_momentum = Vector3.zero;
		} else if (_touching && elapsed > 0f) {
			_momentum = (position - _position) * (1f / elapsed);
		}
		_touching = touching;
		_position = position;
	}

	/// <summary>
	/// True while a finger (or the mouse button) is down.
	/// </summary>
	public static bool isTouching
	{
		get { Sample(); return _touching; }
	}

	/// <summary>
	/// Where the current touch went down.
	/// </summary>
	public static Vector3 touchedAt
	{
		get { Sample(); return _touchedAt; }
	}

	/// <summary>
	/// Where the current touch is now.
	/// </summary>
	public static Vector3 touchingAt
	{
		get { Sample(); return _position; }
	}

	/// <summary>
	/// The touch's recent velocity in pixels per second, read after it is released.
	/// </summary>
	public static Vector3 touchMomentum
	{
		get { Sample(); return _momentum; }
	}
}

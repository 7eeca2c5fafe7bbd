using System;

/// <summary>
/// A numeric curve set in the inspector: points at t = 0, 1, 2, ... joined by straight lines,
/// rising by growth per unit of t past the last point. It has no upper bound, so Spectrum's
/// UpdateDepth loop (which climbs while the score reaches Evaluate(depth)) always ends.
/// Example: points {1000, 3000}, growth 5000 gives 1000, 3000, 8000, 13000 at t = 0, 1, 2, 3.
/// </summary>
[Serializable]
public class Curve
{
	public float[] points = new float[0];
	/// <summary>
	/// Rise per unit of t past the last point; values below 1 count as 1.
	/// </summary>
	public float growth = 1000f;

	public float Evaluate(float t)
	{
		float rise = Math.Max(growth, 1f);
		if (points == null || points.Length == 0)
		{
			return Math.Max(t, 0f) * rise;
		}
		if (t <= 0f)
		{
			return points[0];
		}
		int last = points.Length - 1;
		if (t >= last)
		{
			return points[last] + (t - last) * rise;
		}
		int i = (int)Math.Floor(t);
		return points[i] + (points[i + 1] - points[i]) * (t - i);
	}
}

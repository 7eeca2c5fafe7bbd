using UnityEngine;

/// <summary>
/// The meter showing the current chain streak ("frenzy") level.
/// </summary>
public class FrenzyBar : MonoBehaviour
{
	/// <summary>
	/// The streak that fills the bar: fever starts at ten, as on the stripes.
	/// </summary>
	private const int FEVER_LEVEL = 10;

	public UIProgressBar bar;

	public void SetLevel(int level)
	{
		bar.Value = Mathf.Clamp((float)level / FEVER_LEVEL, 0f, 1f);
	}
}

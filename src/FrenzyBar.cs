using UnityEngine;

/// <summary>
/// The meter showing the current chain streak ("frenzy") level.
/// </summary>
public class FrenzyBar : MonoBehaviour
{
	public UIProgressBar bar;
	/// <summary>
	/// The streak that fills the bar (fever starts at ten, as on the stripes).
	/// </summary>
	public int maxLevel = 10;

	public void SetLevel(int level)
	{
		bar.Value = Mathf.Clamp((float)level / maxLevel, 0f, 1f);
	}
}

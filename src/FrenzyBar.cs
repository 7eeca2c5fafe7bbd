using UnityEngine;

/// <summary>
/// The meter showing the current chain streak ("frenzy") level.
/// </summary>
public class FrenzyBar : MonoBehaviour
{
	public void SetLevel(int level)
	{
		// TODO(#4): show the streak level
		throw new System.NotImplementedException();
	}
}

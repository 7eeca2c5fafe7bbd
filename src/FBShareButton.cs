using UnityEngine;

/// <summary>
/// The Facebook share button on the completion screen.
/// </summary>
public class FBShareButton : MonoBehaviour
{
	private static FBShareButton _instance;

	/// <summary>
	/// The button in the loaded scene, or null (false) when there is none.
	/// </summary>
	public static FBShareButton instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void OnButtonPressed()
	{
		// TODO(#10): share the score on Facebook
		throw new System.NotImplementedException();
	}
}

using UnityEngine;

/// <summary>
/// The Facebook share button on the completion screen.
/// </summary>
public class FBShareButton : MonoBehaviour
{
	private static FBShareButton _instance;

	/// <summary>
	/// The brag screen that shares the score.
	/// </summary>
	public BragScreen bragScreen;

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

	/// <summary>
	/// Shares the score on Facebook through the brag screen, which asks for a login first when
	/// there is no session.
	/// </summary>
	public void OnButtonPressed()
	{
		bragScreen.gameObject.SendMessage("selectFacebook");
	}
}

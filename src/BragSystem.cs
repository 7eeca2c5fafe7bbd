using System;

/// <summary>
/// Share-your-score flow: the chosen channel, and the events that let the brag screen prepare,
/// take and finish its screenshot.
/// </summary>
public class BragSystem
{
	public event Action prepareForScreenShot;
	public event Action beginScreenshot;
	public event Action endScreenshot;
	public event Action cancelScreenShot;

	private int _score;
	private BragPhotoObjectLoader _photoLoader;
	private eBragState _state;

	public BragSystem(int score, BragPhotoObjectLoader photoLoader)
	{
		_score = score;
		_photoLoader = photoLoader;
	}

	public void setState(eBragState state)
	{
		_state = state;
	}

	/// <summary>
	/// Shares the score on the channel set by setState.
	/// </summary>
	public void brag()
	{
		// TODO(#10)
		throw new NotImplementedException();
	}
}

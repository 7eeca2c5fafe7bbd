/*
 * Shows or hides an object once the player's play count reaches a trigger value, which remote
 * config can override at start. The chosen action applies at or above the trigger and its opposite
 * below it.
 */
using UnityEngine;

public class UIMatchCountModifier : MonoBehaviour
{
	public enum Action
	{
		Show,
		Hide
	}

	public int playCountTrigger;

	public string playCountConfigSection;

	public string playCountConfigProperty;

	public bool updateContinuously;

	public Action onTriggerAction = Action.Hide;

	public bool updateOnStart = true;

	private bool _isShowing = true;

	private void Start()
	{
		if (playCountConfigSection != string.Empty && playCountConfigProperty != string.Empty)
		{
			// The inspector value is passed as the fallback for the config lookup.
			playCountTrigger = RemoteConfig.config.GetProperties(playCountConfigSection).GetInt(playCountConfigProperty, playCountTrigger);
		}
		if (updateOnStart)
		{
			ApplyChanges();
		}
	}

	private void Update()
	{
		if (updateContinuously)
		{
			ApplyChanges();
		}
	}

	public void ApplyChanges()
	{
		// E.g. trigger 3 with Hide shows the object for play counts 0 to 2 and hides it from 3 on.
		bool triggered = PlayerData.instance.playCount >= playCountTrigger;
		switch (onTriggerAction)
		{
		case Action.Show:
			if (triggered)
			{
				Show();
			}
			else
			{
				Hide();
			}
			break;
		case Action.Hide:
			if (triggered)
			{
				Hide();
			}
			else
			{
				Show();
			}
			break;
		}
	}

	private void Show()
	{
		// _isShowing starts true, so Rendering is called only on a real change of state.
		if (!_isShowing)
		{
			Rendering.ShowObject(transform);
		}
		_isShowing = true;
	}

	private void Hide()
	{
		if (_isShowing)
		{
			Rendering.HideObject(transform);
		}
		_isShowing = false;
	}
}

/*
 * Turns a sprite control's press into a global "ButtonPressed" broadcast that carries the control.
 * Screens register one listener and tell buttons apart by name. AddListener and RemoveListener
 * wrap the same message key.
 */
using UnityEngine;

public class MessengerButton : MonoBehaviour
{
	public const string MESSAGE = "ButtonPressed";
	
	private AutoSpriteControlBase _control;

	private void Awake()
	{
		_control = GetComponent<AutoSpriteControlBase>();
	}

	// This is called when the user Touch/Click this widget
	public void ButtonPressed()
	{
		// Nothing is sent when the GameObject has no AutoSpriteControlBase.
		if (_control)
		{
			Messenger<AutoSpriteControlBase>.Broadcast(MESSAGE, _control, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}	
	
    public static void AddListener(Callback<AutoSpriteControlBase> handler )
    {
		Messenger<AutoSpriteControlBase>.AddListener(MESSAGE, handler);
    }

	public static void RemoveListener(Callback<AutoSpriteControlBase> handler)
	{
		Messenger<AutoSpriteControlBase>.RemoveListener(MESSAGE, handler);
	}
}

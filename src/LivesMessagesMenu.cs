/*
 * Lists pending life messages, both requests from friends and lives they sent, and rebuilds the
 * whole scroll list on every messagesUpdated event. Each row comes from messagesListPrefab and
 * keeps a reference back here so it can call LifeAccepted. LifeAccepted flies an icon from the
 * pressed button to a target over half a second. With no messages, a hint text is shown and its
 * block moves to a different height. A 24-hour error overlay is shown or hidden by moving it on or
 * off screen.
 */
using System;
using UnityEngine;

public class LivesMessagesMenu : MonoBehaviour, GameScreen
{
	public GameObject livesMessage24HourError;

	public UIScrollList messagesList;
	public GameObject messagesListPrefab;

	public GameObject noMessagesDisplay;
	public SpriteText noMessagesText;
	public float noMessagesTargetY;
	public float hasMessagesTargetY;

	public GameObject lifeAddedIcon;
	public Transform lifeAddedTarget;
	private Vector3 _lifeAddedStartPosition;
	/// <summary>
	/// Starts above 0.5, so no fly animation runs until LifeAccepted resets it to 0.
	/// </summary>
	private float _lifeAddedTime = 10;

	void Start()
	{
		LivesMessageManager.instance.messagesUpdated += OnLivesMessagesUpdated;
		OnLivesMessagesUpdated();

		HideLivesMessage24HourError();
		
		lifeAddedIcon.SetActive(false);
	}

	void OnDestroy()
	{
		// Unsubscribes so the manager's event no longer calls into this menu after it is
		// destroyed.
		LivesMessageManager.instance.messagesUpdated -= OnLivesMessagesUpdated;
	}
	
	void Update()
	{
		if (_lifeAddedTime < 0.5f)
		{
			_lifeAddedTime += Time.deltaTime;
			if (_lifeAddedTime >= 0.5f)
			{
				lifeAddedIcon.transform.position = lifeAddedTarget.position;
				lifeAddedIcon.SetActive(false);
			}
			else
			{
				// Linear move from the pressed button to the target; at 0.25 s the icon is
				// halfway.
				lifeAddedIcon.transform.position = _lifeAddedStartPosition + (lifeAddedTarget.position - _lifeAddedStartPosition) * (_lifeAddedTime / 0.5f);
			}
		}

		// The hint follows the life count each frame: a free-lives hint at zero lives, otherwise
		// the no-pending-messages text.
		noMessagesText.Text = LocalText.GetLocalizedString(LivesManager.instance.lifeCount <= 0 ? "getfreelives" : "nopendingmessages");
	}
	
	private void OnLivesMessagesUpdated()
	{
		// Old rows are cleared first, so repeated events never duplicate entries.
		messagesList.ClearList(true);

		Vector3 displayPos = noMessagesDisplay.transform.localPosition;
		displayPos.y = LivesMessageManager.instance.messageCount <= 0 ? noMessagesTargetY : hasMessagesTargetY;
		noMessagesDisplay.transform.localPosition = displayPos;
		noMessagesText.gameObject.SetActive(LivesMessageManager.instance.messageCount <= 0);

		for (int i = 0; i < LivesMessageManager.instance.messageCount; ++i)
		{
			LivesMessageType messageType = LivesMessageManager.instance.messageType(i);
			string senderName = LivesMessageManager.instance.messageSenderName(i);

			GameObject messageObject = Instantiate(messagesListPrefab) as GameObject;
			LivesMessageListItem message = messageObject.GetComponent<LivesMessageListItem>();
			message.livesMessagesMenu = this;
			message.id = LivesMessageManager.instance.messageId(i);
			// Requests and gifts use different localized lines, with {name} replaced by the
			// sender's name.
			message.description = messageType == LivesMessageType.LifeRequest ?
				RequestText(senderName) :
				LifeText(senderName);
			message.isRequest = (messageType == LivesMessageType.LifeRequest);
			message.isEnabled = LivesMessageManager.instance.messageEnabled(i);
			UIListItemContainer item = messageObject.GetComponent<UIListItemContainer>();
			messagesList.AddItem(item);
		}
	}

	private string RequestText(string name)
	{
		return LocalText.GetLocalizedString("wantsalife").Replace("{name}", name);
	}

	private string LifeText(string name)
	{
		return LocalText.GetLocalizedString("sentyoualife").Replace("{name}", name);
	}

	public void LifeAccepted(Transform button)
	{
		_lifeAddedTime = 0;
		_lifeAddedStartPosition = button.position; 
		lifeAddedIcon.transform.position = _lifeAddedStartPosition;
		lifeAddedIcon.SetActive(true);
	}

	public void ShowLivesMessage24HourError()
	{
		// The z of -100 is kept in both states. Showing moves the overlay to the origin, and
		// hiding moves it 10,000 units down.
		livesMessage24HourError.transform.localPosition = new Vector3(0f, 0f, -100f);
		livesMessage24HourError.SetActive(true);
	}

	public void HideLivesMessage24HourError()
	{
		livesMessage24HourError.transform.localPosition = new Vector3(0f, -10000f, -100f);
		livesMessage24HourError.SetActive(false);
	}



	public void userPressedEscape()
	{
		FlowManager.instance.popPanel();
		HideLivesMessage24HourError();
	}
	public void appEnteredForeground()
	{}
	public void servePanel()
	{}
	public void unservePanel()
	{}

}

	/// <summary>
	/// Holds one lives message: its id, type, sender, acceptance, timeout count and enabled flag.
	/// </summary>
	public class LivesMessage
	{
		public string id;
		public LivesMessageType type;
		public string senderId;
		public string senderName;
		public bool accepted = false;
		public int timeoutCount = 0;
		public bool enabled = true;
	}

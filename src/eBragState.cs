/// <summary>
/// Channel chosen on the brag screen.
/// </summary>
public enum eBragState
{
	BRAG_FACEBOOK,
	BRAG_TWITTER,
	BRAG_SMS
}

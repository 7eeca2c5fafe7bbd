/// <summary>
/// User flow; each one shows its own group of tagged menu objects.
/// </summary>
public enum FlowManagerFlows
{
	NewUser,
	ReturnUser,
	FacebookUser
}

/// <summary>
/// When an analytics sender component sends its event.
/// </summary>
public enum EventTrigger
{
	OnStart,
	OnClick,
	OnPress
}

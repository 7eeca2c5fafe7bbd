/// <summary>
/// A menu panel handled by FlowManager. NULL_VALUE stands for an unknown panel name.
/// </summary>
public enum FlowManagerPanels
{
	NULL_VALUE,
	PlayScreen,
	EquipScreen,
	OptionsScreen,
	TournamentScreen,
	FacebegScreen,
	IAPScreen,
	MissionScreen,
	StatsScreen,
	SupportScreen,
	LanguageScreen,
	CompletionScreen,
	LivesCountdownScreen,
	LivesPurchaseScreen,
	LivesMessagesScreen
}

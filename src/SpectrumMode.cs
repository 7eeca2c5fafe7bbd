/// <summary>
/// Game mode, kept as an int in the session properties. Modes at or after MultiplayerArcade
/// are the scripted group that runs tutorial turn states (Spectrum.StartTurn, UpdateTutorialStep),
/// so the tutorials come after it and the normal single-player modes before it.
/// </summary>
public enum SpectrumMode
{
	Arcade,
	Survival,
	Treasure,
	MultiplayerArcade,
	MultiplayerTreasure,
	MultiplayerTurnBased,
	Tutorial,
	AdvancedTutorial
}

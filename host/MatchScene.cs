using UnityEngine;

/// <summary>The "Match" scene: the board, the HUD and the panels of a round.</summary>
public static partial class Scenes
{
	static void RegisterMatch()
	{
		EngineHost.RegisterScene("Match", Match);
	}

	static void Match() { }
}

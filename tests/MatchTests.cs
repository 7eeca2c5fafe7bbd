using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>A round of play in the "Match" scene, driven through the host's commands.</summary>
public class MatchTests
{
	// The board as `show` prints it: cell (column, row) -> tile type and screen position.
	internal sealed class Board
	{
		public readonly Dictionary<(int c, int r), (string type, int x, int y)> cells = new Dictionary<(int, int), (string, int, int)>();

		public Board(string screen)
		{
			foreach (Match m in Regex.Matches(screen, @"^tile (\w+) (-?\d+) (-?\d+)", RegexOptions.Multiline))
			{
				int x = int.Parse(m.Groups[2].Value), y = int.Parse(m.Groups[3].Value);
				cells[((x - 54) / 76, (y - 98) / 76)] = (m.Groups[1].Value, x, y);
			}
			Match text = Regex.Match(screen, @"^text Lives Player Score: ([\d,]+)", RegexOptions.Multiline);
			if (text.Success)
				score = int.Parse(text.Groups[1].Value, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
		}

		public readonly int score;

		public string Type((int c, int r) cell) { return cells.TryGetValue(cell, out var t) ? t.type : null; }

		// A path of `length` neighbouring cells whose types satisfy `fits` one by one; `fits` also
		// gets the first fruit type on the path before it (null if none).
		public List<(int c, int r)> Path(int length, Func<int, string, string, bool> fits)
		{
			foreach (var start in cells.Keys.OrderBy(k => k))
			{
				var path = Extend(new List<(int c, int r)> { start }, length, fits);
				if (path != null)
					return path;
			}
			return null;
		}

		List<(int c, int r)> Extend(List<(int c, int r)> path, int length, Func<int, string, string, bool> fits)
		{
			string colour = path.Take(path.Count - 1).Select(Type).FirstOrDefault(Fruit);
			if (!fits(path.Count - 1, Type(path[path.Count - 1]), colour))
				return null;
			if (path.Count == length)
				return path;
			var last = path[path.Count - 1];
			for (int dc = -1; dc <= 1; dc++)
				for (int dr = -1; dr <= 1; dr++)
				{
					var next = (last.c + dc, last.r + dr);
					if (path.Contains(next) || !cells.ContainsKey(next))
						continue;
					var found = Extend(new List<(int c, int r)>(path) { next }, length, fits);
					if (found != null)
						return found;
				}
			return null;
		}

		// A path of `length` fruit of a single type (white tiles allowed before the last with `white`).
		public List<(int c, int r)> Chain(int length, bool white = false)
		{
			return Path(length, (i, t, colour) => (white && i < length - 1 && White(t)) || Same(t, colour));
		}

		public string Drag(IEnumerable<(int c, int r)> path)
		{
			return "drag " + string.Join(" ", path.Select(p => cells[p].x + " " + cells[p].y));
		}
	}

	static bool Fruit(string type)
	{
		return new[] { "Red", "Orange", "Yellow", "Green", "Blue", "Magenta" }.Contains(type);
	}

	// A fruit of the chain's colour (any, when there is none yet).
	internal static bool Same(string type, string colour)
	{
		return Fruit(type) && (colour == null || type == colour);
	}

	// White tiles join a chain of any colour (a prism resets the colour, so it is left out).
	static bool White(string type)
	{
		return Bomb(type) || new[] { "ExtraTime", "Multiplier", "Coin", "UberBomb" }.Contains(type);
	}

	static bool Bomb(string type)
	{
		return type.StartsWith("Destroy") || type.StartsWith("BOMB_ALL");
	}

	// The board right after a drag: destroyed cells are empty until the refill starts falling.
	static HashSet<(int c, int r)> Destroyed(Board before, Board after)
	{
		return new HashSet<(int c, int r)>(before.cells.Keys.Where(k => k.r < 10 && !after.cells.ContainsKey(k)));
	}

	[Fact]
	public void AChainIsDestroyedScoredAndRefilled()
	{
		using (var game = new TestGame("Match"))
		{
			var board = new Board(game.Run("wait 3", "show"));
			Assert.Equal(80, board.cells.Count);
			Assert.Equal(0, board.score);

			var chain = board.Chain(3);
			string screen = game.Run(board.Drag(chain), "show");
			Assert.Equal(new HashSet<(int c, int r)>(chain), Destroyed(board, new Board(screen)));
			// 3 tiles of 10 points, doubled by the first streak
			Assert.Contains("text Floating Text(Clone): +60", screen);

			board = new Board(game.Run("wait 3", "show"));
			Assert.Equal(80, board.cells.Keys.Count(k => k.r < 10));
			Assert.Equal(60, board.score);
		}
	}

	[Fact]
	public void ChainsFollowTheSelectionRules()
	{
		using (var game = new TestGame("Match"))
		{
			var board = new Board(game.Run("wait 3", "show"));
			var refused = new List<List<(int c, int r)>>
			{
				board.Chain(2),
				board.Path(3, (i, t, colour) => i < 2 ? Same(t, colour) : Fruit(t) && t != colour),
				board.Path(3, (i, t, colour) => i < 2 ? Same(t, colour) : t == "Block"),
			};
			// dragging back onto the tile before last drops the last one: two tiles are left
			var back = board.Chain(3);
			back.Add(back[1]);
			refused.Add(back);
			foreach (var path in refused)
			{
				Assert.NotNull(path);
				Assert.Empty(Destroyed(board, new Board(game.Run(board.Drag(path), "show"))));
			}
			Assert.Equal(0, new Board(game.Run("show")).score);

			// a prism lets the chain go on in another colour
			var prism = board.Path(3, (i, t, colour) => i == 1 ? t == "Prism" : Fruit(t) && t != colour);
			Assert.Equal(3, Destroyed(board, new Board(game.Run(board.Drag(prism), "show"))).Count);
			// two fruit of 10 points, doubled by the first streak
			Assert.Equal(40, new Board(game.Run("wait 2", "show")).score);
		}
	}

	// The cells a bomb of that type clears around its own (DestroyTilesSpectrumGameCommand).
	static IEnumerable<(int c, int r)> Pattern(string type, (int c, int r) at)
	{
		bool row = type == "DestroyRow" || type == "BOMB_ALL_HORIZONTAL" || type == "DestroyFourWay";
		bool column = type == "DestroyColumn" || type == "BOMB_ALL_VERTICAL" || type == "DestroyFourWay";
		for (int c = 0; c < 8; c++)
			for (int r = 0; r < 10; r++)
				if ((row && r == at.r) || (column && c == at.c) || (type == "DestroyNeighbors" && Math.Abs(c - at.c) <= 1 && Math.Abs(r - at.r) <= 1))
					yield return (c, r);
	}

	[Fact]
	public void SpecialTilesDoWhatTheCodeMakesThemDo()
	{
		using (var game = new TestGame())
		{
			// a new player (as the main menu marks one) gets bomb tiles dealt among the fruit
			SpectrumGlobalRules.instance.firstTimeUser = true;
			game.Host.Start("Match");
			var board = new Board(game.Run("wait 3", "show"));
			Assert.True(board.cells.Values.Count(t => Bomb(t.type)) >= 10);
			// the idle hint: the first chain on the board nods
			Assert.Contains(Spectrum.instance.grid.GetAllTiles(), t => t.currentBehavior == IdleBehavior.Nod);

			// a chained bomb clears its pattern
			var path = board.Path(3, (i, t, colour) => i < 2 ? Same(t, colour) : Bomb(t));
			var bomb = path[2];
			var destroyed = Destroyed(board, new Board(game.Run(board.Drag(path), "show")));
			Assert.Superset(new HashSet<(int c, int r)>(Pattern(board.Type(bomb), bomb)), destroyed);

			// a chain of chainBombLength (5) leaves a neighbour bomb where it ended
			board = new Board(game.Run("wait 3", "show"));
			var chain = board.Chain(5, true);
			Assert.Equal("DestroyNeighbors", new Board(game.Run(board.Drag(chain), "show")).Type(chain[4]));
		}
	}

	[Fact]
	public void TheClockEndsTheRoundAndSavesItsResults()
	{
		using (var game = new TestGame())
		{
			PlayerPrefs.SetInt("lifeCount", 3);
			game.Host.Start("Match");
			var board = new Board(game.Run("wait 3", "show"));
			// a coin tile in the chain: its coin is paid with the score's coins
			game.Run(board.Drag(board.Path(3, (i, t, colour) => i == 1 ? t == "Coin" : Same(t, colour))), "wait 3");
			Assert.Equal(2, PlayerPrefs.GetInt("lifeCount"));
			int score;
			while ((score = Spectrum.instance.localPlayer.properties.GetInt("Score")) < 100)
			{
				board = new Board(game.Run("show"));
				game.Run(board.Drag(board.Chain(3)), "wait 3");
			}

			string end = game.Run("wait " + (Spectrum.instance.matchTimeRemaining + 0.5f).ToString(CultureInfo.InvariantCulture), "show");
			Assert.Contains("AudioController.Play timer_low", end);
			Assert.Contains("text Time Up: TIME UP", end);
			Assert.Equal(TurnState.LastHurrah, Spectrum.instance.turnState);

			Assert.Contains("Analytics event: coins_earned [game//] value=" + (score / 100 + 1), game.Run("wait 4"));
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Assert.Equal(score, PlayerPrefs.GetInt("LastScoreSticky"));
			Assert.Equal(score, PlayerPrefs.GetInt("AllTimeHighScore"));
			Assert.Equal(score, PlayerPrefs.GetInt("ThisWeekHighScore"));
			Assert.Contains("\"scores\":[" + score + "]", PlayerPrefs.GetString("playerstats"));
		}
	}

	[Fact]
	public void PauseBringsThePanelAndTheDialogAndQuitLeavesTheRound()
	{
		using (var game = new TestGame("Match"))
		{
			Assert.Contains("== panel: Pause Panel", game.Run("wait 2", "key escape", "show"));
			Assert.Equal(0f, Time.timeScale);
			game.Run("press Quit");
			Assert.True(Spectrum.instance.confirmationDialog.isVisible());
			game.Run("press No", "press Resume");
			Assert.False(Spectrum.instance.confirmationDialog.isVisible());
			Assert.Equal(1f, Time.timeScale);

			// leaving the app reports the session and pauses the round
			string paused = game.Run("pause", "show");
			Assert.Contains("Analytics send: SessionEnd/Bucket0/OnExitInfo value=0 label=Gameplay", paused);
			Assert.Contains("== panel: Pause Panel", paused);
			game.Run("resume", "press Resume");
			Assert.Equal(1, PlayerPrefs.GetInt("FTUE_replay"));

			// restart asks too, and (as the code has it) leaves the round like quit
			game.Run("key escape", "press Restart", "press Yes");
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void ARoundStartedOnItsOwnEndsOnTheMainMenuWithoutAnError()
	{
		using (var game = new TestGame("Match"))
		{
			game.Run("wait 150");
			Assert.Equal("Main Menu", EngineHost.LoadedScene);
			Assert.DoesNotContain("Exception", game.Output.ToString());
		}
	}

	[Fact]
	public void TheNextTutorialStepLaysOutItsOwnRow()
	{
		using (var game = new TestGame())
		{
			PlayerData.instance.SetGameMode(SpectrumMode.Tutorial);
			game.Host.Start("Match");
			// the first step's row of three reds, chained, hands on to the frenzy step and its row
			game.Run("wait 3", "drag 54 98 130 98 206 98", "wait 3");
			for (int x = 0; x < 3; x++)
				Assert.True(Spectrum.instance.grid.GetTileAt(new Coord(x, 0)).tutorialHighlight);
		}
	}

	[Fact]
	public void BonusTilesMultiplyAddTimeAndRaiseTheDepth()
	{
		using (var game = new TestGame())
		{
			SpectrumGlobalRules.instance.depthScoreCurve = new Curve { points = new[] { 50f } };
			game.Host.Start("Match");
			var board = new Board(game.Run("wait 3", "show"));
			var path = board.Path(3, (i, t, colour) => i == 1 ? t == "Multiplier" : Same(t, colour));
			// two fruit of 10 points, doubled by the multiplier and by the first streak
			Assert.Contains("text Floating Text(Clone): +80", game.Run(board.Drag(path), "show"));
			Assert.Equal(1, Spectrum.instance.boardGenerator.levelIndex);

			board = new Board(game.Run("wait 3", "show"));
			float before = Spectrum.instance.matchTimeRemaining;
			game.Run(board.Drag(board.Path(3, (i, t, colour) => i == 2 ? t == "ExtraTime" : Same(t, colour))));
			Assert.True(Spectrum.instance.matchTimeRemaining > before + 9f);
		}
	}

	[Fact]
	public void AMegaBombClearsTheBoardAndStepsTimeDown()
	{
		using (var game = new TestGame())
		{
			// the uber bomb rule: a long chain leaves a mega bomb
			SpectrumGlobalRules.instance.activeUberBomb = true;
			game.Host.Start("Match");
			var board = new Board(game.Run("wait 3", "show"));
			var chain = board.Chain(5, true);
			Assert.Equal("UberBomb", new Board(game.Run(board.Drag(chain), "show")).Type(chain[4]));

			board = new Board(game.Run("wait 3", "show"));
			var path = board.Path(3, (i, t, colour) => i == 2 ? t == "UberBomb" : Same(t, colour));
			Assert.Equal(80, Destroyed(board, new Board(game.Run(board.Drag(path), "show"))).Count);
			Assert.Equal(0.8f, Time.timeScale, 3);
			game.Run("wait 0.3");
			Assert.Equal(0.6f, Time.timeScale, 3);
			game.Run("wait 2");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(80, new Board(game.Run("wait 2", "show")).cells.Count);
		}
	}

	[Fact]
	public void TheChainFindersCountOnlyRealChains()
	{
		using (var game = new TestGame("Match"))
		{
			game.Run("wait 3");
			TileGrid grid = Spectrum.instance.grid;
			// the hint's finder: two whites, with only empty cells around, are no chain
			var analyzer = new GridAnalyzer();
			analyzer.init(grid);
			analyzer.SetColorAt(new Coord(1, 0), Color.white);
			analyzer.SetColorAt(new Coord(1, 1), Color.white);
			Assert.False(analyzer.hasChains());
			Assert.Equal(0, analyzer.GetFirstChain().length);

			// a chain of tiles holds a match-three only with three in a line
			var chain = new TileChain(TileType.Red);
			foreach (var (c, r) in new[] { (1, 0), (2, 0), (2, 1) })
				chain.addTile(grid.GetTileAt(new Coord(c, r)));
			Assert.False(chain.hasMatchThree());
			chain.addTile(grid.GetTileAt(new Coord(3, 0)));
			Assert.True(chain.hasMatchThree());
		}
	}
}

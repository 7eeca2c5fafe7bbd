using System;
using System.Globalization;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started through the host with a fresh data folder and a fixed seed; what it prints is kept.
/// </summary>
public sealed class TestGame : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly StringWriter Output = new SharedWriter();
	public readonly GameHost Host;

	public TestGame(string scene = null, int seed = 1)
	{
		Host = new GameHost(DataPath, seed, Output);
		if (scene != null)
			Host.Start(scene);
	}

	/// <summary>Runs the body, then gives the thread back the culture it had, whatever regions the body set.</summary>
	public static void KeepingCulture(Action body)
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			body();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		int start = Output.GetStringBuilder().Length;
		foreach (string command in commands)
			Host.Execute(command);
		return Output.ToString().Substring(start);
	}

	public void Dispose()
	{
		// the server stand-in may still be writing its state into the data folder
		GameServer.Stop();
		if (Directory.Exists(DataPath))
			Directory.Delete(DataPath, true);
	}

	/// <summary>What the game prints: the server stand-in logs from its own thread while a test reads.</summary>
	sealed class SharedWriter : StringWriter
	{
		public override void Write(char value) { lock (this) base.Write(value); }
		public override void Write(string value) { lock (this) base.Write(value); }
		public override void Write(char[] buffer, int index, int count) { lock (this) base.Write(buffer, index, count); }
		public override void WriteLine(string value) { lock (this) base.WriteLine(value); }
		public override string ToString() { lock (this) return base.ToString(); }
	}
}

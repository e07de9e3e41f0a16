using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the host as a player would, with a fresh saved-data folder unless one is given.</summary>
public class TestGame
{
	public readonly GameHost Host;
	readonly StringWriter _out = new StringWriter();
	public readonly string DataDir;

	public TestGame(string dataDir = null)
	{
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		HostLoop.DataPath = DataDir;
		Host = new GameHost(_out);
		Host.Boot();
	}

	/// <summary>Runs typed commands and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		_out.GetStringBuilder().Clear();
		foreach (string c in commands) Host.Execute(c);
		return _out.ToString();
	}
}

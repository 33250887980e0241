// Test helper: a fresh game as the player starts it, in a temporary data folder with a fixed
// seed, driven through the example's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
	public readonly List<string> Log = new List<string>();
	public readonly string DataPath;

	public Play(int seed = 1, string savedGame = null)
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		if (savedGame != null) File.WriteAllText(Path.Combine(DataPath, "game.dat"), savedGame);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		typeof(GameData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityEngine.Random.InitState(seed);
		UnityEngine.Debug.echo = false;
		UnityEngine.Debug.Logged += Log.Add;
		GameScene.Build();
		Player.Frame();
	}

	public void Do(params string[] commands) { foreach (string c in commands) Host.Run(c); }
	public void Frames(int n) { Player.Frames(n); }

	/// <summary>Runs frames until the condition holds; fails after the given number.</summary>
	public void Until(Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) Player.Frame();
		Assert.True(done(), "the awaited state did not come within " + maxFrames + " frames");
	}
	public T Get<T>(string path) { return Player.Find(path).GetComponent<T>(); }
	public GameObject Find(string path) { return Player.Find(path); }
	public CarsController Cars { get { return Get<CarsController>("Game"); } }
	public AutoController Car(string name) { return Get<AutoController>("Autos/" + name); }
	public string Text(string path) { return Get<TextMesh>(path).text; }

	/// <summary>No error or exception was logged.</summary>
	public void Clean()
	{
		UnityEngine.Debug.Logged -= Log.Add;
		Assert.DoesNotContain(Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}

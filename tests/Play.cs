using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Launches the example's scene with a PlayerPrefs file of its own and drives it with the example's
/// commands, reading what the screen, the saved preferences and the services show.
/// </summary>
public abstract class Play
{
	readonly string prefsFile = Path.GetTempFileName();

	protected void Launch(int seed = 0, string prefs = "")
	{
		File.WriteAllText(prefsFile, prefs.Replace(' ', '\n'));
		Environment.SetEnvironmentVariable("PLAYER_PREFS", prefsFile);
		UnityEngine.Random.InitState(seed);
		Scene.Build();
	}

	protected string Prefs => File.ReadAllText(prefsFile);

	protected static void Do(params string[] commands)
	{
		foreach (var command in commands) Program.Execute(command);
	}

	protected static string[] Screens => Host.activeObjects.Where(o => o.transform.parent == null).Select(o => o.name).ToArray();
	protected static bool Shown(string name) => GameObject.Find(name) != null;
	protected static string Text(string label) => GameObject.Find(label)?.GetComponent<TMPro.TextMeshProUGUI>().text;
	protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	protected static bool Called(string call) => Host.serviceCalls.Contains(call);
	protected static Transform Bean => GameObject.Find("Bean").transform;

	/// <summary>Play, then a tap after that many seconds (1.3 s: the pointer is in the Perfect zone).</summary>
	protected static void Flick(string seconds = "1.3") => Do("press MenuLoop.ClickedPlayGame", "wait " + seconds, "tap");

	protected static void Land()
	{
		for (int i = 0; i < 120 && !Shown("GameOver"); i++) Do("wait 1");
	}
}

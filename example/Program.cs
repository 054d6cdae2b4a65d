using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Plays the host's part: builds the scene, then reads one command a line (wait SECONDS, tap,
/// press Type.Method, friend NAME SCORE, rival NAME SCORE) and prints what the screen shows after it.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scene.Build();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
			if (line.Trim().Length > 0) Console.Write(Execute(line));
	}

	/// <summary>Runs one command; a tap or a press takes one frame, as a touch on the screen would.</summary>
	public static string Execute(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var output = new StringBuilder("> " + line.Trim() + "\n");
		switch (words[0])
		{
			case "wait" when words.Length == 2 && float.TryParse(words[1], CultureInfo.InvariantCulture, out var seconds):
				Host.Run(seconds);
				break;
			case "tap":
				Host.Tap();
				Host.Run(1f / 60);
				break;
			case "press" when words.Length == 2 && words[1].Contains('.'):
				var name = words[1].Split('.');
				var target = Host.activeObjects.SelectMany(o => o.GetComponents<Behaviour>())
					.FirstOrDefault(c => c.enabled && c.GetType().Name == name[0]);
				var method = target?.GetType().GetMethod(name[1], BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
				if (method == null)
					return output + "not on screen\n";
				try { method.Invoke(target, null); }
				catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
				Host.Run(1f / 60);
				break;
			case "friend" when words.Length == 3 && int.TryParse(words[2], out var friendScore):
				FacebookManager.AddFriend(words[1], friendScore);
				break;
			case "rival" when words.Length == 3 && long.TryParse(words[2], out var rivalScore):
				GooglePlayManager.AddPlayer(words[1], rivalScore);
				break;
			default:
				return output + "commands: wait SECONDS, tap, press Type.Method, friend NAME SCORE, rival NAME SCORE\n";
		}
		var active = Host.activeObjects.ToList();
		output.Append("screens: " + string.Join(", ", active.Where(o => o.transform.parent == null).Select(o => o.name)) + "\n");
		foreach (var label in active.SelectMany(o => o.GetComponents<TextMeshProUGUI>()).Where(l => l.enabled && l.text != ""))
			output.Append("  " + label.gameObject.name + ": " + label.text.Replace("\n", "\n    ") + "\n");
		return output.ToString();
	}
}

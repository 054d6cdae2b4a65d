// Stand-in for the Android plug-in's Google Play Games API: sign-in and one leaderboard service kept in
// memory. Each call is printed as a "[google] ..." line and answered 0.5 s of unscaled game time later
// through the engine's loop, as the plug-in's callbacks reach the main thread. The player is this
// machine's user; other players come from the host (the example's rival command).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SA_Singleton<T> where T : class, new()
{
	static T made;
	public static T instance => made ??= new T();
	internal static void Reset() => made = null;
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }
public enum GPCollectionType { GLOBAL, FRIENDS }
public enum GPBoardTimeSpan { ALL_TIME, WEEK, TODAY }

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GP_GamesResult : GooglePlayResult { }

public class GooglePlayConnectionResult : GooglePlayResult { }

public class GPScore
{
	public long score;
	public int rank;
}

public class GooglePlayerTemplate
{
	public string name;
	public Texture2D icon;
}

public class GPLeaderBoard
{
	internal Dictionary<string, long> scores;

	/// <summary>The player's score (0 when none) and rank (1 + the players above).</summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
	{
		GooglePlayConnection.Print("GetCurrentPlayerScore " + timeSpan + " " + collection);
		scores.TryGetValue(Environment.UserName, out long mine);
		return new GPScore { score = mine, rank = 1 + scores.Count(s => s.Key != Environment.UserName && s.Value > mine) };
	}
}

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;
	public static event Action ActionPlayerConnected, ActionPlayerDisconnected;
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	internal static void Print(string call)
	{
		Console.WriteLine("[google] " + call);
		Host.serviceCalls.Add("[google] " + call);
	}

	public void connect()
	{
		Print("connect");
		state = GPConnectionState.STATE_CONNECTING;
		Host.Later(0.5f, () =>
		{
			state = GPConnectionState.STATE_CONNECTED;
			ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { isSuccess = true });
			ActionPlayerConnected?.Invoke();
		});
	}

	public void disconnect()
	{
		Print("disconnect");
		Host.Later(0.5f, () =>
		{
			state = GPConnectionState.STATE_DISCONNECTED;
			ActionPlayerDisconnected?.Invoke();
		});
	}

	internal static new void Reset()
	{
		SA_Singleton<GooglePlayConnection>.Reset();
		state = GPConnectionState.STATE_DISCONNECTED;
		ActionPlayerConnected = ActionPlayerDisconnected = null;
		ActionConnectionResultReceived = null;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GP_GamesResult> ActionScoreSubmited;
	public static event Action<GooglePlayResult> ActionScoreRequestReceived;
	// The service's side: each player's best score by name, and the boards loaded so far.
	static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
	readonly Dictionary<string, GPLeaderBoard> boards = new Dictionary<string, GPLeaderBoard>();

	static bool connected => GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;

	public GooglePlayerTemplate player => connected ? new GooglePlayerTemplate { name = Environment.UserName, icon = new Texture2D(96, 96) } : null;

	/// <summary>Host part: another player and their best score.</summary>
	public static void AddPlayer(string name, long score) => scores[name] = score;

	/// <summary>Fills the board with the scores as they stand.</summary>
	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan timeSpan, GPCollectionType collection, int maxResults)
	{
		GooglePlayConnection.Print("LoadPlayerCenteredScores " + leaderboardId + " " + timeSpan + " " + collection + " " + maxResults);
		Host.Later(0.5f, () =>
		{
			if (connected) boards[leaderboardId] = new GPLeaderBoard { scores = new Dictionary<string, long>(scores) };
			ActionScoreRequestReceived?.Invoke(new GooglePlayResult { isSuccess = connected });
		});
	}

	/// <summary>Keeps the higher of the player's scores.</summary>
	public void SubmitScoreById(string leaderboardId, long score)
	{
		GooglePlayConnection.Print("SubmitScoreById " + leaderboardId + " " + score);
		Host.Later(0.5f, () =>
		{
			if (connected) scores[Environment.UserName] = Math.Max(score, scores.GetValueOrDefault(Environment.UserName));
			ActionScoreSubmited?.Invoke(new GP_GamesResult { isSuccess = connected });
		});
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		GooglePlayConnection.Print("GetLeaderBoard " + leaderboardId);
		return boards.GetValueOrDefault(leaderboardId);
	}

	/// <summary>The service's own board: only printed here.</summary>
	public void ShowLeaderBoardById(string leaderboardId) => GooglePlayConnection.Print("ShowLeaderBoardById " + leaderboardId);

	internal static new void Reset()
	{
		SA_Singleton<GooglePlayManager>.Reset();
		scores.Clear();
		ActionScoreSubmited = null;
		ActionScoreRequestReceived = null;
	}
}

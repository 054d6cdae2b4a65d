// Stand-in for the Facebook plug-in and SDK (SPFacebook, FacebookManager, Facebook.FB): one sign-in and
// score state in memory behind both SPFacebook and FacebookManager. Each call is printed as a
// "[facebook] ..." line and answered 0.5 s of unscaled game time later through the engine's loop. The
// player is this machine's user; friends come from the host (the example's friend command).
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public static class FB
	{
		public static string AppId => AppDomain.CurrentDomain.FriendlyName;
		public static string UserId => FacebookManager.Instance.UserID;
	}
}

public class LeaderboardEntry
{
	public string Id, Name;
	public int Score;
	public Texture2D Picture;
}

public class FacebookManager
{
	public static FacebookManager Instance { get; internal set; } = new FacebookManager();
	// The service's side: the sign-in, the player's score (none until one is submitted), the friends.
	internal bool loggedIn;
	internal int? playerScore;
	internal readonly List<LeaderboardEntry> friends = new List<LeaderboardEntry>();

	public bool LoggedIn => loggedIn;
	public string UserID => loggedIn ? Environment.UserName : "";

	internal static void Print(string call)
	{
		Console.WriteLine("[facebook] " + call);
		Host.serviceCalls.Add("[facebook] " + call);
	}

	/// <summary>Host part: a friend and their score.</summary>
	public static void AddFriend(string name, int score) => Instance.friends.Add(new LeaderboardEntry { Id = name, Name = name, Score = score });

	/// <summary>The friends' and the player's scores, highest first; the player's entry, with the id
	/// "me", only once the player has a score.</summary>
	public void RequestScores(Action<List<LeaderboardEntry>> onSuccess, Action<string> onFail)
	{
		Print("RequestScores");
		Host.Later(0.5f, () =>
		{
			if (!loggedIn) { onFail("not logged in"); return; }
			var entries = friends.Select(f => new LeaderboardEntry { Id = f.Id, Name = f.Name, Score = f.Score }).ToList();
			if (playerScore != null) entries.Add(new LeaderboardEntry { Id = "me", Name = Environment.UserName, Score = playerScore.Value });
			onSuccess(entries.OrderByDescending(e => e.Score).ToList());
		});
	}

	/// <summary>A blank picture of the asked size.</summary>
	public void RequestPicture(string userId, int width, int height, bool cache, Action<Texture2D> onSuccess, Action<string> onFail)
	{
		Print("RequestPicture " + userId + " " + width + "x" + height);
		Host.Later(0.5f, () => onSuccess(new Texture2D(width, height)));
	}
}

public class SPFacebook
{
	public static SPFacebook instance { get; private set; } = new SPFacebook();

	public event Action OnInitCompleteAction;
	public event Action<bool> OnFocusChangedAction;
	public event Action<FBResult> OnAuthCompleteAction, OnUserDataRequestCompleteAction, OnFriendsDataRequestCompleteAction;
	public event Action<FBPostResult> OnPostingCompleteAction;
	public event Action<FB_APIResult> OnPlayerScoresRequestCompleteAction, OnSubmitScoreRequestCompleteAction;

	public FacebookUserInfo userInfo;
	public List<FacebookUserInfo> friendsList = new List<FacebookUserInfo>();

	static FacebookManager state => FacebookManager.Instance;
	static void Print(string call) => FacebookManager.Print(call);
	static void Later(Action answer) => Host.Later(0.5f, answer);
	FBResult Result() => new FBResult { Error = IsLoggedIn ? null : "not logged in" };
	FB_APIResult ApiResult() => new FB_APIResult { IsSucceeded = IsLoggedIn };

	public bool IsLoggedIn => state.loggedIn;

	internal static void Reset()
	{
		instance = new SPFacebook();
		FacebookManager.Instance = new FacebookManager();
	}

	public void Init()
	{
		Print("Init");
		Later(() => OnInitCompleteAction?.Invoke());
	}

	/// <summary>The login dialog takes the focus at once and gives it back with the answer.</summary>
	public void Login(string scopes)
	{
		Print("Login " + scopes);
		OnFocusChangedAction?.Invoke(false);
		Later(() =>
		{
			state.loggedIn = true;
			OnFocusChangedAction?.Invoke(true);
			OnAuthCompleteAction?.Invoke(Result());
		});
	}

	public void Logout()
	{
		Print("Logout");
		state.loggedIn = false;
	}

	public void LoadUserData()
	{
		Print("LoadUserData");
		Later(() =>
		{
			userInfo = IsLoggedIn ? new FacebookUserInfo { id = FB.UserId, name = Environment.UserName } : null;
			OnUserDataRequestCompleteAction?.Invoke(Result());
		});
	}

	public void LoadPlayerScores()
	{
		Print("LoadPlayerScores");
		Later(() => OnPlayerScoresRequestCompleteAction?.Invoke(ApiResult()));
	}

	public int GetCurrentPlayerIntScoreByAppId(string appId)
	{
		Print("GetCurrentPlayerIntScoreByAppId " + appId);
		return state.playerScore ?? 0;
	}

	public void SubmitScore(int score)
	{
		Print("SubmitScore " + score);
		Later(() =>
		{
			if (IsLoggedIn) state.playerScore = score;
			OnSubmitScoreRequestCompleteAction?.Invoke(ApiResult());
		});
	}

	public int GetScoreByUserId(string userId)
	{
		Print("GetScoreByUserId " + userId);
		return userId == FB.UserId ? state.playerScore ?? 0 : state.friends.FirstOrDefault(f => f.Id == userId)?.Score ?? 0;
	}

	public void AppRequest(string message) => Print("AppRequest " + message);

	public void Post(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture) =>
		Share("Post", linkName, linkCaption);

	public void PostWithAuthCheck(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture) =>
		Share("PostWithAuthCheck", linkName, linkCaption);

	void Share(string call, string linkName, string linkCaption)
	{
		Print(call + " " + linkName + ": " + linkCaption);
		Later(() => OnPostingCompleteAction?.Invoke(new FBPostResult { IsSucceeded = IsLoggedIn }));
	}

	public void LoadFrientdsInfo(int limit)
	{
		Print("LoadFrientdsInfo " + limit);
		Later(() =>
		{
			friendsList = !IsLoggedIn ? new List<FacebookUserInfo>() :
				state.friends.Take(limit).Select(f => new FacebookUserInfo { id = f.Id, name = f.Name }).ToList();
			OnFriendsDataRequestCompleteAction?.Invoke(Result());
		});
	}
}

public class FacebookUserInfo
{
	public string id, name;
	public void LoadProfileImage(FacebookProfileImageSize size) => FacebookManager.Print("LoadProfileImage " + id + " " + size);
}

public enum FacebookProfileImageSize { square, small, normal, large }

public class FBResult
{
	public string Error;
}

public class FB_APIResult
{
	public bool IsSucceeded;
}

public class FBPostResult
{
	public bool IsSucceeded;
}

public class FBScore { }

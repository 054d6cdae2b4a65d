/*
 * Checks the single mechanics the end-to-end runs rely on: the flick speed set by the tap's
 * timing, the push a spot gives at each speed, and when a high score is saved. It also covers how
 * spots and power-ups thin out with distance, Facebook and Google score syncing, and the
 * leaderboard's filter buttons. Several tests bypass the command layer by calling component
 * methods, setting a body's velocity or moving a transform directly. They read results from the
 * preferences file, the logged service calls or component fields.
 */
using System;
using System.Linq;
using Facebook;
using Microsoft.Xna.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class Rules : Play
{
	[Fact]
	public void Pointer_TheZoneTappedSetsTheFlickSpeed_NoneBeforeItStarts()
	{
		// Each pair is the wait before the tap and the expected flickSpeed; a tap at 0.3 s, before
		// the pointer starts, gives 0.
		foreach (var (seconds, speed) in new[] { ("0.8", 1), ("1.0", 2), ("1.3", 4), ("0.3", 0) })
		{
			Launch();
			Do("wait 3");
			Flick(seconds);
			Assert.Equal(speed, Get<Hand>("Hand").flickSpeed);
		}
		// After the last, zero-speed flick the round still ends in GameOver, and the bean never
		// leaves -5.
		Do("wait 3");
		Assert.Contains("GameOver", Screens);
		Assert.Equal(-5, Bean.position.x, 0.01f);
	}

	[Fact]
	public void Spots_PushHarderTheFasterTheBeanGoes()
	{
		Launch();
		Do("wait 0.1");
		var bean = Get<Bean>("Bean");
		var body = Get<FSBodyComponent>("Bean").PhysicsBody;
		// Speed band's upper end (0 falls to the last band), then the push of a left and of a right spot.
		var bands = new[] { (0f, 14, 22, 22, 14), (10f, 6, 10, 10, 6), (20f, 7, 12, 12, 7), (30f, 8, 16, 14, 8), (40f, 9, 18, 16, 9), (50f, 10, 20, 18, 10), (50.5f, 14, 22, 22, 14) };
		// A speed of 50.5 lies above every band's end and gets the same push as 0.
		foreach (var (speed, leftX, leftY, rightX, rightY) in bands)
		{
			// The velocity is reset before each hit so the pushes do not stack: at speed 30 a left
			// spot gives (38, 16) and a right one (44, 8).
			body.LinearVelocity = new FVector2(speed, 0);
			bean.HitLeft();
			Assert.Equal(new FVector2(speed + leftX, leftY), body.LinearVelocity);
			body.LinearVelocity = new FVector2(speed, 0);
			bean.HitRight();
			Assert.Equal(new FVector2(speed + rightX, rightY), body.LinearVelocity);
		}
	}

	[Fact]
	public void UpdateHighScore_SavesOnlyHigherRecords()
	{
		Launch(prefs: "HighScore=100 TargetsHit=1 PowerUpsHit=5");
		Do("wait 0.1");
		var bean = GameObject.Find("Bean");
		bean.transform.position = new Vector3(45, 0);
		// RequireReceiver makes the send fail if no component on the bean handles UpdateHighScore.
		bean.SendMessage("UpdateHighScore", SendMessageOptions.RequireReceiver);
		// At x 45 the score is 50, below the saved 100, so the preferences stay exactly as
		// written.
		Assert.Equal("HighScore=100 TargetsHit=1 PowerUpsHit=5", Prefs.Trim().Replace('\n', ' '));
		bean.GetComponent<Bean>().HitLeft();
		bean.GetComponent<Bean>().HitRight();
		// At x 145 the score is 150, which beats 100 and is saved with TargetsHit 2 after the two
		// hits, while PowerUpsHit keeps its 5.
		bean.transform.position = new Vector3(145, 0);
		bean.SendMessage("UpdateHighScore", SendMessageOptions.RequireReceiver);
		Assert.Equal("HighScore=150 TargetsHit=2 PowerUpsHit=5", Prefs.Trim().Replace('\n', ' '));
		Assert.Equal("High Score: 150cm", Text("HighScoreText"));
	}

	[Fact]
	public void SpotsAndPowerUps_ThinOutStageByStage_AtLeastOnePowerUp()
	{
		Launch(seed: 1);
		Do("wait 0.1");
		// Both generators follow this bare transform, so the test can place it at each distance.
		var runner = new GameObject("Runner").transform;
		Get<BounceSpots>("Spots").trans_Football = runner;
		Get<PowerUps>("PowerUps").trans_Football = runner;
		int Count(string name) => GameObject.Find(name).transform.Cast<Transform>().Count();
		(int, int) Added(int x)
		{
			int spots = Count("Spots"), powerUps = Count("PowerUps");
			runner.position = new Vector3(x, 0);
			Do("wait 0.05");
			return (Count("Spots") - spots, Count("PowerUps") - powerUps);
		}
		int start = Count("Spots");
		Assert.Equal(10, Count("PowerUps"));
		// Each distance passes one stage of one or both: spots lose 3 a stage, power-ups 2 but never below 1.
		Assert.Equal(new[] { (start - 3, 8), (0, 6), (start - 6, 0), (0, 4), (start - 9, 0), (0, 2), (start - 12, 0), (0, 1), (start - 15, 0) },
			new[] { 180, 380, 480, 580, 680, 780, 880, 980, 1080 }.Select(Added));
	}

	[Fact]
	public void Facebook_ScoreSyncAndPositionFollowTheScores()
	{
		// A score submitted before connecting is not sent; connecting sends the saved 50 instead.
		Launch(prefs: "HighScore=50");
		Do("wait 3");
		var director = GameDirector.Instance;
		director.Facebook_SubmitScore(70);
		Do("press GameDirector.Facebook_Connect", "wait 4");
		Assert.False(Called("[facebook] SubmitScore 70"));
		Assert.True(Called("[facebook] SubmitScore 50"));
		Assert.Equal(GameDirector.FacebookPosition.NoMates, director.facebookPosition);
		Assert.Equal(FB.UserId, director.facebookUserIdOne);
		// A lower score of 20 is not sent after connecting either.
		director.Facebook_SubmitScore(20);
		Do("friend Anna 10", "press GameDirector.Facebook_GetAllScores", "wait 1");
		Assert.False(Called("[facebook] SubmitScore 20"));
		Assert.Equal((GameDirector.FacebookPosition.Winning, 1, FB.UserId), (director.facebookPosition, director.myFacebookRank, director.facebookUserIdOne));
		// With Bob at 500 and Cy at 300 the player's 50 is third; the first slot takes the top
		// friend, Bob, and the second the player.
		Do("friend Bob 500", "friend Cy 300", "press GameDirector.Facebook_GetAllScores", "wait 1");
		Assert.Equal((GameDirector.FacebookPosition.Losing, 3), (director.facebookPosition, director.myFacebookRank));
		Assert.Equal(("Bob", FB.UserId), (director.facebookUserIdOne, director.facebookUserIdTwo));
	}

	[Fact]
	public void GooglePlay_ALowerLocalBestIsNotPushed()
	{
		Launch(prefs: "HighScore=400");
		// The board already holds 500 for this user, so the local 400 is not pushed and the
		// director reads 500 at rank 1.
		GooglePlayManager.AddPlayer(Environment.UserName, 500);
		Do("wait 3", "press GameDirector.GooglePlay_Login", "wait 2");
		Assert.DoesNotContain(Host.serviceCalls, c => c.StartsWith("[google] SubmitScoreById"));
		Assert.Equal((500, 1), (GameDirector.Instance.myGoogleScore, GameDirector.Instance.myGoogleRank));
	}

	[Fact]
	public void Leaderboard_FiltersSetTheTitleAndLockTheChosenButtons_TheSameSpanIsIgnored()
	{
		Launch(prefs: "GoogleLoggedIn=9");
		Do("wait 3", "press MenuLoop.ClickedLeaderboard", "wait 2");
		// Locked lists, in a fixed order, the filter buttons that are not interactable.
		string Locked() => string.Join(" ", new[] { "AllUsers", "FriendsOnly", "AllTime", "Weekly", "Daily" }.Where(b => !Get<Button>(b).interactable));
		int Loads() => Host.serviceCalls.Count(c => c.StartsWith("[google] LoadPlayerCenteredScores"));
		Assert.Equal("Google Play Leaderboard", Text("LeaderboardTitle"));
		Assert.Equal("AllUsers AllTime", Locked());
		int loads = Loads();
		// Choosing the span already in force starts no new load.
		Do("press Leaderboard.ShowAllTimeScores");
		Assert.Equal(loads, Loads());
		Do("press Leaderboard.ShowWeeksScores");
		Assert.Equal("Google Play Leaderboard (All Users, Last Week)", Text("LeaderboardTitle"));
		Assert.Equal("AllUsers Weekly", Locked());
		// Each load names the board, the span, the collection and a count of 10.
		Assert.True(Called("[google] LoadPlayerCenteredScores YOUR_GOOGLE_LEADERBOARD_ID WEEK GLOBAL 10"));
		Do("press Leaderboard.ButtonClickedUserType");
		Assert.Equal("Google Play Leaderboard (Friends Only, Past Week)", Text("LeaderboardTitle"));
		Assert.Equal("FriendsOnly Weekly", Locked());
		Assert.True(Called("[google] LoadPlayerCenteredScores YOUR_GOOGLE_LEADERBOARD_ID WEEK FRIENDS 10"));
		Do("press Leaderboard.ShowTodaysScores");
		Assert.Equal("Google Play Leaderboard (Friends, Past 24 Hours)", Text("LeaderboardTitle"));
		Assert.Equal("FriendsOnly Daily", Locked());
		// ButtonClickedUserType flips between friends only and all users on each press.
		Do("press Leaderboard.ButtonFacebookClicked", "press Leaderboard.ButtonClickedUserType");
		Assert.Equal("Google Play Leaderboard (All Users, Past Day)", Text("LeaderboardTitle"));
		Assert.Equal("AllUsers Daily", Locked());
	}
}

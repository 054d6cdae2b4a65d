/*
 * Runs the game's main jobs end to end. Each test launches the scene with a chosen random seed and
 * saved preferences, then drives it with command strings: waits, presses of a Class.Method, taps,
 * and added friends and rivals. It then checks the root screens, found objects, label texts, the
 * preferences file and the logged service calls. Flick and Land from Play bracket a run, so checks
 * between them see the bean in flight and checks after Land see the GameOver screen.
 */
using System;
using System.Linq;
using Facebook;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test a job of the game, run through the example's scene.</summary>
public class Jobs : Play
{
	[Fact]
	public void StartUp_SplashForTwoSecondsThenTheMenu()
	{
		// The splash must still be up at 1.9 s and gone by 2.1 s, with the menu in its place.
		Launch();
		Do("wait 1.9");
		Assert.Contains("Splash", Screens);
		Do("wait 0.2");
		Assert.DoesNotContain("Splash", Screens);
		Assert.Contains("Menu", Screens);
		// Exactly one root object has this name, and the next check confirms it is the one the
		// static Instance points to.
		Assert.Single(Screens, "GameDirector(Clone)");
		Assert.Same(GameDirector.Instance, Get<GameDirector>("GameDirector(Clone)"));
		// Startup logs the Facebook and AdMob initialisation by itself, with no press.
		Assert.True(Called("[facebook] Init"));
		Assert.True(Called("[admob] Init YOUR_ADMOB_BANNER_AD_UNIT_ID"));
	}

	[Fact]
	public void Menu_PanelsSlideFacebookShowsQuitEndsAndGoogleSignsInAgain()
	{
		// With this saved flag the Google connection is already connected at startup, as checked
		// below, without any login press.
		Launch(prefs: "GoogleLoggedIn=9");
		// The Facebook ranks panel appears between 0.7 and 0.9 s after launch.
		Do("wait 0.7");
		Assert.DoesNotContain("FacebookRanks", Screens);
		Do("wait 0.2");
		Assert.Contains("FacebookRanks", Screens);
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.state);
		Do("wait 2", "press MenuLoop.ClickedLeaderboard", "wait 1");
		Assert.Contains("LeaderboardHud", Screens);
		Do("press MenuLoop.ClickedSlideLeftToMenu", "wait 1", "press MenuLoop.ClickedProfile", "wait 1");
		Assert.DoesNotContain("LeaderboardHud", Screens);
		Assert.Contains("Profile", Screens);
		// Quit only sets the host's quit flag, so the play press after it still reaches the scene.
		Do("press MenuLoop.ClickedQuit");
		Assert.True(Host.quit);
		Do("press MenuLoop.ClickedPlayGame");
		Assert.Contains("GameLoop", Screens);
		Assert.DoesNotContain("Menu", Screens);
	}

	[Fact]
	public void Run_TheBeanFliesOverSpotsAndPowerUpsAndLands()
	{
		// Seed 2 fixes where spots and power-ups are laid, and the saved hit counts of 2 and 1
		// depend on that layout.
		Launch(seed: 2);
		Do("wait 3");
		Flick();
		// A second tap while the flick is pending is ignored: the flight below is that of one flick.
		Do("wait 0.8", "tap", "wait 3.2");
		Assert.Contains("Hud", Screens);
		// The camera's x follows the bean's exactly. The distance label adds 5 to the bean's x and
		// truncates, so a bean at x 20.7 reads Distance: 25cm.
		Assert.True(Bean.position.x > 20);
		Assert.Equal(Bean.position.x, Camera.main.transform.position.x);
		Assert.Equal("Distance: " + (int)(Bean.position.x + 5) + "cm", Text("DistanceText"));
		Land();
		Assert.Contains("GameOver", Screens);
		Assert.DoesNotContain("Hud", Screens);
		Assert.True(Bean.position.y < -3);
		Assert.Equal("Distance: " + (int)(Bean.position.x + 5) + "cm", Text("DistanceText"));
		Assert.Contains("TargetsHit=2", Prefs);
		Assert.Contains("PowerUpsHit=1", Prefs);
		// left is the world x of the screen's left edge; every spot must lie at or beyond it, and
		// at least one must reach 200.
		float cameraX = Camera.main.transform.position.x, left = Camera.main.ViewportToWorldPoint(new Vector2(0, 0.15f)).x;
		// The ground's physics body stays under the camera, within 0.1.
		Assert.Equal(cameraX, Get<FSBodyComponent>("Ground").PhysicsBody.Position.X, 0.1f);
		Assert.True(Math.Max(Get<Transform>("BackgroundOne").position.x, Get<Transform>("BackgroundTwo").position.x) > cameraX);
		var spots = GameObject.Find("Spots").transform.Cast<Transform>().Select(t => t.position.x).ToList();
		Assert.All(spots, x => Assert.True(x >= left));
		Assert.Contains(spots, x => x >= 200);
	}

	[Fact]
	public void Records_SavedWhenBeatenAndThereAtTheNextLaunch()
	{
		// Both services are connected before the flick, so the new record of 61, which beats the
		// saved 30, is submitted to each.
		Launch(prefs: "HighScore=30");
		Do("wait 3", "press GameDirector.Facebook_Connect", "wait 4", "press GameDirector.GooglePlay_Login", "wait 2");
		Flick();
		Do("wait 4");
		Assert.Equal("You got a New High Score!", Text("Speech"));
		Land();
		Assert.Contains("HighScore=61", Prefs);
		Assert.True(Called("[facebook] SubmitScore 61"));
		Assert.True(Called("[google] SubmitScoreById YOUR_GOOGLE_LEADERBOARD_ID 61"));
		Assert.Equal("High Score: 61cm", Text("HighScoreText"));
		// Rebuilding the scene without Launch keeps the same preferences file, so this label must
		// come from the saved HighScore.
		Scene.Build();
		Do("wait 0.1");
		Assert.Equal("High Score: 61cm", Text("HighScoreText"));
	}

	[Fact]
	public void GameOver_PostReplayAndMenu()
	{
		Launch();
		Do("wait 3");
		Flick();
		Land();
		// The Facebook post button stays hidden on the GameOver screen until Facebook is
		// connected.
		Assert.False(Shown("FacebookButton"));
		Do("press GameDirector.Facebook_Connect", "wait 4");
		Assert.True(Shown("FacebookButton"));
		// Pressing down only shows the pressed image; the post is made on release.
		Do("press GameOver.ButtonDown_Facebook");
		Assert.True(Shown("FacebookPressed"));
		Assert.False(Shown("ReplayPressed"));
		Do("press GameOver.ButtonUp_Facebook");
		Assert.True(Called("[facebook] Post New High Score: Can you beat my High Score of 61?"));
		// Spot positions are read before the replay so they can be compared with the replay's new
		// layout.
		var spots = GameObject.Find("Spots").transform.Cast<Transform>().Select(t => t.position.x).ToList();
		Do("press GameOver.ButtonUp_Replay");
		Assert.DoesNotContain("GameOver", Screens);
		Assert.Equal("Distance: 0cm", Text("DistanceText"));
		// Replay puts the bean back at x -5, where the distance x + 5 reads 0.
		Assert.Equal(-5, Bean.position.x, 0.01f);
		Assert.Equal(0, Camera.main.transform.position.x);
		Assert.Equal(0, Get<Transform>("BackgroundOne").position.x);
		Assert.True(Shown("PowerBar"));
		Assert.True(Called("[admob] banner 1 Refresh"));
		Assert.NotEqual(spots, GameObject.Find("Spots").transform.Cast<Transform>().Select(t => t.position.x).ToList());
		// 1.3 s into the new round the camera has still not moved.
		Do("wait 1.3");
		Assert.Equal(0, Camera.main.transform.position.x);
		Do("tap");
		Land();
		Do("press GameOver.ButtonUp_GameOver", "wait 1");
		Assert.Contains("Menu", Screens);
		Assert.DoesNotContain("GameLoop", Screens);
		Assert.Equal(-5, Bean.position.x, 0.01f);
	}

	[Fact]
	public void ReturnToMenu_BeforeTheFlickCancelsIt()
	{
		Launch();
		Do("wait 3");
		// The return press comes right after the tap, while the flick is still pending; it cancels
		// the launch and hides the banner.
		Flick();
		Do("press GameLoop.ClickedReturnToMenuButton", "wait 0.5");
		Assert.Contains("Menu", Screens);
		Assert.DoesNotContain("GameLoop", Screens);
		Assert.False(AndroidAdMobController.instance.banners[1].IsShown);
		Do("press MenuLoop.ClickedPlayGame", "wait 2");
		Assert.True(Shown("PowerBar"));
		Assert.Equal(-5, Bean.position.x, 0.01f);
		// right is the world x of the screen's right edge; the return button sits 154 / 1.54 = 100
		// units to its left.
		float right = Camera.main.ViewportToWorldPoint(new Vector2(1, 0.5f)).x;
		Assert.Equal(right - 154 / 1.54f, Get<Transform>("ReturnToMenu").position.x, 0.01f);
	}

	[Fact]
	public void GooglePlay_SignInPushesTheBestAndTheProfileShowsIt()
	{
		Launch(prefs: "HighScore=400");
		// A rival with 900 is on the Google board before the login, so the pushed local best of
		// 400 ranks second.
		Do("rival Zed 900", "wait 3", "press MenuLoop.ClickedProfile", "wait 1", "press MyProfile.GoogleLogin", "wait 3");
		Assert.True(Called("[google] SubmitScoreById YOUR_GOOGLE_LEADERBOARD_ID 400"));
		Assert.Contains("GoogleLoggedIn=9", Prefs);
		Do("press MenuLoop.ClickedSlideLeftToMenu", "wait 1", "press MenuLoop.ClickedProfile", "wait 1");
		Assert.Equal(Environment.UserName, Text("GoogleName"));
		Assert.Equal("Score: 400", Text("GoogleScore"));
		Assert.Equal("Rank: 2", Text("GoogleRank"));
		Do("press GameDirector.GooglePlay_OpenUI");
		Assert.True(Called("[google] ShowLeaderBoardById YOUR_GOOGLE_LEADERBOARD_ID"));
		// Signing out writes GoogleLoggedIn=0 and shows the logged-out panel.
		Do("press ProfileGoogle.ClickedLogout", "wait 1");
		Assert.Contains("GoogleLoggedIn=0", Prefs);
		Assert.True(Shown("GoogleLoggedOut"));
	}

	[Fact]
	public void Facebook_SignInSyncsRanksLoadsFriendsAndSignsOut()
	{
		Launch(prefs: "HighScore=400");
		// Anna at 500 and Bob at 300 put the player's 400 second.
		Do("friend Anna 500", "friend Bob 300", "wait 3", "press MenuLoop.ClickedProfile", "wait 1", "press MyProfile.FacebookLogin", "wait 4");
		Assert.True(Called("[facebook] SubmitScore 400"));
		Assert.Equal(Environment.UserName, Text("FacebookName"));
		Assert.Equal("Score: 400", Text("FacebookScore"));
		Assert.Equal("Rank: 2", Text("FacebookRank"));
		var director = GameDirector.Instance;
		// Losing pairs the friend just above, Anna, with the player in the two rival slots.
		Assert.Equal(GameDirector.FacebookPosition.Losing, director.facebookPosition);
		Assert.Equal(("Anna", FB.UserId), (director.facebookUserIdOne, director.facebookUserIdTwo));
		Do("press GameDirector.Facebook_LoadFriends", "wait 1", "press GameDirector.Facebook_AppRequest");
		Assert.Equal(new[] { "Anna", "Bob" }, SPFacebook.instance.friendsList.Select(f => f.name));
		Assert.True(Called("[facebook] AppRequest Come play this great game and try to beat my score!"));
		Do("press ProfileFacebook.ClickedLogout", "wait 1");
		Assert.False(FacebookManager.Instance.LoggedIn);
		// Signing out resets the position to Unknown.
		Assert.Equal(GameDirector.FacebookPosition.Unknown, director.facebookPosition);
		Assert.True(Shown("FacebookLoggedOut"));
	}

	[Fact]
	public void Leaderboard_SignInsFromItOpenTheBoardsOnTheSyncedRows()
	{
		Launch(prefs: "HighScore=400");
		Do("friend Anna 500", "rival Zed 900", "wait 3", "press MenuLoop.ClickedLeaderboard", "wait 1");
		Assert.True(Shown("FacebookLogin"));
		Assert.True(Shown("GoogleLogin"));
		// The slide-out menu is opened first; after the Facebook login it sits at x 180, and its
		// closed place is -150.
		Do("press Leaderboard.ShowHideLeaderboardMenu", "press Leaderboard.ButtonClickedFacebookLogin", "wait 4");
		Assert.False(Shown("FacebookLogin"));
		Assert.Equal(180, Get<Transform>("SlideOutMenu").localPosition.x, 1f);
		Assert.Equal("Facebook Leaderboard", Text("LeaderboardTitle"));
		Assert.False(Shown("Status"));
		Assert.Equal("1. Anna 500\n2. " + Environment.UserName + " 400", Text("Leaderboard"));
		// A refresh shows the Loading status until the scores arrive a second later.
		Do("press Leaderboard.ButtonFacebookClicked");
		Assert.Equal("Loading", Text("Status"));
		Do("wait 1");
		Assert.False(Shown("Status"));
		Do("press Leaderboard.ButtonClickedGoogleLogin", "wait 3");
		Assert.False(Shown("GoogleLogin"));
		Assert.Equal("Google Play Leaderboard", Text("LeaderboardTitle"));
		// Only the player's row appears, ranked 2 behind the rival Zed, who is not listed.
		Assert.Equal("2. " + Environment.UserName + " 400", Text("Leaderboard"));
		Do("press Leaderboard.ShowHideLeaderboardMenu", "wait 1");
		Assert.Equal(-150, Get<Transform>("SlideOutMenu").localPosition.x, 1f);
	}

	[Fact]
	public void FacebookRanks_ThePlayerAloneOrTheTwoRivalsAndInvite()
	{
		Launch(prefs: "HighScore=400");
		Do("wait 3", "press GameDirector.Facebook_Connect", "wait 4");
		Assert.True(Shown("NoFriends"));
		Assert.NotNull(Get<Image>("PlayerMe").sprite);
		// Once a friend has a score, fetching all scores fills both rival pictures and hides
		// NoFriends.
		Do("friend Anna 500", "press GameDirector.Facebook_GetAllScores", "wait 2");
		Assert.False(Shown("NoFriends"));
		Assert.NotNull(Get<Image>("PlayerOne").sprite);
		Assert.NotNull(Get<Image>("PlayerTwo").sprite);
		Do("press FacebookRanks.InvitePlayers");
		Assert.True(Called("[facebook] AppRequest Come play this great game and try to beat my score!"));
	}

	[Fact]
	public void FriendMarkers_StandWhereTheFriendsScoresEnd()
	{
		Launch();
		Do("friend Anna 500", "friend Bob 0", "wait 3", "press GameDirector.Facebook_Connect", "wait 4", "press MenuLoop.ClickedPlayGame");
		// Bob's score of 0 gets no marker, so Anna's is the single marker.
		var marker = Assert.Single(GameObject.Find("FacebookMarkers").transform.Cast<Transform>());
		// A marker sits at the score minus 5, the bean's start x: 500 becomes 495, where the
		// distance label reads 500cm.
		Assert.Equal(495, marker.position.x);
		Assert.Equal("Anna", Text("facebookName"));
		Assert.Equal("500", Text("facebookScore"));
	}

	[Fact]
	public void Ads_BannerMadeHiddenShownInPlayHiddenInMenusRefreshedAndDestroyedBeforeAReplay()
	{
		Launch();
		Do("wait 3", "press MenuLoop.ClickedPlayGame");
		// The filter matches both Banner and banner; the first play creates the banner, hides it
		// and then shows it, in that order.
		Assert.Equal(new[] { "[admob] CreateAdBanner UpperLeft BANNER -> 1", "[admob] banner 1 Hide", "[admob] banner 1 Show" },
			Host.serviceCalls.Where(c => c.Contains("anner")));
		var banner = AndroidAdMobController.instance.banners[1];
		// Leaving for the menu hides this same banner, and playing again shows it without creating
		// another.
		Do("press GameLoop.ClickedReturnToMenuButton", "wait 1");
		Assert.False(banner.IsShown);
		Do("press MenuLoop.ClickedPlayGame");
		Assert.True(banner.IsShown);
		Assert.Single(AndroidAdMobController.instance.banners);
		Do("press GameLoop.ResetGame");
		Assert.True(Called("[admob] banner 1 Refresh"));
		Do("wait 1.3", "tap");
		Land();
		Do("press GameDirector.AdMob_Destroy");
		Assert.Empty(AndroidAdMobController.instance.banners);
		// After the banner is destroyed, a replay still resets the round and shows the power bar.
		Do("press GameOver.ButtonUp_Replay", "wait 2");
		Assert.Equal("Distance: 0cm", Text("DistanceText"));
		Assert.True(Shown("PowerBar"));
	}
}

/*
 * A persistent singleton that runs the game's online side: Facebook login, scores and leaderboard,
 * the Google Play leaderboard, and an AdMob banner. The Facebook work is a callback chain: Awake
 * hooks SPFacebook events and calls Init, and a login then loads user data, then the player's
 * score. From there it either submits the local high score or fetches the full board, which sets
 * the rank, the position, the two leading ids and facebookScoresUpdated. Google Play runs a
 * similar chain from connection to score load. It submits the "HighScore" preference when that
 * beats the stored score.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Facebook;

public class GameDirector : MonoBehaviour {

	private const string MY_BANNERS_AD_UNIT_ID = "YOUR_ADMOB_BANNER_AD_UNIT_ID"; 

	//Google
	private const string GOOGLE_LEADERBOARD_ID = "YOUR_GOOGLE_LEADERBOARD_ID";

	// The singleton instance of the GameDirector
	private static GameDirector mInstance;

	// The banner
	private GoogleMobileAdBanner banner1;

	//Google Scores
	public GPLeaderBoard googleLeaderboard;
	/// <summary>
	/// These filters apply both when scores are loaded and when the current player's score is read
	/// back.
	/// </summary>
	public GPCollectionType displayCollection = GPCollectionType.GLOBAL;
	public GPBoardTimeSpan displayTime = GPBoardTimeSpan.ALL_TIME;

	//Facebook Scores
	public List<LeaderboardEntry> facebookLeaderboard;
	/// <summary>
	/// Decides whether Facebook_Connect logs in or logs out; cleared by Facebook_LogOut.
	/// </summary>
	private bool facebookIsAuthenticated;
	private bool facebookIsUserInfoLoaded;
	private bool facebookIsFriendsInfoLoaded;
	public Sprite myFacebookAvatar;
	public string facebookUserIdTwo;
	/// <summary>
	/// Filled at the end of each leaderboard pass with the ids of first and second place, where the
	/// player's own id can fill either slot.
	/// </summary>
	public string facebookUserIdOne;
	/// <summary>
	/// The player's 1-based place on the Facebook board, or 0 when no "me" entry was reached.
	/// </summary>
	public int myFacebookRank;

	//Public Variables
	public string myFacebookName;
	public Sprite myGoogleAvatar;
	/// <summary>
	/// A value of -1 means the remote score is not known yet; Facebook_SubmitScore sends nothing
	/// while this is negative.
	/// </summary>
	public int myFacebookScore = -1;
	/// <summary>
	/// Stays -1 until the first Google Play score reply is read.
	/// </summary>
	public int myGoogleScore = -1;
	public int myGoogleRank;
	public string myGoogleName;
	public FacebookPosition facebookPosition = FacebookPosition.Unknown;
	/// <summary>
	/// Becomes true only at the end of a leaderboard pass; Init and Facebook_LogOut clear it.
	/// </summary>
	public bool facebookScoresUpdated = false;
	public bool facebookImWinning = false;

	// Use this for initialization
	void Awake(){
		// Handlers are attached before Init so that the init completion, which Facebook_OnInit
		// uses to pick up an existing login, reaches this object.
		SPFacebook.instance.OnInitCompleteAction += Facebook_OnInit;
		SPFacebook.instance.OnFocusChangedAction += Facebook_OnFocusChanged;
		SPFacebook.instance.OnAuthCompleteAction += Facebook_OnAuth;
		SPFacebook.instance.OnPostingCompleteAction += Facebook_OnPost;
		SPFacebook.instance.OnPlayerScoresRequestCompleteAction += Facebook_OnPlayerScoreRequestComplete;
		SPFacebook.instance.OnSubmitScoreRequestCompleteAction += Facebook_OnSubmitScoreRequestComplete;
		SPFacebook.instance.Init();
	}

	/// <summary>
	/// Google Play events are static, so they are hooked here and unhooked in OnDestroy.
	/// </summary>
	void Start(){
		//Google
		GooglePlayConnection.ActionPlayerConnected += GooglePlay_OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected += GooglePlay_OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived += GooglePlay_OnConnectionResult;
		GooglePlayManager.ActionScoreSubmited += GooglePlay_OnScoreSubmitted;
		GooglePlayManager.ActionScoreRequestReceived += GooglePlay_ActionScoreRequestRecieved;

		//AdMob
		AndroidAdMobController.instance.Init(MY_BANNERS_AD_UNIT_ID);
		AndroidAdMobController.instance.SetGender(GoogleGender.Male);
		AndroidAdMobController.instance.AddKeyword("game");
		AndroidAdMobController.instance.SetBirthday(1989, AndroidMonth.MARCH, 18);
		AndroidAdMobController.instance.TagForChildDirectedTreatment(false);

		// Keeps the screen from dimming or locking during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/*********************
	 *    SINGLETON
	 *********************/

	public static GameDirector Instance
	{
		get
		{
			if(mInstance == null)
			{
				// The first access loads the GameDirector prefab from Resources; later accesses
				// return the same object. If the prefab is active, its Awake runs inside
				// Instantiate, so Facebook setup starts here. DontDestroyOnLoad keeps the object
				// across scene loads.
				GameObject gdObject = (GameObject)Instantiate(Resources.Load("Prefabs/GameDirector"), Vector3.zero, Quaternion.identity);
				mInstance = gdObject.GetComponent<GameDirector>();
				DontDestroyOnLoad(gdObject);
			}

			return mInstance;
		}
	}

	public void Init(){
		// Lets a caller wait for the next leaderboard pass, which sets this back to true.
		facebookScoresUpdated = false;
	}

	#region Google Ads
	/**
	 * Google Ads
	 */
	public void CreateBannerUpperLeft() {
		// The banner is created hidden; AdMob_Show must be called before it appears. Until this has run,
		// and after AdMob_Destroy, banner1 is null and the AdMob_* methods below do nothing.
		banner1 = AndroidAdMobController.instance.CreateAdBanner( TextAnchor.UpperLeft , GADBannerSize.BANNER);
		banner1.Hide();
	}

	public void AdMob_Hide() {
		if (banner1 != null) banner1.Hide();
	}

	public void AdMob_Show() {
		if (banner1 != null) banner1.Show();
	}

	public void AdMob_Refresh() {
		if (banner1 != null) banner1.Refresh();
	}

	public void AdMob_Destroy() {
		AndroidAdMobController.instance.DestroyBanner(banner1.id);
		banner1 = null;
	}
	#endregion



	#region Google Play Community Methods
	/*
	 * Google Play Community Connections etc
	 */
	//Public Methods
	public void GooglePlay_LoadScore(){
		// Uses the current displayTime and displayCollection; the reply arrives through
		// ActionScoreRequestReceived.
		GooglePlayManager.instance.LoadPlayerCenteredScores(GOOGLE_LEADERBOARD_ID, displayTime, displayCollection, 10);
	}

	public void GooglePlay_OpenUI(){
		GooglePlayManager.instance.ShowLeaderBoardById(GOOGLE_LEADERBOARD_ID);
	}

	public void GooglePlay_ShowGlobalScores(){
		// The Show setters only change the filters; nothing reloads until GooglePlay_LoadScore
		// runs again.
		displayCollection = GPCollectionType.GLOBAL;
	}

	public void GooglePlay_ShowLocalScores(){
		displayCollection = GPCollectionType.FRIENDS;
	}

	public void GooglePlay_ShowAllTimeScores(){
		displayTime = GPBoardTimeSpan.ALL_TIME;
	}

	public void GooglePlay_ShowWeeklyScores(){
		displayTime = GPBoardTimeSpan.WEEK;
	}

	public void GooglePlay_ShowDailyScores(){
		displayTime = GPBoardTimeSpan.TODAY;
	}

	public void GooglePlay_Login(){
		// A connect is requested only when not already connected, and the disconnect below only
		// when connected.
		if(GooglePlayConnection.state !=  GPConnectionState.STATE_CONNECTED){
			GooglePlayConnection.instance.connect();
		}
	}

	public void GooglePlay_Logout(){
		if(GooglePlayConnection.state ==  GPConnectionState.STATE_CONNECTED){
			GooglePlayConnection.instance.disconnect();
		}
	}

	public void GooglePlay_SubmitScore(int score){
		// The result arrives through ActionScoreSubmited, and a success reloads the scores.
		GooglePlayManager.instance.SubmitScoreById(GOOGLE_LEADERBOARD_ID, score);
	}



	//Events

	private void GooglePlay_OnPlayerDisconnected() {
		// The stored 0 or 9 records the connection state for the logged-in text and for
		// StartGooglePlay. Save writes the preference out at once rather than at quit.
		PlayerPrefs.SetInt("GoogleLoggedIn", 0);	//GUI logged in text
		PlayerPrefs.Save();
	}
	
	void GooglePlay_OnPlayerConnected() {
		// Loading scores starts the chain that ends in GooglePlay_ActionScoreRequestRecieved.
		GooglePlay_LoadScore();
		PlayerPrefs.SetInt("GoogleLoggedIn", 9);	//GUI logged in text
		PlayerPrefs.Save();
	}

	private void GooglePlay_OnConnectionResult(GooglePlayConnectionResult result) {
	}

	//Once the best score is recieved it will update the leaderboard
	private void GooglePlay_ActionScoreRequestRecieved ( GooglePlayResult obj) {
		googleLeaderboard = GooglePlayManager.instance.GetLeaderBoard(GOOGLE_LEADERBOARD_ID);
		// Returns early, keeping the previous values, when the manager has no board for this id.
		if(googleLeaderboard == null) {
			return;
		}
		
		GPScore score = googleLeaderboard.GetCurrentPlayerScore(displayTime, displayCollection);
		myGoogleScore = (int)score.score;
		myGoogleRank = score.rank;
		myGoogleName = GooglePlayManager.instance.player.name;

		Texture2D playerImage = GooglePlayManager.instance.player.icon;
		// The sprite spans the whole icon texture, with its pivot at the centre.
		myGoogleAvatar = Sprite.Create(playerImage,new Rect(0,0, playerImage.width, playerImage.height), new Vector2(0.5f,0.5f));

		int localScore = PlayerPrefs.GetInt ("HighScore");
		// For example, a board score of 120 and a local best of 150 submits 150. The success
		// reloads the scores and this handler runs again; once the board reports 150, nothing more
		// is sent.
		if (myGoogleScore < localScore) {
			GooglePlay_SubmitScore (localScore);
		}
	}

	private void GooglePlay_OnScoreSubmitted(GP_GamesResult result) {
		// Only a successful submit reloads, which refreshes myGoogleScore and myGoogleRank.
		if(result.isSuccess) {						
			GooglePlay_LoadScore();
		} 
	}
	#endregion


	#region SPFacebook
	/*
	 * Facebook SP
	 */

	// -------- Authentication Methods

	//Public Methods
	public void Facebook_Connect() {
		Debug.Log("FACEBOOK -> Connect");
		// The same call logs in when not authenticated and logs out otherwise.
		if(!facebookIsAuthenticated) {
			SPFacebook.instance.Login("email,publish_actions");
		} else {
			Facebook_LogOut();
		}
	}

	//Events

	private void Facebook_OnFocusChanged(bool focus) {
		// Game time stops while Facebook reports focus lost and resumes at normal speed on return,
		// whatever timeScale was before.
		if(!focus) {
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	private void Facebook_OnInit() {
		Debug.Log("FACEBOOK -> Init");
		// Init and auth both continue into the same user-data load when SPFacebook reports a
		// login.
		if(SPFacebook.instance.IsLoggedIn) {
			facebookIsAuthenticated = true;
			Facebook_LoadUserData();
		}
	}

	private void Facebook_OnAuth(FBResult result) {
		Debug.Log("FACEBOOK -> OnAuth");
		if(SPFacebook.instance.IsLoggedIn) {
			facebookIsAuthenticated = true;
			Facebook_LoadUserData();
		}
	}

	// -------- User data loading

	//Public Methods
	public void Facebook_LoadUserData() {
		Debug.Log("FACEBOOK -> LoadUserData");
		// The handler is added for each request and removed when it runs, so each call handles one
		// reply.
		SPFacebook.instance.OnUserDataRequestCompleteAction += OnUserDataLoaded;
		SPFacebook.instance.LoadUserData();
	}

	//Events

	private void OnUserDataLoaded(FBResult result) {
		Debug.Log("FACEBOOK -> User Data Loaded");
		SPFacebook.instance.OnUserDataRequestCompleteAction -= OnUserDataLoaded;
		
		// On an error the chain stops here and no score is loaded.
		if(result.Error == null) {
			facebookIsUserInfoLoaded = true;
			myFacebookName = SPFacebook.instance.userInfo.name;
			Facebook_LoadPlayerScore();
		}
	}
	
	//-------- Profile picture loading
	//Events
	private void OnProfileImageLoaded(FBScore score) {
	}

	#region SPFacebook Scoring

	//Public Methods
	public void Facebook_LoadPlayerScore(){
		Debug.Log("FACEBOOK -> LoadPlayerScore");
		SPFacebook.instance.LoadPlayerScores();
	}

	//Events
	private void Facebook_OnPlayerScoreRequestComplete(FB_APIResult result){
		Debug.Log("FACEBOOK -> OnPlayerScoreRequestComplete");
		if (result.IsSucceeded) { 
			myFacebookScore = SPFacebook.instance.GetCurrentPlayerIntScoreByAppId(FB.AppId);
			int localScore = PlayerPrefs.GetInt ("HighScore");
			// For example, a remote 80 with a local 95 submits 95, and that completion fetches the
			// board; otherwise the board is fetched directly.
			if (myFacebookScore < localScore) {
				Facebook_SubmitScore (localScore);
			} else {
				Facebook_GetAllScores();
			}
		}
	}

	//Public Methods
	public void Facebook_SubmitScore(int score){
		Debug.Log("FACEBOOK -> Submit Score");
		// A negative stored score means the remote score is not known yet, so nothing is sent. A
		// score below the remote one is not sent either, while an equal one is.
		if (myFacebookScore < 0) {
			return;
		}
		if (score < myFacebookScore) {
			return;
		}
		SPFacebook.instance.SubmitScore(score);
	}

	//Events
	private void Facebook_OnSubmitScoreRequestComplete(FB_APIResult result){
		Debug.Log ("FACEBOOK -> Score Sumbitted");
		if (result.IsSucceeded) {
			// The stored score is refreshed for the current user before the board is fetched.
			myFacebookScore = SPFacebook.instance.GetScoreByUserId(FB.UserId);
			Facebook_GetAllScores();
		}

	}

	//Public Methods
	public void Facebook_GetAllScores() {
		Debug.Log("FACEBOOK -> Get All Scores");
		// The board comes from FacebookManager, not SPFacebook, and is requested only while
		// FacebookManager reports a login; failures are ignored.
		if(FacebookManager.Instance.LoggedIn) {
			FacebookManager.Instance.RequestScores(
				
				leaderboard => {
					facebookLeaderboard = leaderboard;
					// position is the 1-based place of the entry being read. For the board A, me,
					// B, the pass sets userFirst to A and Losing, then finds the player at 2,
					// stores the own id as userSecond and stops. B then gets no picture request.
					int position = 1;
					string userFirst = String.Empty;
					string userSecond = String.Empty;
					// Found anew each pass, so a first place from an earlier pass does not hide the leaders.
					myFacebookRank = 0;
					foreach (var lbEntry in leaderboard) {
						FacebookManager.Instance.RequestPicture (lbEntry.Id, 64, 64, false, texture => {
								lbEntry.Picture = texture;
						}, reason => {
						});

						// A single entry means nobody else has a score, whoever that entry is; the
						// own id becomes userFirst.
						if(leaderboard.Count == 1){
							userFirst = FB.UserId;
							facebookPosition = FacebookPosition.NoMates;
							break;
						}

						if(string.Equals(lbEntry.Id,"me")){
							myFacebookScore = lbEntry.Score;
							myFacebookRank = position;
							// When the player leads, the rank stays 1 and the two checks below are
							// skipped for the rest of the pass, so for the board me, A, userSecond
							// stays empty.
							if(myFacebookRank >= 2){
								facebookPosition = FacebookPosition.Losing;
								userSecond = FB.UserId;
								break;
							} else if(myFacebookRank == 1){
								facebookPosition = FacebookPosition.Winning;
								userFirst = FB.UserId;
							}
						}

						if(position == 1 && myFacebookRank != 1){
							facebookPosition = FacebookPosition.Losing;
							userFirst = lbEntry.Id;
						}
						if(position == 2 && myFacebookRank != 1){
							facebookPosition = FacebookPosition.Losing;
							userSecond = lbEntry.Id;
						}
						position++;
					}
					
					// The player's own avatar is requested after every pass, whatever the board
					// held.
					FacebookManager.Instance.RequestPicture(FB.UserId, 64,64, false, texture => {
						myFacebookAvatar = Sprite.Create(texture,new Rect(0,0, texture.width, texture.height), new Vector2(0.5f,0.5f));
					}, reason => {
					});

					facebookUserIdOne = userFirst;
					facebookUserIdTwo = userSecond;

					// Set once the ids are stored; the picture and avatar requests above may still
					// be pending.
					facebookScoresUpdated = true;						
				}, reason => {
				});

		}
		}

	#endregion
	#region SPFacebook Invite & Messages
	public void Facebook_AppRequest(){
		SPFacebook.instance.AppRequest("Come play this great game and try to beat my score!");
	}

	public void Facebook_PostMessage(){
		// GetInt gives 0 when no high score has been saved.
		int playerHighScore = PlayerPrefs.GetInt ("HighScore");

		string message = "Can you beat my High Score of " + playerHighScore + "?";
		
		SPFacebook.instance.Post(
			string.Empty,
			"https://play.google.com/store/apps/details?id=com.example.FlickTheBean",
			"New High Score",
			message,
			"Download the game for Free on Android",
			"http://www.beangame.example/facebook/beanLogo.png");
	}

	public void FacebookSetPlayerMarkers(){
		if(FacebookManager.Instance.LoggedIn) {
			if (facebookLeaderboard == null) {
				return;
			}
			// Markers are parented under a scene object with this name, and their child elements
			// are matched by GameObject name.
			GameObject obj_FBMarkers = GameObject.Find ("FacebookMarkers");
			GameObject player;
			foreach (var lbEntry in facebookLeaderboard) {
				// Entries with a zero score get no marker.
				if(lbEntry.Score == 0){
					continue;
				}
				player = (GameObject)Instantiate(Resources.Load("Prefabs/FacebookMarker"), new Vector3((float)lbEntry.Score, 0, 0), Quaternion.identity);
				Transform[] allPlayerChildren = player.GetComponentsInChildren<Transform>();

				foreach(Transform child in allPlayerChildren){
					if(child.gameObject.name == "facebookScore"){
						TMPro.TextMeshProUGUI playerScore = child.GetComponent<TMPro.TextMeshProUGUI>();
						playerScore.text = lbEntry.Score.ToString();
					}
					if(child.gameObject.name == "facebookName"){
						child.GetComponent<TMPro.TextMeshProUGUI>().text = lbEntry.Name.ToString();
					}
					if(child.gameObject.name == "facebookAvatar"){
						Image playerImage = child.GetComponent<Image>();
						// The avatar arrives later, after the marker is already placed.
						FacebookManager.Instance.RequestPicture(lbEntry.Id, 96, 96, false, texture => {
							playerImage.sprite = Sprite.Create(texture,new Rect(0,0, texture.width, texture.height), new Vector2(0.5f,0.5f));
						}, reason => {
						});
					}
				}

				player.transform.parent = obj_FBMarkers.transform;
				player.transform.localScale = new Vector3(1,1,1);
				// Assigning the parent keeps world position and scale, so the local scale is reset
				// to 1 against the parent. The marker then sits 5 units left of its score, for
				// example score 250 at x 245.
				player.transform.position = (Vector2)new Vector2(lbEntry.Score - 5, 0);
			}

		}
	}
	#endregion

	#region SPFacebook Logout
	public void Facebook_LogOut() {
		// All Facebook state is reset before logout, so nothing reads the previous user's position
		// or board flag.
		facebookIsUserInfoLoaded = false;
		facebookIsFriendsInfoLoaded = false;
		facebookIsAuthenticated = false;
		facebookPosition = FacebookPosition.Unknown;
		facebookScoresUpdated = false;

		SPFacebook.instance.Logout();
	}
	#endregion

	#region SPFacebook Messages
	private void Facebook_OnPost(FBPostResult res) {
		if(res.IsSucceeded) {
		} else {
		}
	}
	
	private void Facebook_PostWithAuthCheck() {
		SPFacebook.instance.PostWithAuthCheck(
			string.Empty,
			"https://example.com/myapp/?storyID=thelarch",
			"The Larch",
			"I thought up a witty tagline about larches",
			"There are a lot of larch trees around here, aren't there?",
			"https://example.com/myapp/assets/1/larch.jpg"); 
	}
	#endregion
	#region SPFacebook Friend List

	public void Facebook_LoadFriends() {
		// Subscribed for each call and removed in OnFriendsDataLoaded, so each call handles one
		// reply.
		SPFacebook.instance.OnFriendsDataRequestCompleteAction += OnFriendsDataLoaded;
		int friendListOffset = 5;
		SPFacebook.instance.LoadFrientdsInfo(friendListOffset);
	}
	
	private void OnFriendsDataLoaded(FBResult res) {
		SPFacebook.instance.OnFriendsDataRequestCompleteAction -= OnFriendsDataLoaded;
		
		if(res.Error == null) {
			foreach(FacebookUserInfo friend in SPFacebook.instance.friendsList) {
				friend.LoadProfileImage(FacebookProfileImageSize.square);
			}			
			
			// Set right after the image loads are requested, not when they finish.
			facebookIsFriendsInfoLoaded = true;
		} else {
		}
	}
	#endregion

	#endregion
	public void OnApplicationQuit(){
	}

	void OnDestroy(){
		// Static events would keep calling a destroyed director, so the five Google Play handlers
		// from Start are removed here.
		GooglePlayConnection.ActionPlayerConnected -= GooglePlay_OnPlayerConnected;
		GooglePlayConnection.ActionPlayerDisconnected -= GooglePlay_OnPlayerDisconnected;
		GooglePlayConnection.ActionConnectionResultReceived -= GooglePlay_OnConnectionResult;
		GooglePlayManager.ActionScoreSubmited -= GooglePlay_OnScoreSubmitted;
		GooglePlayManager.ActionScoreRequestReceived -= GooglePlay_ActionScoreRequestRecieved;
	}

	/// <summary>
	/// Starts as Unknown, is set by the leaderboard pass in Facebook_GetAllScores, and goes back to
	/// Unknown in Facebook_LogOut.
	/// </summary>
	public enum FacebookPosition{
		/// <summary>
		/// You're winning
		/// </summary>
		Winning,
		/// <summary>
		/// You're losing
		/// </summary>
		Losing,
		/// <summary>
		/// You're winning, but no one else has played! GG!
		/// </summary>
		NoMates,
		/// <summary>
		/// Either there is no DB yet, or shit went down
		/// </summary>
		Unknown
	}

	IEnumerator StartGooglePlay() {
		yield return new WaitForSeconds(1);
		// Waits one second, then reconnects only if the last stored Google Play state is the 9
		// written by GooglePlay_OnPlayerConnected.
		if(PlayerPrefs.GetInt("GoogleLoggedIn") == 9){
						GooglePlayConnection.instance.connect();
				}
	}

}

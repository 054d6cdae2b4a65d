/*
 * Builds the game's whole object tree in code between Host.Clear and Host.Load: the world objects
 * with their physics bodies, the prefab templates, and the menu, leaderboard, profile and play
 * screens. Small helpers make each object, label, image, button, particle or body, and the code
 * then sets the scripts' public fields to the objects they name. Animator clips take timed actions
 * in place of animation events. Most of these actions call a method on the animator's own object
 * by SendMessage; the Canvas and Beaver clips instead toggle an object directly.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what Unity would load from the game's scene: the objects, the scripts with their fields wired
/// as their names say, the animator clips, the physics shapes and the prefabs. The art is blank.
/// </summary>
public static class Scene
{
	public static void Build()
	{
		// Runs before any object is made, and Host.Load at the end runs only after every field
		// below is wired.
		Host.Clear();

		// The world: camera, backgrounds, ground, bean, bounce spots and power-ups.
		var camera = Obj("Main Camera");
		// Camera.main finds the camera by this tag, and both BackgroundScroll and the
		// screen-placement helpers read Camera.main.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -100);
		camera.AddComponent<Camera>();
		var cameraScroll = camera.AddComponent<CameraScroll>();

		// Made inactive, so its BackgroundScroll does not update until something activates it;
		// CameraScroll keeps it as gObj_Background.
		var backgrounds = Obj("Backgrounds", active: false);
		var backgroundOne = Obj("BackgroundOne", backgrounds);
		var backgroundTwo = Obj("BackgroundTwo", backgrounds);
		backgroundOne.transform.localPosition = new Vector3(0, 0, 10);
		// BackgroundScroll takes the x gap between the two as the background width, so 20 is its
		// leapfrog step. While moveTwo is false, BackgroundOne is behind and BackgroundTwo ahead:
		// once the camera reaches x 20, BackgroundOne jumps to 40 and moveTwo turns true.
		backgroundTwo.transform.localPosition = new Vector3(20, 0, 10);
		var backgroundScroll = backgrounds.AddComponent<BackgroundScroll>();
		backgroundScroll.gObj_BackgroundOne = backgroundOne;
		backgroundScroll.gObj_BackgroundTwo = backgroundTwo;
		cameraScroll.gObj_Background = backgrounds;

		var ground = Obj("Ground");
		ground.transform.position = new Vector3(0, -5);
		// A 200 by 2 box centred at y -5, so its top is at y -4. The stub physics reflects speed
		// with this restitution only on impacts faster than 1 m/s.
		Body(ground, width: 200, height: 2, restitution: 0.3f);
		ground.AddComponent<GroundFollow>();

		var bean = Obj("Bean");
		// With radius 0.5 the bean's bottom sits exactly on the ground's top at y -4. The overlap
		// depth is then 0, which is no contact, until gravity pulls it in.
		bean.transform.position = new Vector3(-5, -3.5f);
		// The only dynamic body in the scene. The stub world pushes a dynamic body out of static
		// ones only, so the ground stops the bean and nothing else moves.
		Body(bean, radius: 0.5f, isStatic: false);
		Obj("Trail", bean).AddComponent<TrailRenderer>();
		var beanScript = bean.AddComponent<Bean>();
		beanScript.gObj_SplatParticle = Particle("SplatParticle", bean);
		beanScript.gObj_PowParticle = Particle("PowParticle", bean);
		cameraScroll.v2_Bean = bean.transform;

		var spot = Obj("BounceSpot");
		// Registered as a template here, then given to BounceSpots as gObj_BounceSpot, while it is
		// still the same object.
		Host.Prefab(spot);
		spot.AddComponent<BounceSpotsUpdate>();
		foreach (var side in new[] { "Left", "Right" })
		{
			var sensor = Obj("Spot" + side, spot);
			// Two touching 1 by 1 boxes at local x -0.5 and 0.5, lifted by 0.5. Together they
			// cover local x from -1 to 1 and y from 0 to 1, and each is tagged SpotLeft or
			// SpotRight through userTag.
			sensor.transform.localPosition = new Vector3(side == "Left" ? -0.5f : 0.5f, 0.5f);
			Body(sensor, width: 1, height: 1, userTag: "Spot" + side).gameObject.AddComponent<SetSensor>();
		}
		var spots = Obj("Spots");
		// At y -4, the top of the ground.
		spots.transform.position = new Vector3(0, -4);
		var bounceSpots = spots.AddComponent<BounceSpots>();
		bounceSpots.gObj_BounceSpot = spot;
		bounceSpots.trans_Football = bean.transform;

		var powerUp = Obj("PowerUp");
		Host.Prefab(powerUp);
		powerUp.AddComponent<PowerUpsUpdate>();
		Body(powerUp, radius: 0.5f, userTag: "PowerUp");
		powerUp.AddComponent<SetSensor>();
		var powerUps = Obj("PowerUps").AddComponent<PowerUps>();
		powerUps.gObj_PowerUp = powerUp;
		powerUps.trans_Football = bean.transform;

		var marker = Obj("FacebookMarker");
		// Unlike BounceSpot and PowerUp, this template is registered under a path name.
		Host.Prefab(marker, "Prefabs/FacebookMarker");
		Label("facebookScore", marker);
		Label("facebookName", marker);
		Img("facebookAvatar", marker, 96, 96);
		Obj("FacebookMarkers");

		var director = Obj("GameDirector");
		Host.Prefab(director, "Prefabs/GameDirector");
		director.AddComponent<GameDirector>();

		// The screens.
		Obj("Splash").AddComponent<Splash>();
		var canvas = Obj("Canvas");
		// The menu animator: its PlayGame and ReturnToMenu clips, added further down, turn
		// GameLoop on and off.
		var menuAnimator = canvas.AddComponent<Animator>();
		var menu = Obj("Menu");
		var menuLoop = menu.AddComponent<MenuLoop>();
		var slideMenu = Obj("SlideMenu");
		var slideAnimator = slideMenu.AddComponent<Animator>();
		var slide = slideMenu.AddComponent<LeaderboardProfile>();
		menuLoop.menuAnimator = menuAnimator;
		menuLoop.anim_SlideMenu = slideAnimator;
		menuLoop.tex_border = new Texture2D(1, 1);
		menuLoop.script_CameraScroll = cameraScroll;

		var leaderboardHud = Obj("LeaderboardHud", active: false);
		var slideOut = Img("SlideOutMenu", leaderboardHud, 300, 600).gameObject;
		// Starts as "Loading". Leaderboard and LeaderboardScores share this status object, and
		// LeaderboardScores.ShowRows hides it once rows are written.
		var status = Label("Status", leaderboardHud, "Loading").gameObject;
		var leaderboardObject = Obj("Leaderboard", active: false);
		// Added before LeaderboardScores, whose Awake finds this text component with GetComponent.
		leaderboardObject.AddComponent<TextMeshProUGUI>();
		leaderboardObject.AddComponent<LeaderboardScores>().gObj_LeaderboardStatus = status;
		var leaderboard = leaderboardHud.AddComponent<Leaderboard>();
		leaderboard.gObj_LeaderboardStatus = status;
		leaderboard.gObj_SlideOutMenu = slideOut;
		leaderboard.gObj_Leaderboard = leaderboardObject;
		// Each Btn is a 160 by 48 image with a Button and a child label named after the button
		// plus "Text".
		leaderboard.btn_GoogleLogin = Btn("GoogleLogin", slideOut, "Sign in to Google Play");
		leaderboard.btn_FacebookLogin = Btn("FacebookLogin", slideOut, "Log in to Facebook");
		leaderboard.button_Facebook = Btn("Facebook", slideOut, "Facebook Scores");
		leaderboard.button_GooglePlay = Btn("GooglePlay", slideOut, "Google Scores");
		leaderboard.btn_AllUsers = Btn("AllUsers", slideOut, "All Users");
		leaderboard.btn_FriendsOnly = Btn("FriendsOnly", slideOut, "Friends Only");
		leaderboard.btn_AllTime = Btn("AllTime", slideOut, "All Time");
		leaderboard.btn_Weekly = Btn("Weekly", slideOut, "Weekly");
		leaderboard.btn_Daily = Btn("Daily", slideOut, "Daily");
		leaderboard.sprite_MenuOpen = Blank();
		leaderboard.sprite_MenuClose = Blank();
		leaderboard.img_MenuOpenButton = Img("MenuOpenButton", leaderboardHud, 64, 64);
		leaderboard.txt_LeaderboardTitle = Label("LeaderboardTitle", leaderboardHud, "Leaderboard");

		var profileHud = Obj("ProfileHud", active: false);
		Label("ProfileTitle", profileHud, "Profile");
		var profile = Obj("Profile", active: false);
		var myProfile = profile.AddComponent<MyProfile>();
		// The four sign-in panels start inactive, as does their parent Profile.
		myProfile.gObj_GoogleLoggedOut = Obj("GoogleLoggedOut", profile, false);
		Label("GoogleSignIn", myProfile.gObj_GoogleLoggedOut, "Sign in to Google Play");
		myProfile.gObj_FacebookLoggedOut = Obj("FacebookLoggedOut", profile, false);
		Label("FacebookSignIn", myProfile.gObj_FacebookLoggedOut, "Log in to Facebook");
		myProfile.gObj_GoogleLoggedIn = Obj("GoogleLoggedIn", profile, false);
		var profileGoogle = myProfile.gObj_GoogleLoggedIn.AddComponent<ProfileGoogle>();
		profileGoogle.txt_Username = Label("GoogleName", myProfile.gObj_GoogleLoggedIn);
		profileGoogle.txt_Score = Label("GoogleScore", myProfile.gObj_GoogleLoggedIn);
		profileGoogle.txt_Rank = Label("GoogleRank", myProfile.gObj_GoogleLoggedIn);
		profileGoogle.img_Avatar = Img("GoogleAvatar", myProfile.gObj_GoogleLoggedIn, 96, 96);
		myProfile.gObj_FacebookLoggedIn = Obj("FacebookLoggedIn", profile, false);
		var profileFacebook = myProfile.gObj_FacebookLoggedIn.AddComponent<ProfileFacebook>();
		profileFacebook.txt_Username = Label("FacebookName", myProfile.gObj_FacebookLoggedIn);
		profileFacebook.txt_Score = Label("FacebookScore", myProfile.gObj_FacebookLoggedIn);
		profileFacebook.txt_Rank = Label("FacebookRank", myProfile.gObj_FacebookLoggedIn);
		profileFacebook.img_Avatar = Img("FacebookAvatar", myProfile.gObj_FacebookLoggedIn, 96, 96);

		slide.gObj_LeaderboardHud = leaderboardHud;
		slide.gObj_Leaderboard = leaderboardObject;
		slide.gObj_ProfileHud = profileHud;
		slide.gObj_Profile = profile;
		// Each event reaches a component on SlideMenu, the animator's own object. With
		// RequireReceiver, Unity reports an error if no component there has the method.
		// SlideToLeaderboard fires at its end, 0.5 s.
		slideAnimator.AddClip("SlideToLeaderboard", 0.5f, false, (0.5f, Event(slideMenu, "EnableLeaderboard")));
		// EnableProfileInstantly fires as the slide starts and EnableProfile when it ends.
		slideAnimator.AddClip("SlideToProfile", 0.5f, false, (0, Event(slideMenu, "EnableProfileInstantly")), (0.5f, Event(slideMenu, "EnableProfile")));
		slideAnimator.AddClip("SlideToMenu", 0.5f, false, (0.5f, Event(slideMenu, "DisableThem")), (0.5f, Event(slideMenu, "DisableProfile")));

		var ranks = Obj("FacebookRanks", active: false);
		var facebookRanks = ranks.AddComponent<FacebookRanks>();
		facebookRanks.gObj_NoFriends = Obj("NoFriends", ranks, false);
		facebookRanks.sprite_PlayerMe = Img("PlayerMe", facebookRanks.gObj_NoFriends, 64, 64);
		facebookRanks.gObj_Friends = Obj("Friends", ranks, false);
		facebookRanks.sprite_PlayerOne = Img("PlayerOne", facebookRanks.gObj_Friends, 64, 64);
		facebookRanks.sprite_PlayerTwo = Img("PlayerTwo", facebookRanks.gObj_Friends, 64, 64);
		facebookRanks.imgOffsetSize = Img("InviteButton", ranks, 128, 128);
		menuLoop.gObj_Facebook = ranks;

		// Play: the game loop with the power bar, the hand and the return button; HUD, scores, game over.
		var gameLoopObject = Obj("GameLoop", active: false);
		// Zero-length clips that only switch GameLoop on or off, with no animated motion.
		menuAnimator.AddClip("PlayGame", 0, false, (0, () => gameLoopObject.SetActive(true)));
		menuAnimator.AddClip("ReturnToMenu", 0, false, (0, () => gameLoopObject.SetActive(false)));
		var gameLoop = gameLoopObject.AddComponent<GameLoop>();
		var hud = Obj("Hud", active: false);
		beanScript.text_PowerUps = Label("PowerUpsText", hud);
		var scores = Obj("Scores");
		beanScript.text_Distance = Label("DistanceText", scores);
		beanScript.text_Best = Label("HighScoreText", scores);
		var gameOverObject = Obj("GameOver", active: false);
		hud.AddComponent<Hud>().gObj_GameOver = gameOverObject;
		beanScript.gObj_GameOver = gameOverObject;

		var powerBarObject = Obj("PowerBar", gameLoopObject);
		var powerBarAnimator = powerBarObject.AddComponent<Animator>();
		var powerBar = powerBarObject.AddComponent<PowerBar>();
		powerBarAnimator.AddClip("Show", 0.5f, false, (0.5f, Event(powerBarObject, "PowerBarHasDropped")));
		powerBarAnimator.AddClip("Hide", 0.3f, false, (0.3f, Event(powerBarObject, "PowerBarWasHidden")));
		var pointer = Obj("Pointer", powerBarObject);
		var pointerAnimator = pointer.AddComponent<Animator>();
		// Makes a zone child with the given tag and a Collider2D. It returns an action that sends
		// OnTriggerEnter2D with that collider to the pointer, as if the pointer had entered the
		// zone.
		Func<string, Action> zone = tag =>
		{
			var zoneObject = Obj(tag + "Zone", powerBarObject);
			zoneObject.tag = tag;
			var collider = zoneObject.AddComponent<Collider2D>();
			return () => pointer.SendMessage("OnTriggerEnter2D", collider);
		};
		// Loops every 1 s: Bad from 0, Good from 0.25, Perfect from 0.5 and Good again from 0.75.
		// At 0.6 s into a cycle, for example, the last zone entered is Perfect.
		pointerAnimator.AddClip("Start", 1, true, (0, zone("Bad")), (0.25f, zone("Good")), (0.5f, zone("Perfect")), (0.75f, zone("Good")));
		powerBar.anim_PowerBar = powerBarAnimator;
		powerBar.anim_Pointer = pointerAnimator;
		powerBar.script_Pointer = pointer.AddComponent<Pointer>();

		var handObject = Obj("Hand", gameLoopObject);
		var hand = handObject.AddComponent<Hand>();
		hand.anim_Hand = handObject.AddComponent<Animator>();
		hand.anim_Hand.AddClip("Flick", 0.5f, false, (0.5f, Event(handObject, "Flicked")));
		hand.sfx_Flick = handObject.AddComponent<AudioSource>();
		hand.script_Bean = beanScript;
		hand.gObj_Hud = hud;
		// Hand and PowerBar are wired to each other: the power bar holds the hand, and the hand
		// holds the bean and the HUD.
		powerBar.script_Hand = hand;

		// A 154 by 64 image carrying ReturnToMainMenu, shared by Hand and GameLoop.
		var returnButton = Img("ReturnToMenu", gameLoopObject, 154, 64).gameObject;
		returnButton.AddComponent<ReturnToMainMenu>();
		hand.gObj_ReturnToMenuButton = returnButton;

		var peepingTomForkin = Obj("PeepingTomForkin", gameLoopObject);
		gameLoop.menuAnimator = menuAnimator;
		gameLoop.anim_PeepingTomForkin = peepingTomForkin.AddComponent<Animator>();
		gameLoop.spriteHandOne = Blank();
		gameLoop.gObj_BackgroundOne = backgroundOne;
		gameLoop.gObj_BackgroundTwo = backgroundTwo;
		gameLoop.gObj_PowerBar = powerBarObject;
		gameLoop.gObj_Bean = bean;
		gameLoop.gObj_Hand = handObject;
		gameLoop.gObj_Hud = hud;
		gameLoop.gObj_ReturnToMenu = returnButton;
		gameLoop.gObj_MenuLoop = menu;
		gameLoop.gObj_Spots = spots;
		gameLoop.gObj_PowerUps = powerUps.gameObject;
		gameLoop.script_BackgroundScroll = backgroundScroll;

		var gameOver = gameOverObject.AddComponent<GameOver>();
		gameOver.tex_ComicBorder = new Texture2D(1, 1);
		gameOver.gObj_Hud = hud;
		gameOver.img_Replay = Img("ReplayPressed", gameOverObject, 256, 128).gameObject;
		gameOver.img_GameOver = Img("MenuPressed", gameOverObject, 256, 128).gameObject;
		gameOver.img_Facebook = Img("FacebookPressed", gameOverObject, 256, 128).gameObject;
		gameOver.gObj_GameLoop = gameLoopObject;
		gameOver.gObj_FacebookButton = Img("FacebookButton", gameOverObject, 128, 64).gameObject;
		// The Facebook button starts hidden; the three 256 by 128 images above start active.
		gameOver.gObj_FacebookButton.SetActive(false);

		var beaverObject = Obj("Beaver");
		var beaver = beaverObject.AddComponent<Beaver>();
		beaver.img_Beaver = Img("BeaverBubble", beaverObject, 256, 256);
		// The speech bubble's image object; it starts hidden, and the Show and Hide clips switch
		// it at time 0.
		beaver.gObj_Beaver = beaver.img_Beaver.gameObject;
		beaver.gObj_Beaver.SetActive(false);
		beaver.text_Speech = Label("Speech", beaver.gObj_Beaver);
		beaver.anim_Beaver = beaverObject.AddComponent<Animator>();
		beaver.anim_Beaver.AddClip("Show", 0, false, (0, () => beaver.gObj_Beaver.SetActive(true)));
		beaver.anim_Beaver.AddClip("Hide", 0, false, (0, () => beaver.gObj_Beaver.SetActive(false)));
		beanScript.script_Beaver = beaver;

		Host.Load();
	}

	/// <summary>
	/// Objects without a parent are roots, and Execute lists every active root as a screen.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var o = new GameObject(name);
		o.transform.parent = parent?.transform;
		o.SetActive(active);
		return o;
	}

	/// <summary>
	/// With the default empty text, Execute leaves a label out of its output until some script
	/// writes to it.
	/// </summary>
	static TextMeshProUGUI Label(string name, GameObject parent, string text = "")
	{
		var label = Obj(name, parent).AddComponent<TextMeshProUGUI>();
		label.text = text;
		return label;
	}

	static Image Img(string name, GameObject parent, float width, float height)
	{
		var image = Obj(name, parent).AddComponent<Image>();
		// Sets the image's width and height.
		image.rectTransform.sizeDelta = new Vector2(width, height);
		return image;
	}

	static Button Btn(string name, GameObject parent, string text)
	{
		var button = Img(name, parent, 160, 48).gameObject.AddComponent<Button>();
		Label(name + "Text", button.gameObject, text);
		return button;
	}

	/// <summary>
	/// A 1 by 1 blank sprite pivoted at its centre, standing in for the art.
	/// </summary>
	static Sprite Blank() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));

	static GameObject Particle(string name, GameObject parent)
	{
		// Starts inactive.
		var particle = Obj(name, parent, false);
		particle.AddComponent<ParticleSystem>();
		particle.AddComponent<ParticleDisable>();
		return particle;
	}

	/// <summary>
	/// A circle when radius is above 0, otherwise a width by height box. Mass stays 1, and only the
	/// ground passes a restitution.
	/// </summary>
	static FSBodyComponent Body(GameObject o, float radius = 0, float width = 0, float height = 0, bool isStatic = true, float restitution = 0, string userTag = null)
	{
		var body = o.AddComponent<FSBodyComponent>();
		body.radius = radius;
		body.width = width;
		body.height = height;
		body.isStatic = isStatic;
		body.restitution = restitution;
		// Every body gets 0.5 here in place of the component's default of 0.2. Since the stub
		// combines friction as the square root of the product, every contact uses 0.5.
		body.friction = 0.5f;
		body.userTag = userTag;
		return body;
	}

	// An animation event: the clip calls the method, private ones too, on the animator's object.
	static Action Event(GameObject o, string method) => () => o.SendMessage(method, SendMessageOptions.RequireReceiver);
}

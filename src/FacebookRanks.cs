/*
 * Shows the player's Facebook standing in a lower-right panel. FixedUpdate polls GameDirector, and
 * once the player is logged in, the standing is known and facebookScoresUpdated is set, it loads
 * profile pictures into the images and shows either the no-friends or the friends panel. Clearing
 * the flag at the end makes each score update render once.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook;

public class FacebookRanks : MonoBehaviour {
	
	public GameObject gObj_NoFriends;
	public Image sprite_PlayerMe;
	public GameObject gObj_Friends;
	public Image sprite_PlayerOne;
	public Image sprite_PlayerTwo;
	public Image imgOffsetSize;

	void Start () {
		
		gameObject.ScreenPlacement (ScreenPosition.LowerRight);
		
		float offsetX = imgOffsetSize.rectTransform.rect.width;
		
		// Both panels are offset from the corner by fractions of the reference image's width; a
		// width of 190 puts the friends panel at (-100, 95).
		gObj_Friends.transform.localPosition = new Vector2(-offsetX / 1.9f, offsetX / 2);
		gObj_NoFriends.transform.localPosition = new Vector2(-offsetX / 1.7f, offsetX / 1.8f);
	}
	
	public void InvitePlayers() {
		GameDirector.Instance.Facebook_AppRequest();
	}

	void  FixedUpdate (){
		
		if (FacebookManager.Instance.LoggedIn && GameDirector.Instance.facebookPosition != GameDirector.FacebookPosition.Unknown && GameDirector.Instance.facebookScoresUpdated){
			
			if (GameDirector.Instance.facebookPosition == GameDirector.FacebookPosition.NoMates){
				
				// With no friends only the player's own picture is requested. Failures are
				// ignored, leaving the previous sprite in place.
				FacebookManager.Instance.RequestPicture(FacebookManager.Instance.UserID, 64, 64, false,
				                                        onSuccess: delegate ( Texture2D texture ) {
					// The sprite spans the whole texture with a centred pivot.
					sprite_PlayerMe.sprite = Sprite.Create(texture, new Rect(0 , 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				},
				onFail: delegate ( string reason) {
				});

				gObj_NoFriends.SetActive(true);
				gObj_Friends.SetActive (false);

			}else if (GameDirector.Instance.facebookPosition == GameDirector.FacebookPosition.Losing){
				
				// Losing and Winning load the same two user pictures; only facebookPosition tells
				// them apart here.
				FacebookManager.Instance.RequestPicture(GameDirector.Instance.facebookUserIdOne, 64, 64, false,
				                                        onSuccess: delegate ( Texture2D texture ) {
					sprite_PlayerOne.sprite = Sprite.Create(texture, new Rect(0 , 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				},
				onFail: delegate ( string reason) {
				});
				
				FacebookManager.Instance.RequestPicture(GameDirector.Instance.facebookUserIdTwo, 64, 64, false,
				                                        onSuccess: delegate ( Texture2D texture ) {
					sprite_PlayerTwo.sprite = Sprite.Create(texture, new Rect(0 , 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				},
				onFail: delegate ( string reason) {
				});
				
				gObj_NoFriends.SetActive(false);
				gObj_Friends.SetActive (true);
				
			}else if (GameDirector.Instance.facebookPosition == GameDirector.FacebookPosition.Winning){
				
				FacebookManager.Instance.RequestPicture(GameDirector.Instance.facebookUserIdOne, 64, 64, false,
				                                        onSuccess: delegate ( Texture2D texture ) {
					sprite_PlayerOne.sprite = Sprite.Create(texture, new Rect(0 , 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				},
				onFail: delegate ( string reason) {
				});
				
				FacebookManager.Instance.RequestPicture(GameDirector.Instance.facebookUserIdTwo, 64, 64, false,
				                                        onSuccess: delegate ( Texture2D texture ) {
					sprite_PlayerTwo.sprite = Sprite.Create(texture, new Rect(0 , 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				},
				onFail: delegate ( string reason) {
				});
				
				gObj_NoFriends.SetActive(false);
				gObj_Friends.SetActive (true);
			}
			// Cleared so pictures are requested once per score update rather than on every physics
			// step.
			GameDirector.Instance.facebookScoresUpdated = false;
		}
	}
}

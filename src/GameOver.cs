/*
 * Runs the game-over screen. Enabling it hides the HUD and clears the three pressed-button images,
 * which Start stacks on one spot so the ButtonDown methods show one at a time. Button releases
 * either replay or return to the menu by messaging the game loop and then hide this screen, or
 * post to Facebook. FixedUpdate shows the Facebook button only while logged in, and OnGUI draws
 * the border over the whole screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {
	
	[Header("Textures")]
	public Texture tex_ComicBorder;
	
	[Header("GameObjects")]
	public GameObject gObj_Hud;
	public GameObject img_Replay;
	public GameObject img_GameOver;
	public GameObject img_Facebook;
	public GameObject gObj_GameLoop;
	public GameObject gObj_FacebookButton;
	
	void OnEnable () {
		gObj_Hud.SetActive (false);
		ButtonUp();
	}
	
	void Start(){
		
		gameObject.ScreenPlacement (ScreenPosition.UpperLeft);

		float offsetX = img_GameOver.GetComponent<Image>().rectTransform.rect.width;
		float offsetY = img_GameOver.GetComponent<Image>().rectTransform.rect.height;
		
		img_GameOver.transform.ScreenPlacement(ScreenPosition.LowerRight);
		img_Replay.transform.ScreenPlacement(ScreenPosition.LowerRight);
		img_Facebook.transform.ScreenPlacement(ScreenPosition.LowerRight);

		// The Y offset is negative and is subtracted, so the images move up: a 180 by 126 image is
		// shifted 100 left and 100 up.
		Vector2 v2_Offset = new Vector2(-offsetX / 1.8f, -offsetY / 1.26f);
		img_GameOver.transform.localPosition = new Vector2(img_GameOver.transform.localPosition.x + v2_Offset.x, (img_GameOver.transform.localPosition.y - v2_Offset.y));
		img_Replay.transform.localPosition = img_GameOver.transform.localPosition;
		img_Facebook.transform.localPosition = img_GameOver.transform.localPosition;
	}

	public void ButtonDown_Replay () {
		img_Replay.SetActive(true);
		img_GameOver.SetActive(false);
		img_Facebook.SetActive(false);
	}

	public void ButtonDown_GameOver () {
		img_Replay.SetActive(false);
		img_GameOver.SetActive(true);
		img_Facebook.SetActive(false);
	}
	
	public void ButtonDown_Facebook () {
		img_Replay.SetActive(false);
		img_GameOver.SetActive(false);
		img_Facebook.SetActive(true);
	}
	
	public void ButtonUp () {
		img_Replay.SetActive(false);
		img_GameOver.SetActive(false);
		img_Facebook.SetActive(false);
	}
	
	public void ButtonUp_Replay () {
		gObj_GameLoop.SendMessage ("ResetGame", SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive(false);
	}
	
	public void ButtonUp_GameOver () {
		gObj_GameLoop.SendMessage ("ResetAndReturnToMenu", SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive(false);
	}
	
	public void ButtonUp_Facebook () {
		GameDirector.Instance.Facebook_PostMessage();
	}

	void FixedUpdate(){
		
		// Checking activeInHierarchy first avoids calling SetActive on every physics step when
		// nothing has changed.
		if (FacebookManager.Instance.LoggedIn){
			if (!gObj_FacebookButton.activeInHierarchy){
				gObj_FacebookButton.SetActive(true);
			}
		}else{
			if (gObj_FacebookButton.activeInHierarchy){
				gObj_FacebookButton.SetActive(false);
			}
		}
	}

	void OnGUI (){
		// Drawn with alpha blending and stretched to the full screen on each GUI pass.
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),
		                tex_ComicBorder,
		                ScaleMode.StretchToFill,
		                true, 10.0F);
	}
}

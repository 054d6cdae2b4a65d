/*
 * Controls a play session. Enabling it records the start positions that ResetGame restores, and
 * ResetGame resets spots, power-ups, bean, camera and backgrounds by message. The return-to-menu
 * path waits for the power bar to hide first.
 */
using UnityEngine;

public class GameLoop : MonoBehaviour {

	[Header("Animators")]
	public Animator menuAnimator;
	public Animator anim_PeepingTomForkin;

	[Header("Sprites")]
	public Sprite spriteHandOne;
	
	[Header("GameObjects")]
	public GameObject gObj_BackgroundOne;
	public GameObject gObj_BackgroundTwo;
	public GameObject gObj_PowerBar;
	public GameObject gObj_Bean;
	public GameObject gObj_Hand;
	public GameObject gObj_Hud;
	public GameObject gObj_ReturnToMenu;
	public GameObject gObj_MenuLoop;
	public GameObject gObj_Spots;
	public GameObject gObj_PowerUps;

	[Header("Scripts")]
	public BackgroundScroll script_BackgroundScroll;

	private Vector2 bgOneStartPos;
	private Vector2 bgTwoStartPos;
	private Vector3 v3_CameraPos;

	/// <summary>
	/// Runs after Awake has created the banner; the positions captured here are the reset targets,
	/// so they must be taken before the first run moves anything.
	/// </summary>
	void OnEnable () {
		bgOneStartPos = gObj_BackgroundOne.transform.localPosition;
		bgTwoStartPos = gObj_BackgroundTwo.transform.localPosition;
		v3_CameraPos = Camera.main.transform.position;
		anim_PeepingTomForkin.SetTrigger("ShowPeepingTomForkin");
		gObj_ReturnToMenu.SetActive(true);
		// Turning the power bar off and then on restarts its enable logic even if it was already
		// active.
		gObj_PowerBar.SetActive(false);
		gObj_PowerBar.SetActive(true);
		GameDirector.Instance.FacebookSetPlayerMarkers();
		GameDirector.Instance.AdMob_Show();
	}
	
	void Awake () {
		GameDirector.Instance.CreateBannerUpperLeft();
	}
	
	public void ClickedReturnToMenuButton (){
		if (gObj_PowerBar.activeInHierarchy){
			gObj_PowerBar.SendMessage ("HideThePowerBar", SendMessageOptions.DontRequireReceiver);
			// The 0.4 second delay lets HideThePowerBar act before the menu returns.
			Invoke ("ReturnToMenu", 0.4f);
		}else{
			ReturnToMenu();
		}
	}

	void ReturnToMenu (){
		GameDirector.Instance.AdMob_Hide();
		anim_PeepingTomForkin.SetTrigger("HidePeepingTomForkin");
		menuAnimator.SetTrigger("ReturnToMenu");
		gObj_MenuLoop.SetActive(true);
	}

	public void ResetAndReturnToMenu (){
		ResetGame();
		gObj_PowerBar.SetActive(false);
		// ResetGame leaves the power bar active, so it is switched off here; after 0.4 seconds
		// ClickedReturnToMenuButton finds it inactive and calls ReturnToMenu directly.
		Invoke ("ClickedReturnToMenuButton", 0.4f);
	}
	
	public void ResetGame(){
		GameDirector.Instance.AdMob_Refresh();
		gObj_Spots.SendMessage ("DestroySpots", SendMessageOptions.DontRequireReceiver);
		gObj_PowerUps.SendMessage ("DestroyPowerUps", SendMessageOptions.DontRequireReceiver);
		script_BackgroundScroll.moveTwo = false;
		gObj_Bean.SendMessage ("ResetBean", SendMessageOptions.DontRequireReceiver);
		gObj_ReturnToMenu.SetActive(true);
		gObj_PowerBar.SetActive(false);
		gObj_PowerBar.SetActive(true);
		gObj_Hud.SetActive(false);
		Camera.main.transform.position = v3_CameraPos;
		gObj_BackgroundOne.transform.localPosition = bgOneStartPos;
		gObj_BackgroundTwo.transform.localPosition = bgTwoStartPos;
		gObj_Spots.SetActive(true);
		gObj_PowerUps.SetActive(true);
		gObj_Hand.GetComponent<Animator> ().SetTrigger ("Reset");
	}
}

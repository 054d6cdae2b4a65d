/*
 * Drives the main menu: it restores a Google Play session at load, locks camera scrolling while
 * the menu is shown, and turns menu clicks into animator triggers or a quit.
 */
using UnityEngine;

public class MenuLoop : MonoBehaviour { 
	public Animator menuAnimator,anim_SlideMenu;
	public Texture tex_border;
	public CameraScroll script_CameraScroll;

	public GameObject gObj_Facebook;

	/// <summary>
	/// Reconnects only when the stored value is exactly 9, the value MyProfile writes once Google
	/// Play reports connected.
	/// </summary>
	void Awake(){

        //See if we were logged into google play
        if(PlayerPrefs.GetInt("GoogleLoggedIn") == 9){
			//Connect to google play
	                        SA_Singleton<GooglePlayConnection>.instance.connect ();
		}
    }

	void OnEnable(){
		script_CameraScroll.enabled = false;
		Invoke ("ShowFacebook",0.8f);
	}


	void ShowFacebook(){
		gObj_Facebook.SetActive(true);
	}

	/// <summary>
	/// Undoes OnEnable: scrolling comes back on and the Facebook object goes away with the menu.
	/// </summary>
	public void ClickedPlayGame(){
		menuAnimator.SetTrigger ("PlayGame");
	    gObj_Facebook.SetActive(false);
        gameObject.SetActive (false);
		script_CameraScroll.enabled = true;
	}

	public void ClickedLeaderboard(){
		anim_SlideMenu.SetTrigger ("SlideToLeaderboard");
	}

	public void ClickedProfile(){
		anim_SlideMenu.SetTrigger ("SlideToProfile");
	}

	public void ClickedSlideLeftToMenu(){
		anim_SlideMenu.SetTrigger ("SlideToMenu");
	}

	public void ClickedQuit(){
		Application.Quit ();
	}
	
	void OnGUI(){
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),tex_border,ScaleMode.StretchToFill,true,10);
	}
}

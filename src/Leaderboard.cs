using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Slide-out leaderboard menu that switches between Facebook and Google Play scores and keeps the
/// Google filter buttons in step with the chosen audience and time span.
/// </summary>
public class Leaderboard : MonoBehaviour
{
    public GameObject gObj_LeaderboardStatus;
    public GameObject gObj_SlideOutMenu;
    public GameObject gObj_Leaderboard;

    public Button btn_GoogleLogin;
    public Button btn_FacebookLogin;
    public Button button_Facebook;
    public Button button_GooglePlay;
    public Button btn_AllUsers;
    public Button btn_FriendsOnly;
    public Button btn_AllTime;
    public Button btn_Weekly;
    public Button btn_Daily;

    public Sprite sprite_MenuOpen;
    public Sprite sprite_MenuClose;

    public Image img_MenuOpenButton;

    public TextMeshProUGUI txt_LeaderboardTitle;
    public TextMeshProUGUI txtLeaderboardStatus;




    // Keep track to see which friend scores to show.
    private bool showAllUsers;
    /// <summary>
    /// True until a Google board is chosen; OnEnable and FixedUpdate read it to decide which
    /// board's buttons to light when both services are signed in.
    /// </summary>
    private bool showFacebookLeaderboard = true;

    // Slide out menu state and positions.
    private bool isMenuVisible = false;
    private Vector3 v2_HiddenPos;
    private Vector3 v2_VisiblePos;

    //Which data to show now?

    private enum TimeSpan
    {
        AllTime,
        Weekly,
        Daily
    }

    //Text
    private TextMeshProUGUI txt_Facebook;
    private TextMeshProUGUI txt_Google;
    private TextMeshProUGUI txt_AllUsers;
    private TextMeshProUGUI txt_FriendsOnly;
    private TextMeshProUGUI txt_AllTime;
    private TextMeshProUGUI txt_Weekly;
    private TextMeshProUGUI txt_Daily;

    //Text color
    private Color clr_GoogleOff;
    private Color clr_GoogleOn;
    private Color clr_FacebookOff;
    private Color clr_FacebookOn;

    //Extra backup processes when a user clicks on a login button and cannot be immediately logged in.
    private bool clickedFacebookLogin = false;
    private bool clickedGoogleLogin = false;

    /// <summary>
    /// Starts at AllTime, so the first ShowAllTimeScores call returns without loading anything.
    /// </summary>
    TimeSpan timeSpan = TimeSpan.AllTime;

    void Awake()
    {
        timeSpan = TimeSpan.AllTime;
        txtLeaderboardStatus = gObj_LeaderboardStatus.GetComponent<TextMeshProUGUI>();

        // Position relative to the left of the screen.
        gameObject.ScreenPlacement(ScreenPosition.Left);

        //Initial and final positions.
        var width = gObj_SlideOutMenu.GetComponent<Image>().rectTransform.rect.width;
        // Placing the centre half a width left of the anchor puts the panel's right edge on the
        // anchor, fully off screen.
        gObj_SlideOutMenu.transform.localPosition = new Vector2(-width / 2, 0);
        v2_HiddenPos = gObj_SlideOutMenu.transform.localPosition;

        //Where the visible menu is.
        v2_VisiblePos = new Vector3(gObj_SlideOutMenu.transform.localPosition.x + width * 1.1f, gObj_SlideOutMenu.transform.localPosition.y, gObj_SlideOutMenu.transform.localPosition.z);



        // Each button needs a TextMeshProUGUI child; this looks them up once here, and later
        // toggles recolour these cached references.
        txt_Facebook = button_Facebook.GetComponentInChildren<TextMeshProUGUI>();
        txt_Google = button_GooglePlay.GetComponentInChildren<TextMeshProUGUI>();
        txt_AllUsers = btn_AllUsers.GetComponentInChildren<TextMeshProUGUI>();
        txt_FriendsOnly = btn_FriendsOnly.GetComponentInChildren<TextMeshProUGUI>();
        txt_AllTime = btn_AllTime.GetComponentInChildren<TextMeshProUGUI>();
        txt_Weekly = btn_Weekly.GetComponentInChildren<TextMeshProUGUI>();
        txt_Daily = btn_Daily.GetComponentInChildren<TextMeshProUGUI>();


        //Colors
        clr_GoogleOn = txt_Google.color;
        // The "off" colour is the inspector colour at half alpha, so dimming keeps the hue; for
        // example, a white of alpha 1 becomes alpha 0.5.
        clr_GoogleOff = clr_GoogleOn;
        clr_GoogleOff.a = .5f;

        clr_FacebookOn = txt_Facebook.color;
        clr_FacebookOff = clr_FacebookOn;
        clr_FacebookOff.a = .5f;

        //Set to true since we are showing all users by default.
        showAllUsers = true;


    }


    // Use this for initialization
    void Start()
    {
        // Facebook wins when both services are signed in, so Facebook is shown first and the
        // Google buttons are greyed.
        if (FacebookManager.Instance.LoggedIn)
        {
            EnableFacebook();
            DisableGoogleButtons();
            ButtonFacebookClicked();
            if (btn_FacebookLogin.gameObject.activeInHierarchy)
                btn_FacebookLogin.gameObject.SetActive(false);

        }
        else if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            //Logged in to google only.
            if (btn_GoogleLogin.gameObject.activeInHierarchy)
                btn_GoogleLogin.gameObject.SetActive(false);
            EnableGoogleButtons();
            ButtonGoogleClicked();
        }
        // Runs after the sign-in checks, whatever the sign-in state.
        GameDirector.Instance.AdMob_Hide();
    }

    /// <summary>
    /// Runs on every reactivation, after Awake, so the cached text and colours exist; it refreshes
    /// the login buttons because sign-in may have changed while hidden.
    /// </summary>
    void OnEnable()
    {

        //We are not logged in
        if (!FacebookManager.Instance.LoggedIn)
        {
            DisableFacebook();
            if (!btn_FacebookLogin.gameObject.activeInHierarchy)
                btn_FacebookLogin.gameObject.SetActive(true);

        }
        else
        {
            // With both signed in, the last chosen board keeps its lit state rather than forcing
            // Facebook.
            if (showFacebookLeaderboard)
            {
                EnableFacebook();
                DisableGoogleButtons();
            }
            if (btn_FacebookLogin.gameObject.activeInHierarchy)
                btn_FacebookLogin.gameObject.SetActive(false);
        }

        //If we're not logged into google, disable google buttons
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            DisableGoogleButtons();
            if (!btn_GoogleLogin.gameObject.activeInHierarchy)
                btn_GoogleLogin.gameObject.SetActive(true);
        }
        else
        {
            if (btn_GoogleLogin.gameObject.activeInHierarchy)
                btn_GoogleLogin.gameObject.SetActive(false);
        }

    }

    #region Google Play & Facebook Login Buttons.
    public void ButtonClickedFacebookLogin()
    {
        //Set to clicked is true so that when it connects we can activate this.
        clickedFacebookLogin = true;
        GameDirector.Instance.Facebook_Connect();
    }


    public void ButtonClickedGoogleLogin()
    {
        //Set to clicked is true so that when it connects we can activate this.
        clickedGoogleLogin = true;
        GameDirector.Instance.GooglePlay_Login();
    }

    #endregion

    #region Leaderboard visibility via button clicked.
    /// <summary>
    /// Button when clicked will show the facebook leaderboard.
    /// </summary>
    public void ButtonFacebookClicked()
    {
        // Does nothing when signed out, so a tap before sign-in does not change the title or flag.
        if (FacebookManager.Instance.LoggedIn)
        {
            txtLeaderboardStatus.text = "Loading";
            gObj_LeaderboardStatus.SetActive(true);
            EnableFacebook();
            txt_Google.text = "Google Scores";
            txt_Facebook.text = "Facebook Refresh";
            DisableGoogleButtons();
            // DontRequireReceiver keeps a missing CallLeaderboard handler from logging an error.
            gObj_Leaderboard.SendMessage("CallLeaderboard", SendMessageOptions.DontRequireReceiver);
            txt_LeaderboardTitle.text = "Facebook Leaderboard";
            showFacebookLeaderboard = true;
        }

    }

    /// <summary>
    /// Button when clicked will get the latest leaderboard scores for Google Play.
    /// </summary>		
    public void ButtonGoogleClicked()
    {
        // Requires a live connection; otherwise the click is ignored and the Facebook view stays.
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            txt_LeaderboardTitle.text = "Google Play Leaderboard";
            txtLeaderboardStatus.text = "Loading";
            txt_Google.text = "Google Refresh";
            txt_Facebook.text = "Facebook Scores";
            gObj_LeaderboardStatus.SetActive(true);
            // The fetch is sent before the buttons are redrawn; both only happen while connected.
            gObj_Leaderboard.SendMessage("GetGooglePlayLeaderboard", SendMessageOptions.DontRequireReceiver);
            DisableFacebook();
            EnableGoogleButtons();
            showFacebookLeaderboard = false;
        }
    }

    #endregion


    #region Show All Users / Friends Only
    /// <summary>
    /// Intermediate method until the 'showAllUsers' bool is determined. One button is switched out for another when these buttons are pressed.
    /// </summary>
    public void ButtonClickedUserType()
    {
        // The flag holds the current audience, so a true value means the tap switches to friends
        // only.
        if (showAllUsers)
        {
            //User has clicked on 'friends only' since they have seen 'all users'.
            if (timeSpan == TimeSpan.AllTime)
            {
                txt_LeaderboardTitle.text = "Google Play Leaderboard (Friends Only, All Time)";
            }
            else if (timeSpan == TimeSpan.Weekly)
            {
                txt_LeaderboardTitle.text = "Google Play Leaderboard (Friends Only, Past Week)";
            }
            else
            {
                txt_LeaderboardTitle.text = "Google Play Leaderboard (Friends Only, Past Day)";
            }

            gObj_LeaderboardStatus.SetActive(true);
            // The GameDirector filter is set before the fetch message so the request uses the new
            // audience.
            GameDirector.Instance.GooglePlay_ShowLocalScores();
            btn_AllUsers.interactable = true;
            txt_AllUsers.color = clr_GoogleOn;
            btn_FriendsOnly.interactable = false;
            txt_FriendsOnly.color = clr_GoogleOff;
            showAllUsers = false;

            gObj_Leaderboard.SendMessage("GetGooglePlayLeaderboard", SendMessageOptions.DontRequireReceiver);

        }
        else
        {
            if (timeSpan == TimeSpan.AllTime)
            {
                txt_LeaderboardTitle.text = "Google Play Leaderboard (All Users, All Time)";
            }
            else if (timeSpan == TimeSpan.Weekly)
            {
                txt_LeaderboardTitle.text = "Google Play Leaderboard (All Users, Past Week)";
            }
            else
            {
                txt_LeaderboardTitle.text = "Google Play Leaderboard (All Users, Past Day)";
            }
            gObj_LeaderboardStatus.SetActive(true);
            GameDirector.Instance.GooglePlay_ShowGlobalScores();
            btn_AllUsers.interactable = false;
            txt_AllUsers.color = clr_GoogleOff;
            btn_FriendsOnly.interactable = true;
            txt_FriendsOnly.color = clr_GoogleOn;
            showAllUsers = true;

            gObj_Leaderboard.SendMessage("GetGooglePlayLeaderboard", SendMessageOptions.DontRequireReceiver);
        }

    }
    #endregion

    #region Show Time Spans
    /// <summary>
    /// Show all time scores ("All Time" button is shown on leaderboard) unless we are already on that timespan. Then the method ends.
    /// </summary>
    public void ShowAllTimeScores()
    {
        // Tapping the already active span does nothing, which avoids a repeat fetch.
        if (timeSpan == TimeSpan.AllTime)
            return;
        txtLeaderboardStatus.text = "Loading";
        gObj_LeaderboardStatus.SetActive(true);
        if (showAllUsers)
        {
            txt_LeaderboardTitle.text = "Google Play Leaderboard (All Users, All Time)";
        }
        else
        {
            txt_LeaderboardTitle.text = "Google Play Leaderboard (Friends, All Time)";
        }
        btn_AllTime.interactable = false;
        txt_AllTime.color = clr_GoogleOff;

        btn_Weekly.interactable = true;
        txt_Weekly.color = clr_GoogleOn;

        btn_Daily.interactable = true;
        txt_Daily.color = clr_GoogleOn;

        // The span is stored before the request so the next toggle and EnableGoogleButtons see the
        // new value.
        timeSpan = TimeSpan.AllTime;

        GameDirector.Instance.GooglePlay_ShowAllTimeScores();
        gObj_Leaderboard.SendMessage("GetGooglePlayLeaderboard", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Show the scores from the last week unless we are already on that time span. Then we end the method.
    /// </summary>
    public void ShowWeeksScores()
    {
        if (timeSpan == TimeSpan.Weekly)
            return;
        txtLeaderboardStatus.text = "Loading";
        gObj_LeaderboardStatus.SetActive(true);
        if (showAllUsers)
        {
            txt_LeaderboardTitle.text = "Google Play Leaderboard (All Users, Last Week)";
        }
        else
        {
            txt_LeaderboardTitle.text = "Google Play Leaderboard (Friends, Last Week)";
        }

        btn_AllTime.interactable = true;
        txt_AllTime.color = clr_GoogleOn;

        btn_Weekly.interactable = false;
        txt_Weekly.color = clr_GoogleOff;

        btn_Daily.interactable = true;
        txt_Daily.color = clr_GoogleOn;

        timeSpan = TimeSpan.Weekly;

        GameDirector.Instance.GooglePlay_ShowWeeklyScores();
        gObj_Leaderboard.SendMessage("GetGooglePlayLeaderboard", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Show the scores from the last 24 hours unless we are already on this time span. Then we end the method.
    /// </summary>
    public void ShowTodaysScores()
    {
        if (timeSpan == TimeSpan.Daily)
            return;
        txtLeaderboardStatus.text = "Loading";
        gObj_LeaderboardStatus.SetActive(true);
        if (showAllUsers)
        {
            txt_LeaderboardTitle.text = "Google Play Leaderboard (All Users, Past 24 Hours)";
        }
        else
        {
            txt_LeaderboardTitle.text = "Google Play Leaderboard (Friends, Past 24 Hours)";
        }
        btn_AllTime.interactable = true;
        txt_AllTime.color = clr_GoogleOn;

        btn_Weekly.interactable = true;
        txt_Weekly.color = clr_GoogleOn;

        btn_Daily.interactable = false;
        txt_Daily.color = clr_GoogleOff;

        timeSpan = TimeSpan.Daily;

        GameDirector.Instance.GooglePlay_ShowDailyScores();
        gObj_Leaderboard.SendMessage("GetGooglePlayLeaderboard", SendMessageOptions.DontRequireReceiver);
    }



    #endregion

    #region Enable/Disable Buttons

    /// <summary>
    /// Enable buttons to look & act the correct way.
    /// </summary>
    private void DisableFacebook()
    {
        // Only dims the label colour; the Facebook button stays clickable.
        txt_Facebook.color = clr_FacebookOff;
    }

    private void EnableFacebook()
    {
        txt_Facebook.color = clr_FacebookOn;
    }

    private void DisableGoogleButtons()
    {
        // Greys and locks every Google filter, so none can be changed while Facebook is shown or
        // Google is signed out.
        txt_Google.color = clr_GoogleOff;

        btn_AllUsers.interactable = false;
        txt_AllUsers.color = clr_GoogleOff;

        btn_FriendsOnly.interactable = false;
        txt_FriendsOnly.color = clr_GoogleOff;

        btn_AllTime.interactable = false;
        txt_AllTime.color = clr_GoogleOff;

        btn_Weekly.interactable = false;
        txt_Weekly.color = clr_GoogleOff;

        btn_Daily.interactable = false;
        txt_Daily.color = clr_GoogleOff;
    }

    private void EnableGoogleButtons()
    {
        txt_Google.color = clr_GoogleOn;

        // The active choice is non-interactable so a second tap cannot reload the same filter.
        if (!showAllUsers) //Initially clicking on friends only button.
        {
            btn_AllUsers.interactable = true;
            txt_AllUsers.color = clr_GoogleOn;

            btn_FriendsOnly.interactable = false;
            txt_FriendsOnly.color = clr_GoogleOff;
        }
        else // Initially clicking on all users button.
        {
            btn_AllUsers.interactable = false;
            txt_AllUsers.color = clr_GoogleOff;

            btn_FriendsOnly.interactable = true;
            txt_FriendsOnly.color = clr_GoogleOn;
        }

        // Only the current span's button is locked, so exactly one span is locked at any time.
        if (timeSpan == TimeSpan.AllTime)
        {
            btn_AllTime.interactable = false;
            txt_AllTime.color = clr_GoogleOff;
        }
        else
        {
            btn_AllTime.interactable = true;
            txt_AllTime.color = clr_GoogleOn;
        }

        if (timeSpan == TimeSpan.Weekly)
        {
            btn_Weekly.interactable = false;
            txt_Weekly.color = clr_GoogleOff;
        }
        else
        {
            btn_Weekly.interactable = true;
            txt_Weekly.color = clr_GoogleOn;
        }

        if (timeSpan == TimeSpan.Daily)
        {
            btn_Daily.interactable = false;
            txt_Daily.color = clr_GoogleOff;
        }
        else
        {
            btn_Daily.interactable = true;
            txt_Daily.color = clr_GoogleOn;
        }


    }

    #endregion



    public void ShowHideLeaderboardMenu()
    {

        // Only flips state and icon; the movement itself happens in FixedUpdate.
        if (isMenuVisible)
        {
            img_MenuOpenButton.sprite = sprite_MenuOpen;
            isMenuVisible = false;
        }
        else
        {
            img_MenuOpenButton.sprite = sprite_MenuClose;
            isMenuVisible = true;
        }

    }

    void FixedUpdate()
    {



        // Sign-in changes are polled only while the menu is open, so a login finishing with the
        // menu closed is handled once it reopens.
        if (isMenuVisible)
        {
            /*If we have logged in, but we're waiting to either: 
			 * Connect to google play services 
			 * Connect to facebook 
			 * Then initiate the leaderboard to show on first click.
			 */
            if (clickedGoogleLogin && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
            {
                //Simulate button for google being clicked.
                ButtonGoogleClicked();
                // Cleared after the single simulated click so later frames do not reload the
                // board.
                clickedGoogleLogin = false;
            }

            if (clickedFacebookLogin && FacebookManager.Instance.LoggedIn)
            {
                //Simulate button for facebook being clicked.
                ButtonFacebookClicked();
                clickedFacebookLogin = false;
            }


            //Facebook is logged in only, not google.
            if (FacebookManager.Instance.LoggedIn && GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
            {
                // Runs every physics step while open, so the button states here override any
                // manual change each step.
                EnableFacebook();
                DisableGoogleButtons();
                if (btn_FacebookLogin.gameObject.activeInHierarchy)
                    btn_FacebookLogin.gameObject.SetActive(false);
                if (!btn_GoogleLogin.gameObject.activeInHierarchy)
                    btn_GoogleLogin.gameObject.SetActive(true);
            }
            //Google is logged in only, not facebook.
            else if (!FacebookManager.Instance.LoggedIn && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
            {
                DisableFacebook();
                EnableGoogleButtons();
                if (!btn_FacebookLogin.gameObject.activeInHierarchy)
                    btn_FacebookLogin.gameObject.SetActive(true);
                if (btn_GoogleLogin.gameObject.activeInHierarchy)
                    btn_GoogleLogin.gameObject.SetActive(false);
            }
            //Both are logged in.
            else if (FacebookManager.Instance.LoggedIn && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
            {
                //Diable login buttons.
                if (btn_FacebookLogin.gameObject.activeInHierarchy)
                    btn_FacebookLogin.gameObject.SetActive(false);
                if (btn_GoogleLogin.gameObject.activeInHierarchy)
                    btn_GoogleLogin.gameObject.SetActive(false);
                //Enable the selected leaderboard type, in this case we use the facebook leaderboard initially
                //This is phased out once clicking on Google Play leaderboard and when this process loops/refreshes then 
                //we personally control Facebook on/off status.
                if (showFacebookLeaderboard)
                {
                    EnableFacebook();
                    DisableGoogleButtons();
                }
                else
                {
                    DisableFacebook();
                    EnableGoogleButtons();
                }
            }
        }

        //Slide the menu in/out if we requested it.
        if (isMenuVisible && gObj_SlideOutMenu.transform.localPosition != v2_VisiblePos)
        {
            gObj_SlideOutMenu.transform.localPosition = Vector3.Lerp(gObj_SlideOutMenu.transform.localPosition, v2_VisiblePos, 10 * Time.fixedDeltaTime);
        }
        else if (!isMenuVisible && gObj_SlideOutMenu.transform.localPosition != v2_HiddenPos)
        {
            gObj_SlideOutMenu.transform.localPosition = Vector3.Lerp(gObj_SlideOutMenu.transform.localPosition, v2_HiddenPos, 10 * Time.fixedDeltaTime);
        }
    }
}

/*
 * Keeps the profile screen's logged-in and logged-out panels for Google Play and Facebook in step
 * with each service's state, polled every physics step. The buttons only forward to GameDirector,
 * so the panels change on a later step once the state itself changes. The first connected Google
 * Play state also saves a marker that MenuLoop reads at launch.
 */
using UnityEngine;

public class MyProfile : MonoBehaviour
{

    public GameObject gObj_GoogleLoggedOut;
    public GameObject gObj_FacebookLoggedOut;

    public GameObject gObj_GoogleLoggedIn;
    public GameObject gObj_FacebookLoggedIn;

    private bool loggedIn;

    void Start()
    {
        GameDirector.Instance.AdMob_Hide();
    }

    public void GoogleLogin()
    {
        GameDirector.Instance.GooglePlay_Login();
    }

    public void GoogleLogOut()
    {
        GameDirector.Instance.GooglePlay_Logout();
    }

    public void FacebookLogin()
    {
        GameDirector.Instance.Facebook_Connect();
    }

    public void FacebookLogOut()
    {
        GameDirector.Instance.Facebook_LogOut();
    }

    void FixedUpdate()
    {
        if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            if (!loggedIn)
            {
                // Runs once per component lifetime because loggedIn is never cleared here; Save
                // writes the value to disk right away.
                PlayerPrefs.SetInt("GoogleLoggedIn", 9);
                PlayerPrefs.Save();
                loggedIn = true;
            }
            gObj_GoogleLoggedIn.SetActive(true);
            gObj_GoogleLoggedOut.SetActive(false);
        }
        else
        {
            gObj_GoogleLoggedIn.SetActive(false);
            gObj_GoogleLoggedOut.SetActive(true);
        }


        if (FacebookManager.Instance.LoggedIn)
        {
            gObj_FacebookLoggedIn.SetActive(true);
            gObj_FacebookLoggedOut.SetActive(false);
        }
        else
        {
            gObj_FacebookLoggedIn.SetActive(false);
            gObj_FacebookLoggedOut.SetActive(true);
        }
    }

}

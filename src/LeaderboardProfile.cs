/*
 * Switches groups of menu objects on and off: the profile HUD, the profile panel, and the
 * leaderboard with its HUD.
 */
using UnityEngine;

public class LeaderboardProfile : MonoBehaviour
{
    public GameObject gObj_LeaderboardHud;
    public GameObject gObj_ProfileHud;
    public GameObject gObj_Leaderboard;
    public GameObject gObj_Profile;


    private void EnableProfile()
    {
        gObj_ProfileHud.SetActive(true);
    }


    private void EnableProfileInstantly()
    {
        gObj_Profile.SetActive(true);
    }

    private void DisableProfile()
    {
        gObj_Profile.SetActive(false);
    }

    private void EnableLeaderboard()
    {
        gObj_LeaderboardHud.SetActive(true);
        gObj_Leaderboard.SetActive(true);
    }

    /// <summary>
    /// Turns off both HUDs and the leaderboard but leaves gObj_Profile as it is; only
    /// DisableProfile turns that one off.
    /// </summary>
    private void DisableThem()
    {
        gObj_LeaderboardHud.SetActive(false);
        gObj_Leaderboard.SetActive(false);
        gObj_ProfileHud.SetActive(false);
    }
}

/*
 * Fills the Facebook profile card from the player data GameDirector holds, using a non-null avatar
 * as the sign that the data is ready. OnEnable fills it at once when ready; otherwise FixedUpdate
 * polls each physics step and fills it the first time the avatar appears.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProfileFacebook : MonoBehaviour
{
    [Header("Text")]
    public TextMeshProUGUI txt_Username;
    public TextMeshProUGUI txt_Score;
    public TextMeshProUGUI txt_Rank;

    public Image img_Avatar; //Sprite part of image.

    public bool hasBeenSet; //If the data has been initiated.

    void OnEnable()
    {
        if (GameDirector.Instance.myFacebookAvatar != null)
        {
            txt_Username.text = GameDirector.Instance.myFacebookName;
            txt_Score.text = "Score: " + GameDirector.Instance.myFacebookScore;
            txt_Rank.text = "Rank: " + GameDirector.Instance.myFacebookRank;
            img_Avatar.sprite = GameDirector.Instance.myFacebookAvatar;
        }
    }

    void FixedUpdate()
    {
        // OnEnable does not set hasBeenSet, so one more fill follows it on the next step; after
        // that, later data changes are not shown.
        if (!hasBeenSet)
        {
            if (GameDirector.Instance.myFacebookAvatar != null)
            {
                txt_Username.text = GameDirector.Instance.myFacebookName;
                txt_Score.text = "Score: " + GameDirector.Instance.myFacebookScore;
                txt_Rank.text = "Rank: " + GameDirector.Instance.myFacebookRank;
                img_Avatar.sprite = GameDirector.Instance.myFacebookAvatar;
                hasBeenSet = true;
            }
        }
    }

    public void ClickedLogout()
    {
        GameDirector.Instance.Facebook_LogOut();
    }

}

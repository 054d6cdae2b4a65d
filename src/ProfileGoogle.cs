/*
 * Fills the Google Play profile card from GameDirector's stored player data, treating a non-null
 * avatar as the signal that it has arrived. If it is ready at enable time the card fills at once;
 * if not, FixedUpdate checks on every physics step until it is.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProfileGoogle : MonoBehaviour
{

    [Header("Text")]
    public TextMeshProUGUI txt_Username;
    public TextMeshProUGUI txt_Score;
    public TextMeshProUGUI txt_Rank;

    public Image img_Avatar; //Sprite part of image.

    public bool hasBeenSet; //If the data has been initiated.

    void OnEnable()
    {
        if (GameDirector.Instance.myGoogleAvatar != null)
        {
            txt_Username.text = GameDirector.Instance.myGoogleName;
            txt_Score.text = "Score: " + GameDirector.Instance.myGoogleScore;
            txt_Rank.text = "Rank: " + GameDirector.Instance.myGoogleRank;
            img_Avatar.sprite = GameDirector.Instance.myGoogleAvatar;
        }
    }


    void FixedUpdate()
    {
        // Once hasBeenSet is true the card stops following GameDirector; a score that later
        // changes from 120 keeps showing "Score: 120" until OnEnable runs again.
        if (!hasBeenSet)
        {
            if (GameDirector.Instance.myGoogleAvatar != null)
            {
                txt_Username.text = GameDirector.Instance.myGoogleName;
                txt_Score.text = "Score: " + GameDirector.Instance.myGoogleScore;
                txt_Rank.text = "Rank: " + GameDirector.Instance.myGoogleRank;
                img_Avatar.sprite = GameDirector.Instance.myGoogleAvatar;
                hasBeenSet = true;
            }
        }
    }

    public void ClickedLogout()
    {
        GameDirector.Instance.GooglePlay_Logout();
    }
}

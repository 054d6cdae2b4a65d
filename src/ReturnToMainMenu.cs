using UnityEngine;
using UnityEngine.UI;

public class ReturnToMainMenu : MonoBehaviour
{
    void Start()
    {
        // The y position is read before placement so ScreenPlacement cannot move the button
        // vertically.
        var yPos = gameObject.transform.localPosition.y;
        var width = gameObject.GetComponent<Image>().rectTransform.rect.width;
        //If we go back to the leaderboard we could still have the transform from the leaderboard (transition between).
        //Sometimes this causes it to display a little to the left if it is not exactly moved to the same position.
        gameObject.ScreenPlacement(ScreenPosition.Right);
        // Moves the button left by about 65% of its width from the right edge; a 154-wide image
        // moves 100 units.
        gameObject.transform.localPosition = new Vector2(gameObject.transform.localPosition.x - width / 1.54f, yPos);
    }
}

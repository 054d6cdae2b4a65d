/*
 * Enabling the HUD hides the game-over panel; Start anchors it upper left.
 */
using UnityEngine;

public class Hud : MonoBehaviour {

	[Header("GameObjects")]
	public GameObject gObj_GameOver;

	void OnEnable () {
		gObj_GameOver.SetActive(false);
	}
	
	void Start () {
		gameObject.ScreenPlacement (ScreenPosition.UpperLeft);
	}
}

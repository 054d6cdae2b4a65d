/*
 * Plays the hand's flick: BeanFlicked sets the animation speed, hides the menu button and plays
 * the sound, and Flicked launches the bean and shows the HUD.
 */
using UnityEngine;

public class Hand : MonoBehaviour {
	
	[Header("Scripts")]
	public Bean script_Bean;
	
	[Header("GameObjects")]
	public GameObject gObj_Hud;
	public GameObject gObj_ReturnToMenuButton;
	
	[Header("Animators")]
	public Animator anim_Hand;
	
	[HideInInspector]
	public int flickSpeed;
	
	public AudioSource sfx_Flick;

	public void BeanFlicked () {
		switch (flickSpeed) {
		case 1:
			anim_Hand.speed = 0.3f;
			break;
		case 2:
			anim_Hand.speed = 0.6f;
			break;
		case 4:
			anim_Hand.speed = 1f;
			break;
		}
		gObj_ReturnToMenuButton.SetActive(false);
		anim_Hand.SetTrigger("Flick");
		sfx_Flick.Play();
	}
	
	public void Flicked () {
		float force = 0;
		switch (flickSpeed) {
		case 1:
			force = 2.1f;
			break;
		case 2:
			force = 2.6f;
			break;
		case 4:
			force = 3.1f;
			break;
		}
		Microsoft.Xna.Framework.FVector2 launchForce = new Microsoft.Xna.Framework.FVector2(force, force);
		// The impulse is (force, force) times 2·force: speed 2 gives 2.6 × 5.2 = 13.52 per axis,
		// and any other speed gives zero.
		script_Bean.BeanFlicked(launchForce * (force + force), flickSpeed);
		gObj_Hud.SetActive(true);
	}
}

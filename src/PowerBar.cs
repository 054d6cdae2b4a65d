/*
 * Runs one power-bar shot: the bar shows 0.2 seconds after enabling, a click freezes the pointer
 * and copies its flick speed to the hand, then the bar hides 0.6 seconds later and the flick fires
 * 0.6 seconds after that, 1.2 seconds from the click.
 */
using UnityEngine;

public class PowerBar : MonoBehaviour {
	public Animator anim_PowerBar;
	public Hand script_Hand;
	public Animator anim_Pointer;
	public Pointer script_Pointer;

	void OnEnable(){
		Invoke ("StartBar", 0.2f);

	}
	void StartBar(){
		anim_PowerBar.SetTrigger ("Show");
	}

	public void PowerBarHasDropped(){
		anim_Pointer.speed = 1;
		anim_Pointer.SetTrigger ("Start");
	}

	public void PowerBarWasHidden(){
		anim_Pointer.speed = 1;
		anim_Pointer.SetTrigger ("Stop");
	}

	void Update(){
		// A click while the hide or the flick is pending is ignored, so one shot flicks once.
		if(Input.GetMouseButtonDown(0) && !IsInvoking("HideBarAndFlick") && !IsInvoking("DoFlick")){

			anim_Pointer.speed = 0;
			script_Hand.flickSpeed = script_Pointer.hitFlickSpeed;
			Invoke("HideBarAndFlick",0.6f);
		}
	}

	/// <summary>
	/// Cancels both pending steps, so the hand is not flicked.
	/// </summary>
	public void HideThePowerBar(){
		CancelInvoke("HideBarAndFlick");
		CancelInvoke("DoFlick");
		anim_PowerBar.SetTrigger("Hide");
	}

	void HideBarAndFlick(){
		Invoke("DoFlick",0.6f);
		anim_PowerBar.SetTrigger("Hide");
	}

	void DoFlick(){
		script_Hand.BeanFlicked();
		gameObject.SetActive(false);
	}

}

/*
 * Shows a speech-bubble character in the lower-right corner: LetMeSeeYourBeaver sets the text and
 * fires the Show animation, and can hide it through CoverUpYourBeaver after 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Beaver : MonoBehaviour {

	public GameObject gObj_Beaver;
	public Image img_Beaver;
	public Animator anim_Beaver;

	[Header("Text")]
	public TMPro.TextMeshProUGUI text_Speech;
		
	private bool beaverIsVisible;

	void Start () {
	
		beaverIsVisible = false;
		
		gameObject.ScreenPlacement (ScreenPosition.LowerRight);
		
		// Shifts the image left and down by half its own size.
		gObj_Beaver.transform.localPosition = new Vector2(-img_Beaver.rectTransform.rect.width / 2, -img_Beaver.rectTransform.rect.height / 2);

	}
	
	public void LetMeSeeYourBeaver (string message, bool autohide){
		
		text_Speech.text = message;
		anim_Beaver.SetTrigger("Show");
		beaverIsVisible = true;

		if (autohide){
			Invoke ("CoverUpYourBeaver", 2f);
		}
	}
	
	public void CoverUpYourBeaver (){
		beaverIsVisible = false;
		anim_Beaver.SetTrigger("Hide");
	}
}

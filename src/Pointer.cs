/*
 * Scores the pointer's zone for the flick: entering a Perfect, Good or Bad trigger sets 4, 2 or 1,
 * and enabling resets it to 0.
 */
using UnityEngine;

public class Pointer : MonoBehaviour {
	public int hitFlickSpeed;
	void OnEnable(){
		hitFlickSpeed = 0;
	}
	void OnTriggerEnter2D(Collider2D collision){
		if(collision.gameObject.tag == "Perfect")
			hitFlickSpeed = 4;
		else if(collision.gameObject.tag == "Good")
			hitFlickSpeed = 2;
		else if(collision.gameObject.tag == "Bad")
			hitFlickSpeed = 1;
	}
}

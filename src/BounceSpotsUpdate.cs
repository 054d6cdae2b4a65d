/*
 * Destroys its bounce spot in each physics step once the spot lies left of the main camera's left
 * view edge.
 */
using UnityEngine;
using FarseerPhysics.Dynamics;

//Attached to each bouncespot(gObj)
public class BounceSpotsUpdate : MonoBehaviour {

	private Vector3 cameraFarLeft;
	private Vector2 v2Pos = (Vector2)new Vector3(0f, 0.15f);
	
	void FixedUpdate(){

		// Viewport x 0 is the camera's left edge; only the x of the result is compared.
		cameraFarLeft = Camera.main.ViewportToWorldPoint(v2Pos);

		if(cameraFarLeft.x > transform.position.x){
			Destroy(gameObject);
		}		                          
	}
}

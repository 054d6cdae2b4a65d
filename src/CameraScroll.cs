/*
 * Makes the camera follow the bean on each axis separately, only once the bean passes the screen
 * midpoint measured at Start, with z held at -100.
 */
using UnityEngine;

public class CameraScroll : MonoBehaviour {
	
	private Vector2 v2_CameraMidPoint;

	[Header("Transforms")]
	public Transform v2_Bean;

	[Header("GameObjects")]
	public GameObject gObj_Background;

	void Start () {
		gObj_Background.SetActive (true);
		v2_CameraMidPoint = Camera.main.ViewportToWorldPoint(new Vector2(.5f, .5f));
	}
	
	void  LateUpdate (){
		
		if (v2_Bean.position.x >= v2_CameraMidPoint.x){
			transform.position = new Vector3(v2_Bean.position.x, transform.position.y, -100f);
		}
		
		if (v2_Bean.position.y >= v2_CameraMidPoint.y){
			transform.position = new Vector3(transform.position.x, v2_Bean.position.y, -100f);
		}
	}
}

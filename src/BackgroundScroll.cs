using UnityEngine;

/// <summary>
/// Leapfrogs the two backgrounds as the camera moves on: once the camera passes the one ahead, the one
/// behind jumps ahead of it. moveTwo says which one moves next.
/// </summary>
public class BackgroundScroll : MonoBehaviour {

	public GameObject gObj_BackgroundOne;
	public GameObject gObj_BackgroundTwo;

	[HideInInspector]
	public bool moveTwo;

	void LateUpdate () {
		Transform trans_Behind = moveTwo ? gObj_BackgroundTwo.transform : gObj_BackgroundOne.transform;
		Transform trans_Ahead = moveTwo ? gObj_BackgroundOne.transform : gObj_BackgroundTwo.transform;

		if (Camera.main.transform.position.x >= trans_Ahead.position.x){
			// The two always stand one width apart, so the one behind lands one width past the other.
			float width = Mathf.Abs(trans_Ahead.position.x - trans_Behind.position.x);
			trans_Behind.position = new Vector3(trans_Ahead.position.x + width, trans_Behind.position.y, trans_Behind.position.z);
			moveTwo = !moveTwo;
		}
	}
}

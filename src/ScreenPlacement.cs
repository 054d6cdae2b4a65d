using UnityEngine;

/// <summary>
/// Edges and corners of the screen that an object can be put on.
/// </summary>
public enum ScreenPosition {
	Left,
	Right,
	UpperLeft,
	LowerRight
}

/// <summary>
/// Puts a GameObject or Transform on an edge or corner of the camera's view, keeping its z.
/// </summary>
public static class ScreenPlacementExtensions {

	public static void ScreenPlacement (this GameObject gObj, ScreenPosition screenPosition) {
		gObj.transform.ScreenPlacement(screenPosition);
	}

	public static void ScreenPlacement (this Transform trans, ScreenPosition screenPosition) {
		Vector2 v2_Viewport;
		switch (screenPosition) {
		case ScreenPosition.Left:
			v2_Viewport = new Vector2(0f, 0.5f);
			break;
		case ScreenPosition.Right:
			v2_Viewport = new Vector2(1f, 0.5f);
			break;
		case ScreenPosition.UpperLeft:
			v2_Viewport = new Vector2(0f, 1f);
			break;
		default:
			v2_Viewport = new Vector2(1f, 0f);
			break;
		}
		Vector3 v3_World = Camera.main.ViewportToWorldPoint(v2_Viewport);
		trans.position = new Vector3(v3_World.x, v3_World.y, trans.position.z);
	}
}

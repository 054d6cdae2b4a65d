/*
 * Moves a physics body each frame to the camera's x while holding the y it had at Start.
 */
using UnityEngine;

public class GroundFollow : MonoBehaviour {
	FarseerPhysics.Dynamics.Body body;
	Microsoft.Xna.Framework.FVector2 position;

	void Start () {

		body = GetComponent<FSBodyComponent> ().PhysicsBody;
		position = new Microsoft.Xna.Framework.FVector2(body.Position.X, body.Position.Y);
	
	}
	
	void Update () {

		body.Position = new Microsoft.Xna.Framework.FVector2(Camera.main.transform.position.x, position.Y);
	
	}
}

/*
 * Removes a power-up once it lies left of the main camera's left view edge, or once its physics
 * body is disabled.
 */
using UnityEngine;
using FarseerPhysics.Dynamics;

public class PowerUpsUpdate : MonoBehaviour {

	private Vector3 cameraFarLeft;
	private Vector2 v2Pos = (Vector2)new Vector3(0f, 0.15f);

    private Body itemBody;

    void Start() {
        // The body is read once, from the first FSBodyComponent on this object or its children.
        itemBody = GetComponentInChildren<FSBodyComponent>().PhysicsBody;
    }

	void FixedUpdate(){

		cameraFarLeft = Camera.main.ViewportToWorldPoint(v2Pos);

		if(cameraFarLeft.x > transform.position.x){
			Destroy(gameObject);
		}

        if (itemBody.Enabled == false) {
            Destroy(gameObject);
        }
	}
}

using UnityEngine;
using FarseerPhysics.Dynamics;

//When attached to a Bounce Spot, make the physics object a sensor
public class SetSensor : MonoBehaviour {

	private FarseerPhysics.Dynamics.Body body;
	// Use this for initialization
	void Start () {
		body = gameObject.GetComponent<FSBodyComponent>().PhysicsBody;

		if(body != null){
			// As a sensor, the body reports contacts without any physical collision response.
			body.IsSensor = true;
		}
	}
}

// Stand-in for the Farseer port's FSBodyComponent: makes the object's body, at the object's position on
// first use or at Start, from the shape and settings that the scene gives it; after each step, and each
// frame, a dynamic body's position is copied to the transform; OnDestroy takes the body out of the world.
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using UnityEngine;

public class FSBodyComponent : MonoBehaviour
{
	// Set by the scene, as the inspector would: a circle when radius > 0, else a width x height box.
	public float radius, width, height;
	public bool isStatic;
	public float mass = 1, restitution, friction = 0.2f;
	public string userTag;
	[System.NonSerialized] Body body;

	public Body PhysicsBody
	{
		get
		{
			if (body == null)
			{
				var p = transform.position;
				body = new Body
				{
					Position = new FVector2(p.x, p.y), IsStatic = isStatic, Mass = mass, Restitution = restitution,
					Friction = friction, Radius = radius, HalfSize = new FVector2(width / 2, height / 2), UserTag = userTag,
					Follower = transform
				};
				World.Bodies.Add(body);
			}
			return body;
		}
	}

	void Start() => _ = PhysicsBody;

	// A frame without a physics step still shows the body where it is, e.g. just after it was moved.
	void Update()
	{
		if (body != null) World.Follow(body);
	}

	void OnDestroy()
	{
		if (body != null) World.Bodies.Remove(body);
	}
}

// Stand-in for the Farseer physics port for Unity (FarseerPhysics, Microsoft.Xna.Framework): one world of
// circles and boxes, stepped by the engine stand-in every 0.02 s, with gravity, damping, contact events,
// sensors, and push-out with restitution and friction against static bodies.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework
{
	public struct FVector2
	{
		public float X, Y;
		public FVector2(float x, float y) { X = x; Y = y; }
		public float Length() => (float)Math.Sqrt(X * X + Y * Y);
		public static FVector2 operator +(FVector2 a, FVector2 b) => new FVector2(a.X + b.X, a.Y + b.Y);
		public static FVector2 operator -(FVector2 a, FVector2 b) => new FVector2(a.X - b.X, a.Y - b.Y);
		public static FVector2 operator *(FVector2 a, float f) => new FVector2(a.X * f, a.Y * f);
		internal static float Dot(FVector2 a, FVector2 b) => a.X * b.X + a.Y * b.Y;
	}
}

// Namespaces that the game's usings name; a namespace reaches another assembly only through a type.
namespace FarseerPhysics.Factories { internal static class Namespace { } }

namespace FarseerPhysics.Dynamics.Joints { internal static class Namespace { } }

namespace FarseerPhysics.Dynamics.Contacts
{
	public class Contact { }
}

namespace FarseerPhysics.Dynamics
{
	public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

	public class Fixture
	{
		public Body Body { get; }
		internal Fixture(Body body) => Body = body;
	}

	public class Body
	{
		public FVector2 Position, LinearVelocity;
		/// <summary>A disabled body neither moves nor touches.</summary>
		public bool Enabled = true, IsBullet, IsSensor;
		public float LinearDamping, AngularDamping;
		public string UserTag;
		internal float Mass = 1, Restitution, Friction, Radius;
		internal FVector2 HalfSize;
		internal UnityEngine.Transform Follower;
		internal readonly Fixture Fixture;
		bool isStatic;

		public Body() => Fixture = new Fixture(this);

		/// <summary>Setting it true zeroes the velocity.</summary>
		public bool IsStatic
		{
			get => isStatic;
			set { isStatic = value; if (value) LinearVelocity = default; }
		}

		/// <summary>Runs when the body starts to touch another; false lets the other through.</summary>
		public event OnCollisionEventHandler OnCollision;

		public void ApplyLinearImpulse(FVector2 impulse)
		{
			if (!isStatic) LinearVelocity += impulse * (1 / Mass);
		}

		internal bool Touch(Body other, Contact contact) => OnCollision?.Invoke(Fixture, other.Fixture, contact) ?? true;
	}

	internal static class World
	{
		internal static readonly List<Body> Bodies = new List<Body>();
		// Pairs that touch, a dynamic body first, and whether their contact is enabled.
		static readonly Dictionary<(Body, Body), bool> touching = new Dictionary<(Body, Body), bool>();
		static readonly FVector2 gravity = new FVector2(0, -9.8f);

		internal static void Clear()
		{
			Bodies.Clear();
			touching.Clear();
		}

		internal static void Step(float dt)
		{
			var bodies = Bodies.Where(b => b.Enabled).ToList();
			foreach (var b in bodies.Where(b => !b.IsStatic))
			{
				b.LinearVelocity = (b.LinearVelocity + gravity * dt) * Math.Clamp(1 - dt * b.LinearDamping, 0, 1);
				b.Position += b.LinearVelocity * dt;
			}
			for (int i = 0; i < bodies.Count; i++)
				for (int j = 0; j < bodies.Count; j++)
				{
					Body a = bodies[i], b = bodies[j];
					if (a.IsStatic || i == j || (!b.IsStatic && j < i)) continue;
					if (!a.Enabled || !b.Enabled || !Overlap(a, b, out var normal, out float depth))
					{
						touching.Remove((a, b));
						continue;
					}
					if (!touching.TryGetValue((a, b), out bool enabled))
					{
						var contact = new Contact();
						bool answerA = a.Touch(b, contact), answerB = b.Touch(a, contact);
						touching[(a, b)] = enabled = answerA && answerB;
					}
					if (enabled && b.IsStatic && !a.IsSensor && !b.IsSensor) PushOut(a, b, normal, depth);
				}
			touching.Keys.Where(p => !bodies.Contains(p.Item1) || !bodies.Contains(p.Item2)).ToList().ForEach(p => touching.Remove(p));
			foreach (var b in bodies) Follow(b);
		}

		/// <summary>An enabled dynamic body's position is copied to its transform.</summary>
		internal static void Follow(Body b)
		{
			if (b.Enabled && !b.IsStatic && b.Follower is not null)
				b.Follower.position = new UnityEngine.Vector3(b.Position.X, b.Position.Y, b.Follower.position.z);
		}

		/// <summary>The dynamic body leaves the static one along the normal; its speed into it is taken
		/// away (reflected with restitution on impacts over 1 m/s) and its sliding speed cut by friction
		/// times that normal impulse.</summary>
		static void PushOut(Body a, Body b, FVector2 normal, float depth)
		{
			a.Position += normal * depth;
			float into = FVector2.Dot(a.LinearVelocity, normal);
			if (into >= 0) return;
			float impulse = -into * (1 + (-into > 1 ? b.Restitution : 0));
			var slide = a.LinearVelocity - normal * into;
			float sliding = slide.Length(), cut = Math.Min(sliding, (float)Math.Sqrt(a.Friction * b.Friction) * impulse);
			a.LinearVelocity = normal * (into + impulse) + (sliding > 0 ? slide * ((sliding - cut) / sliding) : default);
		}

		/// <summary>Whether a overlaps b, with the normal from b towards a and the depth.</summary>
		static bool Overlap(Body a, Body b, out FVector2 normal, out float depth)
		{
			var d = a.Position - b.Position;
			if (a.Radius > 0 && b.Radius > 0)
			{
				float length = d.Length();
				normal = length > 0 ? d * (1 / length) : new FVector2(0, 1);
				depth = a.Radius + b.Radius - length;
				return depth > 0;
			}
			if (b.Radius > 0)
			{
				bool hit = Overlap(b, a, out normal, out depth);
				normal = normal * -1;
				return hit;
			}
			float outX = b.HalfSize.X - Math.Abs(d.X), outY = b.HalfSize.Y - Math.Abs(d.Y);
			if (a.Radius > 0)
			{
				var nearest = new FVector2(Math.Clamp(d.X, -b.HalfSize.X, b.HalfSize.X), Math.Clamp(d.Y, -b.HalfSize.Y, b.HalfSize.Y));
				var off = d - nearest;
				float length = off.Length();
				if (length > 0)
				{
					normal = off * (1 / length);
					depth = a.Radius - length;
					return depth > 0;
				}
				outX += a.Radius;
				outY += a.Radius;
			}
			else
			{
				outX += a.HalfSize.X;
				outY += a.HalfSize.Y;
			}
			// A centre inside the box, or two boxes: out through the nearest side.
			normal = outX < outY ? new FVector2(d.X < 0 ? -1 : 1, 0) : new FVector2(0, d.Y < 0 ? -1 : 1);
			depth = Math.Min(outX, outY);
			return depth > 0;
		}
	}
}

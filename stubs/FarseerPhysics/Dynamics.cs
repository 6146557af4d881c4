// Stand-in for the physics library FarseerPhysics: bodies, fixtures, contacts and a revolute joint,
// written from the project's calls. It is no physics engine: Step moves bodies plainly and
// resolves touching boxes (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics {
	/// <summary>
	/// Farseer also has Kinematic bodies; this stub knows only these two, so anything that is not
	/// dynamic stays put.
	/// </summary>
	public enum BodyType {
		Static,
		Dynamic
	}

	public delegate void AfterCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact, ContactVelocityConstraint impulse);

	public class Fixture {
		public Shape Shape { get; }
		public Body Body { get; }
		public AfterCollisionEventHandler AfterCollision;
		internal float density;

		internal Fixture(Body body, Shape shape, float density) {
			Body = body;
			Shape = shape;
			this.density = density;
			body.FixtureList.Add(this);
		}

		internal bool Box(out Vector2 min, out Vector2 max) {
			min = new Vector2(float.MaxValue, float.MaxValue);
			max = new Vector2(float.MinValue, float.MinValue);
			Shape.Box(Body.Position, Body.Rotation, ref min, ref max);
			return min.X <= max.X;
		}
	}

	public class Body {
		private float? mass;
		internal readonly HashSet<Body> ignored = new HashSet<Body>();

		public Vector2 Position { get; set; }
		public float Rotation { get; set; }
		public Vector2 LinearVelocity { get; set; }
		public float AngularVelocity { get; set; }
		public BodyType BodyType { get; set; } = BodyType.Static;
		public List<Fixture> FixtureList { get; } = new List<Fixture>();
		public bool IsSensor { get; set; }
		public float Friction { get; set; } = 0.2f;
		public float Restitution { get; set; }

		internal Body(World world) {
			world.BodyList.Add(this);
		}

		/// <summary>Density times area of the fixtures, until a value is set.</summary>
		public float Mass {
			get => mass ?? FixtureList.Sum(f => f.density * f.Shape.Area);
			set => mass = value;
		}

		internal float solverMass => Mass > 0 ? Mass : 1;

		public Vector2 WorldCenter {
			get {
				float area = FixtureList.Sum(f => f.Shape.Area);
				Vector2 local = new Vector2();
				if (area > 0) {
					foreach (Fixture f in FixtureList) local += f.Shape.Centroid * (f.Shape.Area / area);
				} else if (FixtureList.Count > 0) {
					local = FixtureList[0].Shape.Centroid;
				}
				return GetWorldPoint(local);
			}
		}

		internal Vector2 GetWorldPoint(Vector2 local) => Position + local.Rotate(Rotation);
		internal Vector2 GetLocalPoint(Vector2 world) => (world - Position).Rotate(-Rotation);

		public void ResetDynamics() {
			LinearVelocity = new Vector2();
			AngularVelocity = 0;
		}

		public void IgnoreCollisionWith(Body other) {
			ignored.Add(other);
			other.ignored.Add(this);
		}
	}

	public class World {
		public Vector2 Gravity { get; set; }
		public List<Body> BodyList { get; } = new List<Body>();
		internal List<RevoluteJoint> joints = new List<RevoluteJoint>();

		public World(Vector2 gravity) {
			Gravity = gravity;
		}

		public void RemoveBody(Body body) {
			BodyList.Remove(body);
			joints.RemoveAll(j => j.BodyA == body || j.BodyB == body);
		}

		public void Step(float dt) {
			foreach (Body b in BodyList) {
				if (b.BodyType != BodyType.Dynamic) continue;
				b.LinearVelocity += Gravity * dt;
				Vector2? pivot = Pivot(b);
				// A body held to a static one turns about the pivot as its weight pulls it.
				if (pivot != null) b.AngularVelocity += (b.WorldCenter - pivot.Value).Cross(Gravity) * b.solverMass / Inertia(b, pivot.Value) * dt;
				b.Position += b.LinearVelocity * dt;
				b.Rotation += b.AngularVelocity * dt;
			}
			HoldJoints();

			List<Body> bodies = new List<Body>(BodyList);
			for (int i = 0; i < bodies.Count; i++) {
				for (int j = i + 1; j < bodies.Count; j++) {
					Body a = bodies[i], b = bodies[j];
					if (a.BodyType != BodyType.Dynamic && b.BodyType != BodyType.Dynamic) continue;
					if (a.IsSensor || b.IsSensor || a.ignored.Contains(b)) continue;
					if (joints.Any(jt => (jt.BodyA == a && jt.BodyB == b) || (jt.BodyA == b && jt.BodyB == a))) continue;
					foreach (Fixture fa in a.FixtureList.ToArray()) {
						foreach (Fixture fb in b.FixtureList.ToArray()) {
							Collide(fa, fb);
						}
					}
				}
			}
		}

		private void HoldJoints() {
			foreach (RevoluteJoint joint in joints) {
				// The joint is held by snapping the dynamic body's anchor onto the fixed one and
				// zeroing its linear velocity each step, not by Farseer's iterative joint solver.
				Body moved = joint.BodyB.BodyType == BodyType.Dynamic ? joint.BodyB : joint.BodyA;
				if (moved.BodyType != BodyType.Dynamic) continue;
				Vector2 fixedAnchor = moved == joint.BodyB ? joint.WorldAnchorA : joint.WorldAnchorB;
				Vector2 movedAnchor = moved == joint.BodyB ? joint.WorldAnchorB : joint.WorldAnchorA;
				moved.Position += fixedAnchor - movedAnchor;
				moved.LinearVelocity = new Vector2();
			}
		}

		/// <summary>The anchor a body turns about, when a joint holds it to a static body.</summary>
		private Vector2? Pivot(Body body) {
			foreach (RevoluteJoint joint in joints) {
				if (joint.BodyB == body && joint.BodyA.BodyType != BodyType.Dynamic) return joint.WorldAnchorA;
				if (joint.BodyA == body && joint.BodyB.BodyType != BodyType.Dynamic) return joint.WorldAnchorB;
			}
			return null;
		}

		/// <summary>Moment of inertia about a pivot, taking the body as a plate of its own box.</summary>
		private static float Inertia(Body body, Vector2 pivot) {
			Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
			foreach (Fixture f in body.FixtureList) f.Shape.Box(new Vector2(), 0, ref min, ref max);
			Vector2 size = min.X <= max.X ? max - min : new Vector2(1, 1);
			Vector2 arm = body.WorldCenter - pivot;
			return Math.Max(0.0001f, body.solverMass * ((size.X * size.X + size.Y * size.Y) / 12 + arm.Dot(arm)));
		}

		private void Collide(Fixture fa, Fixture fb) {
			// Fixtures meet here as axis-aligned boxes around their rotated shapes, so a tilted
			// hull or a circle touches as its box, unlike Farseer, which tests the shapes
			// themselves.
			if (!fa.Box(out Vector2 minA, out Vector2 maxA) || !fb.Box(out Vector2 minB, out Vector2 maxB)) return;
			float ox = Math.Min(maxA.X, maxB.X) - Math.Max(minA.X, minB.X);
			float oy = Math.Min(maxA.Y, maxB.Y) - Math.Max(minA.Y, minB.Y);
			if (ox <= 0 || oy <= 0) return;

			Body a = fa.Body, b = fb.Body;
			bool aMoves = a.BodyType == BodyType.Dynamic, bMoves = b.BodyType == BodyType.Dynamic;
			// The normal points from a to b along the axis of least overlap.
			Vector2 n;
			float overlap;
			if (ox < oy) {
				n = new Vector2(minB.X + maxB.X >= minA.X + maxA.X ? 1 : -1, 0);
				overlap = ox;
			} else {
				n = new Vector2(0, minB.Y + maxB.Y >= minA.Y + maxA.Y ? 1 : -1);
				overlap = oy;
			}
			Vector2 point = new Vector2(Math.Max(minA.X, minB.X) + ox / 2, Math.Max(minA.Y, minB.Y) + oy / 2);

			// A body held by a joint is not pushed aside; the other one moves out of it.
			bool aPushed = aMoves && Pivot(a) == null, bPushed = bMoves && Pivot(b) == null;
			float share = aPushed && bPushed ? 0.5f : 1f;
			if (aPushed) a.Position += n * (-overlap * share);
			if (bPushed) b.Position += n * (overlap * share);

			float inverseA = aMoves ? 1 / a.solverMass : 0, inverseB = bMoves ? 1 / b.solverMass : 0;
			float reducedMass = 1 / (inverseA + inverseB);
			float closing = Math.Max(0, -(b.LinearVelocity - a.LinearVelocity).Dot(n));
			float restitution = Math.Max(a.Restitution, b.Restitution);
			float normal = (1 + restitution) * closing * reducedMass;
			Vector2 tangent = new Vector2(-n.Y, n.X);
			float sliding = (b.LinearVelocity - a.LinearVelocity).Dot(tangent);
			float limit = (float)Math.Sqrt(Math.Max(0, a.Friction * b.Friction)) * normal;
			float friction = Math.Max(-limit, Math.Min(limit, -sliding * reducedMass));
			Vector2 impulse = n * normal + tangent * friction;
			if (aMoves) Push(a, impulse * -inverseA, point);
			if (bMoves) Push(b, impulse * inverseB, point);

			ContactVelocityConstraint constraint = new ContactVelocityConstraint();
			// Both points report the closing speed times the reduced mass, without the bounce or
			// friction and whatever the number of contact points; Farseer reports the impulses its
			// solver applied at each point.
			constraint.points[0].normalImpulse = closing * reducedMass;
			constraint.points[1].normalImpulse = closing * reducedMass;
			Contact contact = new Contact();
			fa.AfterCollision?.Invoke(fa, fb, contact, constraint);
			fb.AfterCollision?.Invoke(fa, fb, contact, constraint);
		}

		/// <summary>
		/// Changes a body's speed; a body held by a joint turns about its pivot instead.
		/// </summary>
		private void Push(Body body, Vector2 change, Vector2 point) {
			Vector2? pivot = Pivot(body);
			if (pivot == null) {
				body.LinearVelocity += change;
				return;
			}
			// The change is per unit of the body's mass: it turns the body as much as it would move it.
			body.AngularVelocity += (point - pivot.Value).Cross(change) * body.solverMass / Inertia(body, pivot.Value);
		}
	}
}

namespace FarseerPhysics.Dynamics.Contacts {
	/// <summary>
	/// Empty in this stub, unlike Farseer's Contact, which holds the two fixtures and their
	/// manifold.
	/// </summary>
	public class Contact { }

	public struct VelocityConstraintPoint {
		public float normalImpulse;
	}

	public class ContactVelocityConstraint {
		public VelocityConstraintPoint[] points = new VelocityConstraintPoint[2];
	}
}

namespace FarseerPhysics.Dynamics.Joints {
	public class RevoluteJoint {
		public Body BodyA { get; }
		public Body BodyB { get; }
		internal Vector2 LocalAnchorA { get; }
		internal Vector2 LocalAnchorB { get; }

		public Vector2 WorldAnchorA => BodyA.GetWorldPoint(LocalAnchorA);
		public Vector2 WorldAnchorB => BodyB.GetWorldPoint(LocalAnchorB);

		internal RevoluteJoint(Body bodyA, Body bodyB, Vector2 localAnchorA, Vector2 localAnchorB) {
			BodyA = bodyA;
			BodyB = bodyB;
			LocalAnchorA = localAnchorA;
			LocalAnchorB = localAnchorB;
		}
	}
}

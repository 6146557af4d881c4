// Stand-in for the physics library FarseerPhysics: the factories that the project calls to make
// bodies, fixtures and joints in a world.
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories {
	public static class BodyFactory {
		public static Body CreateCircle(World world, float radius, float density) {
			Body body = new Body(world);
			new Fixture(body, new CircleShape { Radius = radius }, density);
			return body;
		}

		/// <summary>
		/// userData is ignored here, whereas Farseer attaches it to what it creates.
		/// </summary>
		public static Body CreatePolygon(World world, Vertices vertices, float density, object userData) {
			Body body = new Body(world);
			new Fixture(body, new PolygonShape(vertices), density);
			return body;
		}

		public static Body CreateRectangle(World world, float width, float height, float density) {
			Body body = new Body(world);
			FixtureFactory.AttachRectangle(width, height, density, new Vector2(), body);
			return body;
		}
	}

	public static class FixtureFactory {
		public static Fixture AttachRectangle(float width, float height, float density, Vector2 offset, Body body) {
			float w = width / 2, h = height / 2;
			Vertices box = new Vertices(new[] {
				offset + new Vector2(-w, -h), offset + new Vector2(w, -h),
				offset + new Vector2(w, h), offset + new Vector2(-w, h)
			});
			return new Fixture(body, new PolygonShape(box), density);
		}
	}

	public static class JointFactory {
		public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchorA, Vector2 anchorB, bool useWorldCoordinates) {
			if (useWorldCoordinates) {
				anchorA = bodyA.GetLocalPoint(anchorA);
				anchorB = bodyB.GetLocalPoint(anchorB);
			}
			RevoluteJoint joint = new RevoluteJoint(bodyA, bodyB, anchorA, anchorB);
			world.joints.Add(joint);
			return joint;
		}
	}
}

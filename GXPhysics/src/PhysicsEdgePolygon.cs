/*
 * Regular polygon body centred on its origin, with the radius in display units; it is built with
 * density 1 once Init supplies the world.
 */
using Red;
using System;
using GXPhysics.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace GXPhysics {
    public class PhysicsEdgePolygon : GXPhysics.Shapes.PhysicsBody {
		private static Func<World, Body> createPolygon(int sides, float radius) {
			return (World w) => {
				Vector2[] vertices = new Vector2[sides];
				for (int i = 0; i < sides; i++) {
					// The vertices are spaced evenly: for 4 sides the angles are 0, 90, 180 and
					// 270 degrees.
					float angle = ((float)i / sides) * 360;
					vertices[i] = Vector2.NewUnitVectorDegrees(angle).Multiply(radius);
				}

				Body body = BodyFactory.CreatePolygon(w, vertices.toSimVertices(), 1, null);
				body.BodyType = BodyType.Dynamic;

				return body;
			};
		}

		public PhysicsEdgePolygon(int sides, float radius) : base(createPolygon(sides, radius)) {}
	}
}

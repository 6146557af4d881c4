/*
 * Dynamic polygon body built from vertices given in display units. When Init supplies the world,
 * each vertex is scaled to simulation units, and BodyFactory then builds the polygon with density
 * 1.
 */
using Red;
using System;
using GXPhysics.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Common;

namespace GXPhysics {
	public class PhysicsPolygon : GXPhysics.Shapes.PhysicsBody {
		private static Func<World, Body> createPolygon(Vector2[] vertices) {
			return (World w) => {
				Microsoft.Xna.Framework.Vector2[] _xna = new Microsoft.Xna.Framework.Vector2[vertices.Length];
				for (int i = 0; i < vertices.Length; i++) {
					Vector2 v = vertices[i];
					// With ratio 20, a vertex at (40, -20) becomes (2, -1).
					float x = FarseerPhysics.ConvertUnits.ToSimUnits(v.x);
					float y = FarseerPhysics.ConvertUnits.ToSimUnits(v.y);
					_xna[i] = new Vector2(x, y);
				}

				Vertices _vertices = new Vertices(_xna);

				Body body = BodyFactory.CreatePolygon(w, _vertices, 1, null);
				body.BodyType = BodyType.Dynamic;

				return body;
			};
		}

		public PhysicsPolygon(Vector2[] vertices) : base(createPolygon(vertices)) { }
	}
}

/*
 * Converts between display and simulation units using Farseer's ConvertUnits ratio, and turns
 * vertex arrays into Farseer Vertices, either as they are or scaled to simulation units.
 */
using Red;
using FarseerPhysics;
using GXPhysics.Shapes;
using FarseerPhysics.Common;

namespace GXPhysics {
	public static class Extentions {
		public static Vector2 ToDisplay(this Vector2 v) {
			v.x = FarseerPhysics.ConvertUnits.ToDisplayUnits(v.x);
			v.y = FarseerPhysics.ConvertUnits.ToDisplayUnits(v.y);

			return v;
		}

		public static Vector2 ToSim(this Vector2 v) {
			v.x = FarseerPhysics.ConvertUnits.ToSimUnits(v.x);
			v.y = FarseerPhysics.ConvertUnits.ToSimUnits(v.y);

			return v;
		}

		/// <summary>
		/// Coordinates are copied unchanged, so the input must already be in simulation units.
		/// </summary>
		public static Vertices toVertices(this Vector2[] vertices) {
			Microsoft.Xna.Framework.Vector2[] _xna = new Microsoft.Xna.Framework.Vector2[vertices.Length];
			for (int i = 0; i < vertices.Length; i++) {
				_xna[i] = vertices[i];
			}

			return new Vertices(_xna);
		}

		/// <summary>
		/// Each coordinate is scaled to simulation units: with ratio 20, (40, 20) becomes (2, 1).
		/// </summary>
		public static Vertices toSimVertices(this Vector2[] vertices) {
			Microsoft.Xna.Framework.Vector2[] _xna = new Microsoft.Xna.Framework.Vector2[vertices.Length];
			for (int i = 0; i < vertices.Length; i++) {
				Vector2 v = vertices[i];
				float x = FarseerPhysics.ConvertUnits.ToSimUnits(v.x);
				float y = FarseerPhysics.ConvertUnits.ToSimUnits(v.y);
				_xna[i] = new Vector2(x, y);
			}

			return new Vertices(_xna);
		}
	}
}

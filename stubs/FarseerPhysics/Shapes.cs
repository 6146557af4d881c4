// Stand-in for the physics library FarseerPhysics: vertex lists and the two fixture shapes that the
// project reads back (polygons and circles), each able to give its area, centroid and box.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common {
	public class Vertices : List<Vector2> {
		public Vertices(IEnumerable<Vector2> vertices) : base(vertices) { }
	}
}

namespace FarseerPhysics.Collision.Shapes {
	using FarseerPhysics.Common;

	public abstract class Shape {
		internal abstract float Area { get; }
		internal abstract Vector2 Centroid { get; }
		internal abstract void Box(Vector2 position, float rotation, ref Vector2 min, ref Vector2 max);
	}

	public class PolygonShape : Shape {
		public Vertices Vertices { get; }

		/// <summary>
		/// Vertices are used as given, with none of the convex-hull step or vertex limit that
		/// Farseer's PolygonShape applies.
		/// </summary>
		public PolygonShape(Vertices vertices) {
			Vertices = vertices;
		}

		private float SignedArea() {
			float a = 0;
			for (int i = 0; i < Vertices.Count; i++) a += Vertices[i].Cross(Vertices[(i + 1) % Vertices.Count]);
			return a / 2;
		}

		internal override float Area => Math.Abs(SignedArea());

		internal override Vector2 Centroid {
			get {
				float a = SignedArea();
				if (a == 0) return Vertices.Count > 0 ? Vertices[0] : new Vector2();
				float cx = 0, cy = 0;
				for (int i = 0; i < Vertices.Count; i++) {
					Vector2 p = Vertices[i], q = Vertices[(i + 1) % Vertices.Count];
					float c = p.Cross(q);
					cx += (p.X + q.X) * c;
					cy += (p.Y + q.Y) * c;
				}
				return new Vector2(cx / (6 * a), cy / (6 * a));
			}
		}

		internal override void Box(Vector2 position, float rotation, ref Vector2 min, ref Vector2 max) {
			foreach (Vector2 v in Vertices) {
				Vector2 p = position + v.Rotate(rotation);
				min = new Vector2(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y));
				max = new Vector2(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y));
			}
		}
	}

	public class CircleShape : Shape {
		public Vector2 Position { get; set; }
		public float Radius { get; set; }

		internal override float Area => (float)(Math.PI * Radius * Radius);
		internal override Vector2 Centroid => Position;

		internal override void Box(Vector2 position, float rotation, ref Vector2 min, ref Vector2 max) {
			Vector2 c = position + Position.Rotate(rotation);
			min = new Vector2(Math.Min(min.X, c.X - Radius), Math.Min(min.Y, c.Y - Radius));
			max = new Vector2(Math.Max(max.X, c.X + Radius), Math.Max(max.Y, c.Y + Radius));
		}
	}
}

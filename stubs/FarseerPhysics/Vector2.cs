// Stand-in for the physics library's vector type (Microsoft.Xna.Framework.Vector2, shipped with
// FarseerPhysics). Only the members that the project calls, written from those calls.
using System;

namespace Microsoft.Xna.Framework {
	public struct Vector2 {
		public float X;
		public float Y;

		public Vector2(float x, float y) {
			X = x;
			Y = y;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.X * f, a.Y * f);

		internal float Dot(Vector2 o) => X * o.X + Y * o.Y;
		internal float Cross(Vector2 o) => X * o.Y - Y * o.X;

		internal Vector2 Rotate(float radians) {
			float c = (float)Math.Cos(radians), s = (float)Math.Sin(radians);
			return new Vector2(X * c - Y * s, X * s + Y * c);
		}

		public override string ToString() => "{X:" + X + " Y:" + Y + "}";
	}
}

/*
 * Wraps a body that is built by a factory during Init, and draws its fixtures into its own canvas
 * when the debugger is enabled. Each render gathers polygon and circle fixtures in display units
 * and finds their bounding box. It grows the canvas if needed and moves the shapes so the box
 * starts at (0, 0). Finally it places and rotates the canvas at the body position.
 */
using Red;
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics;
using System.Drawing;
using FarseerPhysics.Collision.Shapes;

namespace GXPhysics.Shapes {
	public class PhysicsBody : AbstractPhysicsBody {
		private Func<World, Body> createBody;
		private Body _body;
		public override Body body { get { return _body; } }

		public PhysicsBody(Func<World, Body> createBody) {
			this.createBody = createBody;
		}

		public override void RenderShape(World world) { _render(); }
		private Action _render;

		protected internal override void Init(World world) {
			// The factory needs the world, so the body is first created here rather than in the
			// constructor.
			this._body = createBody(world);

			// This is a 1 by 1 placeholder; the first render replaces it with a canvas sized to
			// the shapes.
			canvas = new GXPEngine.Canvas(1, 1);
			canvas.SetOriginCenter();

			_render = () => {
				if (!ShapeDebugger.isEnabled()) return;

				//point to render
				Vector2 pos = position;

				List<PointF[]> vertices = new List<PointF[]>();
				List<Circle> circles = new List<Circle>();
				foreach (Fixture fixture in body.FixtureList) {
					Shape shape = fixture.Shape;
					if (shape is PolygonShape) {
						PolygonShape poly = shape as PolygonShape;
						PointF[] _vertices = new PointF[poly.Vertices.Count];
						int i = 0;
						foreach (Microsoft.Xna.Framework.Vector2 v in poly.Vertices) {
							Vector2 _v = ((Vector2)v).ToDisplay();
							_vertices[i++] = _v;
						}
						vertices.Add(_vertices);
					} else if (shape is CircleShape) {
						CircleShape circle = shape as CircleShape;
						Circle _circle = new Circle();
						Vector2 c = ((Vector2)circle.Position).ToDisplay();
						float radius = FarseerPhysics.ConvertUnits.ToDisplayUnits(circle.Radius);
						_circle.center = c;
						_circle.radius = radius;
						_circle.bounds = new RectangleF(c.x - radius, c.y - radius, 2 * radius, 2 * radius);
						circles.Add(_circle);
					} else if (shape != null) {
						// Other shape types are reported and left undrawn.
						Util.Print("Unhandled shape type: " + shape.GetType());
					}
				}

				Bounds2DCalculator bounds = new Bounds2DCalculator();
				foreach (PointF[] _vertices in vertices) {
					foreach (PointF v in _vertices) {
						bounds.Vector(v);
					}
				}
				foreach (Circle circle in circles) {
					bounds.Rect(circle.bounds);
				}
				RectangleF result = bounds.resultF;

				float w = result.Width;
				float h = result.Height;

				// The canvas only grows, never shrinks; the +1 covers truncation to int, so a box
				// 20.5 px wide gets a 21 px canvas.
				if (canvas.width < w || canvas.height < h) {
					canvas = new GXPEngine.Canvas((int)Math.Max((w + 1), 1), (int)Math.Max((h + 1), 1));
					canvas.SetOriginCenter();
				} else {
					canvas.Clear();
				}

				// result.X and result.Y are the local minimum, so origin equals minus that minimum and
				// the origin lands on the body origin inside the canvas.
				Vector2 min = pos.Clone();
				min.x += result.X;
				min.y += result.Y;

				Vector2 origin = pos - min;
				canvas.SetOrigin(origin.x, origin.y);
				canvas.SetXY(pos);
				canvas.rotation = (float)Util.ToDegrees(_body.Rotation);

				foreach (PointF[] v in vertices) {
					for (int i = 0; i < v.Length; i++) {
						PointF val = v[i];
						// Shifting by the box minimum puts the box's top-left at (0, 0). For a
						// square with vertices at ±10 px, result.X is -10, so (-10, -10) maps to
						// (0, 0) and the origin is (10, 10).
						val.X -= result.X;
						val.Y -= result.Y;
						v[i] = val;
					}
					if (ShapeDebugger.filled) graphics.FillPolygon(ShapeDebugger.brush, v);
					else graphics.DrawPolygon(ShapeDebugger.pen, v);
				}

				foreach (Circle circle in circles) {
					// Circle is a class, so shifting its bounds here changes the stored object.
					circle.bounds.X -= result.X;
					circle.bounds.Y -= result.Y;
					if (ShapeDebugger.filled) graphics.FillEllipse(ShapeDebugger.brush, circle.bounds);
					else graphics.DrawEllipse(ShapeDebugger.pen, circle.bounds);
				}
				};
		}

		public class Circle {
			public Vector2 center;
			public float radius;
			public RectangleF bounds;
		}
	}
}

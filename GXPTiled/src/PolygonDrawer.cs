/*
 * Draws a Tiled polygon onto its own Canvas sized to the polygon's bounding rectangle. The canvas
 * image is redrawn whenever filled, color or penWidth changes. Each Render moves the canvas to the
 * level-relative screen position and copies the rotation before drawing it.
 */
using System.Drawing;
using GXPEngine;
using GXPEngine.Core;
using GXPTiled.Loader;
using Red;

namespace GXPTiled {
	public class PolygonDrawer : GameObject {
		private Color _color = Color.White;
		private float _penWidth = 2;
		private Canvas _canvas;
		private Rectangle _bb;
		private Polygon _poly;
		private bool _filled = false;

		public bool filled {
			get => _filled;
			set {
				_filled = value;
				redraw();
			}
		}

		public Color color {
			get => _color;
			set {
				_color = value;
				redraw();
			}
		}

		public float penWidth {
			get => _penWidth;
			set {
				_penWidth = value;
				redraw();
			}
		}

		public Level level { get; private set; }

		public PolygonDrawer(Polygon p, Level level) {
			this.level = level;
			_poly = p;
			_bb = p.GetBoundingRectangle();
			Vector2 origin = p.origin;
			_canvas = new Canvas(_bb.Width, _bb.Height);
			_canvas.SetOrigin(origin.x, origin.y);
			redraw();
		}

		private void redraw() {
			// Clearing first makes each redraw replace the old image rather than paint over it.
			_canvas.graphics.Clear(Color.Transparent);
			if (filled) {
				using (SolidBrush brush = new SolidBrush(color))
					_canvas.graphics.FillPolygon(brush, _poly.AsPointArray());
			} else {
				using (Pen pen = new Pen(color, penWidth))
					_canvas.graphics.DrawPolygon(pen, _poly.AsPointArray());
			}
		}

		/// <summary>
		/// Width and height are those of the bounding rectangle, fixed at construction.
		/// </summary>
		public float width => _bb.Width;
		public float height => _bb.Height;

		public override void Render(GLContext glContext) {
			_canvas.SetXY(level.UpdateRelative(new Vector2(x, y)));
			_canvas.rotation = rotation;
			_canvas.Render(glContext);
		}
	}
}

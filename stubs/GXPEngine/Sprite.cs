// Stand-in for the GXPEngine game engine: sprites drawn from image files, animation sheets and
// canvases to draw on, all with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using GXPEngine.Core;
using Red;

namespace GXPEngine {
	public class Sprite : GameObject {
		private float originX, originY;
		private float red = 1, green = 1, blue = 1;

		public Texture2D texture { get; }
		public float alpha { get; set; } = 1;
		public bool mirrorX { get; set; }
		public bool mirrorY { get; set; }

		public Sprite(string path) : this(Texture2D.Load(path)) { }

		protected Sprite(Texture2D texture) {
			this.texture = texture;
		}

		protected virtual RectangleF frame => new RectangleF(0, 0, texture.width, texture.height);
		protected virtual bool mirrorDiagonal => false;

		/// <summary>The size on screen, so it follows the scale.</summary>
		public int width {
			get => (int)Math.Round(Math.Abs(frame.Width * scaleX));
			set => scaleX = value / frame.Width;
		}

		public int height {
			get => (int)Math.Round(Math.Abs(frame.Height * scaleY));
			set => scaleY = value / frame.Height;
		}

		public void SetOrigin(float x, float y) {
			originX = x;
			originY = y;
		}

		public void SetOrigin(Vector2 origin) => SetOrigin(origin.x, origin.y);

		public void SetOriginCenter() => SetOrigin(frame.Width / 2, frame.Height / 2);

		/// <summary>A tint, each channel from 0 to 1.</summary>
		public void SetColor(float r, float g, float b) {
			red = r;
			green = g;
			blue = b;
		}

		/// <summary>Whether a screen point falls on the sprite, through its parents' transforms.</summary>
		public bool HitTestPoint(float x, float y) {
			Matrix m = WorldMatrix();
			if (!m.IsInvertible) return false;
			m.Invert();
			PointF[] p = { new PointF(x, y) };
			m.TransformPoints(p);
			float lx = p[0].X + originX, ly = p[0].Y + originY;
			return lx >= 0 && ly >= 0 && lx < frame.Width && ly < frame.Height;
		}

		public override void Render(GLContext glContext) {
			Graphics g = glContext.graphics;
			RectangleF source = frame;
			float w = source.Width, h = source.Height;
			// Where the source's top left, top right and bottom left corners land, after the flips.
			PointF Corner(float u, float v) {
				if (mirrorDiagonal) {
					float t = u * w / h;
					u = v * h / w;
					v = t;
				}
				if (mirrorX) u = w - u;
				if (mirrorY) v = h - v;
				return new PointF(u - originX, v - originY);
			}
			PointF[] corners = { Corner(0, 0), Corner(w, 0), Corner(0, h) };

			WorldMatrix().TransformPoints(corners);
			if (alpha >= 1 && red >= 1 && green >= 1 && blue >= 1) {
				g.DrawImage(texture.bitmap, corners, source, GraphicsUnit.Pixel);
			} else {
				ColorMatrix color = new ColorMatrix { Matrix00 = red, Matrix11 = green, Matrix22 = blue, Matrix33 = Math.Max(0, alpha) };
				using (ImageAttributes attributes = new ImageAttributes()) {
					attributes.SetColorMatrix(color);
					g.DrawImage(texture.bitmap, corners, source, GraphicsUnit.Pixel, attributes);
				}
			}
		}
	}

	/// <summary>A sprite sheet of equal frames, with margin and spacing as a Tiled tileset image has them.</summary>
	public class AnimationSprite : Sprite {
		private readonly int columns, rows, frames;
		private int currentFrame;

		public int margin { get; set; }
		public int spacing { get; set; }
		/// <summary>Tiled's diagonal flip.</summary>
		public bool mirrorXY { get; set; }

		public AnimationSprite(string path, int columns, int rows, int frames) : base(path) {
			this.columns = Math.Max(1, columns);
			this.rows = Math.Max(1, rows);
			this.frames = frames;
		}

		public void SetFrame(int frame) {
			currentFrame = frames > 0 ? ((frame % frames) + frames) % frames : 0;
		}

		protected override bool mirrorDiagonal => mirrorXY;

		protected override RectangleF frame {
			get {
				float w = (texture.width - 2 * margin - (columns - 1) * spacing) / (float)columns;
				float h = (texture.height - 2 * margin - (rows - 1) * spacing) / (float)rows;
				int col = currentFrame % columns, row = currentFrame / columns;
				return new RectangleF(margin + col * (w + spacing), margin + row * (h + spacing), w, h);
			}
		}
	}

	/// <summary>A sprite over a blank, transparent bitmap that can be drawn on.</summary>
	public class Canvas : Sprite {
		public Graphics graphics { get; }

		public Canvas(int width, int height) : base(new Texture2D(new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb))) {
			graphics = Graphics.FromImage(texture.bitmap);
		}

		public void Clear() {
			graphics.Clear(Color.Transparent);
		}

		public void SetOriginCenterBottom() => SetOrigin(texture.width / 2f, texture.height);

		/// <summary>
		/// Draws the text centred on a point, wrapped to the canvas's width. The font is made again by
		/// its family's name: libgdiplus draws empty boxes for a font from a private collection.
		/// </summary>
		public void DrawCenteredString(Vector2 at, string text, Font font, Brush brush) {
			RectangleF area = new RectangleF(at.x - texture.width / 2f, at.y - texture.height / 2f, texture.width, texture.height);
			using (Font named = new Font(font.FontFamily.Name, font.Size, font.Style, font.Unit))
			using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center }) {
				graphics.DrawString(text, named, brush, area, format);
			}
		}
	}
}

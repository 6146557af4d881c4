// Stand-in for the GXPEngine game engine: GXPEngine.Core's texture and drawing context, over
// System.Drawing.
using System.Collections.Generic;
using System.Drawing;

namespace GXPEngine.Core {
	public class Texture2D {
		private static readonly Dictionary<string, Bitmap> loaded = new Dictionary<string, Bitmap>();

		public Bitmap bitmap { get; }
		public int width => bitmap.Width;
		public int height => bitmap.Height;

		public Texture2D(Bitmap bitmap) {
			this.bitmap = bitmap;
		}

		/// <summary>Images are loaded once a path and shared, as sprites of one file draw alike.</summary>
		public static Texture2D Load(string path) {
			if (!loaded.TryGetValue(path, out Bitmap bitmap)) {
				bitmap = new Bitmap(path);
				loaded[path] = bitmap;
			}
			return new Texture2D(bitmap);
		}
	}

	/// <summary>What Render draws into: the frame's Graphics.</summary>
	public class GLContext {
		public Graphics graphics { get; }

		public GLContext(Graphics graphics) {
			this.graphics = graphics;
		}
	}
}

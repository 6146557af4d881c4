/*
 * Draws one map cell or tile object using the level's single shared tileset sprite. Every Render
 * sets that sprite's origin, size, flips, scale, frame and position from this tile and then draws
 * it. The tile's TileData decides the frame, and Tick advances it through the owning animation's
 * frames.
 */
using GXPEngine;
using GXPEngine.Core;
using Red;

namespace GXPTiled {

	public class Tile : GameObject {

		private AnimationSprite sprite {
			get => _sprite;
			set {
				_sprite = value;
				// Size is copied from the sprite, i.e. one tileset frame; a level without a
				// tileset has no sprite, and reading its rotation throws.
				_rotation = _sprite.rotation;
				_width = _sprite.width;
				_height = _sprite.height;
			}
		}

		private Vector2 _origin = new Vector2(0, 0);
		private AnimationSprite _sprite;
		private int _width;
		private int _height;
		public bool flipHorizontal { get; set; }
		public bool flipVertical { get; set; }
		public bool flipDiagonal { get; set; }
		public int width { get => _width; set => _width = value; }
		public int height { get => _height; set => _height = value; }
		public Texture2D? texture { get => sprite.texture; }
		private int _currentFrame;

		public Vector2 origin { get => _origin; set => _origin = value; }
		public TileData type { get; private set; }
		public Level level { get; private set; }
		
		public Properties properties { get; internal set; }

		public Tile(TileData data) {
			level = data.level;
			type = data;
			sprite = level.tileSprite;
			_currentFrame = data.id;
		}

		public virtual void Initialize() {}

		public override void Render(GLContext glContext) {
			sprite.SetOrigin(origin.x, origin.y);
			sprite.rotation = rotation;
			sprite.width = width;
			sprite.height = height;
			sprite.mirrorX = flipHorizontal;
			sprite.mirrorY = flipVertical;
			sprite.mirrorXY = flipDiagonal;
			sprite.scaleX = scaleX;
			sprite.scaleY = scaleY;
			// Ids are 1-based, sprite frames 0-based.
			sprite.SetFrame(type.id - 1);
			sprite.SetXY(level.UpdateRelative(GetXY()));
			sprite.Render(glContext);
		}

		public override void Tick() {
			UpdateAnimation();
		}

		public void UpdateAnimation() {
			if (!type.IsAnimation()) {
				return;
			}

			// E.g. with a frame time of 30 the frame changes on every 30th tick.
			if (Time.ticks % type.GetAnimationTime() != 0)
				return;

			int[] frames = type.GetFrames();
			// E.g. frames 6, 7, 5: at 7 the next is 5, and at 5 it wraps to 6; a current frame not
			// in the list stays unchanged.
			for (int i = 0; i < frames.Length; i++) {
				if (frames[i] == _currentFrame) {
					if (i + 1 >= frames.Length) {
						_currentFrame = frames[0];
						break;
					}

					_currentFrame = frames[i + 1];
					break;
				}
			}

			type = level.tiles[_currentFrame];
		}
	}
}

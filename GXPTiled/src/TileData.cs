/*
 * Describes one tile id of a level with its properties and animation. An animation is stored on
 * its first tile, the owner, with frame ids and frame time. LoadAnimation points every frame tile
 * at that owner, so any frame answers IsAnimation, GetFrames and GetAnimationTime with the owner's
 * values.
 */
using GXPTiled.Loader;

namespace GXPTiled {
	public class TileData {
		private TileData? _animationOwner;
		private int[] _frames;
		private int _frameTime;
		
		public Level level { get; private set; }
		public int id { get; private set; }
		public Properties properties { get; private set; }

		public TileData(TiledTile tile, Level level) {
			// Tiled ids start at 0, ids here at 1.
			id = tile.id + 1;
			properties = new Properties(tile.properties);
			this.level = level;
		}

		public TileData(int id, Level level) {
			this.id = id;
			this.level = level;
			properties = new Properties();
		}

		public void LoadAnimation(int frameTime, params int[] frames) {
			foreach (int frame in frames) {
				if (level.tiles.ContainsKey(frame)) {
					level.tiles[frame]._animationOwner = this;
				}
			}

			this._animationOwner = this;

			this._frames = frames;
			this._frameTime = frameTime;
		}

		public bool IsAnimation() {
			return GetAnimationOwner() != null;
		}

		public int[]? GetFrames() {
			TileData? animOwner = GetAnimationOwner();
			return animOwner == null ? null : animOwner._frames;
		}

		public int GetAnimationTime() {
			TileData? animOwner = GetAnimationOwner();
			return animOwner == null ? -1 : animOwner._frameTime;
		}

		public TileData? GetAnimationOwner() {
			return this._animationOwner;
		}
	}
}

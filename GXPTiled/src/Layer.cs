/*
 * Builds the drawable tiles of one tile layer of a Level. Each cell's gid is split into three flip
 * flags and a tile id, and the id is looked up in the level's TileData table. A Tile is then made
 * through the level's loader, or as a plain Tile if the loader returns null. Tiles are placed on a
 * grid of the map's tile size and added to the game, and zIndex and Destroy act on every non-null
 * tile together.
 */
using GXPEngine;
using GXPTiled.Loader;

namespace GXPTiled {
	public class Layer {
		public string? name { get; set; }
		
		/*
		 * Bit on position 32: horizontal flip flag
		 * Bit on position 31: vertical flip flag
		 * Bit on position 30: diagonal flip flag
		 */
		private const uint FLIPPED_HORIZONTALLY_FLAG = 0x80000000;
		private const uint FLIPPED_VERTICALLY_FLAG = 0x40000000;
		private const uint FLIPPED_DIAGONALLY_FLAG = 0x20000000;

		public Tile[,] tiles { get; private set; }
		public Level level { get; private set; }

		private int _zIndex = 0;
		public int zIndex {
			get => _zIndex;
			set {
				_zIndex = value;
				foreach (Tile? tile in tiles) {
					if (tile != null) {
						tile.zIndex = value;
					}
				}
			}
		}

		public Layer(TiledLayer layer, Level level) {
			this.level = level;
			name = layer.name;
			int tileWidth = level.raw!.tileWidth;
			int tileHeight = level.raw!.tileHeight;

			int height = layer.array.GetLength(0);
			int width = layer.array.GetLength(1);
			tiles = new Tile[width, height];

			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					// Gids are read as long because a set horizontal flag, 0x80000000, is above
					// the int range; e.g. 0x80000005 gives fh true and tile id 5 after the mask
					// below.
					long val = layer.array[y, x];

					bool fh = (val & FLIPPED_HORIZONTALLY_FLAG) != 0;
					bool fv = (val & FLIPPED_VERTICALLY_FLAG) != 0;
					bool fd = (val & FLIPPED_DIAGONALLY_FLAG) != 0;
					val = val & ~(FLIPPED_HORIZONTALLY_FLAG | FLIPPED_VERTICALLY_FLAG | FLIPPED_DIAGONALLY_FLAG);

					if (val != 0) {
						TileData data = level.tiles[(int) val];
						Tile tile = level.loader.LoadTile(data);
						if (tile == null)
							tile = new Tile(data);

						tile.zIndex = zIndex;

						tile.flipHorizontal = fh;
						tile.flipVertical = fv;
						tile.flipDiagonal = fd;

						tile.SetXY(x * tileWidth, y * tileHeight);
						Game.game.Add(tile);
						tiles[x, y] = tile;
					}
				}
			}
		}

		public void Destroy() {
			foreach (Tile? tile in tiles) {
				if (tile != null) {
					tile.Destroy();
				}
			}
		}
	}
}

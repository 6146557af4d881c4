/*
 * Loads a Tiled map into a GameObject. The constructor reads the map, fills a table of TileData
 * keyed by 1-based tile id, builds the shared tileset sprite and sets up tile animations from tile
 * properties. Load must be called afterwards: it adds the level to the game and turns each map
 * layer, in file order, into a Layer or ObjectLayer with consecutive z indices. Each layer
 * registers a callback in zIndexer, so setting zIndex later renumbers every layer from the new
 * base and records the highest index as zIndexEnd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GXPEngine;
using GXPEngine.Core;
using GXPTiled.Loader;
using Red;

namespace GXPTiled {
	public class Level : GameObject {
		public Vector2 origin { get; set; } = new Vector2(0,0);
		public Dictionary<int, TileData> tiles { get; private set; } = new Dictionary<int, TileData>();
		public List<Layer> layers { get; private set; } = new List<Layer>();
		public List<ObjectLayer> objectLayers { get; private set; } = new List<ObjectLayer>();
		public TiledMap? raw { get; private set; }
		public TiledLoader loader { get; set; } = new StandardTiledLoader();
		public AnimationSprite tileSprite { get; private set; }

		/// <summary>
		/// Each callback gets the level's base index, renumbers its layer and returns the highest
		/// index it reaches: a tile layer its own index, an object layer its zIndexMax.
		/// </summary>
		private event Func<int,int> zIndexer;
		private int _zIndex;
		private int _zIndexEnd;

		public override int zIndex {
			get => _zIndex;
			set {
				_zIndex = value;
				int max = _zIndex;
				if (zIndexer != null) {
					// E.g. base 10 with a tile layer, an object layer of three objects and another
					// tile layer gives indices 10, 11 to 13 and 14, so zIndexEnd is 14.
					foreach (Func<int,int> z in zIndexer.GetInvocationList()) {
						max = Math.Max(max, z(_zIndex));
					}
				}
				_zIndexEnd = max;
			}
		}

		/// <summary>
		/// Moves the whole level so the end index lands on the requested value.
		/// </summary>
		public int zIndexEnd {
			get => _zIndexEnd;
			set {
				// E.g. with zIndex 10 and zIndexEnd 14, setting zIndexEnd to 20 sets zIndex to 16.
				zIndex = zIndex + (value - _zIndexEnd);
			}
		}

		public void SetOriginCenter() {
			origin = new Vector2(width / 2, height / 2);
		}

		/// <summary>
		/// The span from the leftmost left edge to the rightmost right edge of all tiles and sized
		/// objects, not the distance from the level position; with none of them the sentinels are
		/// never replaced and the result is negative infinity.
		/// </summary>
		public float width {
			get {
				float min = float.MaxValue;
				float max = float.MinValue;

				foreach (Layer layer in layers) {
					Tile?[,] tiles = layer.tiles;
					int width = tiles.GetUpperBound(0);
					int height = tiles.GetUpperBound(1);

					for (int x = tiles.GetLowerBound(0); x <= width; x++) {
						for (int y = tiles.GetLowerBound(1); y <= height; y++) {
							Tile? tile = tiles[x, y];
							if (tile != null) {
								min = Math.Min(min, tile.x);
								max = Math.Max(max, tile.x + tile.width);
							}
						}
					}
				}

				foreach (ObjectLayer objectLayer in objectLayers) {
					foreach (GameObject obj in objectLayer.objects.OfType<GameObject>()) {
						if (obj != null) {
							// Objects contribute only if they expose a public float field named
							// "width".
							FieldInfo f = obj.GetType().GetField("width");
							if (f == null || f.FieldType != typeof(float))
								continue;
							min = Math.Min(min, obj.x);
							float w = (float)f.GetValue(obj);
							max = Math.Max(max, obj.x + w);
						}
					}
				}

				return max - min;
			}
		}

		/// <summary>
		/// Same measure along y, using object fields named "height".
		/// </summary>
		public float height {
			get {
				float min = float.MaxValue;
				float max = float.MinValue;

				foreach (Layer layer in layers) {
					Tile?[,] tiles = layer.tiles;
					int width = tiles.GetUpperBound(0);
					int height = tiles.GetUpperBound(1);

					for (int x = tiles.GetLowerBound(0); x <= width; x++) {
						for (int y = tiles.GetLowerBound(1); y <= height; y++) {
							Tile? tile = tiles[x, y];
							if (tile != null) {
								min = Math.Min(min, tile.y);
								max = Math.Max(max, tile.y + tile.height);
							}
						}
					}
				}

				foreach (ObjectLayer objectLayer in objectLayers) {
					foreach (GameObject obj in objectLayer.objects.OfType<GameObject>()) {
						if (obj != null) {
							FieldInfo f = obj.GetType().GetField("height");
							if (f == null || f.FieldType != typeof(float))
								continue;
							min = Math.Min(min, obj.y);
							float h = (float)f.GetValue(obj);
							max = Math.Max(max, obj.y + h);
						}
					}
				}

				return max - min;
			}
		}

		/// <summary>
		/// Result is vec shifted by the level's position minus origin; e.g. (32, 0) with the level
		/// at (100, 50) and origin (40, 20) becomes (92, 30).
		/// </summary>
		protected internal Vector2 UpdateRelative(Vector2 vec) {
			vec.Add(GetXY()).Subtract(this.origin);
			return vec;
		}

		public Level() {
		}

		public Level(string path) {
			raw = TiledMap.FromFile(path);

			TiledTileset tileset = raw.tileSet;
			int tsw = raw.width;
			int tsh = raw.height;
			// Without a tileset the id range falls back to the map's cell count.
			int max = tsw * tsh;

			if (tileset != null) {
				// With a tileset, ids cover every cell of the tileset image; e.g. a 256x128 image
				// of 32x32 tiles gives 8 by 4, ids 1 to 32.
				tsw = tileset.image!.width / tileset.tileWidth;
				tsh = tileset.image.height / tileset.tileHeight;
				max = tsw * tsh;
				
				if (tileset.tiles != null && tileset.tiles.Count > 0) {
					foreach (TiledTile tileSetTile in tileset.tiles) {
						// Tiles declared in the tileset keep their properties; the loop below only
						// fills the ids not already taken, with empty properties.
						tiles[tileSetTile.id + 1] = new TileData(tileSetTile, this);
					}
				}
			}

			for (int y = 0; y < tsh; y++) {
				for (int x = 0; x < tsw; x++) {
					// Row-major and 1-based: column 2 of row 1 in an 8-wide tileset is id 1*8+2+1
					// = 11.
					int pos = y * tsw + x + 1;
					if (!tiles.ContainsKey(pos)) {
						tiles[pos] = new TileData(pos, this);
					}
				}
			}

			if (tileset != null) {
				tileSprite = new AnimationSprite(tileset.image!.source!, tsw, tsh, max) {
					margin = tileset.margin,
					spacing = tileset.spacing
				};
			}

			// Key 0 is never present, so work starts at id 1; tiles already made frames of an
			// earlier animation are skipped by the IsAnimation check.
			for (int i = 0; i <= max; i++) {
				if (tiles.ContainsKey(i)) {
					TileData tile = tiles[i];
					if (!tile.IsAnimation()) {
						const string NEXT_FRAMES_CSV_KEY = "animationNextFrames";
						const string NEXT_TILES_KEY = "animationNextTiles";
						const string ANIMATION_TIME_KEY = "animationTime";

						// Frame time defaults to 30 ticks unless animationTime is set.
						int animationTime = 30;
						if (tile.properties.Has(ANIMATION_TIME_KEY)) {
							animationTime = tile.properties.GetInt(ANIMATION_TIME_KEY);
						}

						if (tile.properties.Has(NEXT_TILES_KEY)) {
							int nextTiles = tile.properties.GetInt(NEXT_TILES_KEY);

							// animationNextTiles counts the following ids; e.g. id 5 with a value
							// of 3 animates through 5, 6, 7, 8.
							int[] next = new int[1 + nextTiles];
							for (int j = 0; j < next.Length; j++) {
								next[j] = tile.id + j;
							}

							tile.LoadAnimation(animationTime, next);
						} else if (tile.properties.Has(NEXT_FRAMES_CSV_KEY)) {
							// Tiled gids are saved with offset of 1, as 0 means empty tile
							// We will be working with the real ids, so we add 1 here.
							int[] next = tile
								.properties
								.GetIntCSV(NEXT_FRAMES_CSV_KEY)
								.Concat(new[] { tile.id - 1 })
								.ToArray();

							// E.g. id 5 with animationNextFrames "5,6" gives 5, 6, 4 and then 6,
							// 7, 5, so the tile itself is the last frame.
							for (int j = 0; j < next.Length; j++) {
								next[j] = next[j] + 1;
							}

							tile.LoadAnimation(animationTime, next);
						}
					}
				}
			}
		}

		public void Load() {
			game.Add(this);
			int zIndex = this.zIndex;

			foreach (object layerObj in raw!.layers) {
				// The layer's distance from the level's base index at load time; its callback
				// keeps this gap whenever the base changes.
				int indexAdded = zIndex - this.zIndex;
				if (layerObj is TiledLayer) {
					Layer layer = new Layer(layerObj as TiledLayer, this);
					this.zIndexer += newIndex => {
						layer.zIndex = newIndex + indexAdded; // Update layer based on latest render order, + requested offset.
						return layer.zIndex; // zIndex of next layer (our current layer) 
					};
					layer.zIndex = zIndex; // Fetch current provided zIndex is our layer
					zIndex++; // For next layer.
					layers.Add(layer);

					Tile?[,] tiles = layer.tiles;
					int width = tiles.GetUpperBound(0);
					int height = tiles.GetUpperBound(1);

					for (int x = tiles.GetLowerBound(0); x <= width; x++) {
						for (int y = tiles.GetLowerBound(1); y <= height; y++) {
							Tile? tile = tiles[x, y];
							if (tile != null) {
								// Tiles become children of the level here; the Layer constructor
								// has already added them to the game.
								AddChild(tile);
							}
						}
					}
				} else if (layerObj is TiledObjectGroup) {
					ObjectLayer layer = new ObjectLayer(layerObj as TiledObjectGroup, this);
					this.zIndexer += newIndex => {
						layer.zIndex = newIndex + indexAdded; // Update layer based on latest render order, + requested offset.
						return layer.zIndexMax; // max zIndex of next layer.
					};
					layer.zIndex = zIndex; // Fetch current provided zIndex is our layer
					// An object layer takes one index per object, so the next layer starts at its
					// zIndexMax.
					zIndex = layer.zIndexMax;
					objectLayers.Add(layer);
				}
			}
			// Reassigning the same value runs every callback once, so _zIndexEnd covers all layers
			// just added.
			this.zIndex = this.zIndex;
		}

		public override void Destroy() {
			base.Destroy();
		}
	}
}

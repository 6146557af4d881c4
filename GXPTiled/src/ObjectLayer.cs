/*
 * Builds the objects of one Tiled object group. Objects with a gid become Tiles that are sized,
 * rotated and placed from the object. Objects with polylines come from the loader's
 * LoadPolygonObject or, if it returns null, a PolygonDrawer styled by the filled, penWidth and
 * color properties, and other objects are skipped. Every created object is kept in objects with
 * its Properties, and setting zIndex renumbers them consecutively.
 */
using System.Collections.Generic;
using System.Drawing;
using GXPEngine;
using GXPEngine.IGameObject;
using GXPTiled.Loader;
using Red;

namespace GXPTiled {
	public class ObjectLayer {
		public string name { get; set; }

		private int _zIndex = 0;
		private int _zIndexMax = 0;

		/// <summary>
		/// Objects get consecutive indices starting at the layer's zIndex; zIndexMax is the index
		/// after the last one, where the next layer starts.
		/// </summary>
		public int zIndex {
			get => _zIndex;
			set {
				_zIndex = value;
				int i = 0;
				foreach (var o in objects) {
					((ZIndexable)o).zIndex = value + i++;
				}
				_zIndexMax = value + i;
			}
		}

		public int zIndexMax {
			get => _zIndexMax;
			set {
				// Shifts every object's index by the same amount so the end lands on value.
				zIndex = zIndex + (value - zIndexMax);
			}
		}

		public List<IObject> objects = new List<IObject>();
		private Dictionary<IObject, Properties> properties = new Dictionary<IObject, Properties>();

		public ObjectLayer(TiledObjectGroup group, Level level) {
			name = group.name;

			// zIndex is still 0 here, so objects start at 0, 1, 2 in file order until Level.Load
			// sets the layer's zIndex.
			int offset = 0;
			foreach (TiledObject tiledObj in group.objects) {
				Properties props = new Properties(tiledObj.properties);

				if (tiledObj.gid > 0) {
					// Tile
					TileData data = level.tiles[tiledObj.gid];
					Tile tile = level.loader.LoadTile(data);
					if (tile == null)
						tile = new Tile(data);

					// Scales the tile frame to the object's size; e.g. a 64x32 object over a 32x32
					// frame gives scales 2 and 1.
					tile.scaleX = tiledObj.width / tile.width;
					tile.scaleY = tiledObj.height / tile.height;
					tile.rotation = tiledObj.rotation;
					// Tiled anchors tile objects at their bottom-left corner, hence an origin at
					// the object's height.
					tile.origin = new Vector2(0, tiledObj.height);
					tile.SetXY(level.UpdateRelative(new Vector2(tiledObj.x, tiledObj.y)));
					tile.zIndex = zIndex + offset++;
					tile.properties = props;
					tile.Initialize();

					objects.Add(tile);
					level.AddChild(tile);
					Game.game.Add(tile);
					properties.Add(tile, props);
				} else if (tiledObj.polylines != null) {
					IObject? loadedObj = level.loader.LoadPolygonObject(tiledObj.polylines);
					if (loadedObj == null) {
						PolygonDrawer p = new PolygonDrawer(new Polygon(tiledObj.polylines.vertices), level);

						const string filledKey = "filled";
						const string colorKey = "color";
						const string penWidthKey = "penWidth";
						
						if (props.Has(filledKey)) {
							p.filled = props.GetBoolean(filledKey);
						}

						// Pen width only matters for an outline, so it is read only for unfilled
						// polygons.
						if (!p.filled && props.Has(penWidthKey)) {
							p.penWidth = props.GetFloat(penWidthKey);
						}

						if (props.Has(colorKey)) {
							// color is "r,g,b" or "r,g,b,a" in 0 to 255, opaque white by default;
							// e.g. "255,0,0,128" is half-transparent red, and fewer than three
							// values leave white.
							float[] color = props.GetFloatCSV(colorKey);
							int r = 0xFF, g = 0xFF, b = 0xFF, a = 0xFF;
							if (color.Length >= 3) {
								r = (int) color[0];
								g = (int) color[1];
								b = (int) color[2];
							}

							if (color.Length >= 4) {
								a = (int) color[3];
							}

							p.color = Color.FromArgb(a, r, g, b);
						}

						loadedObj = p;
					}

					if (loadedObj is IRotatable rotatable) {
						rotatable.rotation = tiledObj.rotation;
					}
					
					((IPositionable)loadedObj).SetXY(new Vector2(tiledObj.x,tiledObj.y));
					((ZIndexable)loadedObj).zIndex = zIndex + offset++;

					objects.Add(loadedObj);
					if (loadedObj != null) {
						// Polygon objects are not made children of the level here, so they are
						// destroyed through the level's OnDestroy event.
						level.OnDestroy += () => { ((IDestroyable)loadedObj).Destroy(); };
					}

					Game.game.Add(loadedObj);
					properties.Add(loadedObj, props);
				}
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for an object not created by this layer.
		/// </summary>
		public Properties GetProperties(IObject objectInLayer) => properties[objectInLayer];
	}
}

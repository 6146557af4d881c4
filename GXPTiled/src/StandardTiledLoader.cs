/*
 * Default loader; returning null makes Layer and ObjectLayer build a plain Tile or PolygonDrawer.
 */
using GXPEngine;
using GXPEngine.IGameObject;
using GXPTiled.Loader;

namespace GXPTiled {
	public class StandardTiledLoader : TiledLoader {

		public IObject LoadPolygonObject(TiledPolyline polylines) {
			return null;
		}

		public Tile LoadTile(TileData data) {
			return null;
		}
	}
}

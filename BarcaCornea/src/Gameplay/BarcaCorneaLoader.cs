/*
 * Turns a Tiled polyline into a physics polygon that is added to the running game, and loads no
 * tiles: LoadTile returns null for every tile.
 */
using GXPEngine;
using GXPTiled;
using GXPhysics;
using GXPTiled.Loader;
using Red;

namespace BarcaCornea.Gameplay {
    public class BarcaCorneaLoader : TiledLoader {
        public GXPEngine.IGameObject.IObject LoadPolygonObject(TiledPolyline poly) {
            float[] array = poly.vertices;
            // The vertex array holds x, y pairs, so [0,0, 10,0, 10,5] becomes three vertices.
            Vector2[] vertices = new Vector2[array.Length / 2];

            for (int i = 0; i < array.Length; i += 2) {
                float x = array[i];
                float y = array[i + 1];
                Vector2 pos = new Vector2(x, y);
                vertices[i/2] = pos;
            }
            PhysicsPolygon result = new PhysicsPolygon(vertices);
            Game.game.Add(result);
            return result;
        }

        public Tile LoadTile(TileData data) {
            return null;
        }
    }
}

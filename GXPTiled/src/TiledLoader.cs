/*
 * Declares the hooks that turn parsed tile data and polylines into engine tiles and objects.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Red;
using GXPEngine;
using GXPEngine.Core;
using GXPTiled.Loader;
using Rectangle = System.Drawing.Rectangle;

namespace GXPTiled
{
    public interface TiledLoader
    {
        Tile LoadTile(TileData data);
        GXPEngine.IGameObject.IObject LoadPolygonObject(TiledPolyline polylines);
    }
}

/*
 * Maps the XML of a Tiled .tmx map onto plain classes through XmlSerializer attributes, and reads
 * or writes a whole map with FromFile and ToFile. The root TiledMap holds the map and tile sizes,
 * one tileset, and a mixed list of tile layers and object groups. Objects can carry a polyline and
 * name/value properties. TiledPolyline keeps its points as the raw attribute string and parses
 * them into a flat coordinate array each time vertices is read. Attributes missing from the file
 * leave numeric fields at zero and string fields null.
 */
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

namespace GXPTiled.Loader
{
    [XmlRoot(ElementName = "map")]
    public class TiledMap
    {
        [XmlAttribute("orientation")] public string orientation;
        [XmlAttribute("renderorder")] public string renderOrder;
        [XmlAttribute("width")] public int width;
        [XmlAttribute("height")] public int height;
        [XmlAttribute("tilewidth")] public int tileWidth;
        [XmlAttribute("tileheight")] public int tileHeight;
        [XmlElement("tileset")] public TiledTileset tileSet;
        /// <summary>
        /// Both element names feed this one list, so tile layers and object groups keep the order
        /// they have in the file, and callers must check each entry's runtime type.
        /// </summary>
        [XmlElement(ElementName = "layer", Type = typeof(TiledLayer))]
        [XmlElement(ElementName = "objectgroup", Type = typeof(TiledObjectGroup))]
        public List<object> layers;

        /// <summary>
        /// Creates a TiledMap from a .tmx file.
        /// </summary>
        /// <param name="path">Path to a .tmx file</param>
        public static TiledMap FromFile(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TiledMap));
            // FileMode.Open throws when no file exists at path, and the using block closes the
            // stream once deserializing ends.
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                TiledMap map = serializer.Deserialize(stream) as TiledMap;
                return map;
            }
        }

        /// <summary>
        /// Exports the TiledMap to a .tmx file.
        /// </summary>
        /// <param name="path">Path to a .tmx file</param>
        public static void ToFile(TiledMap map, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TiledMap));
            // FileMode.Create replaces any file already at path.
            FileStream stream = new FileStream(path, FileMode.Create);
            serializer.Serialize(stream, map);
            stream.Close();
        }
    }

    [XmlRoot(ElementName = "object")]
    public class TiledObject
    {
        [XmlAttribute("id")] public int id;
        [XmlAttribute("gid")] public int gid;
        [XmlAttribute("x")] public float x;
        [XmlAttribute("y")] public float y;
        [XmlAttribute("width")] public float width;
        [XmlAttribute("height")] public float height;
        /// <summary>
        /// A missing rotation attribute reads as 0.
        /// </summary>
        [XmlAttribute("rotation")] public float rotation;
        [XmlElement("polyline")] public TiledPolyline polylines;
        /// <summary>
        /// Properties are read as an array of property children inside one properties element.
        /// </summary>
        [XmlArray("properties")] [XmlArrayItem("property")] public TiledProperty[] properties;
    }

    [XmlRoot("polyline")]
    public class TiledPolyline
    {
        [XmlAttribute("points")] public string points;

        /// <summary>
        /// Each read recomputes the array from points, two floats per space-separated pair, in x,y
        /// order. For example, "0,0 10,5" splits into "0,0" and "10,5" and yields {0, 0, 10, 5}.
        /// </summary>
        public float[] vertices
        {
            get
            {
                string[] pairs = points.Split(' ');
                float[] result = new float[pairs.Length * 2];
                for (int i = 0; i < pairs.Length; i++)
                {
                    int ii = i * 2;
                    string[] s = pairs[i].Split(',');
                    // Tiled writes a dot as the decimal separator whatever the locale.
                    result[ii] = float.Parse(s[0], CultureInfo.InvariantCulture);
                    result[ii + 1] = float.Parse(s[1], CultureInfo.InvariantCulture);
                }

                return result;
            }
        }
    }

    [XmlRoot("objectgroup")]
    public class TiledObjectGroup
    {
        [XmlAttribute("name")] public string name;
        /// <summary>
        /// Objects are listed in the order they appear in the group.
        /// </summary>
        [XmlElement("object")] public List<TiledObject> objects;

        public override string ToString()
        {
            return "TiledObjectLayer[" + name + "]";
        }
    }

    [XmlRoot("property")]
    public class TiledProperty
    {
        [XmlAttribute("name")] public string name;
        [XmlAttribute("value")] public string value;
    }

    [XmlRoot("tileset")]
    public class TiledTileset
    {
        [XmlAttribute("name")] public string name;

        [XmlAttribute("tilewidth")] public int tileWidth;

        [XmlAttribute("tileheight")] public int tileHeight;

        [XmlAttribute("spacing")] public int spacing;

        [XmlAttribute("margin")] public int margin;

        [XmlAttribute("tilecount")] public int tileCount;

        [XmlElement("image")] public TiledImage image;

        [XmlElement("tile")] public List<TiledTile> tiles;
    }

    [XmlRoot("tile")]
    public class TiledTile
    {
        [XmlAttribute("id")] public int id;

        /// <summary>
        /// Properties for one tile of the tileset, matched by id.
        /// </summary>
        [XmlArray("properties")] [XmlArrayItem("property")] public TiledProperty[] properties;
    }

    [XmlRoot("image")]
    public class TiledImage
    {
        [XmlAttribute("source")] public string source;

        [XmlAttribute("width")] public int width;

        [XmlAttribute("height")] public int height;
    }
}

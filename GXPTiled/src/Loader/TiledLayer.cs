/*
 * XML-mapped types for a Tiled tile layer. TiledLayer holds the name, size and the data element,
 * and TiledLayerData turns the element's CSV text into a grid of gids indexed [row, column].
 * TiledLayerData recomputes the grid on every access, while TiledLayer.array parses it once and
 * keeps the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GXPTiled.Loader {
    
    [XmlRoot("layer")]
    public class TiledLayer {

        [XmlAttribute("name")]
        public string name;
        [XmlAttribute("width")]
        public int width;
        [XmlAttribute("height")]
        public int height;
        
        [XmlElement("data")]
        public TiledLayerData layerData;

        [XmlIgnore]
        private long[,] _array;
        [XmlIgnore]
        public long[,] array {
	        get {
		        if (_array == null)
			        _array = layerData.array;
		        return _array;
	        }
        }

        public override string ToString() {
            return "TiledLayer[" + name + "]";
        }
    }
    
    [XmlRoot("data")]
    public class TiledLayerData {
        [XmlAttribute("encoding")]
        public string encoding;
        [XmlText]
        public string data;

        [XmlIgnore]
        internal long[,] array {
            get {
	            Console.WriteLine("DATA: " + data);
                // Empty lines, such as those around the text inside the data element, are dropped
                // so they do not count as rows.
                string[] split = data.Split('\n').Where(s => !String.IsNullOrEmpty(s)).ToArray();

                int height = split.Length;

                List<long>[] rows = new List<long>[height];

                int width = 0;

                for (int y = 0; y < split.Length; y++) {
                    string line = split[y];
                    // Empty cells are dropped, which absorbs the trailing comma Tiled CSV puts on
                    // each row but the last; e.g. "1,2,3," gives three cells.
                    string[] cells = line.Split(',').Where(s => !String.IsNullOrEmpty(s)).ToArray();
                    width = Math.Max(width, cells.Length);
                    List<long> row = rows[y] = new List<long>();
                    for (int x = 0; x < cells.Length; x++) {
                        // Values are long since a gid with the horizontal flip bit set exceeds the
                        // int range; Int64.Parse allows surrounding whitespace such as a carriage
                        // return.
                        row.Add(Int64.Parse(cells[x]));
                    }
                }

                // The grid is as wide as the longest row.
                long[,] array = new long[height, width];
                for (int y = 0; y < height; y++) {
                    List<long> row = rows[y];

                    // Every row must hold width entries; a shorter row throws when indexing it.
                    for (int x = 0; x < width; x++) {
                        array[y, x] = row[x];
                    }
                }

                return array;
            }
        }

        public override string ToString() {
            string str = "";
            // Parses the data again for printing.
            var arr = array;
            for (int y = 0; y < arr.GetLength(0); y++) {
                for (int x = 0; x < arr.GetLength(1); x++) {
                    var val = arr[y, x];
                    str += val + " ";
                    
                }
                str += "\n";
            }
            return "TileLayerData[\n" + str + "]";
        }
    }
}

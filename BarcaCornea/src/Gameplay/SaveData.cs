using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace BarcaCornea.Gameplay {
    /// <summary>
    /// What is kept between games: whether the sound is off, and the best stars of each level.
    /// </summary>
    [XmlRoot("save")]
    public class SaveData {
        const string path = "save.xml";

        private static SaveData instance;

        public static SaveData get {
            get {
                if (instance == null) {
                    instance = Load();
                }
                return instance;
            }
        }

        [XmlAttribute("muted")]
        public bool muted;
        /// <summary>
        /// Indexed by level; -1 while a level has never been won.
        /// </summary>
        [XmlArray("levels")]
        [XmlArrayItem("stars")]
        public List<int> stars = new List<int>();

        public int GetStars(int level) {
            return level < stars.Count ? stars[level] : -1;
        }

        /// <summary>
        /// Keeps the stars only when they beat what was saved.
        /// </summary>
        public void SetStars(int level, int value) {
            while (stars.Count <= level) {
                stars.Add(-1);
            }
            if (value > stars[level]) {
                stars[level] = value;
                Save();
            }
        }

        private static SaveData Load() {
            if (!File.Exists(path)) {
                return new SaveData();
            }
            XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
            FileStream fs = new FileStream(path, FileMode.Open);
            SaveData data = serializer.Deserialize(fs) as SaveData;
            fs.Close();
            return data;
        }

        public void Save() {
            XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
            FileStream fs = new FileStream(path, FileMode.Create);
            serializer.Serialize(fs, this);
            fs.Close();
        }
    }
}

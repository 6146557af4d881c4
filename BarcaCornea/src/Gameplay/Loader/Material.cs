/*
 * Holds the material table read from an XML list. Loading prefixes texture paths with the objects
 * folder and turns an empty inventory texture into null. Lookups by name search that shared list,
 * which stays empty until LoadMaterials runs. Saving writes copies with the prefix removed, so a
 * later load reads the same paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace BarcaCornea.Gameplay.Loader
{
    [XmlRoot("material")]
    public class Material
    {
        const string path = "levels/materials.xml";

        [XmlAttribute("name")]
        public string name;
        [XmlAttribute("texture")]
        public string texture;
        [XmlAttribute("texture-inventory")]
        public string inventoryTexture;
        [XmlAttribute("friction")]
        public float friction;
        [XmlAttribute("bouncyness")]
        public float bouncyness;
        [XmlAttribute("weight")]
        public float weight;

        /// <summary>
        /// Shared by every lookup; replaced as a whole by LoadMaterials.
        /// </summary>
        public static List<Material> materials = new List<Material>();

        public static Material GetMaterial(string name)
        {
            // Only the query is lowercased, so names in the file must be lowercase to match; no
            // match returns null.
            name = name.ToLower();
            foreach (var m in materials)
            {
                if (name.Equals(m.name))
                    return m;
            }
            return null;
        }

        public static void LoadMaterials()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<Material>));
            // FileMode.Open throws if the file does not exist.
            FileStream fs = new FileStream(path, FileMode.Open);
            var materials = serializer.Deserialize(fs) as List<Material>;
            fs.Close();

            materials.ForEach(m =>
            {
                // The main texture is always prefixed, even when empty.
                m.texture = "levels/objects/" + m.texture;
                if (!string.IsNullOrEmpty(m.inventoryTexture))
                    m.inventoryTexture = "levels/objects/" + m.inventoryTexture;
                else
                    m.inventoryTexture = null;
            });
            // The list is swapped in only after every path has been prefixed.
            Material.materials = materials;
        }

        /// <summary>
        /// Writes the list with the objects folder taken off the texture paths, as a load reads them.
        /// The list in memory keeps its prefixed paths.
        /// </summary>
        public static void SaveMaterials()
        {
            const string folder = "levels/objects/";
            // E.g. "levels/objects/crate.png" becomes "crate.png"; null and unprefixed paths pass
            // through unchanged.
            Func<string, string> unprefix = t => t != null && t.StartsWith(folder) ? t.Substring(folder.Length) : t;
            var saved = materials.ConvertAll(m =>
            {
                // Copies are changed so the list in memory keeps its prefixed paths.
                var copy = (Material)m.MemberwiseClone();
                copy.texture = unprefix(m.texture);
                copy.inventoryTexture = unprefix(m.inventoryTexture);
                return copy;
            });
            XmlSerializer serializer = new XmlSerializer(typeof(List<Material>));
            // FileMode.Create overwrites any existing file.
            FileStream fs = new FileStream(path, FileMode.Create);
            serializer.Serialize(fs, saved);
            fs.Close();
        }
    }
}

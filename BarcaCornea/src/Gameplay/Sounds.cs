using System.Collections.Generic;
using System.IO;
using GXPEngine;

namespace BarcaCornea.Gameplay {
    public static class Sounds {
        private static Dictionary<string, Sound> materialSounds = new Dictionary<string, Sound>();

        /// <summary>
        /// The sound of a material, from the file named after it; null when none is shipped.
        /// </summary>
        public static Sound ForMaterial(string material) {
            material = material.ToLower();
            if (!materialSounds.TryGetValue(material, out Sound sound)) {
                string path = "sounds/" + material + ".wav";
                sound = File.Exists(path) ? new Sound(path) : null;
                materialSounds[material] = sound;
            }
            return sound;
        }
    }
}

/*
 * Fixed in-game texts: a tutorial given as pairs of a line and its display seconds, and three
 * wordings of one warning about cargo let go over the water.
 */
namespace BarcaCornea.Gameplay {
    /// <summary>
    /// TUTORIAL mixes strings and floats in one object array, so a reader must cast even entries to
    /// string and odd entries to float.
    /// </summary>
    public static class Messages {
        /// <summary>
        /// Each line is followed by the seconds it stays on screen.
        /// </summary>
        public static readonly object[] TUTORIAL = {
            "Ahoy matey! The cargo on the right needs to go on me boat.", 4f,
            "Drag a piece out of the hold and let it go above the water.", 4f,
            "Every piece that ends up in the water costs ye a star!", 4f,
            "Empty the hold and keep it all aboard for five seconds to win.", 4f
        };

        public static readonly string[] PLACE_IN_WATER_WARNING = {
            "Not in the water, ye scallywag! Drop it above the waves.",
            "The fish don't need cargo, matey. Let go of it higher up!",
            "Arr, that belongs on the boat, not in the sea!"
        };
    }
}

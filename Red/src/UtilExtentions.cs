/*
 * Extension methods that shuffle or sample a list with Util.RANDOM and forward angle helpers to
 * Util.
 */
using System.Collections.Generic;

namespace Red {
    public static class UtilExtentions {
        public static void Shuffle<T>(this IList<T> list) {
            int remaining = list.Count;
            while (remaining > 1) {
                remaining--;
                // Fisher–Yates: each pass swaps the last unsettled slot with a random index at or
                // before it, so every order is equally likely.
                int randomIndex = Util.RANDOM.Next(remaining + 1);
                T temp = list[randomIndex];
                list[randomIndex] = list[remaining];
                list[remaining] = temp;
            }
        }

        public static T GetRandom<T>(this IList<T> list) {
            return list[Util.RANDOM.Next(list.Count)];
        }

        public static double NormalizeDegrees(this double degrees) {
            return Util.NormalizeDegrees(degrees);
        }

        public static double ToRadians(this double degrees) {
            return Util.ToRadians(degrees);
        }
    }
}

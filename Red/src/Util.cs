/*
 * Static helpers for angle conversion and wrapping, console printing, wall-clock time, rounding
 * and random numbers; the shared RANDOM instance is also drawn on by UtilExtentions and Vector2.
 */
using System;
using FarseerPhysics;

namespace Red {
    public class Util {
        private static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static readonly Random RANDOM = new Random();

        public static readonly double RAD_TO_DEG = 180 / Math.PI;
        public static readonly double DEG_TO_RAD = Math.PI / 180;

        public static double ToRadians(double degree) {
            return degree * DEG_TO_RAD;
        }

        public static double ToDegrees(double radians) {
            return radians * RAD_TO_DEG;
        }

        public static double NormalizeDegrees(double degrees) {
            // C# % keeps the dividend's sign, so adding 360 and taking % again maps -90 to 270 and
            // 450 to 90.
            return ((degrees % 360) + 360) % 360;
        }

        public static double NormalizeRadians(double radians) {
            double fullCircleLength = 2 * Math.PI;
            return ((radians % fullCircleLength) + fullCircleLength) % fullCircleLength;
        }
        
        public static double WrapValue(double value, double minWrap, double maxWrap) {
            double wrapSize = maxWrap - minWrap;
            // Shifts to a zero base, wraps into [0, wrapSize) as above and shifts back; for
            // -180..180, 190 becomes -170.
            return ((value - minWrap) % wrapSize + wrapSize) % wrapSize + minWrap;
        }
     
        public static void Print(object str) {
           Console.WriteLine(str);
        }

        public static void Print(object str, params object[] format) {
            // A null message prints as "null", and a null format array is replaced by an empty
            // one.
            Console.WriteLine(str == null ? "null" : str.ToString(), format == null ? new object[0] : format);
        }

        public static double CurrentTimeMilliseconds() {
            // Both sides are UTC, so the result does not depend on the local time zone.
            return (DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        public static double RoundOff(double doubleValue, float places) {
            double n = Math.Pow(10, places);
            // RoundOff(3.14159, 2) scales to 314.159, rounds to 314 and divides back to 3.14;
            // Math.Round rounds halves to even by default.
            return Math.Round(doubleValue * n) / n;
        }

        public static double Random(double min = 0.0, double max = 1.0) {
            double rand = RANDOM.NextDouble();
            
            double d = max - min;
            // NextDouble is below 1, so results run from min up to but not including max.
            rand = min + rand * d;
            return rand;
        }
    }
}

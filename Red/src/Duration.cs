/*
 * Stores a span of time as a double count of milliseconds and converts to and from the units in
 * Unit through UnitExtensions.GetValue, which gives the milliseconds in one of each unit. The
 * factories and the constructor multiply by that factor, while GetValue and the indexer getter
 * divide by it. Comparisons and arithmetic act on the raw millisecond counts.
 */
using System;

namespace Red {
    public static class UnitExtensions {
        public const int TICKS_PER_SECOND = 60;
        
        public static double GetValue(this Unit unit) {
            switch (unit) {
                // A tick is one sixtieth of a second, 1000.0 / 60 ≈ 16.67 ms; every other unit's
                // enum value is already its millisecond count.
                case Unit.TICK: return 1000.0 / TICKS_PER_SECOND;
                default: return (int)unit;
            }
        }
    }

    public struct Duration {
        /// <summary>
        /// Milliseconds; for example, Duration(Unit.MINUTE, 1.5) stores 1.5 × 60000 = 90000.
        /// </summary>
        private double value;

        public double this[Unit unit] {
            get {
                return GetValue(unit);
            }
            set {
                // Here value is the assigned amount, not the field: setting d[Unit.SECOND] = 3
                // stores 3000 ms.
                this.value = unit.GetValue() * value;
            }
        }

        public Duration(Unit unit, double amount) {
            value = amount * unit.GetValue();
        }
        
        public double GetValue(Unit unit) {
            // Divides by the unit factor, so Seconds(2).GetValue(Unit.MINUTE) gives 2000 / 60000 ≈
            // 0.033.
            return value / unit.GetValue();
        }
        //////////////////////
        //      STATIC      //
        //////////////////////
        public static bool operator <(Duration d1, Duration d2) {
            return d1.value < d2.value;
        }

        public static bool operator >(Duration d1, Duration d2) {
            return d1.value > d2.value;
        }

        public static bool operator <=(Duration d1, Duration d2) {
            return d1.value <= d2.value;
        }

        public static bool operator >=(Duration d1, Duration d2) {
            return d1.value >= d2.value;
        }

        public static bool operator ==(Duration d1, Duration d2) {
            // Exact double comparison, matching Equals and GetHashCode, so Seconds(1) equals
            // Millis(1000) but a value reached through a rounding step may not.
            return d1.value == d2.value;
        }

        public static bool operator !=(Duration d1, Duration d2) {
            return d1.value != d2.value;
        }

        public override int GetHashCode() {
            return this.value.GetHashCode();
        }

        public override bool Equals(object obj) {
            return obj is Duration && this.value.Equals(((Duration)obj).value);
        }

        public static Duration operator +(Duration d1, Duration d2) {
            return Millis(d1.value + d2.value);
        }

        public static Duration operator -(Duration d1, Duration d2) {
            return Millis(d1.value - d2.value);
        }

        /// <summary>
        /// The raw millisecond counts are combined and the result is read as milliseconds, so
        /// Seconds(2) / Seconds(1) gives Millis(2) and Seconds(2) * Seconds(1) gives
        /// Millis(2000000).
        /// </summary>
        public static Duration operator /(Duration d1, Duration d2) {
            return Millis(d1.value / d2.value);
        }

        public static Duration operator *(Duration d1, Duration d2) {
            return Millis(d1.value * d2.value);
        }

        public static Duration Milliseconds(double millis) {
            return Millis(millis);
        }

        public static Duration Millis(double millis) {
            return new Duration(Unit.MILLISECOND, millis);
        }

        public static Duration Ticks(double ticks) {
            return new Duration(Unit.TICK, ticks);
        }

        public static Duration Seconds(double seconds) {
            return new Duration(Unit.SECOND, seconds);
        }

        public static Duration Minutes(double minutes) {
            return new Duration(Unit.MINUTE, minutes);
        }

        public static Duration Hours(double hours) {
            return new Duration(Unit.HOUR, hours);
        }
    
        public static Duration Days(double days) {
            return new Duration(Unit.DAY, days);
        }

        public override string ToString() {
            return "Duration[" + this[Unit.MILLISECOND] + "ms]";
        }
    }
}

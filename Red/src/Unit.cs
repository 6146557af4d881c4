/*
 * Each unit's length in milliseconds; TICK's value is converted separately by
 * UnitExtensions.GetValue.
 */
namespace Red {
    public enum Unit {
        MILLISECOND = 1,
        
        TICK = -1,

        SECOND = 1000 * 1,

        MINUTE = 1000 * 60,

        HOUR = 1000 * 60 * 60,

        DAY = 1000 * 60 * 60 * 24
    }
}

/*
 * A mutable 2D float vector for geometry. Most instance methods change this vector in place and
 * return it for chaining, while the +, -, * and / operators work on a Clone of the left operand
 * and leave both inputs unchanged. Angles come from Atan2, and rotations use the standard rotation
 * formulas around ZERO or a given point. Implicit conversions let it stand in for XNA's Vector2
 * and for System.Drawing PointF and Point values.
 */
using System;

namespace Red {
    public class Vector2 {
        private float _x;
        private float _y;
        private static Vector2 _zero;

        /// <summary>
        /// When set, the x and y setters silently drop writes; only the shared ZERO instance is
        /// created this way.
        /// </summary>
        private Boolean _immutable;

        /// <summary>
        /// Selects which perpendicular Normal returns; it is static, so it applies to every vector.
        /// </summary>
        public static bool Y_UP;

        public float x {
            get {
                return _x;
            }
            set {
                if (_immutable) {
                    return;
                }
                _x = value;
            }
        }

        public float y {
            get {
                return _y;
            }
            set {
                if (_immutable) {
                    return;
                }
                _y = value;
            }
        }

        public static Vector2 RandomUnitVector() {
            return NewUnitVectorDegrees((float) (360 * Util.RANDOM.NextDouble()));
        }

        public static Vector2 NewUnitVectorDegrees(float degrees) {
            return NewUnitVectorRadians((float) Util.ToRadians(degrees));
        }

        public static Vector2 NewUnitVectorRadians(float rads) {
            return new Vector2((float) Math.Cos(rads), (float) Math.Sin(rads));
        }

        public static Vector2 ZERO {
            get {
                if (_zero == null) {
                    // Created on first use and immutable, so Set, Add and similar calls on it
                    // leave it at (0, 0) instead of shifting every Length and angle measured
                    // against it.
                    _zero = new Vector2(0f, 0f, true);
                }
                return _zero;
            }
        }

        /// <summary>
        /// The chained constructor sets x and y before the flag is raised; raising it first would
        /// make those writes be dropped.
        /// </summary>
        private Vector2(float x, float y, bool immutable) : this(x, y) {
            _immutable = immutable;
        }
        
        public Vector2(float x = 0, float y = 0) {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Microsoft.Xna.Framework.Vector2(Vector2 v) {
            return new Microsoft.Xna.Framework.Vector2(v.x, v.y);
        }

        public static implicit operator Vector2(Microsoft.Xna.Framework.Vector2 v) {
            return new Vector2(v.X, v.Y);
        }

        public static implicit operator System.Drawing.PointF(Vector2 v) {
            return new System.Drawing.PointF(v.x, v.y);
        }

        public static implicit operator Vector2(System.Drawing.PointF v) {
            return new Vector2(v.X, v.Y);
        }

        /// <summary>
        /// Converting to Point truncates each component toward zero, so (1.9, -1.9) becomes (1,
        /// -1).
        /// </summary>
        public static implicit operator System.Drawing.Point(Vector2 v) {
            return new System.Drawing.Point((int)v.x, (int)v.y);
        }

        public static implicit operator Vector2(System.Drawing.Point v) {
            return new Vector2(v.X, v.Y);
        }

        public static Vector2 operator +(Vector2 v1, Vector2 v2) {
            return v1.Clone().Add(v2);
        }

        public static Vector2 operator -(Vector2 v1, Vector2 v2) {
            return v1.Clone().Subtract(v2);
        }

        public static Vector2 operator /(Vector2 v1, Vector2 v2) {
            return v1.Clone().Divide(v2);
        }

        public static Vector2 operator *(Vector2 v1, Vector2 v2) {
            return v1.Clone().Multiply(v2);
        }

        public Vector2 Subtract(Vector2 vec) {
            return Subtract(vec.x, vec.y);
        }

        public Vector2 Subtract(float x, float y) {
            return Add(-x, -y);
        }

        public Vector2 Set(Vector2 vec) {
            return Set(vec.x, vec.y);
        }

        public Vector2 Set(float x, float y) {
            this.x = x;
            this.y = y;
            
            return this;
        }

        public Vector2 Add(Vector2 vec) {
            return Add(vec.x, vec.y);
        }

        public Vector2 Add(float x, float y) {
            this.x += x;
            this.y += y;

            return this;
        }

        public Vector2 Multiply(Vector2 vec) {
            return Multiply(vec.x, vec.y);
        }

        public Vector2 Multiply(float mul) {
            return Multiply(mul, mul);
        }

        public Vector2 Multiply(float mulX, float mulY) {
            this.x *= mulX;
            this.y *= mulY;

            return this;
        }

        public Vector2 Divide(Vector2 vec) {
            return Divide(vec.x, vec.y);
        }

        public Vector2 Divide(float divisor) {
            // Float division does not throw, so a zero divisor makes the components infinite or
            // NaN.
            return Multiply(1 / divisor);
        }

        public Vector2 Divide(float divisorX, float divisorY) {
            return Multiply(1 / divisorX, 1 / divisorY);
        }

        public float Distance(Vector2 other) {
            float deltaX = (other.x - this.x);
            float deltaY = (other.y - this.y);

            return (float) Math.Sqrt(deltaX * deltaX + deltaY * deltaY);
        }

        public float Length() {
            // The distance from the origin, √(x² + y²); for example, (3, 4) gives 5.
            return Distance(ZERO);
        }

        public float Magnitude() {
            return Length();
        }

        public Vector2 Normal() {
            Vector2 normal;
            // Rotates a quarter turn, with the sign chosen by Y_UP, then scales to length 1: (1,
            // 0) gives (0, 1) when Y_UP is set and (0, -1) otherwise.
            if (Y_UP) {
                normal = new Vector2(0 - y, x);
            } else {
                normal = new Vector2(this.y, 0 - this.x);
            }
            return normal.Normalize();
        }

        /// <summary>
        /// Measured from this vector to other; the parameterless forms measure from (0,0) to this
        /// vector, so (0,1) gives 90 degrees.
        /// </summary>
        public float GetAngleRadians(Vector2 other) {
            float deltaX = other.x - this.x;
            float deltaY = other.y - this.y;

            // Atan2 returns radians from -π to π, so going from (0,0) to (-1, 0) gives π.
            return (float) Math.Atan2(deltaY, deltaX);
        }

        public float GetAngleDegrees(Vector2 other) {
            return (float) Util.ToDegrees(GetAngleRadians(other));
        }

        public float GetAngleDegrees() {
            return ZERO.GetAngleDegrees(this);
        }
        
        public float GetAngleRadians() {
            return ZERO.GetAngleRadians(this);
        }

        public Vector2 SetAngleDegrees(float degrees) {
            return SetAngleRadians((float) Util.ToRadians(degrees));
        }

        public Vector2 SetAngleRadians(float radians) {
            // Rotates by the difference between the target angle and the current angle, so the
            // length is kept: (0, 2) set to 0 radians becomes (2, 0).
            return RotateRadians(radians - GetAngleRadians());
        }

        public Vector2 RotateDegrees(float degrees) {
            return RotateRadians((float) Util.ToRadians(degrees));
        }

        public Vector2 RotateRadians(float radians) {
            return RotateAroundRadians(ZERO, radians);
        }

        public Vector2 RotateAroundDegrees(Vector2 point, float degrees) {
            return RotateAroundRadians(point, (float) Util.ToRadians(degrees));
        }

        public Vector2 RotateAroundRadians(Vector2 point, float radians) {
            // Translates so that point is the pivot, applies x' = x cos θ − y sin θ and y' = x sin
            // θ + y cos θ, then translates back; (2, 1) rotated around (1, 1) by π/2 gives about
            // (1, 2).
            Vector2 offset = new Vector2(x - point.x, y - point.y);
            
            return Set(new Vector2((float) (offset.x * Math.Cos(radians) - offset.y * Math.Sin(radians)) + point.x, (float) (offset.x * Math.Sin(radians) + offset.y * Math.Cos(radians)) + point.y));
        }

        /// <summary>
        /// Computed from lengths and the cosine of the angle between the vectors, not from x1*x2 +
        /// y1*y2.
        /// </summary>
        public float Dot(Vector2 other) {
            float thisLen = Length();
            float otherLen = other.Length();
            float angleBetween = other.GetAngleRadians() - this.GetAngleRadians();

            return (float) (thisLen * otherLen * Math.Cos(angleBetween));
        }
        
        public float DotNormalize(Vector2 other) {
            // Only other is scaled to length 1, through a clone; this vector's own length stays in
            // the result.
            Vector2 otherClone = other.Clone().Normalize();
            
            return this.x * otherClone.x + this.y * otherClone.y;
        }

        public Vector2 Reflect(Vector2 normal, float bouncyness = 1.0f) {
            // Subtracts the normal scaled by the dot product times (1 + bouncyness). With a unit
            // normal and bouncyness 1 this mirrors the vector, e.g. (1, -1) off (0, 1) gives (1,
            // 1), while bouncyness 0 only removes the part along the normal, giving (1, 0).
            return this.Clone() - (normal.Clone().Multiply(Clone().Dot(normal))).Multiply(1 + bouncyness);
        }
        
        public Vector2 Normalize() {
            float len = Length();

            // A zero vector has no direction, so it is returned unchanged rather than divided by
            // zero.
            if (len == 0) {
                return this;
            }

            x /= len;
            y /= len;
            
            return this;
        }

        public Vector2 Clone() {
            return new Vector2(x, y);
        }

        public override string ToString() {
            return "Vector2["+x+","+y+"]";
        }
    }
}

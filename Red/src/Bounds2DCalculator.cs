/*
 * Accumulates the smallest and largest x and y across any mix of single coordinates, points,
 * rectangles and min/max pairs, then reports them as a rectangle. Every adding method widens the
 * four limits only through X and Y and returns the same instance, so calls chain. For example, new
 * Bounds2DCalculator().XY(1, 5).XY(4, 2).resultF gives (1, 2, 3, 3).
 */
using System;
using System.Drawing;

namespace Red {
    public class Bounds2DCalculator {
        /// <summary>
        /// The limits start at the opposite float extremes, so the first coordinate passed sets
        /// both min and max; until a coordinate arrives on an axis, that axis yields a negative
        /// size.
        /// </summary>
        public float minX {
            get;
            private set;
        } = float.MaxValue;
        public float maxX {
            get;
            private set;
        } = float.MinValue;
        public float minY {
            get;
            private set;
        } = float.MaxValue;
        public float maxY {
            get;
            private set;
        } = float.MinValue;

        public RectangleF resultF {
            get {
                //Bottom left hand corner,               width, height   
                return new RectangleF(minX, minY, maxX - minX, maxY - minY);
            }
        }

        /// <summary>
        /// Truncates x, y and the size separately, so minX 0.6 and maxX 2.3 give x 0 and width 1.
        /// </summary>
        public Rectangle result {
            get {
                //Bottom left hand corner,               width, height   
                return new Rectangle((int)minX, (int)minY, (int)(maxX - minX), (int)(maxY - minY));
            }
        }

        public Bounds2DCalculator X(float xCord) {
            minX = Math.Min(xCord, minX);
            maxX = Math.Max(xCord, maxX);
            return this;
        }

        public Bounds2DCalculator Y(float yCord) {
            minY = Math.Min(yCord, minY);
            maxY = Math.Max(yCord, maxY);
            return this;
        }

        public Bounds2DCalculator XY(float xCord, float yCord) {
            X(xCord);
            Y(yCord);
            return this;
        }

        /// <summary>
        /// Feeding both corners through X and Y lets a negative width or height still widen the
        /// limits correctly.
        /// </summary>
        public Bounds2DCalculator Rect(float xCord, float yCord, float width, float height) {
            X(xCord);
            Y(yCord);
            X(xCord + width);
            Y(yCord + height);
            return this;
        }

        public Bounds2DCalculator Rect(RectangleF rect) {
            Rect(rect.X, rect.Y, rect.Width, rect.Height);
            return this;
        }

        public Bounds2DCalculator Bounds(float minX, float minY, float maxX, float maxY) {
            X(minX);
            Y(minY);
            X(maxX);
            Y(maxY);
            return this;
        }

        public Bounds2DCalculator Vector(Vector2 vec) {
            XY(vec.x, vec.y);
            return this;
        }
    }
}

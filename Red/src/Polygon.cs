/*
 * Holds a flat x, y, x, y vertex array and, on construction, shifts it so its smallest x and y
 * become 0, keeping the shift. AsPointArray pairs the shifted numbers into points, and
 * GetBoundingRectangle adds the shift back to report the bounds in the original coordinates.
 */
using System;
using System.Drawing;

namespace Red {
    public class Polygon {
        private float[] vertices;
        private float offsetX;
        private float offsetY;

        public Polygon(float[] vertices) {
            // The array is kept and shifted in place, so the caller's array ends up holding the
            // moved values; an odd length makes vertices[i + 1] run past the end.
            this.vertices = vertices;
            float minX = float.MaxValue;
            float minY = float.MaxValue;

            foreach (PointF point in AsPointArray()) {
                minX = Math.Min(point.X, minX);
                minY = Math.Min(point.Y, minY);
            }
            
            // For vertices [2,3, 6,3, 4,8] the minimum is (2,3), the offset is (-2,-3) and the
            // stored array becomes [0,0, 4,0, 2,5].
            offsetX = -minX;
            offsetY = -minY;
            
            for (int i = 0; i < vertices.Length; i += 2) {
                float x = vertices[i];
                float y = vertices[i + 1];
                
                vertices[i] = x + offsetX;
                vertices[i + 1] = y + offsetY;
            }
        }

        public PointF[] AsPointArray() {
            PointF[] points = new PointF[vertices.Length / 2];
            for (int i = 0; i < vertices.Length; i += 2) {
                float x = vertices[i];
                float y = vertices[i + 1];
                PointF point = new PointF(x, y);
                
                points[i / 2] = point;
            }

            return points;
        }

        /// <summary>
        /// Returns the shift itself, which is the negated original minimum, e.g. (-2,-3) above.
        /// </summary>
        public Vector2 origin {
            get {
                return new Vector2(offsetX, offsetY);
            }
        }

        public Rectangle GetBoundingRectangle() {
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            
            foreach (PointF point in AsPointArray()) {
                minX = Math.Min(point.X, minX);
                minY = Math.Min(point.Y, minY);
                maxX = Math.Max(point.X, maxX);
                maxY = Math.Max(point.Y, maxY);
            }

            // Subtracting the offset restores the original minimum; the example gives Rectangle(2,
            // 3, 4, 5), with each part truncated to int.
            int x = (int)(minX - offsetX);
            int y = (int)(minY - offsetY);
            int width = (int)(maxX - minX);
            int height = (int)(maxY - minY);
            
            return new Rectangle(x, y, width, height);
        }
    }
}

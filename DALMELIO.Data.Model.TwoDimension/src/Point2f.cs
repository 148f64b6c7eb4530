/*
 * Single-precision x, y pair used by the geometry wrappers, with conversion to DPoint.
 */
using DALMELIO.Core.DataTypes;

namespace DALMELIO.Data.Model.TwoDimension
{
    public struct Point2f
    {
        public float x;
        public float y;

        public Point2f(float x = 0, float y = 0)
        {
            this.x = x;
            this.y = y;
        }

        public DPoint ToPoint()
        {
            return new DPoint(x, y);
        }

        /// <summary>
        /// Formats with the current culture, for example (1.5, 2).
        /// </summary>
        public override string ToString() { return $"({x}, {y})"; }
    }
}

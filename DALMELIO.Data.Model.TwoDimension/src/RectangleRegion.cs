/*
 * Rotated rectangle made of centre, width, height and angle, used by the tree transforms.
 */
namespace DALMELIO.Data.Model.TwoDimension
{
    public struct RectangleRegion
    {
        public ulong dummy;
        public Point2f center;
        public float width;  // 128BIT
        public float height;

        public double angle;

        /// <summary>
        /// Writing new RectangleRegion() with no arguments gives the all-zero default, not this
        /// constructor's width 3, height 3 and centre (1, 1).
        /// </summary>
        public RectangleRegion(float width = 3, float height = 3, double angle = 0)
        {
            dummy = 0;
            center.x = 1;
            center.y = 1;

            this.width = width;
            this.height = height;
            this.angle = angle;
        }
    }
}

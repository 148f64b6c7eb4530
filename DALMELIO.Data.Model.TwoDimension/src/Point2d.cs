/*
 * Double-precision x, y pair; the constructor defaults both to 0.
 */
namespace DALMELIO.Data.Model.TwoDimension
{
    public struct Point2d
    {
        public double x;
        public double y;

        public Point2d(double x = 0, double y = 0)
        {
            this.x = x;
            this.y = y;
        }
    }
}

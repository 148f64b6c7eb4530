/*
 * Integer x, y pair; the constructor defaults both to 0.
 */
namespace DALMELIO.Data.Model.TwoDimension
{
    public struct Point2i
    {
        public int x;// 32BIT ONLY
        public int y;

        public Point2i(int x = 0, int y = 0)
        {
            this.x = x;
            this.y = y;
        }
    }
}

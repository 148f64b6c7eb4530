/*
 * Sequential-layout integer rectangle holding x, y, width and height, with every constructor
 * argument defaulting to 0.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect2i
    {
        public int x;
        public int y;
        public int width;
        public int height;

        public Rect2i(int x = 0, int y = 0, int width = 0, int height = 0)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}

/*
 * Sequential-layout record of four ints and a double angle, marshalled in declared order; the
 * constructor defaults every argument to 0.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RotateRect
    {
        public int x;
        public int y;
        public int cx;
        public int cy;
        public double angle;

        public RotateRect(int x = 0, int y = 0, int cx = 0, int cy = 0, double angle = 0)
        {
            this.x = x;
            this.y = y;
            this.cx = cx;
            this.cy = cy;
            this.angle = angle;
        }
    }
}

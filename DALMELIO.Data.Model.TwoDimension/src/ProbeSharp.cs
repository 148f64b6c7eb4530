/*
 * Sequential-layout probe record; Default has weight 1 and every other field 0, and as a static
 * readonly struct it is read as a copy.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct ProbeSharp
    {
        public float x;
        public float y;
        public float rad;
        public float ux;
        public float uy;
        public float weight;
        public static readonly ProbeSharp Default = new ProbeSharp()
        {
            weight = 1,
        };
    }
}

/*
 * Edge and caliper settings for locating a circle, in sequential layout so native code reads the
 * fields in declared order.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CircleLocationParameter
    {
        public float edgeThreshold;
        public ulong smoothKernelSize;
        public SingleEdgeTransition edgeTransition;

        public ulong caliperNumber;
        public float caliperHeight;
        public float caliperWidth;

        public ulong outlierNumber;

        public CircleEdgeDirection direction;

        /// <summary>
        /// A computed property, so each read builds a fresh value; changing the returned copy never
        /// alters later defaults.
        /// </summary>
        public static CircleLocationParameter Default => new CircleLocationParameter()
        {
            edgeThreshold = 15,
            smoothKernelSize = 3,
            edgeTransition = SingleEdgeTransition.SingleLightToDark,
            caliperNumber = 3,
            caliperHeight = 3,
            caliperWidth = 11,
            outlierNumber = 0,
            direction = CircleEdgeDirection.InsideOut

        };

    }
}

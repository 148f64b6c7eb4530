/*
 * Caliper edge-search settings kept in declared field order for native marshalling; SetDefault
 * resets all five fields in place.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CaliperParameter
    {
        public ulong smoothKernelSize;
        public float edgeThreshold;
        public ulong maxCount;
        public SingleEdgeTransition edgeTransition;

        public SwitchPoint switchPoint;

        /// <summary>
        /// Resets only this instance; copies taken before the call keep their old values.
        /// </summary>
        public void SetDefault()
        {
            smoothKernelSize = 3;
            edgeThreshold = 15;
            maxCount = 1;
            edgeTransition = SingleEdgeTransition.SingleAllTransition;
            switchPoint = SwitchPoint.bestPoint;
        }
    }
}

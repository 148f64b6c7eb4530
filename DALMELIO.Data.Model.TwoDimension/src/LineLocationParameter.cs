/*
 * Edge and caliper settings for locating a line, in sequential layout for native calls.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct LineLocationParameter
    {
        public float edgeThreshold;
        public ulong smoothKernelSize;
        public SingleEdgeTransition edgeTransition;

        public SwitchPoint switchPoint;/*参考预处理配置三个梯度参数和选点*/
        public ulong outlierNumber;
        public ulong caliperNumber;
        public float caliperHeight;

        /// <summary>
        /// Returns a new value with SetDefault already applied, so callers need not reset it
        /// themselves.
        /// </summary>
        public static LineLocationParameter Create()
        {
            var p = new LineLocationParameter();
            p.SetDefault();
            return p;
        }

        /// <summary>
        /// Changes only this instance; called on a copy or on a readonly field, it leaves the
        /// original unaffected.
        /// </summary>
        public void SetDefault()
        {
            edgeThreshold = 15;
            smoothKernelSize = 3;
            edgeTransition = SingleEdgeTransition.SingleLightToDark;

            outlierNumber = 0;
            caliperNumber = 2;
            caliperHeight = 10;
        }
    }
}

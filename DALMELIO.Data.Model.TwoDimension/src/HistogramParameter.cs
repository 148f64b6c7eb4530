/*
 * Histogram settings in sequential layout; Default spans the whole byte range from 0 to 255 with
 * 256 bins and is rebuilt on each read.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct HistogramParameter
    {
        public byte minThreshold;
        public byte maxThreshold;
        public ulong binSize;
        public static HistogramParameter Default => new HistogramParameter()
        {
            minThreshold = 0,
            maxThreshold = 255,
            binSize = 256,
        };
    }
}

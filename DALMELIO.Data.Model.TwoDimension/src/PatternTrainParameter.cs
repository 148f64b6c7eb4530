/*
 * Training settings in sequential layout for native calls.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PatternTrainParameter
    {
        public ulong probeNumber;
        public float spacingMinimum;
        public float spacingMaximum;
        /// <summary>
        /// A static readonly struct field: each read yields a copy and its fields cannot be
        /// assigned in place, so copy it to a local before changing values.
        /// </summary>
        public static readonly PatternTrainParameter Default = new PatternTrainParameter()
        {
            probeNumber = 64,
            spacingMinimum = 0.5f,
            spacingMaximum = 4.0f,
        };
    }
}

/*
 * Holds an image, a mask region and 20 reserved ints, which marshal as a fixed inline array.
 */
using BelreTra.Common.Params;
using System.Runtime.InteropServices;

namespace BelreTra.Calibration.CalibrationCommon.Params
{
    public class BradadexCalibProcessParamEx
    {
        public BradadexImage img;
        public BradadexMaskRoiEx maskRoi;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] reserved;
    }
}

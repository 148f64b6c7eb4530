/*
 * Holds the inputs for one hand-eye processing call: an image plus move and rotate point arrays,
 * whose counts must match the array lengths. Because it is a class, processing writes refined
 * points back into the caller's instance.
 */
using BelreTra.Common.Params;
using System.Runtime.InteropServices;

namespace BelreTra.Calibration.HandEyeCalib.param
{
    /// <summary>
    /// 处理参数
    /// </summary>
    public class BradadexHECProcessParam
    {
        public BradadexImage bradadexImg;
        public int movePointsNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public BradadexPoint2D64f[] movePoints;
        public int rotatePointsNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public BradadexPoint2D64f[] rotatePoints;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] reserved;

        public BradadexHECProcessParam()
        {
            bradadexImg = new BradadexImage();
        }
    }
}

#region
using System;
using System.Runtime.InteropServices;
#endregion
namespace BelreTra.Calibration.HandEyeCalib.param
{
    /**
     * @brief 内部标定处理参数结构体
     */
    internal struct BradadexHECProcessParamEx
    {
        // 相机图集
        public IntPtr bradadexImg;
        // 运动点的运动量集
        public IntPtr movePoints;
        // 运动点的运动量集的大小
        public int movePointsNum;
        // 单个运动点旋转的结果集
        public IntPtr rotatePoints;
        // 旋转点的组数
        public int rotatePointsNum;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] reserved;
    };
}

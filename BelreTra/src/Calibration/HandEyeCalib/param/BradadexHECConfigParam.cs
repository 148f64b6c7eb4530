using System;
using System.Runtime.InteropServices;

namespace BelreTra.Calibration.HandEyeCalib.param
{
    /// <summary>
    /// Public form of the hand-eye config. The path is a managed string here, while
    /// BradadexHECConfigParamEx holds it as a fixed 1024-byte buffer, so a path must be converted to
    /// bytes and fit in 1024 bytes to be carried over.
    /// </summary>
    public struct BradadexHECConfigParam
    {
        // 标定结果文件路径
        public string calibFilePath;
        // 机械手基坐标
        public BradadexHECBaseParam bradadexHECBase;
        // 末端执行器到视觉中心偏移量
	    public BradadexHECOffsetParam bradadexHECOffset;
        // 运动点的组数，受制于机械手
        public int bradadexHECMoveNum;
        // 运动点旋转点的组数
        public BradadexHECRotateNumParam bradadexHECRotateNum;
        // 标定参考点，机械手或相机为参考点
        public int bradadexHECCalibOrigin;
        // 直线运动或曲线运动
        public BradadexHECMoveTypeParam bradadexHECMoveType;
        // 往复运动或抽样运动
        public BradadexHECWalkTypeParam bradadexHECWalkType;
        // 固定相机或固定机械手
        public BradadexHECFixedTypeParam bradadexHECFixedType;
        // 是否保存标定结果至文件
        public bool isWriteCalibFile;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] reserved;
    }

    /**
     * @brief  内部手眼标定配置参数结构体
     */
    internal struct BradadexHECConfigParamEx
    {
        // 标定结果文件路径
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public Byte[] calibFilePath;
        // 机械手基坐标
        public BradadexHECBaseParam bradadexHECBase;
        // 末端执行器到视觉中心偏移量
        public BradadexHECOffsetParam bradadexHECOffset;
        // 运动点的组数，受制于机械手
        public int bradadexHECMoveNum;
        // 运动点旋转点的组数
        public BradadexHECRotateNumParam bradadexHECRotateNum;
        // 标定参考点，机械手或相机为参考点
        public int bradadexHECCalibOrigin;
        // 直线运动或曲线运动
        public BradadexHECMoveTypeParam bradadexHECMoveType;
        // 往复运动或抽样运动
        public BradadexHECWalkTypeParam bradadexHECWalkType;
        // 固定相机或固定机械手
        public BradadexHECFixedTypeParam bradadexHECFixedType;
        // 是否保存标定结果至文件
        public Boolean isWriteCalibFile;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public int[] reserved;
    }

    /// <summary>
    /// Each reserved block pads the struct to a fixed size. Three doubles take 24 bytes, and 26
    /// ints take 104 bytes, for 128 bytes in total. Adding a field means shrinking reserved to keep
    /// that size.
    /// </summary>
    public struct BradadexHECBaseParam
    {
        // 机械手基坐标x
        public Double baseX;
        // 机械手基坐标y
        public Double baseY;
        // 机械手基坐标角度
        public Double baseAngle;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public int[] reserved;
    }

    /// <summary>
    /// Same layout as BradadexHECBaseParam: three doubles plus 26 reserved ints, 128 bytes. The two must
    /// stay in step with the native definitions.
    /// </summary>
    public struct BradadexHECOffsetParam
    {
        // 偏移量X
        public Double offsetX;
        // 偏移量Y
        public Double offsetY;
        // 偏移量角度
        public Double offsetAngle;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 26)]
        public int[] reserved;
    }

    /// <summary>
    /// The enum values are the actual group counts (0, 3, 5), not indices, so they can be used
    /// directly as a count. Zero means pure translation with no rotation step.
    /// </summary>
    public enum BradadexHECRotateNumParam
    {
        // 默认纯平移，不进行旋转计算
        BRADADEX_HEC_ROTATENUM_ZERO = 0,
        // 旋转点组数，3组
        BRADADEX_HEC_ROTATENUM_THREE = 3,
        // 旋转点组数，5组
        BRADADEX_HEC_ROTATENUM_FIVE = 5
    }
    /// <summary>
    /// Explicit 0 and 1 values mirror the native integer codes. The config comment calls these
    /// straight versus curved motion.
    /// </summary>
    public enum BradadexHECMoveTypeParam
    {
        BRADADEX_HEC_MOVETYPE_X = 0,
        BRADADEX_HEC_MOVETYPE_Y = 1,
    }
    /// <summary>
    /// Z and S name the path shape between points. The config comment calls these back-and-forth
    /// versus sampled motion. The values 0 and 1 must match the native side.
    /// </summary>
    public enum BradadexHECWalkTypeParam
    {
        BRADADEX_HEC_WALKTYPE_Z = 0,
        BRADADEX_HEC_WALKTYPE_S = 1,
    }
    /// <summary>
    /// -1 marks an unset fixed type. Zero is not a safe default meaning unknown, because a zeroed
    /// struct reads as MOVE.
    /// </summary>
    public enum BradadexHECFixedTypeParam
    {
        /// <summary>
        /// Sentinel for not configured; it sits outside the 0 and 1 range of real choices.
        /// </summary>
        BRADADEX_HEC_FIXEDTYPE_UNKNOW = -1,
        BRADADEX_HEC_FIXEDTYPE_MOVE = 0,
        BRADADEX_HEC_FIXEDTYPE_FIXED = 1,
    }
}

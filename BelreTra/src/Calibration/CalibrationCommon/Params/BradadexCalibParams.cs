#region
using BelreTra.Common;
using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;
#endregion
namespace BelreTra.Calibration.CalibrationCommon.Params
{
    /**
* @brief 自适应大小枚举
*/
    public enum BradadexCalibAdaptSize
    {
        /// <summary>
        /// Values are fixed at 0 and 1 because the field is marshalled as an int to native code;
        /// renumbering changes what the native side reads.
        /// </summary>
        BRADADEX_CALIB_ADAPT_SIZE_FALSE = 0,
        BRADADEX_CALIB_ADAPT_SIZE_TRUE = 1
    };
    /**
 * @struct BradadexCalibChannelParam
 * @brief 产生图像的相机标定参数结构体
 */
    public struct BradadexCalibChannelParam
    {
        /// <summary>
        /// Width and height are plain ints with no range check here; whatever is set is passed
        /// through unchanged.
        /// </summary>
        public int width;

        /// <summary>
        /// The reserved array must hold exactly 22 ints before marshalling. A null or shorter array
        /// breaks the fixed layout the ByValArray size promises.
        /// </summary>
        public int height;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] reserved;
    };
    /**
 * @struct BradadexCalibCheckerboard
 * @brief 标定方格标定板参数结构体
 */
    public struct BradadexCalibCheckerboard
    {
        /**方格标定板X个数**/
        public int xNum;
        /**方格标定板Y个数**/
        public int yNum;
        /**棋盘格X距离，也就是行距离**/
        public double dx;
        /**棋盘格Y距离，也就是列距离**/
        public double dy;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] reserved;
    }
    /// <summary>
    ///  标定配置结构体
    /// </summary>
    public struct BradadexCalibConfigParam
    {
        /** 标定板类型**/
        public BradadexCalibPlateType calibBoardType;
        /** 畸变模型**/
        public BradadexCalibDistortModel distortModel;
        /** 标定板行方向的间距大小，单位是世界坐标转换的单位**/
        public double dx;
        /** 标定板列方向的间距大小，单位是世界坐标转换的单位**/
        public double dy;
        /** 坐标系标定方向控制标志，0：表示图像的右下角为正方向，1：左下角为正方向**/
        public int handednessFlag;
        /** 图像坐标系相对于世界坐标系的x偏移量**/
        public double originOffsetX;
        /** 图像坐标系相对于世界坐标系的y偏移量**/
        public double originOffsetY;
        /// <summary>
        /// 图像坐标系相对于世界坐标系的偏移矩阵中的旋转量
        /// </summary>
        public double coordinateRotation;
        /** 保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] reserved;
    }
    /**
 * @struct BradadexCalibCorners
 * @brief 标定点结构体
 */
    internal struct BradadexCalibCorners
    {
        /** 标定点个数**/
        public int nPts;
        /** 图像坐标**/
        public IntPtr imagePts;
        /** 世界坐标**/
        public IntPtr worldPts;
        /** 保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] reserved;
    };
    /**
* @struct BradadexCalibCornersEx
* @brief 标定点结构体
*/
    public struct BradadexCalibCornersEx
    {
        /** 标定点个数**/
        public int nPts;
        /** 图像坐标**/
        public BradadexPoint2D64f[] imagePts;
        /** 世界坐标**/
        public BradadexPoint2D64f[] worldPts;
        /** 保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public int[] reserved;
    };
    /**
 * @brief 畸变模型枚举
 */
    public enum BradadexCalibDistortModel
    {
        /** 线性模型**/
        BRADADEX_CALIB_DISTORT_LINEAR,
        /** 面扫描除法模型**/
        BRADADEX_CALIB_AREA_SCAN_DIVISION,
        /** 线扫描除法模型**/
        BRADADEX_CALIB_LINE_SCAN_DIVISION,
        /** 面扫描多项式模型**/
        BRADADEX_CALIB_AREA_SCAN_POLYNOMIAL
    };
    /**
 * @struct BradadexCalibDotGrid
 * @brief 圆点阵标定板参数结构体
 */
    public struct BradadexCalibDotGrid
    {
        /** 圆点标定板X个数**/
        public int xNum;
        /** 圆点标定板Y个数**/
        public int yNum;
        /// <summary>
        /// 圆点边缘距离 圆心之间的距离
        /// </summary>
        public double markDist;
        /// <summary>
        /// 圆点直径占比
        /// </summary>
        public double diameterRatio;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] reserved;
    };
    /**
 * @struct BradadexCalibHomResult
 * @brief 结果计算参数结构体
 */
    public struct BradadexCalibHomResult
    {
        /** 单应矩阵H**/
        public BradadexHomMat H;
        /** 相机内参rms值**/
        public double rms;
        /** 线扫描除法模型的几何尺度因子; 面扫描除法模型的畸变系数. **/
        public double kc;
        /** 面扫描多项式模型参数结果(内参和单应参数共15个)**/
        public double[] polyKc;
    };
    /**
 * @internal
 * @struct internalBradadexCalibHomResult
 * @brief 结果计算参数结构体 *
 * @endinternal
 */
    internal struct internalBradadexCalibHomResult
    {
        /** 单应矩阵H**/
        public BradadexHomMatStruct H;
        /** 相机内参rms值**/
        public double rms;
        /** 线扫描除法模型的几何尺度因子; 面扫描除法模型的畸变系数. **/
        public double kc;
        /** polyKc的size. **/
        public int polyKcSize;
        /** 面扫描多项式模型参数结果(内参和单应参数共15个)的指针**/
        public IntPtr polyKc;
        /** 保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)(14))]
        public int[] reserved;
    };
    /**
 * @struct BradadexCalibTalvodor1
 * @brief 棋格与圆点结合标定板参数结构体
 */
    public struct BradadexCalibTalvodor1
    {
        /** 标定板X方向正方形个数**/
        public int xNum;
        /** 标定板Y方向正方形个数**/
        public int yNum;
        /** 正方形距离**/
        public int dist;
        /** x方向解码第1组黑白圆点列数，规则：黑圆点的阵列列数均为2的次方（即21、22、23……），白圆点的阵列列数均为2的次方减1（20、21、22……）**/
        public int codeX;
        /** y方向解码第1组黑白圆点列数，规则：黑圆点的阵列列数均为2的次方（即21、22、23……），白圆点的阵列列数均为2的次方减1（20、21、22……）**/
        public int codeY;
        /** x方向黑白区域步进阈值**/
        public int codeStepX;
        /** y方向黑白区域步进阈值**/
        public int codeStepY;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
        public int[] reserved;
    };
    /**
 * @internal
 * @struct BradadexCalibProcessParam
 * @brief 处理参数结构体 *
 * @endinternal
 */
    internal struct BradadexCalibProcessParam
    {
        /** 输入图像，支持单通道或者3通道**/
        public IntPtr img;
        /** 掩膜图像，可为空. img大小与之一致,支持单通道或者3通道. 标定板部分的像素取值为（0,0,0）或0. 可以通过.NET GDI+绘图，也可以通过canvas或者visio函数绘图.**/
        public IntPtr maskRoi;
        /** 保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public int[] reserved;
    };
    /**
 * @struct BradadexCalibPlate
 * @brief 标定板参数结构体
 */
    public struct BradadexCalibPlate
    {
        /** 方格标定板**/
        public BradadexCalibCheckerboard checkerboard;
        /** 圆点标定板**/
        public BradadexCalibDotGrid dotGrid;
        /** 棋格与圆点结合标定板**/
        public BradadexCalibTalvodor1 talvodor1;
    };
    /**
 * @brief 标定板类型枚举
 */
    public enum BradadexCalibPlateType
    {
        /** 方格标定板**/
        BRADADEX_CALIB_PLATE_CHECKERBOARD,
        /** 圆点标定板**/
        BRADADEX_CALIB_PLATE_DOT_GRID,
        /**棋格与圆点结合标定板**/
        BRADADEX_CALIB_PLATE_TALVODOR_1
    };
    /**
 * @brief 坐标转换类型枚举
 */
    public enum BradadexCalibTransType
    {
        /** 图像坐标系 =》 世界坐标系**/
        BRADADEX_CALIB_TRANS_IMAGE2WORLD = 1,
        /** 世界坐标系 =》 图像坐标系**/
        BRADADEX_CALIB_TRANS_WORLD2IMAGE,
        /** 图像坐标系 =》 去畸变图像坐标系**/
        BRADADEX_CALIB_TRANS_IMAGE2UNDISTORT,
        /** 去畸变图像坐标系 =》 图像坐标系**/
        BRADADEX_CALIB_TRANS_UNDISTORT2IMAGE
    };
    /**
 * @struct BradadexCalibUndistortParam
 * @brief 图像去畸变参数结构体
 */
    public struct BradadexCalibUndistortParam
    {
        /** 实际图像高**/
        public int height;
        /** 实际图像宽**/
        public int width;
        /** 图像去畸变类型**/
        public BradadexCalibUndistortType undistortType;
        /** 图像大小自适应去畸变（不同大小的图像内参不同）**/
        public BradadexCalibAdaptSize adaptSizeEn;
        /**保留扩展用**/
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public int[] reserved;
    };
    /**
 * @brief 去畸变类型
 */
    public enum BradadexCalibUndistortType
    {
        /** 镜头去畸变. 每一个点去畸变**/
        BRADADEX_CALIB_UNDISTORT_LENS = 1,
        /** 透视去畸变. 保直线 保角度**/
        BRADADEX_CALIB_UNDISTORT_PERSPECTIVE = 2,
        /** 透视去畸变和镜头去畸变同时存在**/
        BRADADEX_CALIB_UNDISTORT_LENS_AND_PERSPECTIVE = 3
    };
}

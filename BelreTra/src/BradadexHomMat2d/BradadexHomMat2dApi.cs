/*
 * Declares native entry points for building, combining, breaking down and estimating 2D
 * homogeneous transformation matrices, and for applying them to point buffers. A matrix lives in a
 * BradadexHomMatStruct passed by reference, so the native side reads and writes the caller's
 * struct directly. Most operations take a source matrix and a separate destination, so one result
 * can feed the next call. Point functions take a reference to the first element plus a count, and
 * every function reports its outcome as an Int32 status instead of throwing.
 */
using BelreTra.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.BradadexHomMat2d
{
    /// <summary>
    /// With no access modifier the class is internal, so only code in this assembly can call these
    /// externs directly.
    /// </summary>
    class BradadexHomMat2dApi
    {
        /// <summary>
        /// Every DllImport below names this constant, so the native library is located by this file
        /// name when one of these functions is first called.
        /// </summary>
        const string dllName = "MvsFilters64.dll";
        /*-------------1.HomMat2d creation-------------*/
        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dIdentity(ref BradadexHomMatStruct homMat);//创建仿射变换矩阵-（等效为单位矩阵）

        /// <summary>
        /// The inverse is written to homDst. A singular matrix has no inverse, so check the
        /// returned status before relying on the destination.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dInvert(ref BradadexHomMatStruct homSrc, ref BradadexHomMatStruct homDst);//求逆矩阵

        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dTranslate(ref BradadexHomMatStruct homSrc, double tRow, double tCol, ref BradadexHomMatStruct homDst);//仿射平移矩阵

        /// <summary>
        /// Unlike the other estimators, the points arrive as raw IntPtr values. The caller must
        /// pass unmanaged or pinned memory that stays valid until the call returns, and each angle
        /// pairs with the point before it.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexVectorAngleToRigid(IntPtr pt1, double angle1, IntPtr pt2, double angle2, ref BradadexHomMatStruct homMat);//2D刚性变换矩阵

        //---------------------------------------------------------
        //2. Geometric transformations of points.
        //---------------------------------------------------------
        [DllImport(dllName)]
        public static extern Int32 bradadexAffineTransPixel(ref BradadexHomMatStruct homMat, ref BradadexPoint2D64f ptSrc, int ptNum, ref BradadexPoint2D64f ptDst);//将仿射变换矩阵映射到一组点上

        /// <summary>
        /// Follows the pixel variant above. ptNum consecutive structs are read starting at ptSrc,
        /// and ptDst is expected to have room for the same count.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexAffineTransPoint2d(ref BradadexHomMatStruct homMat, ref BradadexPoint2D64f ptSrc, int ptNum, ref BradadexPoint2D64f ptDst);//将仿射变换矩阵映射到一组点上
        //---------------------------------------------------------
        //3. HomMat2d operations.
        //---------------------------------------------------------
        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dCompose(ref BradadexHomMatStruct homSrc1, ref BradadexHomMatStruct homSrc2, ref BradadexHomMatStruct homDst);//组合任意两个齐次矩阵

        /// <summary>
        /// The determinant comes back through the ref double, which leaves the Int32 return free
        /// for the status code.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dDeterminant(ref BradadexHomMatStruct homMat, ref double determinant);//求齐次矩阵的行列式

        /// <summary>
        /// pRow and pCol give the point the rotation is applied about. The Local variant below
        /// takes no such point.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dRotate(ref BradadexHomMatStruct homSrc, double angle, double pRow, double pCol, ref BradadexHomMatStruct homDst);//将旋转添加到齐次2D变换矩阵中

        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dRotateLocal(ref BradadexHomMatStruct homSrc, double angle, ref BradadexHomMatStruct homDst);//局部地将旋转添加到2D同质矩阵中

        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dScale(ref BradadexHomMatStruct homSrc, double sRow, double sCol, double pRow, double pCol, ref BradadexHomMatStruct homDst);//缩放//将缩放添加到齐次2D变换矩阵中

        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dScaleLocal(ref BradadexHomMatStruct homSrc, double sRow, double sCol, ref BradadexHomMatStruct homDst);//局部的将缩放添加到齐次2D变换矩阵中

        /// <summary>
        /// axis is a plain int, so the caller must pass the value the native library uses to select
        /// the slant axis.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dSlant(ref BradadexHomMatStruct homSrc, double angle, int axis, double pRow, double pCol, ref BradadexHomMatStruct homDst);//仿射变换//向倾斜的齐次2D变换矩阵添加倾斜

        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dSlantLocal(ref BradadexHomMatStruct homSrc, double angle, int axis, ref BradadexHomMatStruct homDst);//本地倾斜

        /// <summary>
        /// All six affine parameters come back through ref doubles. C# requires each to be
        /// definitely assigned before the call, even though only the outputs matter.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dToAffinePar(ref BradadexHomMatStruct homMat, ref double sRow, ref double sCol, ref double phi, ref double theta, ref double tRow, ref double tCol);//获取齐次二维变换矩阵的仿射参数

        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dTranslateLocal(ref BradadexHomMatStruct homSrc, double tRow, double tCol, ref BradadexHomMatStruct homDst);//将从左侧添加的局部移位添加到二维齐次变换矩阵中

        [DllImport(dllName)]
        public static extern Int32 bradadexHomMat2dTranspose(ref BradadexHomMatStruct homSrc, ref BradadexHomMatStruct homDst);//转置齐次二维变换矩阵

        //---------------------------------------------------------
        //4. Homography transformations of points.
        //---------------------------------------------------------
        [DllImport(dllName)]
        public static extern Int32 bradadexProjectiveTransPixel(ref BradadexHomMatStruct homMat, ref BradadexPoint2D64f ptSrc, int ptNum, ref BradadexPoint2D64f ptDst);//将单应性矩阵应用于像素坐标

        /// <summary>
        /// Unlike the pixel variant this takes 3D points, so input and output buffers use
        /// BradadexPoint3D64f.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexProjectiveTransPoint2d(ref BradadexHomMatStruct homMat, ref BradadexPoint3D64f ptSrc, int ptNum, ref BradadexPoint3D64f ptDst);//应用平面点的单应矩阵

        //---------------------------------------------------------
        //5. Coordinate transformations and vector operations.
        //---------------------------------------------------------
        [DllImport(dllName)]
        public static extern Int32 bradadexVectorToHomMat2d(ref BradadexPoint2D64f pt1, ref BradadexPoint2D64f pt2, int ptNum, ref BradadexHomMatStruct homMat);//通过相关性计算将向量转换为仿射变换--计算两组对应点之间的仿射变换

        /// <summary>
        /// The fitted homography is stored in the same struct type used for affine matrices, so the
        /// result can be passed straight to bradadexProjectiveTransPixel.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexVectorToProjHomMat2d(ref BradadexPoint2D64f pt1, ref BradadexPoint2D64f pt2, int ptNum, ref BradadexHomMatStruct homMat);//平面对应点之间的单应性计算

        /// <summary>
        /// pt1 and pt2 are the two corresponding point sets, each read for ptNum elements. The
        /// output parameter is spelled homMa here.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexVectorToRigid(ref BradadexPoint2D64f pt1, ref BradadexPoint2D64f pt2, int ptNum, ref BradadexHomMatStruct homMa);//刚性变换-计算两组对应点之间的刚性变换

        /// <summary>
        /// Uses the same calling pattern as the rigid fit: two equally sized point sets passed by
        /// first-element reference, with the result written into homMat.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexVectorToSimilarity(ref BradadexPoint2D64f pt1, ref BradadexPoint2D64f pt2, int ptNum, ref BradadexHomMatStruct homMat);//相似性变换-计算两组对应点之间的相似性变换
    }
}

/*
 * Holds a 2D homogeneous transform as nine doubles plus a reserved int block, and hands them to
 * native routines through BradadexHomMatStruct. Every constructor call asks the native side for an
 * identity matrix. Builder methods such as translate, rotate, scale, slant, invert, compose and
 * transpose create a fresh matrix, pass it with this one to BradadexHomMat2dTool, check the code
 * with BradadexAPI.ErrorMessage, and return it. BradadexHomMat2dIdentity and
 * BradadexVectorAngleToRigid instead rewrite this matrix in place through getHomMatStruct and
 * update. The point methods store each column in x and each row in y, and the image, region and
 * contour methods call those objects' own transform methods with this matrix.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.Region;
using BelreTra.WindowsControls.WindowsClasss;
using BelreTra.BradadexContour;
using BelreTra.Tuple;
using BelreTra.Tuple.Params;
using System;
using System.Runtime.InteropServices;
using BradadexCore;
using BelreTra.BradadexHomMat2d;

/// <summary>
/// BelreTra
/// </summary>
namespace BelreTra.Common.Params
{
    /// <summary>
    /// 仿射/透视变换矩阵
    /// </summary>
    public class BradadexHomMat
    {
        #region 伪元组2.0，内联函数
        /// <summary>
        /// Nine doubles marshalled inline so the layout matches the native matrix struct; every
        /// wrapper method passes this array across through BradadexHomMatStruct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public double[] mat;
        /// <summary>
        /// Eighteen ints carried in the same struct as mat; nothing in this class reads them, they
        /// only travel through update and getHomMatStruct so the native layout stays complete.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
        public int[] reserved;

        /// <summary>
        /// Takes both arrays from a struct that came back from a native call, so the managed fields
        /// then hold what the native side wrote; the callers here run it only after
        /// BradadexAPI.ErrorMessage has seen the return code.
        /// </summary>
        internal void update(BradadexHomMatStruct homMatStruct)
        {
            mat = homMatStruct.mat;
            reserved = homMatStruct.reserved;

        }

        /// <summary>
        /// Builds a struct from the current arrays so a native routine can read this matrix or
        /// write into it by ref; the in-place methods pair it with update to store the result back.
        /// </summary>
        internal BradadexHomMatStruct getHomMatStruct()
        {
            return new BradadexHomMatStruct { mat = mat, reserved = reserved };
        }

        /// <summary>
        /// Lets a matrix go wherever an BradadexTuple is expected by exposing its nine values; a null
        /// matrix throws NullReferenceException here rather than giving an empty tuple.
        /// </summary>
        public static implicit operator BradadexCore.BradadexTuple(BradadexHomMat t)
        {
            // mat is a double[], so this return uses a conversion from double[] to BradadexTuple
            // that must be declared on BradadexTuple; the tuple gets the nine entries in array
            // order.
            return t.mat;
        }

        #region 重写Common中扩展的变换方法

        public Params.BradadexImage BradadexAffineTransImage(BradadexImage image, EBradadexInterType interpolation, bool adaptImageSize)
        {
            // A request for constant interpolation is turned into bilinear before the call, so
            // callers never get constant here; every other mode passes through unchanged.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT) { interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR; }
            // The image does the work with this matrix passed in, and adaptImageSize is forwarded
            // as given.
            var res = image.BradadexAffineTransImage(this, interpolation, adaptImageSize);
            return res;
        }

        public Params.BradadexImage BradadexAffineTransImageSize(BradadexImage image, EBradadexInterType interpolation, int width, int height)
        {
            // Same constant-to-bilinear swap as BradadexAffineTransImage, so both image paths
            // interpolate the same way.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT) { interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR; }
            // The output size comes from width and height instead of being adapted, which is the
            // only difference from BradadexAffineTransImage in this wrapper.
            var res = image.BradadexAffineTransImageSize(this, interpolation, width, height);
            return res;
        }

        public Region.Params.BradadexRegions BradadexAffineTransRegion(Region.Params.BradadexRegions region, EBradadexInterType interpolate)
        {
            // Regions get the same constant-to-bilinear swap as the two image methods.
            if (interpolate == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT) { interpolate = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR; }
            var res = region.BradadexAffineTransRegion(this, interpolate);
            return res;
        }

        public BradadexContour.Params.BradadexContours BradadexAffineTransContourXld(BradadexContour.Params.BradadexContours contours)
        {
            // Contours take no interpolation mode, so the matrix is passed straight on.
            var res = contours.BradadexAffineTransContourXld(this);
            return res;
        }

        #endregion 重写Common中扩展的变换方法

        #region 重新定义原来DLL版本的类和方法
        /// <summary>
        /// 仿射变换工具类
        /// </summary>
        internal BradadexHomMat2dTool internalBradadexHomMat2dTool = new BradadexHomMat2dTool();

        /// <summary>
        /// Each new matrix is an identity from the native routine; since the builder methods all
        /// start their result with this constructor, each of them costs one extra native identity
        /// call.
        /// </summary>
        public BradadexHomMat()
        {
            BradadexHomMatStruct internalHomMat2d;
            internalHomMat2d = new BradadexHomMatStruct();
            // The struct is passed by ref so the identity values come back in it; its error code
            // is checked before the values are copied into the fields.
            int res = BradadexHomMat2dApi.bradadexHomMat2dIdentity(ref internalHomMat2d);

            BradadexAPI.ErrorMessage(res);

            update(internalHomMat2d);

        }

        /// <summary>
        /// 生成2D仿射单位矩阵。
        /// </summary>
        public void BradadexHomMat2dIdentity()
        {
            // Resets this matrix in place, unlike the builder methods, which leave their result in
            // a new object.
            var internalHomMat2d = getHomMatStruct();
            int res = BradadexHomMat2dApi.bradadexHomMat2dIdentity(ref internalHomMat2d);
            BradadexAPI.ErrorMessage(res);
            update(internalHomMat2d);
        }


        /// <summary>
        /// 反向有界线性映射矩阵，例如，用于与旋转相反的转换。
        /// </summary>
        /// <returns>矩阵 反向线性映射矩阵</returns>
        public BradadexHomMat BradadexHomMat2dInvert()
        {
            // The inverse is written into a fresh matrix passed by ref and that matrix is
            // returned; if ErrorMessage does not throw on a failure code, the caller gets the
            // identity the constructor put there.
            var _homMat2dInverted = new BradadexHomMat();
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dInvert(this, ref _homMat2dInverted);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dInverted;
        }

        /// <summary>
        /// 使用矩阵进行2D转换。
        /// </summary>
        /// <param name="tx">坐标平移的水平坐标值。</param>
        /// <param name="ty">坐标平移的竖直坐标值。</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dTranslate(double tx, double ty)
        {
            // tx is the horizontal and ty the vertical shift; the translated result is a new
            // matrix.
            var _homMat2dTranslate = new BradadexHomMat();
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dTranslate(this, tx, ty, ref _homMat2dTranslate);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dTranslate;
        }

        /// <summary>
        /// 从两对对应的点和方向计算刚性2D变换。
        /// </summary>
        /// <param name="row1">第一对响应行坐标</param>
        /// <param name="column1">第一对响应列坐标</param>
        /// <param name="angle1">弧度偏离</param>
        /// <param name="row2">第二对相应行坐标</param>
        /// <param name="column2">第二对响应列坐标</param>
        /// <param name="angle2">弧度偏离</param>
        public void BradadexVectorAngleToRigid(double row1, double column1, double angle1, double row2, double column2, double angle2)
        {
            // Both points store the column in x and the row in y, the layout every point method in
            // this class uses.
            BradadexPoint2D64f nRowStruct1 = new BradadexPoint2D64f();
            BradadexPoint2D64f nRowStruct2 = new BradadexPoint2D64f();
            nRowStruct1.x = column1;
            nRowStruct1.y = row1;
            nRowStruct2.x = column2;
            nRowStruct2.y = row2;
            // Each point is copied to unmanaged memory; both blocks are freed right after the
            // native call and before ErrorMessage, so a thrown error does not leave them
            // allocated.
            IntPtr pRow = MarshalTool.MarshalStructureToPtr(nRowStruct1);
            IntPtr pRow2 = MarshalTool.MarshalStructureToPtr(nRowStruct2);
            // Unlike most methods here, the rigid transform is written into this matrix through
            // the struct and update, and nothing is returned.
            BradadexHomMatStruct nHomMatStruct = getHomMatStruct();
            int nRet = BradadexHomMat2dApi.bradadexVectorAngleToRigid(pRow, angle1, pRow2, angle2, ref nHomMatStruct);
            Marshal.FreeHGlobal(pRow);
            Marshal.FreeHGlobal(pRow2);
            BradadexAPI.ErrorMessage(nRet);
            update(nHomMatStruct);

        }

        /// <summary>
        /// 仿射变换点（坐标表示为实数像素）。
        /// </summary>
        /// <param name="row">作为实数给出的像素的行坐标。</param>
        /// <param name="col">列作为实数给出的像素坐标。</param>
        /// <param name="rowTrans">作为实数的输出点的行坐标。</param>
        /// <param name="colTrans">作为实数的输出点的列坐标。</param>
        public void BradadexAffineTransPixel(double row, double col, out double rowTrans, out double colTrans)
        {
            // One-element arrays let the single-point overload share the array-based tool call;
            // for row 10 and col 20 the point goes in as x 20, y 10, and the output is read back
            // the same way.
            BradadexPoint2D64f[] pIn = new BradadexPoint2D64f[1];
            BradadexPoint2D64f[] pOutArr = new BradadexPoint2D64f[1];
            pIn[0].x = col;
            pIn[0].y = row;
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexAffineTransPixel(this, pIn, ref pOutArr);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            rowTrans = pOutArr[0].y;
            colTrans = pOutArr[0].x;

        }

        /// <summary>
        /// 仿射变换点（坐标表示为实数像素）。
        /// </summary>
        /// <param name="row">作为实数给出的像素的行坐标数组。</param>
        /// <param name="col">列作为实数给出的像素坐标数组。</param>
        /// <param name="rowTrans">作为实数的输出点的行坐标数组。</param>
        /// <param name="colTrans">作为实数的输出点的列坐标数组。</param>
        public void BradadexAffineTransPixel(double[] row, double[] col, out double[] rowTrans, out double[] colTrans)
        {
            // Every array follows row.Length, so col needs at least that many entries; an empty
            // row array gives zero-length outputs if the tool reports no error.
            BradadexPoint2D64f[] pIn = new BradadexPoint2D64f[row.Length];
            BradadexPoint2D64f[] pOutArr = new BradadexPoint2D64f[row.Length];

            for (int i = 0; i < row.Length; i++)
            {
                pIn[i].x = col[i];
                pIn[i].y = row[i];

            }

            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexAffineTransPixel(this, pIn, ref pOutArr);
            BradadexAPI.ErrorMessage(errorInfoEnum);

            // The outputs are split back so rowTrans takes each y and colTrans each x.
            rowTrans = new double[row.Length];
            colTrans = new double[row.Length];
            for (int i = 0; i < row.Length; i++)
            {
                rowTrans[i] = pOutArr[i].y;
                colTrans[i] = pOutArr[i].x;

            }
        }

        /// <summary>
        /// 单点仿射变换矩阵
        /// </summary>
        /// <param name="px">输入点的行坐标(像素)</param>
        /// <param name="py">输入点的列坐标(像素)</param>
        /// <param name="qy">输出点的列坐标(像素)</param>
        /// <returns>输出点的行坐标(像素)</returns>
        public double BradadexAffineTransPoint2d(double px, double py, out double qy)
        {
            // px is taken as the row (stored in y) and py as the column (stored in x); the
            // transformed row is the return value and the column comes out in qy.
            BradadexPoint2D64f[] pInArr = new BradadexPoint2D64f[1];
            BradadexPoint2D64f[] pOutArr = new BradadexPoint2D64f[1];
            pInArr[0].x = py;
            pInArr[0].y = px;
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexAffineTransPoint2d(this, pInArr, ref pOutArr);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            qy = pOutArr[0].x;
            return pOutArr[0].y;

        }

        /// <summary>
        /// 多点仿射变换矩阵
        /// </summary>
        /// <param name="px">输入点的行坐标数组</param>
        /// <param name="py">输入点的列坐标数组</param>
        /// <param name="qy">输出点的列坐标数组</param>
        /// <returns>输出点的行坐标数组</returns>
        public double[] BradadexAffineTransPoint2d(double[] px, double[] py, out double[] qy)
        {
            // The loop reads px.Length entries, so py must hold at least that many; the output
            // arrays also follow px.Length.
            BradadexPoint2D64f[] pInArr = new BradadexPoint2D64f[px.Length];
            BradadexPoint2D64f[] pOutArr = new BradadexPoint2D64f[py.Length];

            for (int i = 0; i < px.Length; i++)
            {
                pInArr[i].x = py[i];
                pInArr[i].y = px[i];
            }

            double[] qrow = new double[px.Length];
            qy = new double[px.Length];

            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexAffineTransPoint2d(this, pInArr, ref pOutArr);
            BradadexAPI.ErrorMessage(errorInfoEnum);

            // Each output point is split so the returned array holds rows and qy holds columns.
            for (int i = 0; i < px.Length; i++)
            {
                qrow[i] = pOutArr[i].y;
                qy[i] = pOutArr[i].x;
            }
            return qrow;

        }

        /// <summary>
        /// 级联2D仿射转移矩阵
        /// </summary>
        /// <param name="homMat2DRight">转移矩阵</param>
        /// <returns>矩阵</returns>
        public BradadexHomMat BradadexHomMat2dCompose(BradadexHomMat homMat2DRight)
        {
            // this is the left operand and homMat2DRight the right one; matrix products do not
            // commute, so swapping the two changes the result.
            var _homMat2DCompose = new BradadexHomMat();
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dCompose(this, homMat2DRight, ref _homMat2DCompose);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2DCompose;
        }

        /// <summary>
        /// 计算2D转校矩阵的行列式
        /// </summary>
        /// <returns>行列式</returns>
        public double BradadexHomMat2dDeterminant()
        {
            // Starts at 0 because the tool writes the determinant back through ref.
            double determinant = 0;
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dDeterminant(this, ref determinant);
            BradadexAPI.ErrorMessage(nRet);
            return determinant;
        }

        /// <summary>
        /// 使用齐次矩阵旋转2D转换。
        /// </summary>
        /// <param name="angle">旋转角度。</param>
        /// <param name="px">旋转中心的行坐标</param>
        /// <param name="py">旋转中心的列坐标</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dRotate(double angle, double px, double py)
        {
            // px and py are the row and column of the point that stays fixed during the rotation;
            // this matrix is passed in and the rotated one comes back separately.
            var _homMat2dRotate = new BradadexHomMat();
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dRotate(this, angle, px, py, ref _homMat2dRotate);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dRotate;


        }

        /// <summary>
        /// 使用圆心为（0，0）的齐次矩阵旋转2D转矩阵
        /// </summary>
        /// <param name="angle">旋转的弧度</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dRotateLocal(double angle)
        {
            // The local form has no center argument, so only this matrix and the angle reach the
            // tool.
            var _homMat2dRotateLocal = new BradadexHomMat();
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dRotateLocal(this, angle, ref _homMat2dRotateLocal);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dRotateLocal;

        }

        /// <summary>
        /// 使用中心为(px, py)的齐次矩阵缩放2D转矩阵
        /// </summary>
        /// <param name="sx">沿x坐标缩放</param>
        /// <param name="sy">沿y坐标缩放</param>
        /// <param name="px">缩放中心的行坐标</param>
        /// <param name="py">缩放中心的列坐标</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dScale(double sx, double sy, double px, double py)
        {
            // sx and sy scale about the point at row px and column py; the result is a new matrix.
            var _homMat2dScale = new BradadexHomMat();
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dScale(this, sx, sy, px, py, ref _homMat2dScale);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dScale;


        }

        /// <summary>
        /// 用于旋转中心为(0, 0)的3×3齐次矩阵的2D转换的转换矩阵
        /// </summary>
        /// <param name="sx">沿x坐标缩放</param>
        /// <param name="sy">沿y坐标缩放</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dScaleLocal(double sx, double sy)
        {
            // As in BradadexHomMat2dScale, but with no center argument passed to the tool.
            var _homMat2dScaleLocal = new BradadexHomMat();
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dScaleLocal(this, sx, sy, ref _homMat2dScaleLocal);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dScaleLocal;


        }

        /// <summary>
        /// 2D变换，用于关于旋转中心(px, py)的3×3齐次矩阵的平移
        /// </summary>
        /// <param name="angle">斜度</param>
        /// <param name="axis">扭曲轴（0在沿y方向移位时，1在沿x方向移位时）</param>
        /// <param name="px">旋转中心的行坐标</param>
        /// <param name="py">旋转中心的列坐标</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dSlant(double angle, BradadexAxis axis, double px, double py)
        {
            var _homMat2dSlant = new BradadexHomMat();
            // The enum is cast to int for the native call, so BradadexAxis values must match the
            // integers documented for axis.
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dSlant(this, angle, (int)axis, px, py, ref _homMat2dSlant);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dSlant;


        }

        /// <summary>
        /// 2D变换，用于关于旋转中心(0, 0)的3×3齐次矩阵的平移
        /// </summary>
        /// <param name="angle">斜度</param>
        /// <param name="axis">扭曲轴（0在沿y方向移位时，1在沿x方向移位时）</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dSlantLocal(double angle, BradadexAxis axis)
        {
            var _homMat2dSlantLocal = new BradadexHomMat();
            // Same axis-to-int cast as BradadexHomMat2dSlant, without a center argument.
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dSlantLocal(this, angle, (int)axis, ref _homMat2dSlantLocal);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dSlantLocal;


        }

        /// <summary>
        /// 从2D变换矩阵中分解仿射参数
        /// </summary>
        /// <param name="sy">y缩放</param>
        /// <param name="angle">旋转角度</param>
        /// <param name="theta">扭曲角度</param>
        /// <param name="tx">水平平移</param>
        /// <param name="ty">垂直平移</param>
        /// <returns>x缩放</returns>
        public double BradadexHomMat2dToAffinePar(out double sy, out double angle, out double theta, out double tx, out double ty)
        {
            // Passing by ref needs every variable assigned first, so all six start at 0; sx is the
            // return value and the other five leave through the out parameters.
            double sx = 0;
            sy = 0;
            angle = 0;
            theta = 0;
            tx = 0;
            ty = 0;
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dToAffinePar(this, ref sx, ref sy, ref angle, ref theta, ref tx, ref ty);
            BradadexAPI.ErrorMessage(nRet);
            return sx;

        }

        /// <summary>
        /// 用于通过平移进行转换的齐次3×3矩阵的2D转换矩阵
        /// </summary>
        /// <param name="tx">坐标平移的水平坐标值</param>
        /// <param name="ty">坐标平移的竖直坐标值</param>
        /// <returns>2D变换矩阵</returns>
        public BradadexHomMat BradadexHomMat2dTranslateLocal(double tx, double ty)
        {
            var _homMat2dTranslateLocal = new BradadexHomMat();
            // The local form of BradadexHomMat2dTranslate; the tool gets the same shift values
            // with no center.
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dTranslateLocal(this, tx, ty, ref _homMat2dTranslateLocal);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2dTranslateLocal;
        }

        /// <summary>
        /// 转置矩阵
        /// </summary>
        /// <returns>矩阵</returns>
        public BradadexHomMat BradadexHomMat2dTranspose()
        {
            var _homMat2DTranspose = new BradadexHomMat();
            // Transpose puts the result into a new matrix and returns it, like the other builders.
            ErrorInfoEnum nRet = internalBradadexHomMat2dTool.bradadexHomMat2dTranspose(this, ref _homMat2DTranspose);
            BradadexAPI.ErrorMessage(nRet);
            return _homMat2DTranspose;
        }

        /// <summary>
        /// 点的射影变换。
        /// </summary>
        /// <param name="px">输入点的行坐标(像素)</param>
        /// <param name="py">输入点的列坐标(像素)</param>
        /// <param name="pw">输入点的行坐标(像素)</param>
        /// <param name="qy">输出点的行坐标(像素)</param>
        /// <param name="qw">输出点的行坐标(像素)</param>
        /// <returns>输出点的列坐标(像素)</returns>
        public double BradadexProjectiveTransPoint2d(double px, double py, double pw, out double qy, out double qw)
        {
            // The third coordinate carries the weight pw; for px 2, py 3, pw 1 the point goes in
            // as x 3, y 2, z 1, and the row is returned from y, the column in qy and the weight in
            // qw.
            BradadexPoint3D64f[] pPoint2DIn = new BradadexPoint3D64f[1];
            BradadexPoint3D64f[] pPoint2DOut = new BradadexPoint3D64f[1];
            pPoint2DIn[0].x = py;
            pPoint2DIn[0].y = px;
            pPoint2DIn[0].z = pw;
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexProjectiveTransPoint2d(this, pPoint2DIn, ref pPoint2DOut);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            qy = pPoint2DOut[0].x;
            qw = pPoint2DOut[0].z;
            return pPoint2DOut[0].y;

        }

        /// <summary>
        /// 多点映射变换
        /// </summary>
        /// <param name="px">输入点的行坐标数组(像素)</param>
        /// <param name="py">输入点的列坐标数组(像素)</param>
        /// <param name="pw">输入点的士数组(像素)</param>
        /// <param name="qy">输出点的列坐标(像素)</param>
        /// <param name="qw">输出点的士数组(像素)</param>
        /// <returns>输出点的行坐标数组(像素)</returns>
        public double[] BradadexProjectiveTransPoint2d(double[] px, double[] py, double[] pw, out double[] qy, out double[] qw)
        {
            // Both arrays follow px.Length, so py and pw need at least that many entries.
            BradadexPoint3D64f[] pPoint2DIn = new BradadexPoint3D64f[px.Length];
            BradadexPoint3D64f[] pPoint2DOut = new BradadexPoint3D64f[px.Length];
            for (int i = 0; i < px.Length; i++)
            {
                pPoint2DIn[i].x = py[i];
                pPoint2DIn[i].y = px[i];
                pPoint2DIn[i].z = pw[i];
            }

            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexProjectiveTransPoint2d(this, pPoint2DIn, ref pPoint2DOut);
            BradadexAPI.ErrorMessage(errorInfoEnum);

            double[] qrow = new double[px.Length];
            qy = new double[px.Length];
            qw = new double[px.Length];
            // Each output point is split three ways: y into the returned rows, x into qy and z
            // into qw.
            for (int i = 0; i < px.Length; i++)
            {
                qrow[i] = pPoint2DOut[i].y;
                qy[i] = pPoint2DOut[i].x;
                qw[i] = pPoint2DOut[i].z;
            }
            return qrow;

        }

        /// <summary>
        /// 映射变换点（坐标表示为实数像素）。
        /// </summary>
        /// <param name="row">作为实数给出的像素的行坐标。</param>
        /// <param name="col">列作为实数给出的像素坐标。</param>
        /// <param name="rowTrans">作为实数的输出点的行坐标。</param>
        /// <param name="colTrans">作为实数的输出点的列坐标。</param>
        public void BradadexProjectiveTransPixel(double row, double col, out double rowTrans, out double colTrans)
        {
            // x holds the column and y the row, matching BradadexAffineTransPixel.
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[1];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[1];
            pPoint2DIn[0].x = col;
            pPoint2DIn[0].y = row;

            // Runs the projective routine on two-coordinate points with no weight, unlike
            // BradadexProjectiveTransPoint2d.
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexProjectiveTransPixel(this, pPoint2DIn, ref pPoint2DOut);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            rowTrans = pPoint2DOut[0].y;
            colTrans = pPoint2DOut[0].x;

        }

        /// <summary>
        /// 映射变换点（坐标表示为实数像素）。
        /// </summary>
        /// <param name="row">作为实数给出的像素的行坐标。</param>
        /// <param name="col">列作为实数给出的像素坐标。</param>
        /// <param name="rowTrans">作为实数的输出点的行坐标。</param>
        /// <param name="colTrans">作为实数的输出点的列坐标。</param>
        public void BradadexProjectiveTransPixel(double[] row, double[] col, out double[] rowTrans, out double[] colTrans)
        {
            // The input array follows row.Length and the native output array col.Length, while the
            // returned arrays follow row.Length.
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[row.Length];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[col.Length];
            for (int i = 0; i < row.Length; i++)
            {
                pPoint2DIn[i].x = col[i];
                pPoint2DIn[i].y = row[i];
            }

            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexProjectiveTransPixel(this, pPoint2DIn, ref pPoint2DOut);
            BradadexAPI.ErrorMessage(errorInfoEnum);

            rowTrans = new double[row.Length];
            colTrans = new double[row.Length];
            for (int i = 0; i < row.Length; i++)
            {
                rowTrans[i] = pPoint2DOut[i].y;
                colTrans[i] = pPoint2DOut[i].x;
            }

        }

        /// <summary>
        /// 根据两对相应的点计算转移矩阵。
        /// </summary>
        /// <param name="px">输入第i点的x坐标的数组</param>
        /// <param name="py">输入第i点的y坐标的数组</param>
        /// <param name="qx">输出第i点的x坐标的数组</param>
        /// <param name="qy">输出第i点的y坐标的数组</param>
        /// <returns></returns>
        public BradadexHomMat BradadexVectorToHomMat2d(double px, double py, double qx, double qy)
        {
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[1];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[1];
            
            // This overload never reads this matrix; the result is built only from the single
            // point pair, with px and qx stored as rows (y) and py and qy as columns (x).
            pPoint2DIn[0].x = py;
            pPoint2DIn[0].y = px;
            
            pPoint2DOut[0].x = qy;
            pPoint2DOut[0].y = qx;

            // The computed transform goes into a new matrix passed by ref and is returned.
            BradadexHomMat nHomMat2D = new BradadexHomMat();
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexVectorToHomMat2d(pPoint2DIn, pPoint2DOut, ref nHomMat2D);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            return nHomMat2D;


        }

        /// <summary>
        /// 根据两对相应的点计算转移矩阵。
        /// </summary>
        /// <param name="px">输入第i点的x坐标的数组</param>
        /// <param name="py">输入第i点的y坐标的数组</param>
        /// <param name="qx">输出第i点的x坐标的数组</param>
        /// <param name="qy">输出第i点的y坐标的数组</param>
        /// <returns></returns>
        public BradadexHomMat BradadexVectorToHomMat2d(double[] px, double[] py, double[] qx, double[] qy)
        {
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[px.Length];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[px.Length];
            // Every pair is packed the same way as in the single-pair overload, and px.Length sets
            // the count, so py, qx and qy must be at least as long.
            for (int i = 0; i < px.Length; i++)
            {
                pPoint2DIn[i].x = py[i];
                pPoint2DIn[i].y = px[i];
                pPoint2DOut[i].x = qy[i];
                pPoint2DOut[i].y = qx[i];
            }

            BradadexHomMat nHomMat2D = new BradadexHomMat();
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexVectorToHomMat2d(pPoint2DIn, pPoint2DOut, ref nHomMat2D);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            return nHomMat2D;


        }

        /// <summary>
        /// 根据两对相应的点计算转移矩阵。
        /// </summary>
        /// <param name="px">输入第i点的x坐标的数组</param>
        /// <param name="py">输入第i点的y坐标的数组</param>
        /// <param name="qx">输出第i点的x坐标的数组</param>
        /// <param name="qy">输出第i点的y坐标的数组</param>
        /// <returns></returns>
        public BradadexHomMat BradadexVectorToRigid(double px, double py, double qx, double qy)
        {
            // Same packing as BradadexVectorToHomMat2d, but the tool computes a rigid transform;
            // this matrix is not read.
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[1];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[1];
            pPoint2DIn[0].x = py;
            pPoint2DIn[0].y = px;
            pPoint2DOut[0].x = qy;
            pPoint2DOut[0].y = qx;

            BradadexHomMat nHomMat2D = new BradadexHomMat();
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexVectorToRigid(pPoint2DIn, pPoint2DOut, ref nHomMat2D);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            return nHomMat2D;

        }

        /// <summary>
        /// 根据两对相应的点计算转移矩阵。
        /// </summary>
        /// <param name="px">输入第i点的x坐标的数组</param>
        /// <param name="py">输入第i点的y坐标的数组</param>
        /// <param name="qx">输出第i点的x坐标的数组</param>
        /// <param name="qy">输出第i点的y坐标的数组</param>
        /// <returns></returns>
        public BradadexHomMat BradadexVectorToRigid(double[] px, double[] py, double[] qx, double[] qy)
        {
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[px.Length];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[px.Length];
            // px.Length sets the number of pairs for the rigid fit, so the other three arrays must
            // be at least that long.
            for (int i = 0; i < px.Length; i++)
            {
                pPoint2DIn[i].x = py[i];
                pPoint2DIn[i].y = px[i];
                pPoint2DOut[i].x = qy[i];
                pPoint2DOut[i].y = qx[i];
            }

            BradadexHomMat nHomMat2D = new BradadexHomMat();
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexVectorToRigid(pPoint2DIn, pPoint2DOut, ref nHomMat2D);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            return nHomMat2D;

        }

        /// <summary>
        /// 根据两对相应的点计算转移矩阵。
        /// </summary>
        /// <param name="px">输入第i点的x坐标</param>
        /// <param name="py">输入第i点的y坐标</param>
        /// <param name="qx">输出第i点的x坐标</param>
        /// <param name="qy">输出第i点的y坐标</param>
        /// <returns></returns>
        public BradadexHomMat BradadexVectorToSimilarity(double px, double py, double qx, double qy)
        {
            // Same packing again, with the tool computing a similarity transform into a new
            // matrix; this matrix is not read.
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[1];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[1];
            pPoint2DIn[0].x = py;
            pPoint2DIn[0].y = px;
            pPoint2DOut[0].x = qy;
            pPoint2DOut[0].y = qx;

            BradadexHomMat nHomMat2D = new BradadexHomMat();
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexVectorToSimilarity(pPoint2DIn, pPoint2DOut, ref nHomMat2D);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            return nHomMat2D;

        }

        /// <summary>
        /// 根据两对相应的点计算转移矩阵。
        /// </summary>
        /// <param name="px">输入第i点的x坐标</param>
        /// <param name="py">输入第i点的y坐标</param>
        /// <param name="qx">输出第i点的x坐标</param>
        /// <param name="qy">输出第i点的y坐标</param>
        /// <returns></returns>
        public BradadexHomMat BradadexVectorToSimilarity(double[] px, double[] py, double[] qx, double[] qy)
        {
            BradadexPoint2D64f[] pPoint2DIn = new BradadexPoint2D64f[px.Length];
            BradadexPoint2D64f[] pPoint2DOut = new BradadexPoint2D64f[px.Length];
            // Pairs are packed by px.Length as in the other array overloads, and the similarity
            // result is returned in a new matrix.
            for (int i = 0; i < px.Length; i++)
            {
                pPoint2DIn[i].x = py[i];
                pPoint2DIn[i].y = px[i];
                pPoint2DOut[i].x = qy[i];
                pPoint2DOut[i].y = qx[i];
            }

            BradadexHomMat nHomMat2D = new BradadexHomMat();
            ErrorInfoEnum errorInfoEnum = internalBradadexHomMat2dTool.bradadexVectorToSimilarity(pPoint2DIn, pPoint2DOut, ref nHomMat2D);
            BradadexAPI.ErrorMessage(errorInfoEnum);
            return nHomMat2D;

        }
        #endregion 重新定义原来DLL版本的类和方法

    }
}
#endregion 伪元组2.0，内联函数

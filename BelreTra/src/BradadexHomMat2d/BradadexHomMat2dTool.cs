/*
 * Exposes 2D homogeneous-matrix operations (identity, invert, compose, rotate, scale, slant,
 * translate, transpose, decompose, fitting from point pairs, and applying a matrix to points) by
 * handing struct copies and point arrays to BradadexHomMat2dApi and casting its integer result to
 * ErrorInfoEnum. Each matrix is read with getHomMatStruct before the call and, where the method
 * writes it back, refreshed with update afterwards, so the managed object changes only after the
 * native call returns. Point-array methods pass the first element by ref plus a count, so the
 * native side reads a contiguous run of points. Image, region and contour transforms do no
 * marshalling here; they create a BradadexArithmeticTool, RegionTool or BradadexContourTool per
 * call and forward to it. The class has no fields, so calls share no state.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexArithmetic;
using BelreTra.BradadexContour;
using BelreTra.BradadexContour.Params;
using BelreTra.Region;
using BelreTra.Region.Params;
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace BelreTra.BradadexHomMat2d
{
    /// <summary>
    /// Thin wrapper over BradadexHomMat2dApi. Each matrix method copies the managed matrix into an
    /// BradadexHomMatStruct, passes it by ref to the native call, copies any result back with update,
    /// and returns the native int as an ErrorInfoEnum.
    /// </summary>
    public class BradadexHomMat2dTool
    {
        public ErrorInfoEnum bradadexHomMat2dIdentity(ref BradadexHomMat homMat)
        {
            BradadexHomMatStruct hom = homMat.getHomMatStruct();

            // BradadexHomMatStruct is passed by ref, so the native side writes into this local copy,
            // not into homMat.
            int res = BradadexHomMat2dApi.bradadexHomMat2dIdentity(ref hom);

            // update runs whether or not res reports an error, so homMat always takes on whatever
            // the struct holds once the native call has returned.
            homMat.update(hom);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// The current contents of homDst are passed along as well, because its struct goes to the
        /// native call by ref. Only homDst is refreshed afterwards; homSrc gets no update call.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dInvert(BradadexHomMat homSrc, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();

            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dInvert(ref homSrcStruct, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// tRow and tCol are forwarded unchanged; the translated matrix lands in homDst and homSrc
        /// is not written back.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dTranslate(BradadexHomMat homSrc, double tRow, double tCol, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();

            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dTranslate(ref homSrcStruct, tRow, tCol, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// The two points are passed as unmanaged pointers rather than by ref. MarshalTool copies
        /// each into a freshly allocated block, and those blocks must stay valid until the native
        /// call returns.
        /// </summary>
        public ErrorInfoEnum bradadexVectorAngleToRigid(BradadexPoint2D64f pt1, double angle1, BradadexPoint2D64f pt2, double angle2, ref BradadexHomMat homMat)
        {
            IntPtr pt1Px = MarshalTool.MarshalStructureToPtr(pt1);

            IntPtr pt2Px = MarshalTool.MarshalStructureToPtr(pt2);

            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexVectorAngleToRigid(pt1Px, angle1, pt2Px, angle2, ref homMatStruct);

            homMat.update(homMatStruct);

            // Frees the blocks from MarshalStructureToPtr. This happens only after the call and
            // the update, so the native side never sees freed memory.
            Marshal.FreeHGlobal(pt1Px);
            Marshal.FreeHGlobal(pt2Px);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        public ErrorInfoEnum bradadexAffineTransPixel(BradadexHomMat homMat, BradadexPoint2D64f[] ptSrc, ref BradadexPoint2D64f[] ptDst)
        {
            // An empty ptSrc returns an error before any allocation, so the caller's ptDst is left
            // exactly as passed in.
            if (ptSrc.Length < 1)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            // ptDst is always replaced by a new array of the same length as ptSrc, so any array
            // the caller supplied is discarded. Example: three source points give a fresh
            // three-element ptDst.
            ptDst = new BradadexPoint2D64f[ptSrc.Length];

            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();

            // ref ptSrc[0] and ref ptDst[0] give the native call the start of each array, and
            // ptSrc.Length tells it how many points to read and write. This indexing is why the
            // empty check above must come first.
            int res = BradadexHomMat2dApi.bradadexAffineTransPixel(ref homMatStruct, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);

            // The matrix struct is copied back into homMat after the points are transformed, so
            // homMat is treated as an in/out argument here too.
            homMat.update(homMatStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Same contract as bradadexAffineTransPixel. The result goes into the ptDst array the caller
        /// passes in, or into a new array when that one is missing or too short.
        /// </summary>
        public ErrorInfoEnum bradadexAffineTransPoint2d(BradadexHomMat homMat, BradadexPoint2D64f[] ptSrc, ref BradadexPoint2D64f[] ptDst)
        {
            if (ptSrc.Length < 1)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            // Example: with ptSrc of length 3, a ptDst of length 2 (or null) is replaced by a new
            // array of 3. A ptDst of length 5 is reused, and its elements 3 and 4 are left
            // untouched.
            if (ptDst == null || ptDst.Length < ptSrc.Length)
            {
                ptDst = new BradadexPoint2D64f[ptSrc.Length];
            }

            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();

            // Unlike bradadexAffineTransPixel, no update follows this call, so homMat is never
            // refreshed from the struct.
            int res = BradadexHomMat2dApi.bradadexAffineTransPoint2d(ref homMatStruct, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// homSrc1 and homSrc2 are passed in the order given; swapping the arguments changes which
        /// matrix the native side sees first. Only homDst is written back.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dCompose(BradadexHomMat homSrc1, BradadexHomMat homSrc2, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct1 = homSrc1.getHomMatStruct();
            BradadexHomMatStruct homSrcStruct2 = homSrc2.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dCompose(ref homSrcStruct1, ref homSrcStruct2, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// determinant goes by ref straight into the native call, so the result is written into the
        /// caller's variable with no managed copy in between.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dDeterminant(BradadexHomMat homMat, ref double determinant)
        {
            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dDeterminant(ref homMatStruct, ref determinant);

            homMat.update(homMatStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// The angle and the fixed point (pRow, pCol) are forwarded as given, with no range check
        /// or unit conversion.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dRotate(BradadexHomMat homSrc, double angle, double pRow, double pCol, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dRotate(ref homSrcStruct, angle, pRow, pCol, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Same flow as bradadexHomMat2dRotate, but no fixed point is passed; only the angle
        /// reaches the native call.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dRotateLocal(BradadexHomMat homSrc, double angle, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dRotateLocal(ref homSrcStruct, angle, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// sRow and sCol are the scale factors and pRow, pCol the fixed point. All are forwarded
        /// unchecked, so a zero factor reaches the native side as is.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dScale(BradadexHomMat homSrc, double sRow, double sCol, double pRow, double pCol, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dScale(ref homSrcStruct, sRow, sCol, pRow, pCol, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Same flow as bradadexHomMat2dScale without the fixed-point arguments.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dScaleLocal(BradadexHomMat homSrc, double sRow, double sCol, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dScaleLocal(ref homSrcStruct, sRow, sCol, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }


        /// <summary>
        /// axis is a plain int forwarded without validation; which values are accepted is decided
        /// by the native call and shows up only in the returned code.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dSlant(BradadexHomMat homSrc, double angle, int axis, double pRow, double pCol, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dSlant(ref homSrcStruct, angle, axis, pRow, pCol, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Same flow as bradadexHomMat2dSlant without the fixed-point arguments.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dSlantLocal(BradadexHomMat homSrc, double angle, int axis, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dSlantLocal(ref homSrcStruct, angle, axis, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// The six components are written by the native call directly into the caller's ref
        /// variables. homMat is read but never updated, since the call only reads the matrix.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dToAffinePar(BradadexHomMat homMat, ref double sRow, ref double sCol, ref double phi, ref double theta, ref double tRow, ref double tCol)
        {
            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dToAffinePar(ref homMatStruct, ref sRow, ref sCol, ref phi, ref theta, ref tRow, ref tCol);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Same struct round trip as bradadexHomMat2dTranslate; only the native entry point
        /// differs.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dTranslateLocal(BradadexHomMat homSrc, double tRow, double tCol, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dTranslateLocal(ref homSrcStruct, tRow, tCol, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Transposed result goes to homDst; homSrc gets no update call.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dTranspose(BradadexHomMat homSrc, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct homSrcStruct = homSrc.getHomMatStruct();
            BradadexHomMatStruct homDstStruct = homDst.getHomMatStruct();

            int res = BradadexHomMat2dApi.bradadexHomMat2dTranspose(ref homSrcStruct, ref homDstStruct);

            homDst.update(homDstStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        public ErrorInfoEnum bradadexProjectiveTransPixel(BradadexHomMat homMat, BradadexPoint2D64f[] ptSrc, ref BradadexPoint2D64f[] ptDst)
        {
            // ptDst is allocated before the empty check. For an empty ptSrc the caller therefore
            // gets back an empty array along with the error, whereas the affine variants leave
            // ptDst unchanged in that case.
            ptDst = new BradadexPoint2D64f[ptSrc.Length];
            if (ptSrc.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();
            // No update follows, so homMat is only read here.
            int res = BradadexHomMat2dApi.bradadexProjectiveTransPixel(ref homMatStruct, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Works on BradadexPoint3D64f arrays instead of 2D points, but follows the same
        /// allocate-then-check order as bradadexProjectiveTransPixel, so empty input also returns
        /// an empty ptDst.
        /// </summary>
        public ErrorInfoEnum bradadexProjectiveTransPoint2d(BradadexHomMat homMat, BradadexPoint3D64f[] ptSrc, ref BradadexPoint3D64f[] ptDst)
        {
            ptDst = new BradadexPoint3D64f[ptSrc.Length];
            if (ptSrc.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }

            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();
            int res = BradadexHomMat2dApi.bradadexProjectiveTransPoint2d(ref homMatStruct, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;
        }

        /// <summary>
        /// Both arrays are checked for emptiness, and the shorter length is the count passed to the
        /// native call.
        /// </summary>
        public ErrorInfoEnum bradadexVectorToHomMat2d(BradadexPoint2D64f[] pt1, BradadexPoint2D64f[] pt2, ref BradadexHomMat homMat)
        {
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();
            // Extra points in the longer array are ignored. Example: pt1 with 5 points and pt2
            // with 3 pass a count of 3, so only pt1[0..2] pair with pt2[0..2].
            int res = BradadexHomMat2dApi.bradadexVectorToHomMat2d(ref pt1[0], ref pt2[0], Math.Min(pt1.Length, pt2.Length), ref homMatStruct);

            homMat.update(homMatStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;

        }

        public ErrorInfoEnum bradadexVectorToProjHomMat2d(BradadexPoint2D64f[] pt1, BradadexPoint2D64f[] pt2, ref BradadexHomMat homMat)
        {
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            // The shorter of the two lengths becomes the count, the same as Math.Min in
            // bradadexVectorToHomMat2d. With equal lengths the else branch takes pt2.Length, which
            // is the same value.
            int  pointCount= 0;
            if (pt1.Length < pt2.Length)
            {
                pointCount= pt1.Length;
            }
            else
            {
                pointCount = pt2.Length;
            }
            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();
            // The arrays go by ref from their first element, so the native side reads pointCount
            // consecutive points from each.
            int res = BradadexHomMat2dApi.bradadexVectorToProjHomMat2d(ref pt1[0], ref pt2[0], pointCount, ref homMatStruct);
            homMat.update(homMatStruct);
            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;

        }

        /// <summary>
        /// Same validation and point-count rule as bradadexVectorToProjHomMat2d; only the native
        /// fitting call differs.
        /// </summary>
        public ErrorInfoEnum bradadexVectorToRigid(BradadexPoint2D64f[] pt1, BradadexPoint2D64f[] pt2, ref BradadexHomMat homMat)
        {
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            int  pointCount= 0;
            if (pt1.Length < pt2.Length)
            {
                pointCount= pt1.Length;
            }
            else
            {
                pointCount = pt2.Length;
            }
            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();
            int res = BradadexHomMat2dApi.bradadexVectorToRigid(ref pt1[0], ref pt2[0], pointCount, ref homMatStruct);
            homMat.update(homMatStruct);
            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;

        }

        /// <summary>
        /// Same validation and point-count rule as bradadexVectorToRigid; the fitted matrix is
        /// copied into homMat with update.
        /// </summary>
        public ErrorInfoEnum bradadexVectorToSimilarity(BradadexPoint2D64f[] pt1, BradadexPoint2D64f[] pt2, ref BradadexHomMat homMat)
        {
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            int  pointCount= 0;
            if (pt1.Length < pt2.Length)
            {
                pointCount= pt1.Length;
            }
            else
            {
                pointCount = pt2.Length;
            }
            BradadexHomMatStruct homMatStruct = homMat.getHomMatStruct();
            int res = BradadexHomMat2dApi.bradadexVectorToSimilarity(ref pt1[0], ref pt2[0], pointCount, ref homMatStruct);
            homMat.update(homMatStruct);

            ErrorInfoEnum ret = (ErrorInfoEnum)res;
            return ret;

        }

        /// <summary>
        /// 仿射变换
        /// </summary>
        /// <param name="image"></param>  输入待变换的图像          
        /// <param name="imageAffineTrans"></param>  仿射变换之后的图像    
        /// <param name="homMat"></param>  仿射变换矩阵homMat2D
        /// <param name="interpolation"></param>  插值的类型
        /// <returns></returns>
        public ErrorInfoEnum bradadexAffineTransImage(BradadexImage image, ref BradadexImage imageAffineTrans,BradadexHomMat homMat, EBradadexInterType interpolation, bool IsAutoSize)
        {
            // BRADADEX_INTERPOLATION_CONSTANT is swapped for bilinear before forwarding, so the
            // arithmetic tool never receives the constant mode from here. Every other value passes
            // through unchanged.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            BradadexArithmeticTool arithmeticTool = new BradadexArithmeticTool();
            // A new BradadexArithmeticTool is created on each call. The result and its error code
            // come entirely from that tool, and IsAutoSize is forwarded unchanged.
            ErrorInfoEnum ret = arithmeticTool.bradadexAffineTransImage(image, ref imageAffineTrans, homMat, interpolation, IsAutoSize);
            return ret;
        }

        public ErrorInfoEnum bradadexAffineTransImageSize(BradadexImage image, ref BradadexImage imageAffineTrans, BradadexHomMat homMat, EBradadexInterType interpolation, int width, int height)
        {
            // Applies the same constant-to-bilinear substitution as bradadexAffineTransImage.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            BradadexArithmeticTool arithmeticTool = new BradadexArithmeticTool();
            // The arithmetic tool takes width and height before interpolation, which is the
            // reverse of this method's parameter order, so the arguments are reordered here.
            ErrorInfoEnum ret = arithmeticTool.bradadexAffineTransImageSize(image, ref imageAffineTrans, homMat, width, height, interpolation);
            return ret;
        }

        public ErrorInfoEnum bradadexAffineTransRegion(BradadexRegions regions, ref BradadexRegions regionAffineTrans, BradadexHomMat homMat, EBradadexInterType interpolation)
        {
            // A RegionTool is built with (0,0) on every call, before the interpolation check.
            RegionTool regionTool = new RegionTool(0,0);
            // Applies the same constant-to-bilinear substitution as the image methods, so regions
            // and images receive the same interpolation for a given input.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            ErrorInfoEnum ret = regionTool.bradadexAffineTransRegion(regions, ref regionAffineTrans, homMat, interpolation);
            return ret;
        }

        /// <summary>
        /// Delegates to BradadexContourTool. Unlike the image and region methods, it takes no
        /// interpolation setting.
        /// </summary>
        public ErrorInfoEnum bradadexAffineTransContourXld(BradadexContours contours, ref BradadexContours contoursAffineTrans, BradadexHomMat homMat)
        {
            // A fresh BradadexContourTool is created per call, and its error code is returned
            // unchanged.
            BradadexContourTool contourTool = new BradadexContourTool();
            ErrorInfoEnum ret = contourTool.bradadexAffineTransContourXld(contours, ref contoursAffineTrans, homMat);
            return ret;
        }
    }
}

/*
 * Wraps a native image-processing library in managed methods that each return ErrorInfoEnum. Most
 * methods follow one round trip: read a BradadexImageStruct from each BradadexImage argument with
 * GetImageStruct, and pass those structs by ref to the matching BradadexArithmeticApi function
 * along with the scalar options. Each image is then refreshed with Update from the struct the
 * native side may have rewritten, and the native int result is cast to ErrorInfoEnum. The matrix
 * methods at the end use the same round trip with BradadexHomMatStruct, getHomMatStruct and
 * update. The class has no fields, so calls share no state beyond the objects passed in.
 */
using System;
using BelreTra.Common.Params;
using BelreTra.Common;

namespace BelreTra.BradadexArithmetic
{
    /// <summary>
    /// Holds no fields and defines no constructor, so one instance can serve any number of calls.
    /// Most methods differ only in which native entry point they reach and which scalars they
    /// forward, in declaration order.
    /// </summary>
    public class BradadexArithmeticTool
    {
        /// <summary>
        /// Forwards mult unchanged after the three image structs. The sources as well as the
        /// destination are refreshed afterwards, because the native function receives every struct
        /// by ref and could alter any of them.
        /// </summary>
        public ErrorInfoEnum bradadexAbsDiffImage( ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst, float mult)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // The result stays a raw int until the return. A C# cast from int to an enum never
            // throws, so a code with no named ErrorInfoEnum member still reaches the caller as
            // that number.
            int n = BradadexArithmeticApi.bradadexAbsDiffImage(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst, mult);
            // Update has to come after the native call. Calling it earlier would copy back the
            // unchanged snapshot and lose whatever the native side wrote into the structs.
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Single-source form of the round trip: one source and one destination struct, with no
        /// scalar options.
        /// </summary>
        public ErrorInfoEnum bradadexAbsImage(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexAbsImage(ref vis1Imgsrc, ref vis1Imgdst);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// mult and add go to the native function in that order. Swapping them at the call site
        /// would silently change the result, because both are plain floats.
        /// </summary>
        public ErrorInfoEnum bradadexAddImage(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst, float mult, float add)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexAddImage(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst, mult, add);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Same signature as the add, multiply and subtract wrappers. Only the native entry point
        /// differs, and mult is still forwarded before add.
        /// </summary>
        public ErrorInfoEnum bradadexDivImage(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst, float mult, float add)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexDivImage(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst, mult, add);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Takes no scalar options. Both images are refreshed from their structs after the call,
        /// the source included.
        /// </summary>
        public ErrorInfoEnum bradadexInvertImage(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexInvertImage(ref vis1Imgsrc, ref vis1Imgdst);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Two sources and a destination with no scalar options. The three structs are passed and
        /// refreshed in parameter order.
        /// </summary>
        public ErrorInfoEnum bradadexMaxImage(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexMaxImage(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Mirrors bradadexMaxImage exactly apart from the native entry point called.
        /// </summary>
        public ErrorInfoEnum bradadexMinImage(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexMinImage(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Forwards mult then add, matching the order used by the add, divide and subtract
        /// wrappers.
        /// </summary>
        public ErrorInfoEnum bradadexMultImage(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst, float mult, float add)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexMultImage(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst, mult, add);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Unlike most wrappers here, imgSrc is taken without ref. Update is still called on it
        /// after the native call.
        /// </summary>
        public ErrorInfoEnum bradadexScaleImage(BradadexImage imgSrc, ref BradadexImage imgDst, float mult, float add)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexScaleImage(ref vis1Imgsrc, ref vis1Imgdst, mult, add);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Same five-argument shape as the add and multiply wrappers, with mult forwarded before
        /// add.
        /// </summary>
        public ErrorInfoEnum bradadexSubImage(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst, float mult, float add)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexSubImage(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst, mult, add);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// overFlowModel is forwarded as a raw int with no range check. Which values the native
        /// function accepts is decided on that side.
        /// </summary>
        public ErrorInfoEnum bradadexSubImageModel(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, ref BradadexImage imgDst, int overFlowModel)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2, vis1Imgdst;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexSubImageModel(ref vis1Imgsrc1, ref vis1Imgsrc2, ref vis1Imgdst, overFlowModel);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Takes only two images and no separate destination parameter. exponent is passed as a
        /// double, and both structs are refreshed afterwards.
        /// </summary>
        public ErrorInfoEnum bradadexPowImage(ref BradadexImage imgSrc1, ref BradadexImage imgSrc2, double exponent)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgsrc2;
            vis1Imgsrc1 = imgSrc1.GetImageStruct();
            vis1Imgsrc2 = imgSrc2.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexPowImage(ref vis1Imgsrc1, ref vis1Imgsrc2, exponent);
            imgSrc1.Update(vis1Imgsrc1);
            imgSrc2.Update(vis1Imgsrc2);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// maskType and radius go through as raw ints. The rectangular median variant further down
        /// takes a mask height and width instead.
        /// </summary>
        public ErrorInfoEnum bradadexMedianImage(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskType, int radius)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgdst;
            vis1Imgsrc1 = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexMedianImage(ref vis1Imgsrc1, ref vis1Imgdst, maskType, radius);
            imgSrc.Update(vis1Imgsrc1);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Both thresholds are doubles and are forwarded low first, then high. L2graient is a plain
        /// int flag passed without conversion.
        /// </summary>
        public ErrorInfoEnum bradadexCannyAmp(ref BradadexImage imgSrc, ref BradadexImage imgDst, double lowThreshold, double highThreshold, int L2graient)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexCannyAmp(ref vis1Imgsrc, ref vis1Imgdst, lowThreshold, highThreshold, L2graient);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// filterType is an enum converted to int for the native call, so the numeric values of
        /// BradadexEdgeType members must match what the native function expects.
        /// </summary>
        public ErrorInfoEnum bradadexSobelAmp(ref BradadexImage imgSrc, ref BradadexImage imgDst, BradadexEdgeType filterType, int size)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // The enum cast happens inline. Any int held by the enum, named or not, reaches the
            // native function unchecked.
            int n =BradadexArithmeticApi.bradadexSobelAmp(ref vis1Imgsrc, ref vis1Imgdst, (int)filterType, size);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Produces two outputs, amplitude and direction, from one source. imgSrc is not a ref
        /// parameter, but its struct is still refreshed after the call.
        /// </summary>
        public ErrorInfoEnum bradadexSobelDir(BradadexImage imgSrc, ref BradadexImage imgAmp, ref BradadexImage imgDir, BradadexEdgeType filterType, int size)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgamp, vis1Imgdir;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgamp = imgAmp.GetImageStruct();
            vis1Imgdir = imgDir.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexSobelDir(ref vis1Imgsrc, ref vis1Imgamp, ref vis1Imgdir, (int)filterType, size);
            imgSrc.Update(vis1Imgsrc);
            imgAmp.Update(vis1Imgamp);
            imgDir.Update(vis1Imgdir);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// The native argument positions map one to one onto the parameters: first imgAmp, then
        /// imgDir, then imgResult. The local variable names do not follow that order, so track the
        /// positions, not the names.
        /// </summary>
        public ErrorInfoEnum bradadexNonmaxSuppressionDir(BradadexImage imgAmp, BradadexImage imgDir, ref BradadexImage imgResult, EBradadexEdgeCurbType mode)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgamp, vis1Imgdir;
            vis1Imgsrc = imgAmp.GetImageStruct();
            vis1Imgamp = imgDir.GetImageStruct();
            vis1Imgdir = imgResult.GetImageStruct();
            // mode is converted from EBradadexEdgeCurbType to int here. After the call, each
            // struct is written back to the image it was read from.
            int n =BradadexArithmeticApi.bradadexNonmaxSuppressionDir(ref vis1Imgsrc, ref vis1Imgamp, ref vis1Imgdir, (int)mode);
            imgAmp.Update(vis1Imgsrc);
            imgDir.Update(vis1Imgamp);
            imgResult.Update(vis1Imgdir);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Plain two-image round trip with no options.
        /// </summary>
        public ErrorInfoEnum bradadexThinning(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexThinning(ref vis1Imgsrc, ref vis1Imgdst);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Private helper. The line and point counts come back through the ref int parameters,
        /// which the native function receives by ref as well.
        /// </summary>
        private ErrorInfoEnum bradadexTraceSkeleton(ref BradadexImage image, int samplingStep, ref int nLineNum, ref int nPointNum, ref BradadexPolyLine polyLines)
        {
            // The buffer size is the unmanaged size of one BradadexPolyLine multiplied by width and
            // height. This allows one polyline per pixel; for example, a 640x480 image reserves
            // 307200 entries. The native call writes through ptrPoly and may replace the pointer,
            // since it is passed by ref.
            IntPtr ptrPoly = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(BradadexPolyLine)) * image.Width * image.Height);
            BradadexImageStruct Imgsrc = image.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexTraceSkeleton(ref Imgsrc, samplingStep, ref nLineNum, ref nPointNum, ref ptrPoly);
            // Only the image struct is copied back here. The counts are already in the caller's
            // variables, because they were passed by ref.
            image.Update(Imgsrc);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// The mask size is forwarded as width then height here. The Gauss, mean and rectangular
        /// morphology wrappers take height first, so check the order when switching between them.
        /// </summary>
        public ErrorInfoEnum bradadexEmphasize(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskWidth, int maskHeight, float factor)
        {
            BradadexImageStruct vis1Imgsrc1, vis1Imgdst;
            vis1Imgsrc1 = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexEmphasize(ref vis1Imgsrc1, ref vis1Imgdst, maskWidth, maskHeight, factor);
            imgSrc.Update(vis1Imgsrc1);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Two-image round trip with no scalar options.
        /// </summary>
        public ErrorInfoEnum bradadexEquHistoImage(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexEquHistoImage(ref vis1Imgsrc, ref vis1Imgdst);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// leftRatio and rightRatio are forwarded as floats, left first, with no range check on
        /// this side.
        /// </summary>
        public ErrorInfoEnum bradadexHistStretch(ref BradadexImage imgSrc, ref BradadexImage imgDst, float leftRatio, float rightRatio)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexHistStretch(ref vis1Imgsrc, ref vis1Imgdst, leftRatio, rightRatio);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// No scalar options are forwarded. Any scaling range is left to the native function.
        /// </summary>
        public ErrorInfoEnum bradadexScaleImageMax(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexScaleImageMax(ref vis1Imgsrc, ref vis1Imgdst);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// minGray and maxGray are passed as ints in that order. Nothing here checks that minGray
        /// is below maxGray.
        /// </summary>
        public ErrorInfoEnum bradadexScaleImageRange(ref BradadexImage imgSrc, ref BradadexImage imgDst, int minGray, int maxGray)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexScaleImageRange(ref vis1Imgsrc, ref vis1Imgdst, minGray, maxGray);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Rewrites two arguments before the native call: the interpolation choice, and the bool
        /// for automatic sizing, which becomes an int.
        /// </summary>
        public ErrorInfoEnum bradadexAffineTransImage(BradadexImage imgSrc, ref BradadexImage imgDst, BradadexHomMat homMat, EBradadexInterType interpolation,bool IsAutoSize)
        {
            // A request for constant interpolation never reaches the native function. It is
            // replaced with bilinear, so passing CONSTANT and passing BILINEAR give the same call.
            if(interpolation==EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            // The native function takes an int flag, so true becomes 1 and false stays 0.
            int auto=0;
            if(IsAutoSize)
            {
                auto = 1;
            }
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            BradadexHomMatStruct vis1HomMat;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // homMat is only read. Its struct is not copied back after the call, so any change the
            // native side makes to it is dropped.
            vis1HomMat = homMat.getHomMatStruct();
            int n =BradadexArithmeticApi.bradadexAffineTransImage(ref vis1Imgsrc, ref vis1Imgdst, ref vis1HomMat, (int)interpolation, auto);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }

        public ErrorInfoEnum bradadexAffineTransImageSize(BradadexImage imgSrc, ref BradadexImage imgDst, BradadexHomMat homMat, int width, int height, EBradadexInterType interpolation)
        {
            // As in bradadexAffineTransImage, a request for constant interpolation is turned into
            // bilinear before the native call.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            BradadexHomMatStruct vis1HomMat;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            vis1HomMat = homMat.getHomMatStruct();
            // The native function receives height before width, although the caller passes width
            // before height. For example, width 640 and height 480 reach the native side as 480
            // then 640.
            int n =BradadexArithmeticApi.bradadexAffineTransImageSize(ref vis1Imgsrc, ref vis1Imgdst, ref vis1HomMat, height, width, (int)interpolation);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }

        /// <summary>
        /// direction is forwarded as a raw int. Its accepted values are defined by the native
        /// function.
        /// </summary>
        public ErrorInfoEnum bradadexMirrorImage(ref BradadexImage imgSrc, ref BradadexImage imgDst, int direction)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexMirrorImage(ref vis1Imgsrc, ref vis1Imgdst, direction);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Here interpolation is a raw int, not EBradadexInterType, so no enum conversion happens.
        /// angle is a float passed unchanged.
        /// </summary>
        public ErrorInfoEnum bradadexRotateImage(ref BradadexImage imgSrc, ref BradadexImage imgDst, float angle, int interpolation)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n =BradadexArithmeticApi.bradadexRotateImage(ref vis1Imgsrc, ref vis1Imgdst, angle, interpolation);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        public ErrorInfoEnum bradadexPolarTransImageInv(ref BradadexImage imgSrc, ref BradadexImage imgDst, int row, int col, float angleStart, float angleEnd, int radiusStart, int radiusEnd, int height, int width, int interpolation)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // All eleven arguments after the images are forwarded in declaration order: centre row
            // and column, the angle range, the radius range, the output height and width, then
            // interpolation.
            int n =BradadexArithmeticApi.bradadexPolarTransImageInv(ref vis1Imgsrc, ref vis1Imgdst, row, col, angleStart, angleEnd, radiusStart, radiusEnd, height, width, interpolation);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Same argument order as bradadexPolarTransImageInv.
        /// </summary>
        public ErrorInfoEnum bradadexPolarTransImageExt(ref BradadexImage imgSrc, ref BradadexImage imgDst, int row, int col, float angleStart, float angleEnd, int radiusStart, int radiusEnd, int height, int width, int interpolation)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // Forwards the same argument list as the inverse wrapper, only to a different native
            // entry point.
            int n =BradadexArithmeticApi.bradadexPolarTransImageExt(ref vis1Imgsrc, ref vis1Imgdst, row, col, angleStart, angleEnd, radiusStart, radiusEnd, height, width, interpolation);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// This overload takes interpolation as a raw int. The overload below takes EBradadexInterType,
        /// casts it, and calls the same native entry point.
        /// </summary>
        [Obsolete("不推荐使用")]
        public ErrorInfoEnum bradadexZoomImageFactor(ref BradadexImage imgSrc, ref BradadexImage imgDst, float scaleHeight, float scaleWidth, int interpolation)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // scaleHeight goes before scaleWidth, matching the parameter order. Both are plain
            // floats, so a swap at the call site would not be caught.
            int n = BradadexArithmeticApi.bradadexZoomImageFactor(ref vis1Imgsrc, ref vis1Imgdst, scaleHeight, scaleWidth, interpolation);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Enum-typed overload of bradadexZoomImageFactor. The enum is cast to int, so the native call
        /// is identical to the one made by the obsolete overload.
        /// </summary>
        public ErrorInfoEnum bradadexZoomImageFactor(ref BradadexImage imgSrc, ref BradadexImage imgDst, float scaleHeight, float scaleWidth, EBradadexInterType interpolation)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexZoomImageFactor(ref vis1Imgsrc, ref vis1Imgdst, scaleHeight, scaleWidth, (int)interpolation);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// This overload takes interpolation as a raw int. The EBradadexInterType overload below calls
        /// the same native function.
        /// </summary>
        [Obsolete("不推荐使用")]
        public ErrorInfoEnum bradadexZoomImageSize(ref BradadexImage imgSrc, ref BradadexImage imgDst, int height, int width, int interpolation)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // Height and width are forwarded as given, followed by the raw int interpolation
            // value.
            int n = BradadexArithmeticApi.bradadexZoomImageSize(ref vis1Imgsrc, ref vis1Imgdst, height, width, interpolation);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Enum-typed overload of bradadexZoomImageSize. Height comes before width here, matching the
        /// native argument order.
        /// </summary>
        public ErrorInfoEnum bradadexZoomImageSize(ref BradadexImage imgSrc, ref BradadexImage imgDst, int height, int width, EBradadexInterType interpolation)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
             // The only difference from the obsolete overload is the (int) cast on interpolation.
             // Enum values therefore have to equal the ints the native function expects.
             int n=BradadexArithmeticApi.bradadexZoomImageSize(ref vis1Imgsrc, ref vis1Imgdst, height, width, (int)interpolation);

            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }

        
      
        /// <summary>
        /// maskHeight is forwarded before maskWidth. The dilation, erosion and opening rectangle
        /// wrappers below use the same order.
        /// </summary>
        public ErrorInfoEnum bradadexGrayClosingRect(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayClosingRect(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth);
            
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Same height-then-width mask order as the closing wrapper. Only the native entry point
        /// differs.
        /// </summary>
        public ErrorInfoEnum bradadexGrayDilationRect(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayDilationRect(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth);

            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Follows the same mask argument order as the other rectangular morphology wrappers.
        /// </summary>
        public ErrorInfoEnum bradadexGrayErosionRect(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayErosionRect(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth);

            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Follows the same mask argument order as the other rectangular morphology wrappers.
        /// </summary>
        public ErrorInfoEnum bradadexGrayOpeningRect(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayOpeningRect(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth);

            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// threshold1, threshold2 and maxval are forwarded as ints in that order. Nothing here
        /// checks how the two thresholds relate.
        /// </summary>
        public ErrorInfoEnum bradadexThreshold(ref BradadexImage imgSrc, ref BradadexImage imgDst, int threshold1, int threshold2, int maxval)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexThreshold(ref vis1Imgsrc, ref vis1Imgdst, threshold1, threshold2, maxval);

            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// No threshold value is passed, only maxval. Whatever threshold is used comes from the
        /// native side.
        /// </summary>
        public ErrorInfoEnum bradadexThreshOtsu(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maxval)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexThreshOtsu(ref vis1Imgsrc, ref vis1Imgdst, maxval);

            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// The mask is given height first, and sigma1 and sigma2 follow as floats, all forwarded
        /// unchanged.
        /// </summary>
        public ErrorInfoEnum bradadexGaussImage(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth, float sigma1, float sigma2)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGaussImage(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth, sigma1, sigma2);
            
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Height-then-width mask order, with no other options.
        /// </summary>
        public ErrorInfoEnum bradadexMeanImage(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexMeanImage(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth);
            
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Rectangular median variant taking mask height and width, as opposed to
        /// bradadexMedianImage, which takes a mask type and radius.
        /// </summary>
        public ErrorInfoEnum bradadexMedianRect(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexMedianRect(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth);

            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Two-image round trip with no options.
        /// </summary>
        public ErrorInfoEnum bradadexSqrtImage(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexSqrtImage(ref vis1Imgsrc, ref vis1Imgdst);
            
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Takes no options, so any kernel choice is fixed on the native side.
        /// </summary>
        public ErrorInfoEnum bradadexPrewittAmp(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexPrewittAmp(ref vis1Imgsrc, ref vis1Imgdst);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像</param>
        /// <param name="filterType">滤波器类型：1卷积模板 2水平垂直方向差分</param>
        public ErrorInfoEnum bradadexRoberts(ref BradadexImage imgSrc, ref BradadexImage imgDst,int filterType)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            // filterType is forwarded as a raw int with no check against the documented choices.
            int n = BradadexArithmeticApi.bradadexRoberts(ref vis1Imgsrc, ref vis1Imgdst, filterType);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Two-image round trip with no options, like the Prewitt wrapper.
        /// </summary>
        public ErrorInfoEnum bradadexRobinsonAmp(ref BradadexImage imgSrc, ref BradadexImage imgDst)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexRobinsonAmp(ref vis1Imgsrc, ref vis1Imgdst);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Same as the rectangular closing wrapper plus maskShape, an int forwarded last without
        /// validation.
        /// </summary>
        public ErrorInfoEnum bradadexGrayClosingShape(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth, int maskShape)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayClosingShape(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth, maskShape);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        
        /// <summary>
        /// Shape-mask variant of opening. Height, width and shape are forwarded in that order.
        /// </summary>
        public ErrorInfoEnum bradadexGrayOpeningShape(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth, int maskShape)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayOpeningShape(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth, maskShape);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Shape-mask variant of erosion, with the same argument order as the other shape wrappers.
        /// </summary>
        public ErrorInfoEnum bradadexGrayErosionShape(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth, int maskShape)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayErosionShape(ref vis1Imgsrc, ref vis1Imgdst,maskHeight,  maskWidth,  maskShape);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Shape-mask variant of dilation, with the same argument order as the other shape
        /// wrappers.
        /// </summary>
        public ErrorInfoEnum bradadexGrayDilationShape(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth, int maskShape)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexGrayDilationShape(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth, maskShape);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }

        /// <summary>
        /// Mask height and width come first, then minThresh and maxThresh as ints. None of them is
        /// checked here.
        /// </summary>
        public ErrorInfoEnum bradadexMeanSp(ref BradadexImage imgSrc, ref BradadexImage imgDst, int maskHeight, int maskWidth, int minThresh, int maxThresh)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexMeanSp(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth, minThresh, maxThresh);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Forwards mask height then width. Both images are refreshed after the call.
        /// </summary>
        public ErrorInfoEnum bradadexBinomialFilter(ref BradadexImage imgSrc, ref BradadexImage imgDst,int maskHeight,int maskWidth)
        {
            BradadexImageStruct vis1Imgsrc, vis1Imgdst;
            vis1Imgsrc = imgSrc.GetImageStruct();
            vis1Imgdst = imgDst.GetImageStruct();
            int n = BradadexArithmeticApi.bradadexBinomialFilter(ref vis1Imgsrc, ref vis1Imgdst, maskHeight, maskWidth);
            imgSrc.Update(vis1Imgsrc);
            imgDst.Update(vis1Imgdst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// Matrix form of the round trip. The current matrix struct goes to the native function by
        /// ref, and the result is copied back with update.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dIdentity(ref BradadexHomMat homMat)
        {
            BradadexHomMatStruct vis1HomMat = homMat.getHomMatStruct();
            int n = BradadexArithmeticApi.bradadexHomMat2dIdentity(ref vis1HomMat);
            homMat.update(vis1HomMat);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// homSrc is only read: its struct goes to the native function without ref and is never
        /// copied back. Only homDst is refreshed, so the caller sees the result there.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dInvert(BradadexHomMat homSrc, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct vis1HomMatSrc = homSrc.getHomMatStruct();
            BradadexHomMatStruct vis1HomMatDst = homDst.getHomMatStruct();
            int n = BradadexArithmeticApi.bradadexHomMat2dInvert(vis1HomMatSrc, ref vis1HomMatDst);
            homDst.update(vis1HomMatDst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// tRow and tCol are doubles forwarded between the source and destination structs. As with
        /// inversion, only the destination matrix is written back.
        /// </summary>
        public ErrorInfoEnum bradadexHomMat2dTranslate(BradadexHomMat homSrc, double tRow,double tCol, ref BradadexHomMat homDst)
        {
            BradadexHomMatStruct vis1HomMatSrc = homSrc.getHomMatStruct();
            BradadexHomMatStruct vis1HomMatDst = homDst.getHomMatStruct();
            int n = BradadexArithmeticApi.bradadexHomMat2dTranslate(vis1HomMatSrc,  tRow,  tCol, ref vis1HomMatDst);
            homDst.update(vis1HomMatDst);
            return (ErrorInfoEnum)n;
        }
        /// <summary>
        /// The two points and angles are passed directly, without conversion. homMat is read into a
        /// struct before the call and receives the native result through update afterwards.
        /// </summary>
        public ErrorInfoEnum bradadexVectorAngleToRigid(BradadexPoint2D64f pt1, double angle1, BradadexPoint2D64f pt2, double angle2, ref BradadexHomMat homMat)
        {
            BradadexHomMatStruct vis1HomMatDst = homMat.getHomMatStruct();
            int n = BradadexArithmeticApi.bradadexVectorAngleToRigid( pt1,  angle1,  pt2,  angle2, ref vis1HomMatDst);
            homMat.update(vis1HomMatDst);
            return (ErrorInfoEnum)n;
        }
    }
}

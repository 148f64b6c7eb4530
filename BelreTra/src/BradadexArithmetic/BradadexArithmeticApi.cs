/*
 * Declares the managed entry points into the native MvsFilters64 image-processing library. The
 * regions group them into arithmetic, edge and positioning, skeleton tracing, filtering, geometric
 * transforms, gray masks, 2D matrices and further filters. Each method is a static extern P/Invoke
 * stub with no managed body, so all work, validation and error handling happen in native code.
 * Images travel as BradadexImageStruct and matrices as BradadexHomMatStruct; most image calls take
 * sources first, then a destination, then numeric parameters. Every stub returns the native int
 * unchanged and nothing here inspects it.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.Common.Params;

namespace BelreTra.BradadexArithmetic
{
    /// <summary>
    /// Holds only static members, so calls go through the type name; an instance adds nothing.
    /// </summary>
    public class BradadexArithmeticApi
    {
        /// <summary>
        /// Must stay const because attribute arguments have to be compile-time constants; every
        /// DllImport below reads it, so one edit retargets all stubs. No extension is given, so the
        /// runtime resolves the platform file name itself on the first call to a stub, and a failed
        /// load shows up then as DllNotFoundException rather than at startup.
        /// </summary>
        private const string dllName = "MvsFilters64";

        #region Api基础图像运算方法
        /// <summary>
        /// Image arguments are passed by ref, so the native side gets a pointer to the caller's
        /// struct and may write through it; ref also needs an assignable variable, so a struct held
        /// in a property must be copied to a local first and copied back if the result is wanted.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexAbsDiffImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst, float mult);

        [DllImport(dllName)]
        public static extern int bradadexAbsImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

        /// <summary>
        /// Add, Div, Mult and Sub share the float mult and add pair after the destination; AbsDiff
        /// takes mult alone, and Scale takes the pair with a single source.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexAddImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst, float mult, float add);

        [DllImport(dllName)]
        public static extern int bradadexDivImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst, float mult, float add);

        [DllImport(dllName)]
        public static extern int bradadexInvertImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

        [DllImport(dllName)]
        public static extern int bradadexMaxImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst);

        [DllImport(dllName)]
        public static extern int bradadexMinImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst);

        [DllImport(dllName)]
        public static extern int bradadexMultImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst, float mult, float add);

        [DllImport(dllName)]
        public static extern int bradadexScaleImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, float mult, float add);

        [DllImport(dllName)]
        public static extern int bradadexSubImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst, float mult, float add);

        /// <summary>
        /// Takes a double, unlike the float mult and add of its neighbours.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexPowImage(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgDst, double exponent);

        /// <summary>
        /// Replaces the mult and add pair of bradadexSubImage with an int mode; no values for it
        /// are defined on this side, so callers must pass what the native library expects.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSubImageModel(ref BradadexImageStruct imgSrc1, ref BradadexImageStruct imgSrc2, ref BradadexImageStruct imgDst, int overFlowModel);
        #endregion

        #region Api定位测量方法
        /// <summary>
        /// The last flag is an int, not a bool, so callers pass a number for it.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexCannyAmp(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, double lowThreshold, double highThreshold, int L2graient);

        [DllImport(dllName)]
        public static extern int bradadexSobelAmp(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int filterType, int size);

        /// <summary>
        /// Fills two destinations in one call; its amp and dir images have the same parameter names
        /// as the first two inputs of bradadexNonmaxSuppressionDir.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSobelDir(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgAmp, ref BradadexImageStruct imgDir, int filterType, int size);

        [DllImport(dllName)]
        public static extern int bradadexNonmaxSuppressionDir(ref BradadexImageStruct imgAmp, ref BradadexImageStruct imgDir, ref BradadexImageStruct imgResult, int mode);

        [DllImport(dllName)]
        public static extern int bradadexThinning(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);
        #endregion

        #region Api骨架提取方法
        /// <summary>
        /// Results come back through the three ref outputs: two counts and a raw pointer written by
        /// the native side. The declaration fixes no element type, so the caller must read the
        /// buffer with Marshal calls sized by the counts, and nothing here releases it.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexTraceSkeleton(ref BradadexImageStruct image,
            int samplingStep,
            ref int nLineNum,
            ref int nPointNum,
            ref IntPtr polyLines);
        #endregion


        #region Api滤波方法
        /// <summary>
        /// Takes maskWidth before maskHeight, the reverse of the gray mask, mean, Gauss, binomial
        /// and MeanSp calls, which all take height first.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexEmphasize(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskWidth, int maskHeight, float factor);

        [DllImport(dllName)]
        public static extern int bradadexEquHistoImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

        /// <summary>
        /// Both ratios are passed straight through as floats, with no range enforced here.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexHistStretch(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, float leftRatio, float rightRatio);

        [DllImport(dllName)]
        public static extern int bradadexScaleImageMax(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

        /// <summary>
        /// minGray and maxGray go as ints with no check that min is below max.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexScaleImageRange(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int minGray, int maxGray);
        #endregion

        #region Api几何变换方法
        /// <summary>
        /// The matrix goes by ref here, so it must be a local or field; adaptImageSize is an int
        /// flag.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexAffineTransImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, ref BradadexHomMatStruct homMat, int interpolation, int adaptImageSize);

        /// <summary>
        /// Takes height before width, matching bradadexZoomImageSize.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexAffineTransImageSize(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, ref BradadexHomMatStruct homMat, int height, int width, int interpolation);

        [DllImport(dllName)]
        public static extern int bradadexMirrorImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int direction);

        /// <summary>
        /// angle is float while the matrix helpers take doubles, so an angle held as double needs
        /// an explicit cast.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexRotateImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, float angle, int interpolation);

        /// <summary>
        /// Takes width before height, the reverse of bradadexPolarTransImageExt. Swapping the two
        /// arguments gives the wrong output size with no compile error.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexPolarTransImageInv(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int row, int col,
            float angleStart, float angleEnd, int radiusStart, int radiusEnd,
            int width, int height, int interpolation);

        /// <summary>
        /// Takes height before width, the reverse of bradadexPolarTransImageInv.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexPolarTransImageExt(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int row, int col,
            float angleStart, float angleEnd, int radiusStart, int radiusEnd,
            int height, int width, int interpolation);

        /// <summary>
        /// Factors go height first, then width, the same row-first order as bradadexZoomImageSize.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexZoomImageFactor(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, float scaleHeight, float scaleWidth, int interpolation);

        [DllImport(dllName)]
        public static extern int bradadexZoomImageSize(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int height, int width, int interpolation);
        #endregion

        #region Api灰度模板运算方法
        [DllImport(dllName)]
        public static extern int bradadexGrayClosingRect(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth);

        [DllImport(dllName)]
        public static extern int bradadexGrayDilationRect(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth);

        [DllImport(dllName)]
        public static extern int bradadexGrayErosionRect(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth);

        [DllImport(dllName)]
        public static extern int bradadexGrayOpeningRect(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth);

        /// <summary>
        /// Both thresholds and maxval are ints, so a double threshold must be cast by the caller,
        /// which truncates toward zero: 127.9 becomes 127.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexThreshold(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int threshold1, int threshold2, int maxval);

        /// <summary>
        /// Unlike bradadexThreshold, no threshold value is passed, only maxval.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexThreshOtsu(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maxval);

        /// <summary>
        /// Mask sizes are ints while the two sigma values are floats.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexGaussImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth, float sigma1, float sigma2);

        [DllImport(dllName)]
        public static extern int bradadexMeanImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth);

        [DllImport(dllName)]
        public static extern int bradadexMedianRect(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth);

        /// <summary>
        /// Takes a mask type and radius, unlike bradadexMedianRect, which takes mask height and width.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexMedianImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskType, int radius);

        [DllImport(dllName)]
        public static extern int bradadexSqrtImage(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

        [DllImport(dllName)]
        public static extern int bradadexPrewittAmp(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

        [DllImport(dllName)]
        public static extern int bradadexRoberts(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int filterType);

        [DllImport(dllName)]
        public static extern int bradadexRobinsonAmp(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst);

        /// <summary>
        /// The Shape variants add an int maskShape after the height and width pair of the Rect
        /// variants; its codes are not defined on this side.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexGrayClosingShape(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth, int maskShape);

        [DllImport(dllName)]
        public static extern int bradadexGrayOpeningShape(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth, int maskShape);

        [DllImport(dllName)]
        public static extern int bradadexGrayErosionShape(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth, int maskShape);

        [DllImport(dllName)]
        public static extern int bradadexGrayDilationShape(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth, int maskShape);
        #endregion

        #region Api 2D仿射变换矩阵方法
        /// <summary>
        /// The only matrix call that takes its matrix by ref; the others below take the source
        /// matrix by value, so the native side works on a copy and cannot change the caller's
        /// source.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexHomMat2dIdentity(ref BradadexHomMatStruct homMat);

        /// <summary>
        /// homSrc is copied into the call and the result lands only in homDst, so the same variable
        /// may be passed for both.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexHomMat2dInvert(BradadexHomMatStruct homSrc, ref BradadexHomMatStruct homDst);

        [DllImport(dllName)]
        public static extern int bradadexHomMat2dTranslate(BradadexHomMatStruct homSrc, double tRow, double tCol, ref BradadexHomMatStruct homDst);

        /// <summary>
        /// Both points and angles go by value; only homMat is written.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexVectorAngleToRigid(BradadexPoint2D64f pt1, double angle1, BradadexPoint2D64f pt2, double angle2, ref BradadexHomMatStruct homMat);
        #endregion

        #region Api形态学方法
        /// <summary>
        /// Takes mask height and width first, then an int minimum and maximum threshold pair.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexMeanSp(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth, int minThresh, int maxThresh);
        #endregion

        #region Api噪声账务方法
        /// <summary>
        /// Height comes before width, like the other mask filters except bradadexEmphasize.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexBinomialFilter(ref BradadexImageStruct imgSrc, ref BradadexImageStruct imgDst, int maskHeight, int maskWidth);
        #endregion
    }
}

/*
 * Static wrappers that let script-style code call the image, region, contour and matrix library
 * through loosely typed BradadexObject and BradadexTuple arguments, with results returned through
 * out parameters. Each wrapper casts its object inputs to BradadexImage, BradadexRegions or
 * BradadexContours, turns option strings into library enums with a switch that reports unknown
 * names through BradadexAPI.ErrorMessage with BRADADEX_BADPARAM_NAME, calls the library, and wraps
 * the returned values or arrays back into tuples. Matrix wrappers first check a tuple with
 * BradadexHomMatAnalysis and then load it with BradadexTupleToDoubleArray. BradadexSetSystem keeps
 * process-wide state: it caches each system parameter and pushes a direction code to every window
 * already in the static handle lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelreTra;
using BelreTra.Common.Params;
using BelreTra.ToolInterface;
using BelreTra.ToolInterface.Params;
using BelreTra.Region.Params;
using BradadexCore;
using BelreTra.Region;
using BelreTra.BradadexContour.Params;
using BelreTra.BradadexContour;
using BelreTra.BradadexArithmetic.Params;
using BelreTra.BradadexArithmetic;
using BelreTra.SmartPredict.Params;
using BelreTra.SmartPredict;
using BelreTra.WindowsControls.WindowsClasss;
using System.Windows.Forms;
namespace BelreTra.Common
{
    /// <summary>
    /// 辅助Mvp算子集，对应halcon中majority提供的其他算子
    /// </summary>
    public class BradadexOperatorSet
    {
        /// <summary>
        /// All members of this class are static, so the direction flag, the window lists and the
        /// parameter cache are shared by every caller in the process. isSetDirection becomes true
        /// the first time BradadexSetSystem sets clockwise or radian, and nothing here sets it back.
        /// </summary>
        static internal bool isSetDirection = false;
        /// <summary>
        /// Display direction code for windows. It is -1 until BradadexSetSystem first sets the clockwise
        /// or radian parameter. After that it normally holds 0 to 3: the clockwise part (0 or 1)
        /// plus 2 when radians are on.
        /// </summary>
        static internal int UIDirection = -1;
        /// <summary>
        /// Display window handles that BradadexSetSystem walks after every clockwise or radian
        /// change, passing each one with the current UIDirection to bradadexSetClockWiseDircetion.
        /// No method in this class adds to the list, so a window only picks up the code if it was
        /// registered before that call. A window registered later keeps its own direction until the
        /// next clockwise or radian call.
        /// </summary>
        static internal List<long> WindowList = new List<long>();
        /// <summary>
        /// Operator window handles. They get the same direction code as WindowList, in the same
        /// BradadexSetSystem call.
        /// </summary>
        static internal List<long> OperatorWindowHandleList = new List<long>();

        /// <summary>
        /// The last value passed to BradadexSetSystem for each parameter type. There is one entry per
        /// type, and later calls replace it.
        /// </summary>
        static internal Dictionary<EBradadexSysParamType, EBradadexSysValueType> _systemParamDic = new Dictionary<EBradadexSysParamType, EBradadexSysValueType>();
        static internal List<IntPtr> MeasureHandleList = new List<IntPtr>();

        /// <summary>
        /// 1970年1月后当前总秒数
        /// </summary>
        /// <param name="seconds">总秒数</param>
        public static void BradadexCountSeconds(out double seconds)
        {
            // The native counter takes its argument by ref, and an out parameter has to be
            // definitely assigned before it can be passed that way, so it is zeroed first. If the
            // native side left it untouched, the division below would still give 0.
            seconds = 0;
            // A new ToolInterfaceTool is created on every call and nothing is kept between calls.
            // Two readings can therefore be subtracted to time a span: 12.40 minus 12.25 gives
            // 0.15 seconds.
            ToolInterfaceTool _bradadexToolInterfaceTool = new ToolInterfaceTool();
            // bradadexCountSeconds fills in milliseconds despite its name. The division below turns
            // that into seconds, so 1,700,000,000,250 becomes 1,700,000,000.25.
            _bradadexToolInterfaceTool.bradadexCountSeconds(ref seconds);
            //转换成秒
            seconds /= 1000;
        }

        /// <summary>
        /// 1970年1月后当前总秒数
        /// </summary>
        /// <param name="seconds">总秒数</param>
        public static void BradadexCountSeconds(out BradadexTuple seconds)
        {
            // A local double is used because a BradadexTuple out parameter cannot be handed to the
            // native counter by ref. The tuple is built only after the division, so callers get
            // seconds and not milliseconds.
            double seconds_t = 0;
            ToolInterfaceTool _bradadexToolInterfaceTool = new ToolInterfaceTool();
            // Same native counter as the double overload. It fills seconds_t with the raw
            // millisecond value before the division on the next line.
            _bradadexToolInterfaceTool.bradadexCountSeconds(ref seconds_t);
            //转换成秒
            seconds_t /= 1000;
            // The explicit cast wraps the finished double, so the tuple carries the value already
            // divided, for example 1,700,000,000.25 instead of 1,700,000,000,250.
            seconds = (BradadexTuple)seconds_t;
        }

        /// <summary>
        /// 图像剪切区域
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="region">剪切区域</param>
        /// <param name="imageReduced">输出剪切后的图像</param>
        public static void BradadexReduceDomain(BradadexObject image, BradadexObject region, out BradadexObject imageReduced)
        {
            // Both casts here are as-casts. If image is not a BradadexImage, the member call runs
            // on null and throws NullReferenceException. A region that is not a BradadexRegions is
            // passed on to the library as null.
            imageReduced = (image as BradadexImage).BradadexReduceDomain(region as BradadexRegions);
        }

        /// <summary>
        /// 显示整幅图像
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="imageFull">输出被显示的图像</param>
        public static void BradadexFullDomain(BradadexObject image, out BradadexObject imageFull)
        {
            // Uses the same as-cast as BradadexReduceDomain, so a non-image input fails with
            // NullReferenceException here and not with InvalidCastException. No options are
            // mapped. The library call alone decides the output domain.
            imageFull = (image as BradadexImage).BradadexFullDomain();
        }

        /// <summary>
        /// 获取图像的可显示区域
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="domain">可显示区域</param>
        public static void BradadexGetDomain(BradadexObject image, out BradadexObject domain)
        {
            // The domain is handed out as the BradadexObject the library returns. Callers that
            // want region methods have to cast it themselves, as the region wrappers below do with
            // a hard cast.
            domain = (image as BradadexImage).BradadexGetDomain();
        }

        /// <summary>
        /// 获取图像的域
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="imageReduced">可显示图像</param>
        /// <param name="row1">左上角位置的行坐标</param>
        /// <param name="column1">左上角位置的列坐标</param>
        /// <param name="row2">右下角位置的行坐标</param>
        /// <param name="column2">右下角位置的列坐标</param>
        public static void BradadexRectangle1Domain(BradadexObject image, out BradadexObject imageReduced, BradadexTuple row1, BradadexTuple column1, BradadexTuple row2, BradadexTuple column2)
        {
            // Each corner tuple goes through the tuple's int conversion, so the library sees
            // whole-pixel coordinates. The corners are passed in row1, column1, row2, column2
            // order, the same order as the parameters, and describe two corner points.
            // BradadexCropPart takes a width and height in the last two slots instead.
            imageReduced = (image as BradadexImage).BradadexRectangle1Domain((int)row1, (int)column1, (int)row2, (int)column2);
        }

        /// <summary>
        /// 改变图像的域为输入区域
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="newDomain">指定域</param>
        /// <param name="imageNew">输出图像</param>
        public static void BradadexChangeDomain(BradadexObject image, BradadexObject newDomain, out BradadexObject imageNew)
        {
            // Same cast behaviour as BradadexReduceDomain. The new domain must be an BradadexRegions for a
            // non-null value to be passed.
            imageNew = (image as BradadexImage).BradadexChangeDomain(newDomain as BradadexRegions);
        }

        /// <summary>
        /// 图像灰度阈值化
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="region">输出区域</param>
        /// <param name="minGray">给出的最小灰度值</param>
        /// <param name="maxGray">给出的最大灰度值</param>
        public static void BradadexThreshold(BradadexObject image, out BradadexObject region, BradadexTuple minGray, BradadexTuple maxGray)
        {
            // Both bounds go through the tuple's double conversion, so they can be given as
            // integer or real tuples. image is taken with an as-cast, so a non-image input ends in
            // NullReferenceException on the member call.
            region = (image as BradadexImage).BradadexThreshold((double)minGray, (double)maxGray);
        }

        /// <summary>
        /// 图片自动二值化
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="region">输出区域</param>
        /// <param name="method">分割方法</param>
        /// <param name="lightDark">选择结果類型</param>
        /// <param name="usedThreshold">输出分割阈值</param>
        public static void BradadexBinaryThreshold(BradadexObject image, out BradadexObject region, BradadexTuple method, BradadexTuple lightDark, out BradadexTuple usedThreshold)
        {
            // Preset to max_separability, so the library still receives a valid method if
            // ErrorMessage returns after an unrecognised string. The two accepted names are
            // matched exactly and case-sensitively, as with every string switch in this class.
            ESeparatemethodType separateMethodType = ESeparatemethodType.BRADADEX_THR_MAX_SEPARABILITY;
            switch ((string)method)
            {
                case "max_separability":
                    separateMethodType = ESeparatemethodType.BRADADEX_THR_MAX_SEPARABILITY;
                    break;
                case "smooth_histo":
                    separateMethodType = ESeparatemethodType.BRADADEX_THR_SMOOTH_HISTO;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // Light is the preset for the same reason. Only the lowercase strings dark and light
            // are matched, so a value such as Dark takes the error branch and, if that returns,
            // the light type is used.
            ESeparateLighType separateLighType = ESeparateLighType.BRADADEX_THR_LIGHT;
            switch ((string)lightDark)
            {
                case "dark":
                    separateLighType = ESeparateLighType.BRADADEX_THR_DARK;
                    break;
                case "light":
                    separateLighType = ESeparateLighType.BRADADEX_THR_LIGHT;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The library reports the chosen threshold through a plain int out parameter. A local
            // is needed because an out BradadexTuple cannot stand in for an out int. The int is
            // then widened into the output tuple, so a threshold of 87 becomes the tuple 87.
            int tempThreshold = 0;
            // This is a hard cast, unlike the domain wrappers. A non-null input that is not a
            // BradadexImage throws InvalidCastException here before any library call. The same
            // holds for every (BradadexImage) cast below.
            region = ((BradadexImage)image).BradadexBinaryThreshold(separateMethodType, separateLighType, out tempThreshold);
            usedThreshold = tempThreshold;
        }

        /// <summary>
        /// 计算增强后的两幅图像的绝对差
        /// </summary>
        /// <param name="image1">输入图像1</param>
        /// <param name="image2">输入图像2</param>
        /// <param name="imageAbsDiff">输出图像</param>
        /// <param name="mult">灰度强化参数</param>
        public static void BradadexAbsDiffImage(BradadexObject image1, BradadexObject image2, out BradadexObject imageAbsDiff, BradadexTuple mult)
        {
            // image1 is the object the call is made on and image2 its argument, and both are
            // hard-cast. mult goes through the tuple's double conversion and is passed as the
            // enhancement factor.
            imageAbsDiff = ((BradadexImage)image1).BradadexAbsDiffImage((BradadexImage)image2, (double)(mult));
        }

        /// <summary>
        /// 计算绝对值图像
        /// </summary>
        /// <param name="image">输入图像1</param>
        /// <param name="imageAbs">输出图像</param>
        public static void BradadexAbsImage(BradadexObject image, out BradadexObject imageAbs)
        {
            // Single-input operation with no options. The wrapper only casts the input and hands
            // the library result to the out parameter.
            imageAbs = ((BradadexImage)image).BradadexAbsImage();
        }

        /// <summary>
        /// 计算增强后的两幅图像的和
        /// </summary>
        /// <param name="image1">输入图像1</param>
        /// <param name="image2">输入图像2</param>
        /// <param name="imageResult">输出图像</param>
        /// <param name="mult">灰度强化参数</param>
        /// <param name="add">灰度增量</param>
        public static void BradadexAddImage(BradadexObject image1, BradadexObject image2, out BradadexObject imageResult, BradadexTuple mult, BradadexTuple add)
        {
            // Operand order is kept: image1 is the receiver and image2 the argument. mult and add
            // are converted to double and passed in that order. The same pattern is used by the
            // division, multiplication and subtraction wrappers below.
            imageResult = ((BradadexImage)image1).BradadexAddImage((BradadexImage)image2, (double)(mult), (double)(add));
        }

        /// <summary>
        /// 计算增强后的两幅图像的商
        /// </summary>
        /// <param name="image1">输入图像1</param>
        /// <param name="image2">输入图像2</param>
        /// <param name="imageResult">输出图像</param>
        /// <param name="mult">灰度强化参数</param>
        /// <param name="add">灰度增量</param>
        public static void BradadexDivImage(BradadexObject image1, BradadexObject image2, out BradadexObject imageResult, BradadexTuple mult, BradadexTuple add)
        {
            // Same receiver-and-argument layout as BradadexAddImage. Swapping image1 and image2
            // changes which image acts as divisor, because the library receives them in this fixed
            // order.
            imageResult = ((BradadexImage)image1).BradadexDivImage((BradadexImage)image2, (double)(mult), (double)(add));
        }

        /// <summary>
        /// 计算增强后的两幅图像的乘积
        /// </summary>
        /// <param name="image1">输入图像1</param>
        /// <param name="image2">输入图像2</param>
        /// <param name="imageResult">输出图像</param>
        /// <param name="mult">灰度强化参数</param>
        /// <param name="add">灰度增量</param>
        public static void BradadexMultImage(BradadexObject image1, BradadexObject image2, out BradadexObject imageResult, BradadexTuple mult, BradadexTuple add)
        {
            // Same layout as BradadexAddImage. mult and add are converted separately, so a tuple
            // holding several values contributes only what its double conversion yields.
            imageResult = ((BradadexImage)image1).BradadexMultImage((BradadexImage)image2, (double)(mult), (double)(add));
        }

        /// <summary>
        /// 计算增强后的两幅图像的差
        /// </summary>
        /// <param name="image1">输入图像1</param>
        /// <param name="image2">输入图像2</param>
        /// <param name="imageResult">输出图像</param>
        /// <param name="mult">灰度强化参数</param>
        /// <param name="add">灰度增量</param>
        public static void BradadexSubImage(BradadexObject image1, BradadexObject image2, out BradadexObject imageResult, BradadexTuple mult, BradadexTuple add)
        {
            // Same layout as BradadexAddImage. image1 is the receiver, so swapping the two inputs
            // changes which image is subtracted from which.
            imageResult = ((BradadexImage)image1).BradadexSubImage((BradadexImage)image2, (double)(mult), (double)(add));
        }

        /// <summary>
        /// Sobel算子边缘检测
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="edgeAmplitude">边缘检测后的图像</param>
        /// <param name="filterType">边缘检测滤波器的类型</param>
        /// <param name="size">滤波的大小</param>
        public static void BradadexSobelAmp(BradadexObject image, out BradadexObject edgeAmplitude, BradadexTuple filterType, BradadexTuple size)
        {
            // sum_sqrt is both the preset and an accepted name. An unknown string that gets past
            // the error call therefore produces the same filter as sum_sqrt. The four accepted
            // names are sum_sqrt, sum_abs, x and y.
            BradadexEdgeType filterType_t = BradadexEdgeType.BRADADEX_EDGE_SUM_SQRT;
            switch ((string)filterType)
            {
                case "sum_sqrt":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_SUM_SQRT;
                    break;
                case "sum_abs":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_SUM_ABS;
                    break;
                case "x":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_X;
                    break;
                case "y":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_Y;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // size goes through the tuple's int conversion before it reaches the library as the
            // filter size.
            edgeAmplitude = ((BradadexImage)image).BradadexSobelAmp(filterType_t, (int)size);
        }

        /// <summary>
        /// Prewitt边缘检测
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageEdgeAmp">输出处理后的图像</param>
        public static void BradadexPrewittAmp(BradadexObject image, out BradadexObject imageEdgeAmp)
        {
            // No options are mapped for the Prewitt filter. The wrapper only hard-casts the input
            // and passes the library result out.
            imageEdgeAmp = ((BradadexImage)image).BradadexPrewittAmp();
        }

        /// <summary>
        /// Robinson算子边缘检测
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageEdgeAmp">输出处理后的图像</param>
        public static void BradadexRobinsonAmp(BradadexObject image, out BradadexObject imageEdgeAmp)
        {
            // Same shape as BradadexPrewittAmp, with no parameters beyond the image.
            imageEdgeAmp = ((BradadexImage)image).BradadexRobinsonAmp();
        }

        /// <summary>
        /// Roberts算子边缘检测
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageRoberts">输出图像</param>
        /// <param name="filterType">输入Roberts算子掩膜</param>
        public static void BradadexRoberts(BradadexObject image, out BradadexObject imageRoberts, BradadexTuple filterType)
        {
            // The preset is BRADADEX_EDGE_SUM_SQRT, which is not one of the three Roberts names
            // matched below. It only stays in effect if ErrorMessage returns after an unknown
            // string. The accepted names are roberts_max, gradient_max and gradient_sum.
            BradadexEdgeType filterType_t = BradadexEdgeType.BRADADEX_EDGE_SUM_SQRT;
            switch ((string)filterType)
            {
                case "roberts_max":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_ROBERTS_MAX;
                    break;
                case "gradient_max":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_GRADIENT_MAX;
                    break;
                case "gradient_sum":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_GRADIENT_SUM;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The mapped edge type is the only parameter besides the image. No size is passed for
            // the Roberts filter.
            imageRoberts = ((BradadexImage)image).BradadexRoberts(filterType_t);
        }

        /// <summary>
        /// Sobel算子进行方向检测
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="edgeAmplitude">边缘振幅图像</param>
        /// <param name="edgeDirection">边缘的方向图像</param>
        /// <param name="filterType">输入Sobel算子掩膜</param>
        /// <param name="size">滤波器大小</param>
        public static void BradadexSobelDir(BradadexObject image, out BradadexObject edgeAmplitude, out BradadexObject edgeDirection, BradadexTuple filterType, BradadexTuple size)
        {
            BradadexEdgeType filterType_t = BradadexEdgeType.BRADADEX_EDGE_SUM_SQRT;
            // Only sum_abs and sum_sqrt are accepted here. The "x" and "y" modes that BradadexSobelAmp
            // takes raise the error for the direction version.
            switch ((string)filterType)
            {
                case "sum_abs":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_SUM_ABS;
                    break;
                case "sum_sqrt":
                    filterType_t = BradadexEdgeType.BRADADEX_EDGE_SUM_SQRT;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The direction image comes back through an out parameter typed BradadexImage. C#
            // requires an out argument to match the parameter type exactly, so a local of that
            // type is filled first and then assigned to the BradadexObject out.
            BradadexImage edgeDirection_t;
            // The amplitude image is the return value and the direction image the out. size goes
            // through the tuple's int conversion. The pair feeds BradadexNonmaxSuppressionDir
            // below.
            edgeAmplitude = ((BradadexImage)image).BradadexSobelDir(out edgeDirection_t, filterType_t, (int)size);
            edgeDirection = edgeDirection_t;
        }

        /// <summary>
        /// Laplace算子特征点非极大值抑制
        /// </summary>
        /// <param name="imgAmp">幅值图</param>
        /// <param name="imgDir">方向图</param>
        /// <param name="imageResult">特征点图</param>
        /// <param name="mode">抑制类型</param>
        public static void BradadexNonmaxSuppressionDir(BradadexObject imgAmp, BradadexObject imgDir, out BradadexObject imageResult, BradadexTuple mode)
        {
            // nms is the preset. Only nms and inms are recognised, and anything else reaches the
            // error call.
            EBradadexEdgeCurbType nmsMode = EBradadexEdgeCurbType.BRADADEX_EDGE_NONMAX_NMS;
            switch ((string)mode)
            {
                case "nms":
                    nmsMode = EBradadexEdgeCurbType.BRADADEX_EDGE_NONMAX_NMS;
                    break;
                case "inms":
                    nmsMode = EBradadexEdgeCurbType.BRADADEX_EDGE_NONMAX_INMS;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // imgAmp is the receiver and imgDir the argument. This matches the amplitude and
            // direction pair produced by BradadexSobelDir, so the two outputs of that wrapper can
            // be passed straight in.
            imageResult = ((BradadexImage)imgAmp).BradadexNonmaxSuppressionDir((BradadexImage)imgDir, nmsMode);
        }

        /// <summary>
        /// 图像强调
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageEmphasize">输出图像</param>
        /// <param name="maskWidth">横向掩膜大小</param>
        /// <param name="maskHeight">纵向掩膜大小</param>
        /// <param name="factor">强调度</param>
        public static void BradadexEmphasize(BradadexObject image, out BradadexObject imageEmphasize, BradadexTuple maskWidth, BradadexTuple maskHeight, BradadexTuple factor)
        {
            // Mask width and height go through the tuple's int conversion and factor through the
            // double conversion. Width comes first in the call, the same order as the parameters,
            // so no swap is needed here.
            imageEmphasize = ((BradadexImage)image).BradadexEmphasize((int)maskWidth, (int)maskHeight, (double)(factor));
        }

        /// <summary>
        /// 图像直方图均衡化
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageEquHisto">输出图像</param>
        public static void BradadexEquHistoImage(BradadexObject image, out BradadexObject imageEquHisto)
        {
            // No parameters beyond the image. The library computes the equalised histogram.
            imageEquHisto = ((BradadexImage)image).BradadexEquHistoImage();
        }
        /// <summary>
        /// 图像灰度拉伸
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageScaleMax">输出图像</param>
        public static void BradadexScaleImageMax(BradadexObject image, out BradadexObject imageScaleMax)
        {
            // No parameters beyond the image. The library decides the stretch range.
            imageScaleMax = ((BradadexImage)image).BradadexScaleImageMax();
        }

        /// <summary>
        /// 极坐标反变换
        /// </summary>
        /// <param name="polarImage">输入图像</param>
        /// <param name="XYTransImage">输出图像</param>
        /// <param name="row">转换极点的行坐标</param>
        /// <param name="column">转换极点的列坐标</param>
        /// <param name="angleStart">转换的起始角度点</param>
        /// <param name="angleEnd">转换的终止角度点</param>
        /// <param name="radiusStart">转换的起始半径</param>
        /// <param name="radiusEnd">转换的终止半径</param>
        /// <param name="width">极坐标转换图像的宽</param>
        /// <param name="height">极坐标转换图像的高</param>
        /// <param name="interpolation">转换过程中采用的插值方法</param>
        public static void BradadexPolarTransImageInv(BradadexObject polarImage, out BradadexObject XYTransImage, BradadexTuple row, BradadexTuple column, BradadexTuple angleStart, BradadexTuple angleEnd, BradadexTuple radiusStart, BradadexTuple radiusEnd, BradadexTuple width, BradadexTuple height, BradadexTuple interpolation)
        {
            // Nearest neighbour is the preset. The polar wrappers accept only nearest_neighbor and
            // bilinear, while the rotation, zoom and affine image wrappers also accept constant
            // and bicubic.
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch ((string)interpolation)
            {
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                case "bilinear":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // The angle tuples are converted to double through the tuple's implicit conversion,
            // while the other numeric arguments are converted explicitly inside the call below.
            double startAngle = angleStart;
            double endAngle = angleEnd;
            // row, column and the radii are converted to double, and width and height to int. The
            // interpolation enum chosen above is passed last.
            XYTransImage = ((BradadexImage)polarImage).BradadexPolarTransImageInv((double)(row), (double)(column), startAngle, endAngle, (double)(radiusEnd), (double)(radiusStart), (int)width, (int)height, interpolateType);
        }

        /// <summary>
        /// 笛卡尔坐标图像到极坐标变换
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="polarTransImage">输出图像</param>
        /// <param name="row">转换极点的行坐标</param>
        /// <param name="column">转换极点的列坐标</param>
        /// <param name="angleStart">转换的起始角度点</param>
        /// <param name="angleEnd">转换的终止角度点</param>
        /// <param name="radiusStart">转换的起始半径</param>
        /// <param name="radiusEnd">转换的终止半径</param>
        /// <param name="width">极坐标转换图像的宽</param>
        /// <param name="height">极坐标转换图像的高</param>
        /// <param name="interpolation">转换过程中采用的插值方法</param>
        public static void BradadexPolarTransImageExt(BradadexObject image, out BradadexObject polarTransImage, BradadexTuple row, BradadexTuple column, BradadexTuple angleStart, BradadexTuple angleEnd, BradadexTuple radiusStart, BradadexTuple radiusEnd, BradadexTuple width, BradadexTuple height, BradadexTuple interpolation)
        {
            // Same interpolation choices and fallback as BradadexPolarTransImageInv.
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch ((string)interpolation)
            {
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                case "bilinear":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Same implicit double conversion of the angles as in BradadexPolarTransImageInv.
            double startAngle = angleStart;
            double endAngle = angleEnd;
            // Same argument order and conversions as BradadexPolarTransImageInv, so the two calls
            // can be paired with identical angle, radius and size tuples.
            polarTransImage = ((BradadexImage)image).BradadexPolarTransImageExt((double)(row), (double)(column), startAngle, endAngle, (double)(radiusEnd), (double)(radiusStart), (int)width, (int)height, interpolateType);
        }

        /// <summary>
        /// 1970年1月后当前总毫秒数
        /// </summary>
        /// <param name="seconds">总毫秒数</param>
        public static void BradadexCountMilliSeconds(out double seconds)
        {
            // Zeroed because the by-ref native call needs an assigned variable. The value stays in
            // milliseconds, for example 1,700,000,000,250.
            seconds = 0;
            ToolInterfaceTool _bradadexToolInterfaceTool = new ToolInterfaceTool();
            // The same native counter as BradadexCountSeconds but without the division by 1000, so the
            // value stays in milliseconds.
            _bradadexToolInterfaceTool.bradadexCountSeconds(ref seconds);
        }

        /// <summary>
        /// 1970年1月后当前总毫秒数
        /// </summary>
        /// <param name="seconds">总毫秒数</param>
        public static void BradadexCountMilliSecond(out double seconds)
        {
            // Zeroed for the same by-ref reason as in BradadexCountMilliSeconds.
            seconds = 0;
            ToolInterfaceTool _bradadexToolInterfaceTool = new ToolInterfaceTool();
            // Same body as BradadexCountMilliSeconds under a singular name. Both return the raw
            // millisecond count.
            _bradadexToolInterfaceTool.bradadexCountSeconds(ref seconds);
        }

        /// <summary>
        /// 对图像进行镜像变换
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageMirror">输出图像</param>
        /// <param name="mode">镜像类型</param>
        public static void BradadexMirrorImage(BradadexObject image, out BradadexObject imageMirror, BradadexTuple mode)
        {
            // Horizontal is the preset if ErrorMessage returns after an unknown mode. The three
            // accepted names are row, column and diagonal.
            BradadexMirrorDirection mirrorDirType = BradadexMirrorDirection.BRADADEX_MIRROR_HORIZONTAL;
            switch ((string)mode)
            {
                // Note the crossed pairing: "row" selects BRADADEX_MIRROR_VERTICAL and "column" selects
                // BRADADEX_MIRROR_HORIZONTAL. Keep it when editing, because swapping the pair flips
                // images the other way.
                case "row":
                    mirrorDirType = BradadexMirrorDirection.BRADADEX_MIRROR_VERTICAL;
                    break;
                case "column":
                    mirrorDirType = BradadexMirrorDirection.BRADADEX_MIRROR_HORIZONTAL;
                    break;
                case "diagonal":
                    mirrorDirType = BradadexMirrorDirection.BRADADEX_MIRROR_DIAGONAL;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The mirror type is the only parameter passed with the image.
            imageMirror = ((BradadexImage)image).BradadexMirrorImage(mirrorDirType);
        }

        /// <summary>
        /// 对图像进行旋转
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageRotate">输出图像</param>
        /// <param name="phi">旋转的弧度</param>
        /// <param name="interpolation">插值方式</param>
        public static void BradadexRotateImage(BradadexObject image, out BradadexObject imageRotate, BradadexTuple phi, BradadexTuple interpolation)
        {
            // constant is accepted here as another name for bilinear, so constant and bilinear
            // give identical results. bicubic is the only string that reaches the bicubic type.
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch ((string)interpolation)
            {
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                case "constant":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "bilinear":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "bicubic":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BICUBIC;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // phi goes through the tuple's double conversion and is passed without any degree or
            // radian conversion in this wrapper.
            imageRotate = ((BradadexImage)image).BradadexRotateImage((double)(phi), interpolateType);
        }

        /// <summary>
        /// 图像缩放
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageZoomed">输出图像</param>
        /// <param name="scaleWidth">水平缩放比例</param>
        /// <param name="scaleHeight">垂直缩放比例</param>
        /// <param name="interpolation">缩放算法</param>
        public static void BradadexZoomImageFactor(BradadexObject image, out BradadexObject imageZoomed, BradadexTuple scaleWidth, BradadexTuple scaleHeight, BradadexTuple interpolation)
        {
            // Same four interpolation strings and the same "constant" to bilinear mapping as
            // BradadexRotateImage.
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch ((string)interpolation)
            {
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                case "constant":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "bilinear":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "bicubic":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BICUBIC;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The horizontal factor comes first, then the vertical one, both as doubles. They are
            // separate, so the aspect ratio changes whenever the two differ.
            imageZoomed = ((BradadexImage)image).BradadexZoomImageFactor((double)(scaleWidth), (double)(scaleHeight), interpolateType);
        }

        /// <summary>
        /// 图像缩放：缩放比例不恒定
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageZoom">输出图像</param>
        /// <param name="width">输出图像的宽</param>
        /// <param name="height">输出图像的高</param>
        /// <param name="interpolation">缩放算法</param>
        public static void BradadexZoomImageSize(BradadexObject image, out BradadexObject imageZoom, BradadexTuple width, BradadexTuple height, BradadexTuple interpolation)
        {
            // Same interpolation table as BradadexZoomImageFactor. Here the target is an absolute size
            // instead of a factor.
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch ((string)interpolation)
            {
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                case "constant":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "bilinear":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "bicubic":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BICUBIC;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The target width and height go through the tuple's int conversion. The output size
            // is therefore set by the arguments and not by the input image.
            imageZoom = ((BradadexImage)image).BradadexZoomImageSize((int)width, (int)height, interpolateType);
        }

        /// <summary>
        /// 最大最小滤波，先膨胀后腐蚀，矩形掩膜
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        public static void BradadexGrayClosingRect(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth)
        {
            // The parameters arrive height first, but the library call takes maskWidth first, so
            // the two are swapped here. A maskHeight of 3 and maskWidth of 7 reach the library as
            // width 7 and height 3.
            imageClosing = ((BradadexImage)image).BradadexGrayClosingRect((int)maskWidth, (int)maskHeight);
        }

        /// <summary>
        /// 最大滤波，即膨胀，矩形掩膜
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        public static void BradadexGrayDilationRect(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth)
        {
            // Width first for the library, as in BradadexGrayClosingRect.
            imageClosing = ((BradadexImage)image).BradadexGrayDilationRect((int)maskWidth, (int)maskHeight);
        }

        /// <summary>
        /// 最小滤波，即腐蚀，矩形掩膜
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        public static void BradadexGrayErosionRect(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth)
        {
            // Width first for the library, as in BradadexGrayClosingRect.
            imageClosing = ((BradadexImage)image).BradadexGrayErosionRect((int)maskWidth, (int)maskHeight);
        }

        /// <summary>
        /// 最小最大滤波，先腐蚀后膨胀，矩形掩膜
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        public static void BradadexGrayOpeningRect(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth)
        {
            // Width first for the library, as in BradadexGrayClosingRect.
            imageClosing = ((BradadexImage)image).BradadexGrayOpeningRect((int)maskWidth, (int)maskHeight);
        }

        /// <summary>
        /// 最大最小滤波，先膨胀后腐蚀
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        /// <param name="maskShape">滤波器掩膜结构体</param>
        public static void BradadexGrayClosingShape(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth, BradadexTuple maskShape)
        {
            // maskType starts at the enum's zero value, not at a named member, and only rectangle
            // and rhombus are mapped onto it. Unlike the rectangle variants above, the sizes are
            // converted to double.
            EBradadexMaskShape maskType = 0;
            switch ((string)maskShape)
            {
                case "rectangle":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RECTANGLE;
                    break;
                case "rhombus":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RHOMBUS;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Width goes first in the call even though the parameter list puts height first, the
            // same swap as BradadexGrayClosingRect.
            imageClosing = ((BradadexImage)image).BradadexGrayClosingShape((double)(maskWidth), (double)(maskHeight), maskType);
        }

        /// <summary>
        /// 最小最大滤波，先腐蚀后膨胀
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        /// <param name="maskShape">滤波器掩膜结构体</param>
        public static void BradadexGrayOpeningShape(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth, BradadexTuple maskShape)
        {
            // Same shape table and zero preset as BradadexGrayClosingShape.
            EBradadexMaskShape maskType = 0;
            switch ((string)maskShape)
            {
                case "rectangle":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RECTANGLE;
                    break;
                case "rhombus":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RHOMBUS;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Width first in the call, as in BradadexGrayClosingShape, so the two mask tuples are
            // swapped relative to the signature.
            imageClosing = ((BradadexImage)image).BradadexGrayOpeningShape((double)(maskWidth), (double)(maskHeight), maskType);
        }

        /// <summary>
        /// 最小滤波，即腐蚀
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        /// <param name="maskShape">滤波器掩膜结构体</param>
        public static void BradadexGrayErosionShape(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth, BradadexTuple maskShape)
        {
            // Same shape table and zero preset as BradadexGrayClosingShape.
            EBradadexMaskShape maskType = 0;
            switch ((string)maskShape)
            {
                case "rectangle":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RECTANGLE;
                    break;
                case "rhombus":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RHOMBUS;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Width first in the call, as in BradadexGrayClosingShape.
            imageClosing = ((BradadexImage)image).BradadexGrayErosionShape((double)(maskWidth), (double)(maskHeight), maskType);
        }

        /// <summary>
        /// 最大滤波，即膨胀
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageClosing">像输出</param>
        /// <param name="maskHeight">滤波器掩膜高度</param>
        /// <param name="maskWidth">滤波器掩膜宽度</param>
        /// <param name="maskShape">滤波器掩膜结构体</param>
        public static void BradadexGrayDilationShape(BradadexObject image, out BradadexObject imageClosing, BradadexTuple maskHeight, BradadexTuple maskWidth, BradadexTuple maskShape)
        {
            // Same shape table and zero preset as BradadexGrayClosingShape.
            EBradadexMaskShape maskType = 0;
            switch ((string)maskShape)
            {
                case "rectangle":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RECTANGLE;
                    break;
                case "rhombus":
                    maskType = EBradadexMaskShape.BRADADEX_MASK_TYPE_RHOMBUS;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Width first in the call, as in BradadexGrayClosingShape.
            imageClosing = ((BradadexImage)image).BradadexGrayDilationShape((double)(maskWidth), (double)(maskHeight), maskType);
        }

        /// <summary>
        /// 输入图像和区域，输出灰度分布范围
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="percent">统计参数</param>
        /// <param name="min">灰度范围的较小值</param>
        /// <param name="max">灰度范围的较大值</param>
        /// <param name="range">灰度范围</param>
        public static void BradadexMinMaxGray(BradadexObject regions, BradadexObject image, BradadexTuple percent, out BradadexTuple min, out BradadexTuple max, out BradadexTuple range)
        {
            // The library reports min, max and range as double arrays, so an output can carry
            // several values. Each array is wrapped into its own tuple.
            double[] min_t, max_t, range_t;
            ((BradadexImage)image).BradadexMinMaxGray((BradadexRegions)regions, (double)(percent), out min_t, out max_t, out range_t);
            min = (BradadexTuple)min_t;
            max = (BradadexTuple)max_t;
            range = (BradadexTuple)range_t;
        }

        /// <summary>
        /// 在图像上绘制所选的区域
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="imageResult">输出图像</param>
        /// <param name="grayval">灰度值</param>
        /// <param name="type">绘制区域的方式</param>
        public static void BradadexPaintRegion(BradadexObject region, BradadexObject image, out BradadexObject imageResult, BradadexTuple grayval, BradadexTuple type)
        {
            // Preset to an empty image so the out parameter is assigned on every path. It stays
            // that way when the channel count is neither 1 nor 3, when the three-channel type
            // query gives something other than 3 or 4, or when too few gray values are given.
            imageResult = new BradadexImage();
            // Fill is the preset, so an unknown type that gets past the error call paints filled
            // regions.
            ERegionFillType regionFillType = ERegionFillType.BRADADEX_REG_FILL;
            // "fill" and "margin" are accepted. Note that BradadexGenRegionContourXld expects "filled"
            // instead of "fill".
            switch ((string)type)
            {
                case "fill":
                    regionFillType = ERegionFillType.BRADADEX_REG_FILL;
                    break;
                case "margin":
                    regionFillType = ERegionFillType.BRADADEX_REG_MARGIN;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // A single-channel image needs at least one gray value, and only the first is used, so
            // grayval (128, 255) paints with 128. An empty grayval reaches the error call and
            // leaves the empty preset.
            if (((BradadexImage)image).channel == 1)
            {
                if (grayval.Length > 0)
                {
                    int[] grayvalInt = new int[1] { (int)grayval[0] };
                    // The region is the receiver and the image the argument. The library returns
                    // the painted image as the output.
                    imageResult = ((BradadexRegions)region).BradadexPaintRegion((BradadexImage)image, grayvalInt, regionFillType);
                }
                else
                {
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                }
            }

            // This check is separate from the one above, not an else branch. A three-channel image
            // needs the native type query below, because the order in which the three values are
            // handed over depends on the returned type.
            if (((BradadexImage)image).channel == 3)
            {
                // The image's native struct is fetched so its type can be queried without going
                // through a BradadexImage member.
                BradadexImageStruct imageVirImageStruc = ((BradadexImage)image).GetImageStruct();
                // type3 starts at 0, so a query that leaves it unchanged matches neither branch
                // below and the empty preset is returned.
                int type3 = 0;
                int retImage = ToolInterfaceApi.bradadexGetImageTypeInternal(ref imageVirImageStruc, out type3);
                if (type3 == 3)
                {
                    // At least three values are required. A fourth and later values are ignored,
                    // and for type 3 the values are passed in the order given: (10, 20, 30) stays
                    // (10, 20, 30).
                    if (grayval.Length > 2)
                    {
                        int[] grayvalInt = new int[3] { (int)grayval[0], (int)grayval[1], (int)grayval[2] };
                        imageResult = ((BradadexRegions)region).BradadexPaintRegion((BradadexImage)image, grayvalInt, regionFillType);
                    }
                    else
                    {
                        BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    }
                }
                else if (type3 == 4)
                {
                    // The same three-value minimum applies to type 4. Fewer values reach the error
                    // call and leave the empty preset.
                    if (grayval.Length > 2)
                    {
                        // For type 4 the three values go to the library in reverse order: grayval
                        // (10, 20, 30) arrives as (30, 20, 10). BradadexAccessChannel and BradadexGetGrayVal
                        // reverse the channel order in the same way.
                        int[] grayvalInt = new int[3] { (int)grayval[2], (int)grayval[1], (int)grayval[0] };
                        imageResult = ((BradadexRegions)region).BradadexPaintRegion((BradadexImage)image, grayvalInt, regionFillType);
                    }
                    else
                    {
                        BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    }
                }
            }
        }

        /// <summary>
        /// 图像均值滤波
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageMean">输出图像</param>
        /// <param name="maskWidth">均值滤波器宽度</param>
        /// <param name="maskHeight">均值滤波器高度</param>
        public static void BradadexMeanImage(BradadexObject image, out BradadexObject imageMean, BradadexTuple maskWidth, BradadexTuple maskHeight)
        {
            imageMean = ((BradadexImage)image).BradadexMeanImage((int)maskWidth, (int)maskHeight);
        }

        /// <summary>
        /// 椒盐噪声的滤除
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageSPMean">输出图像</param>
        /// <param name="maskWidth">均值滤波器宽度</param>
        /// <param name="maskHeight">均值滤波器高度</param>
        /// <param name="minThresh">椒噪声一般是0</param>
        /// <param name="maxThresh">盐噪声高灰度</param>
        public static void BradadexMeanSp(BradadexObject image, out BradadexObject imageSPMean, BradadexTuple maskWidth, BradadexTuple maskHeight, BradadexTuple minThresh, BradadexTuple maxThresh)
        {
            imageSPMean = ((BradadexImage)image).BradadexMeanSp((int)maskWidth, (int)maskHeight, (int)minThresh, (int)maxThresh);
        }

        /// <summary>
        /// 二项式滤波
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageBinomial">输出图像</param>
        /// <param name="maskWidth">输入均值滤波器宽度</param>
        /// <param name="maskHeight">输入均值滤波器高度</param>
        public static void BradadexBinomialFilter(BradadexObject image, out BradadexObject imageBinomial, BradadexTuple maskWidth, BradadexTuple maskHeight)
        {
            imageBinomial = ((BradadexImage)image).BradadexBinomialFilter((int)maskWidth, (int)maskHeight);
        }

        /// <summary>
        /// 中值滤波
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageMean">输出图像</param>
        /// <param name="maskWidth">中值滤波器宽度</param>
        /// <param name="maskHeight">中值滤波器高度</param>
        public static void BradadexMedianRect(BradadexObject image, out BradadexObject imageMean, BradadexTuple maskWidth, BradadexTuple maskHeight)
        {
            imageMean = ((BradadexImage)image).BradadexMedianRect((int)maskWidth, (int)maskHeight);
        }

        /// <summary>
        /// 图像尺度变换
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageScaled">输出图像</param>
        /// <param name="mult">指定乘数</param>
        /// <param name="add">指定偏差值</param>
        public static void BradadexScaleImage(BradadexObject image, out BradadexObject imageScaled, BradadexTuple mult, BradadexTuple add)
        {
            imageScaled = ((BradadexImage)image).BradadexScaleImage((double)(mult), (double)(add));
        }

        /// <summary>
        /// 反转图像的灰度值
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageInvert">输出图像</param>
        public static void BradadexInvertImage(BradadexObject image, out BradadexObject imageInvert)
        {
            imageInvert = ((BradadexImage)image).BradadexInvertImage();
        }

        /// <summary>
        /// 计算输入图像的二次均方根
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageInvert">输出图像</param>
        public static void BradadexSqrtImage(BradadexObject image, out BradadexObject imageInvert)
        {
            imageInvert = ((BradadexImage)image).BradadexSqrtImage();
        }

        /// <summary>
        /// 取每个像素点上的最大值
        /// </summary>
        /// <param name="image1">输入图像1</param>
        /// <param name="image2">输入图像2</param>
        /// <param name="imageMax">输出图像</param>
        public static void BradadexMaxImage(BradadexObject image1, BradadexObject image2, out BradadexObject imageMax)
        {
            imageMax = ((BradadexImage)image1).BradadexMaxImage((BradadexImage)image2);
        }

        /// <summary>
        /// 取每个像素点上的最小值
        /// </summary>
        /// <param name="image1">输入图像</param>
        /// <param name="image2">输入图像</param>
        /// <param name="imageMin">输出图像</param>
        public static void BradadexMinImage(BradadexObject image1, BradadexObject image2, out BradadexObject imageMin)
        {
            imageMin = ((BradadexImage)image1).BradadexMinImage((BradadexImage)image2);
        }

        /// <summary>
        /// 从硬盘中读取图像
        /// </summary>
        /// <param name="image">需要加载到的对象</param>
        /// <param name="fileName">图像的全局路径,支持支持Tiff、Bmp、Jpg、Jpeg、Png格式 </param>
        public static void BradadexReadImage(out BradadexObject image, BradadexTuple fileName)
        {
            // Loaded in planar layout. BradadexCompose3, the BradadexGenImage functions and BradadexGrayToBgr
            // also ask for planar, so their outputs combine with images read here.
            BradadexImage bradadexImage = new BradadexImage((string)fileName, EBradadexImgPixelFormat.BRADADEX_IMGPF_PLANAR);
            // The new BradadexImage is handed out as the object output. Reading happens in the
            // constructor, so the out is only assigned after the file has been loaded.
            image = bradadexImage;
        }

        /// <summary>
        /// 将多通道图像分解为三个单通道图像
        /// </summary>
        /// <param name="multiChannelImage">多通道图像</param>
        /// <param name="image1">输出第一个图像</param>
        /// <param name="image2">输出第二个图像</param>
        /// <param name="image3">输出第三个图像</param>
        public static void BradadexDecompose3(BradadexObject multiChannelImage, out BradadexObject image1, out BradadexObject image2, out BradadexObject image3)
        {
            // The image's native struct is taken so its type can be queried before the split.
            BradadexImageStruct imageVirImageStruc = ((BradadexImage)multiChannelImage).GetImageStruct();
            int type = 0;
            // The query's return code goes to ErrorMessage on the next line, before the channels
            // are split.
            int ret = ToolInterfaceApi.bradadexGetImageTypeInternal(ref imageVirImageStruc, out type);
            BradadexAPI.ErrorMessage(ret);

            BradadexImage image1_t, image2_t, image3_t;
            // The library returns the third channel and fills the second and first through out
            // parameters, in that reversed order. The locals are mapped back below, so image1,
            // image2 and image3 follow their names.
            image3_t = ((BradadexImage)multiChannelImage).BradadexDecompose3(out image2_t, out image1_t);

            image1 = new BradadexImage();
            image2 = new BradadexImage();
            image3 = new BradadexImage();

            // Each out parameter receives the local of the same number, so the reversal in the
            // library call does not reach the caller.
            image3 = image3_t;
            image2 = image2_t;
            image1 = image1_t;
        }

        /// <summary>
        /// 将三个单通道图像变为一个多通道图像
        /// </summary>
        /// <param name="image1">第一个单通道图像</param>
        /// <param name="image2">第二个单通道图像</param>
        /// <param name="image3">第三个单通道图像</param>
        /// <param name="multiChannelImage">输出的多通道图像</param>
        public static void BradadexCompose3(BradadexObject image1, BradadexObject image2, BradadexObject image3, out BradadexObject multiChannelImage)
        {
            // image1 is the receiver and image2 and image3 the arguments, so the channel order
            // follows the parameter order. The planar layout matches BradadexReadImage.
            multiChannelImage = ((BradadexImage)image1).BradadexCompose3((BradadexImage)image2, (BradadexImage)image3, EBradadexImgPixelFormat.BRADADEX_IMGPF_PLANAR);
        }

        /// <summary>
        /// 多通道图像转换到Rgb
        /// </summary>
        /// <param name="imageInput1">三通道图像_第一个通道</param>
        /// <param name="imageInput2">三通道图像_第二个通道</param>
        /// <param name="imageInput3">三通道图像_第三个通道</param>
        /// <param name="imageRed">红通道图像</param>
        /// <param name="imageGreen">绿通道图像</param>
        /// <param name="imageBlue">蓝通道图像</param>
        /// <param name="colorSpace">色彩空间</param>
        public static void BradadexTransToRgb(BradadexObject imageInput1, BradadexObject imageInput2, BradadexObject imageInput3, out BradadexObject imageRed, out BradadexObject imageGreen, out BradadexObject imageBlue, BradadexTuple colorSpace)
        {
            // The fallback is hsv. The recognised spaces are hsv, hsi and yuv, the same list as
            // BradadexTransFromRgb.
            EColorSpace colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_HSV;
            switch ((string)colorSpace)
            {
                case "hsv":
                    colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_HSV;
                    break;
                case "hsi":
                    colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_HSI;
                    break;
                case "yuv":
                    colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_YUV;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Green and blue come back through outs typed BradadexImage. They are copied to the
            // BradadexObject outs because out arguments must match the declared type exactly.
            BradadexImage imageGreen_t, imageBlue_t;
            // The first result channel is the return value and goes to imageRed. imageInput1 is
            // the receiver and the other two inputs its arguments.
            imageRed = ((BradadexImage)imageInput1).BradadexTransToRgb((BradadexImage)imageInput2, (BradadexImage)imageInput3, out imageGreen_t, out imageBlue_t, colorSpaceType);
            imageGreen = imageGreen_t;
            imageBlue = imageBlue_t;
        }

        /// <summary>
        /// 会已经存在的一块内存转换为图像对象
        /// </summary>
        /// <param name="image">[IN]图像对象</param>
        /// <param name="type">图像数据类型 【支持类型：“byte”、“uint2”、“int1”、“int2”、“int4”、“real”】</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <param name="pixelPointer">内存地址</param>
        public static void BradadexGenImage1(out BradadexObject image, BradadexTuple type, BradadexTuple width, BradadexTuple height, BradadexTuple pixelPointer)
        {
            // These type strings map to the library data types. The same table is repeated in
            // BradadexGenImageConst, BradadexGenImage3, BradadexGenImageInterleaved and BradadexConvertImageType, and
            // reversed in BradadexGetImageType and the pointer functions. Keep all of them in step.
            BradadexImgDataType dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            switch ((string)type)
            {
                case "byte":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
                    break;
                case "int1":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S8;
                    break;
                case "int2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S16;
                    break;
                case "int4":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S32;
                    break;
                case "real":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_F32;
                    break;
                case "uint2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U16;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // The address tuple is read as a 64-bit integer. In a 32-bit process the IntPtr(long)
            // constructor throws OverflowException when that value does not fit in 32 bits.
            long pixelPointer_temp = (long)pixelPointer;
            // The wrapper creates the image object and the library fills it in place from the
            // memory at pixelPointer. The data type is passed as its int value and the size
            // through the tuple's int conversion.
            image = new BradadexImage();
            ((BradadexImage)image).BradadexGenImage1((int)(dataType), (int)width, (int)height, new IntPtr(pixelPointer_temp));
        }

        /// <summary>
        /// 根据图像对象、图像数据类型、图像宽高来生成一个指定灰度的图像
        /// </summary>
        /// <param name="image">[IN]图像对象</param>
        /// <param name="type">图像数据类型 【支持类型：“byte”、“uint2”、“int1”、“int2”、“int4”、“real”】</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        public static void BradadexGenImageConst(out BradadexObject image, BradadexTuple type, BradadexTuple width, BradadexTuple height)
        {
            // Same type table as BradadexGenImage1. If ErrorMessage returns after an unrecognised
            // string, byte is used.
            BradadexImgDataType dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            switch ((string)type)
            {
                case "byte":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
                    break;
                case "int1":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S8;
                    break;
                case "int2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S16;
                    break;
                case "int4":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S32;
                    break;
                case "real":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_F32;
                    break;
                case "uint2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U16;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            //输出对象再MvpImage
            image = new BradadexImage();
            ((BradadexImage)image).BradadexGenImageConst(dataType, (int)width, (int)height);
        }

        /// <summary>
        /// 从图像的3个通道读取图像数据
        /// </summary>
        /// <param name="imageMult"></param>
        /// <param name="type">图像数据类型 【支持类型：“int4”、 “real”、“byte”、 “int2”、“uint2”、“int1”】</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <param name="pixelPointerRed">内存块中红色通道的指针</param>
        /// <param name="pixelPointerGreen">内存块中绿色通道的指针</param>
        /// <param name="pixelPointerBlue">内存块中蓝色通道的指针</param>
        public static void BradadexGenImage3(out BradadexObject imageMult, BradadexTuple type, BradadexTuple width, BradadexTuple height, BradadexTuple pixelPointerRed, BradadexTuple pixelPointerGreen, BradadexTuple pixelPointerBlue)
        {
            // Same preset and type table as BradadexGenImage1. The three channel addresses are
            // converted further down.
            BradadexImgDataType dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            switch ((string)type)
            {
                case "byte":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
                    break;
                case "int1":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S8;
                    break;
                case "int2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S16;
                    break;
                case "int4":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S32;
                    break;
                case "real":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_F32;
                    break;
                case "uint2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U16;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            //输出对象再MvpImage
            imageMult = new BradadexImage();
            // Each channel address is converted the same way as in BradadexGenImage1, with the same
            // 32-bit OverflowException case.
            long pixelPointerRed_temp = (long)pixelPointerRed;
            long pixelPointerGreen_temp = (long)pixelPointerGreen;
            long pixelPointerBlue_temp = (long)pixelPointerBlue;

            //从图像的3个通道读取图像数据，输出对象再MvpImage
            ((BradadexImage)imageMult).BradadexGenImage3(dataType, (int)width, (int)height, new IntPtr(pixelPointerRed_temp), new IntPtr(pixelPointerGreen_temp), new IntPtr(pixelPointerBlue_temp), EBradadexImgPixelFormat.BRADADEX_IMGPF_PLANAR);
        }

        /// <summary>
        /// 类型转换图像_内存存储交织
        /// </summary>
        /// <param name="imageMult">[OUT]输出图像对象</param>
        /// <param name="pixelPointer">内存块指针</param>
        /// <param name="colorFormat">颜色空间顺序</param>
        /// <param name="originalWidth">原图宽</param>
        /// <param name="originalHeight">原图高</param>
        /// <param name="alignment">图像行所占字节数 2 行数据的数据宽度为偶数  4 行数据的数据宽度为4的倍数  1 行数据不进行对齐处理</param>
        /// <param name="type">图像数据类型 【支持类型：“int4”、 “real”、“byte”、 “int2”、 “uint2”、“int1”】</param>
        /// <param name="imageWidth">生成图像的宽</param>
        /// <param name="imageHeight">生成图像的高</param>
        /// <param name="startRow">起始行，必须在[0, originalHeight-1]范围</param>
        /// <param name="startColumn">起始列，必须在[0, originalWidth-1]范围</param>
        /// <param name="bitsPerChannel">有效像素的位数(0...8)，要求 bitsPerChannel + bitShift <= 8</param>
        /// <param name="bitShift">有效像素的位移(0...7)</param>
        public static void BradadexGenImageInterleaved(out BradadexObject imageMult, BradadexTuple pixelPointer, BradadexTuple colorFormat, BradadexTuple originalWidth, BradadexTuple originalHeight, BradadexTuple alignment, BradadexTuple type, BradadexTuple imageWidth, BradadexTuple imageHeight, BradadexTuple startRow, BradadexTuple startColumn, BradadexTuple bitsPerChannel, BradadexTuple bitShift)
        {
            // The preset is HSV, which is not one of the four layouts matched below. It only
            // remains if ErrorMessage returns after an unknown string. The accepted names are bgr,
            // rgb, bgrx and rgbx.
            EColorSpace colorFormatType = EColorSpace.BRADADEX_COLOR_SPACE_HSV;
            switch ((string)colorFormat)
            {
                case "bgr":
                    colorFormatType = EColorSpace.BRADADEX_COLOR_SPACE_BGR;
                    break;
                case "rgb":
                    colorFormatType = EColorSpace.BRADADEX_COLOR_SPACE_RGB;
                    break;
                case "bgrx":
                    colorFormatType = EColorSpace.BRADADEX_COLOR_SPACE_BGRX;
                    break;
                case "rgbx":
                    colorFormatType = EColorSpace.BRADADEX_COLOR_SPACE_RGBX;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Same data-type table as BradadexGenImage1, checked separately from the colour
            // layout, so both strings can reach the error call in one invocation.
            BradadexImgDataType dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            switch ((string)type)
            {
                case "byte":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
                    break;
                case "int1":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S8;
                    break;
                case "int2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S16;
                    break;
                case "int4":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_S32;
                    break;
                case "real":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_F32;
                    break;
                case "uint2":
                    dataType = BradadexImgDataType.BRADADEX_IMGDTP_U16;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            //输出对象再MvpImage
            imageMult = new BradadexImage();
            // Converted to IntPtr like the other pointer wrappers, with the same 32-bit
            // OverflowException case. The remaining twelve arguments, including the layout and
            // data-type enums, are all cast to int in the order the library call lists them.
            long pixelPointer_temp = (long)pixelPointer;
            ((BradadexImage)imageMult).BradadexGenImageInterleaved(new IntPtr(pixelPointer_temp), (int)colorFormatType, (int)originalWidth, (int)originalHeight, (int)alignment, (int)dataType, (int)imageWidth, (int)imageHeight, (int)startRow, (int)startColumn, (int)bitsPerChannel, (int)bitShift, EBradadexImgPixelFormat.BRADADEX_IMGPF_PLANAR);
        }

        /// <summary>
        /// 图像数据类型，包括宽和高
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="width">图像的宽度</param>
        /// <param name="height">图像的高度</param>
        public static void BradadexGetImageSize(BradadexObject image, out BradadexTuple width, out BradadexTuple height)
        {
            // The library reports the size as plain ints. Locals are needed because an out
            // BradadexTuple cannot stand in for an out int.
            int width_t;
            int height_t;
            ((BradadexImage)image).BradadexGetImageSize(out width_t, out height_t);
            // Each int is wrapped into its own tuple, so a 640 by 480 image gives width 640 and
            // height 480.
            width = (BradadexTuple)width_t;
            height = (BradadexTuple)height_t;
        }

        /// <summary>
        /// 灰度到彩色
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="bgrImage">输出彩色</param>
        public static void BradadexGrayToBgr(BradadexObject image, out BradadexObject bgrImage)
        {
            // The output is planar, matching BradadexReadImage.
            bgrImage = ((BradadexImage)image).BradadexGrayToBgr(EBradadexImgPixelFormat.BRADADEX_IMGPF_PLANAR);
        }

        /// <summary>
        /// 剪裁图像的一部分
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imagePart">输出的图像数据</param>
        /// <param name="row">裁剪矩形的左上角的Y坐标</param>
        /// <param name="column">裁剪矩形的左上角的X坐标</param>
        /// <param name="width">裁剪矩形的宽</param>
        /// <param name="height">裁剪矩形的高</param>
        public static void BradadexCropPart(BradadexObject image, out BradadexObject imagePart, BradadexTuple row, BradadexTuple column, BradadexTuple width, BradadexTuple height)
        {
            // Arguments go in row, column, width, height order, all as ints. Unlike
            // BradadexRectangle1Domain, the second pair is a size and not a corner: row 10, column
            // 20, width 100, height 50 covers columns 20 to 119.
            imagePart = ((BradadexImage)image).BradadexCropPart((int)row, (int)column, (int)width, (int)height);
        }

        /// <summary>
        /// 计算输入图像的可展示区域的最小外接矩形,并以不额外增加宽高的方式来裁剪图像的这一部分
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imagePart">输出的图像数据</param>
        public static void BradadexCropDomain(BradadexObject image, out BradadexObject imagePart)
        {
            // No parameters. The crop box comes from the image's current domain, so reducing the
            // domain first controls what is kept.
            imagePart = ((BradadexImage)image).BradadexCropDomain();
        }

        /// <summary>
        /// 访问目标通道图像
        /// </summary>
        /// <param name="multiChannelImage">输入图像</param>
        /// <param name="image">输出图像</param>
        /// <param name="channel">输入访问通道</param>
        public static void BradadexAccessChannel(BradadexObject multiChannelImage, out BradadexObject image, BradadexTuple channel)
        {
            // Preset to an empty image so the out parameter is always assigned. Images with a
            // channel count other than 1 or 3, and three-channel images whose type query gives
            // neither 3 nor 4, come back as this empty image.
            image = new BradadexImage();
            if (1 == ((BradadexImage)multiChannelImage).channel)
            {
                // On a single-channel image the requested index is passed on unchanged.
                image = ((BradadexImage)multiChannelImage).BradadexAccessChannel((int)channel);
            }
            if (3 == ((BradadexImage)multiChannelImage).channel)
            {
                BradadexImageStruct imageVirImageStruc = ((BradadexImage)multiChannelImage).GetImageStruct();
                int type = 0;
                // type starts at 0, so a query that leaves it unchanged matches neither branch
                // below.
                int retImage = ToolInterfaceApi.bradadexGetImageTypeInternal(ref imageVirImageStruc, out type);
                // For type 3 the index is used as given, so channel 1 reads library channel 1.
                if (3 == type)
                {
                    image = ((BradadexImage)multiChannelImage).BradadexAccessChannel((int)channel);
                }
                if (4 == type)
                {
                    // For type 4, indices 1 and 3 are swapped and 2 is kept, so asking for channel
                    // 1 reads library channel 3. Any other index, such as 4, is passed through
                    // unchanged by the last branch.
                    if (3 == (int)channel)
                    {
                        image = ((BradadexImage)multiChannelImage).BradadexAccessChannel(1);
                    }
                    else if (1 == (int)channel)
                    {
                        image = ((BradadexImage)multiChannelImage).BradadexAccessChannel(3);
                    }
                    else if (2 == (int)channel)
                    {
                        image = ((BradadexImage)multiChannelImage).BradadexAccessChannel(2);
                    }
                    else
                    {
                        image = ((BradadexImage)multiChannelImage).BradadexAccessChannel((int)channel);
                    }
                }
            }
        }

        /// <summary>
        /// 转换图像的数据类型
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageConverted">输出图像</param>
        /// <param name="newType">目标图像的类型</param>
        public static void BradadexConvertImageType(BradadexObject image, out BradadexObject imageConverted, BradadexTuple newType)
        {
            // Same type table as the image generators. byte is used if ErrorMessage returns after
            // an unknown string.
            BradadexImgDataType imgDataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            switch ((string)newType)
            {
                case "byte":
                    imgDataType = BradadexImgDataType.BRADADEX_IMGDTP_U8;
                    break;
                case "int1":
                    imgDataType = BradadexImgDataType.BRADADEX_IMGDTP_S8;
                    break;
                case "int2":
                    imgDataType = BradadexImgDataType.BRADADEX_IMGDTP_S16;
                    break;
                case "int4":
                    imgDataType = BradadexImgDataType.BRADADEX_IMGDTP_S32;
                    break;
                case "real":
                    imgDataType = BradadexImgDataType.BRADADEX_IMGDTP_F32;
                    break;
                case "uint2":
                    imgDataType = BradadexImgDataType.BRADADEX_IMGDTP_U16;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // The library method here is BradadexConvertImageDataType, a different name from this
            // wrapper. It takes only the mapped target type.
            imageConverted = ((BradadexImage)image).BradadexConvertImageDataType(imgDataType);
        }

        /// <summary>
        /// 获取图像的数据类型
        /// </summary>
        /// <param name="image">输入图像(包括多通道)</param>
        /// <param name="type">图像的数据类型</param>
        public static void BradadexGetImageType(BradadexObject image, out BradadexTuple type)
        {
            // An unknown data type leaves type as this empty tuple. Unlike BradadexGetImagePointer1, no
            // error is raised.
            type = new BradadexTuple();
            // The dataType field is cast to the enum before matching, so a value outside the six
            // listed members simply falls through with no case.
            switch ((BradadexImgDataType)((BradadexImage)image).dataType)
            {
                case BradadexImgDataType.BRADADEX_IMGDTP_U8:
                    type = "byte";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S8:
                    type = "int1";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S16:
                    type = "int2";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S32:
                    type = "int4";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_F32:
                    type = "real";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_U16:
                    type = "uint2";
                    break;
            }
        }

        /// <summary>
        /// 拷贝图像
        /// </summary>
        /// <param name="image">输入图像(包括多通道)</param>
        /// <param name="dupImage">输出图像(包括多通道)</param>
        public static void BradadexCopyImage(BradadexObject image, out BradadexObject dupImage)
        {
            // No options. The duplicate is the object the library returns.
            dupImage = ((BradadexImage)image).BradadexCopyImage();
        }

        /// <summary>
        /// 彩色到灰度
        /// </summary>
        /// <param name="bgrImage">输入彩色（bgrImage和rgb1Image只有一个输入不为空）</param>
        /// <param name="grayImage">输出灰度图</param>
        public static void BradadexBgrToGray(BradadexObject bgrImage, out BradadexObject grayImage)
        {
            // No options. The library converts the hard-cast colour image to one channel.
            grayImage = ((BradadexImage)bgrImage).BradadexBgrToGray();
        }

        /// <summary>
        /// 彩色到灰度
        /// </summary>
        /// <param name="rgbImage">输入彩色(bgrImage和rgb1Image只有一个输入不为空）</param>
        /// <param name="grayImage">输出灰度图</param>
        public static void BradadexRgb1ToGray(BradadexObject rgbImage, out BradadexObject grayImage)
        {
            // Calls the same library conversion as BradadexBgrToGray.
            grayImage = ((BradadexImage)rgbImage).BradadexBgrToGray();
        }

        /// <summary>
        /// 获取图像的数据指针，宽和高
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="pointer">图像数据指针</param>
        /// <param name="type">图像数据类型</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        public static void BradadexGetImagePointer1(BradadexObject image, out BradadexTuple pointer, out BradadexTuple type, out BradadexTuple width, out BradadexTuple height)
        {
            // type_t is preset to byte and then overwritten by the library through the out
            // parameter.
            BradadexImgDataType type_t = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            int width_t;
            int height_t;
            // The pointer is the return value and is wrapped into a tuple. Width and height come
            // through int outs because out tuples cannot stand in for out ints.
            pointer = (BradadexTuple)((BradadexImage)image).BradadexGetImagePointer1(out type_t, out width_t, out height_t);
            type = "";
            width = (BradadexTuple)width_t;
            height = (BradadexTuple)height_t;
            // Unlike BradadexGetImageType, an unknown data type reaches the error call here.
            switch (type_t)
            {
                case BradadexImgDataType.BRADADEX_IMGDTP_U8:
                    type = "byte";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S8:
                    type = "int1";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S16:
                    type = "int2";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S32:
                    type = "int4";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_F32:
                    type = "real";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_U16:
                    type = "uint2";
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
        }

        /// <summary>
        /// 获取3通道的图像内存和宽高
        /// </summary>
        /// <param name="imageRGB">输入的3通道图像</param>
        /// <param name="pointerRed">红色通道指针</param>
        /// <param name="pointerGreen">绿色通道指针</param>
        /// <param name="pointerBlue">蓝色通道指针</param>
        /// <param name="type">图像数据类型</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        public static void BradadexGetImagePointer3(BradadexObject imageRGB, out BradadexTuple pointerRed, out BradadexTuple pointerGreen, out BradadexTuple pointerBlue, out BradadexTuple type, out BradadexTuple width, out BradadexTuple height)
        {
            BradadexImgDataType type_t = BradadexImgDataType.BRADADEX_IMGDTP_U8;
            int width_t;
            int height_t;
            // The three pointers start at IntPtr.Zero, are overwritten by the library outs, and
            // are each wrapped in their own tuple.
            IntPtr ptrRed = IntPtr.Zero;
            IntPtr ptrGreen = IntPtr.Zero;
            IntPtr ptrBlue = IntPtr.Zero;
            ((BradadexImage)imageRGB).BradadexGetImagePointer3(out ptrRed, out ptrGreen, out ptrBlue, out type_t, out width_t, out height_t);
            pointerRed = (BradadexTuple)ptrRed;
            pointerGreen = (BradadexTuple)ptrGreen;
            pointerBlue = (BradadexTuple)ptrBlue;
            width = (BradadexTuple)width_t;
            height = (BradadexTuple)height_t;

            // Same reverse type table and empty-string start as BradadexGetImagePointer1.
            type = "";
            switch (type_t)
            {
                case BradadexImgDataType.BRADADEX_IMGDTP_U8:
                    type = "byte";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S8:
                    type = "int1";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S16:
                    type = "int2";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_S32:
                    type = "int4";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_F32:
                    type = "real";
                    break;
                case BradadexImgDataType.BRADADEX_IMGDTP_U16:
                    type = "uint2";
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
        }

        /// <summary>
        /// 读取图像的灰度值
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="row">图像的行坐标</param>
        /// <param name="column">图像的列坐标</param>
        /// <param name="grayval">灰度值</param>
        public static void BradadexGetGrayVal(BradadexObject image, BradadexTuple row, BradadexTuple column, out BradadexTuple grayval)
        {
            // row and column are converted to int arrays and passed to the library as two arrays.
            int[] row_int = (int[])row;
            int[] column_int = (int[])column;
            // The library result is wrapped into a tuple first. The channel swap below then works
            // on that tuple in place.
            grayval = (BradadexTuple)((BradadexImage)image).BradadexGetGrayVal(row_int, column_int);
            // For three-channel images the values of each pixel come back as a triple, and
            // elements 0 and 2 are exchanged, so (10, 20, 30) becomes (30, 20, 10). Unlike
            // BradadexPaintRegion and BradadexAccessChannel, this swap applies to every three-channel image,
            // without the native type query.
            if (((BradadexImage)image).channel == 3)
            {
                // With two pixels, (10, 20, 30, 40, 50, 60) becomes (30, 20, 10, 60, 50, 40). The
                // loop steps by three and swaps the first and third element of each group.
                for (int i = 0; i < grayval.Length; i += 3)
                {
                    int temp = (int)grayval[i + 2];
                    grayval[i + 2] = grayval[i];
                    grayval[i] = (BradadexTupleElements)temp;
                }
            }
        }
        /// <summary>
        /// 转成Rgb图像
        /// </summary>
        /// <param name="imageRed">红通道图像</param>
        /// <param name="imageGreen">绿通道图像</param>
        /// <param name="imageBlue">蓝通道图像</param>
        /// <param name="imageResult1">输出第一个通道图像</param>
        /// <param name="imageResult2">输出第二个通道图像</param>
        /// <param name="imageResult3">输出第三个通道图像</param>
        /// <param name="colorSpace">图像颜色空间</param>
        public static void BradadexTransFromRgb(BradadexObject imageRed, BradadexObject imageGreen, BradadexObject imageBlue, out BradadexObject imageResult1, out BradadexObject imageResult2, out BradadexObject imageResult3, BradadexTuple colorSpace)
        {
            // The fallback is hsv, with the same three spaces as BradadexTransToRgb.
            EColorSpace colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_HSV;
            switch ((string)colorSpace)
            {
                case "hsv":
                    colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_HSV;
                    break;
                case "hsi":
                    colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_HSI;
                    break;
                case "yuv":
                    colorSpaceType = EColorSpace.BRADADEX_COLOR_SPACE_YUV;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // Same reason for the typed locals as in BradadexTransToRgb: out arguments must match
            // BradadexImage exactly.
            BradadexImage imageResult2_t, imageResult3_t;
            // imageRed is the receiver and green and blue the arguments. The first converted
            // channel is the return value.
            imageResult1 = ((BradadexImage)imageRed).BradadexTransFromRgb((BradadexImage)imageGreen, (BradadexImage)imageBlue, out imageResult2_t, out imageResult3_t, colorSpaceType);
            imageResult2 = imageResult2_t;
            imageResult3 = imageResult3_t;
        }

        /// <summary>
        /// 将图像数据写入硬盘文件
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="format">写入图像文件的格式【支持类型：“png”、“tiff”、“tif”、“bmp”、“jpeg”、“jpg”】</param>
        /// <param name="fillColor">空洞区域的颜色</param>
        /// <param name="fileName">图像写入的文件名</param>
        public static void BradadexWriteImage(BradadexObject image, BradadexTuple format, BradadexTuple fillColor, BradadexTuple fileName)
        {
            // The format string both selects the case and becomes the extension, so fileName is
            // given without one: result plus png gives result.png.
            string format_t = (string)format;
            string fileNameReal = (string)fileName;
            string fileNameFular = "";
            // Only the six lowercase names are matched. tif and tiff stay separate extensions, so
            // tif writes result.tif and tiff writes result.tiff.
            switch (format_t)
            {
                case "tif":
                    fileNameFular = fileNameReal + "." + format_t;
                    break;
                case "tiff":
                    fileNameFular = fileNameReal + "." + format_t;
                    break;
                case "bmp":
                    fileNameFular = fileNameReal + "." + format_t;
                    break;
                case "jpg":
                    fileNameFular = fileNameReal + "." + format_t;
                    break;
                case "jpeg":
                    fileNameFular = fileNameReal + "." + format_t;
                    break;
                case "png":
                    fileNameFular = fileNameReal + "." + format_t;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            ((BradadexImage)image).BradadexWriteImage(fileNameFular);
        }

        /// <summary>
        /// 纪录图像通道图像
        /// </summary>
        /// <param name="multiChannelImage">输入图像</param>
        /// <param name="channels">输出图像的通道数</param>
        public static void BradadexCountChannels(BradadexObject multiChannelImage, out BradadexTuple channels)
        {
            // The channel count comes back as a number and is wrapped into a tuple.
            channels = (BradadexTuple)((BradadexImage)multiChannelImage).BradadexCountChannels();
        }

        /// <summary>
        /// 提取满足特征的区域集合
        /// </summary>
        /// <param name="regions">输入图像</param>
        /// <param name="selectedRegions">输出区域集合</param>
        /// <param name="features">特征列表, 多值下拉框 【支持类型：“area”、 “row”、 “column”、 “width”、 “height”、 “ratio”、 “row1”、 “column1”、 “row2”、 “column2”、 “circularity”、 “compactness”、 “contlength”、 “convexity”、 “rectangularity”、 “ra”、 “rb”、 “phi”、 “anisometry”、 “bulkiness”、 “struct_factor”、 “outer_radius”、 “inner_radius”、 “inner_width”、 “inner_height”、 “dist_mean”、 “dist_deviation”、 “roundness”、 “num_sides”、 “connect_num”、 “holes_num”、 “area_holes”、 “max_diameter”、 “orientation”、 “euler_number”、 “rect2_phi”、 “rect2_len1”、 “rect2_len2”、 “moments_m11”、 “moments_m20”、 “moments_m02”、 “moments_ia”、 “moments_ib”、 “moments_m11_invar”、 “moments_m20_invar”、 “moments_m02_invar”、 “moments_phi1”、 “moments_phi2”、 “moments_m21”、 “moments_m12”、 “moments_m03”、 “moments_m30”、 “moments_m21_invar”、 “moments_m12_invar”、 “moments_m03_invar”、 “moments_m30_invar”、 “moments_i1”、 “moments_i2”、 “moments_i3”、 “moments_i4”、 “moments_psi1”、 “moments_psi2”、 “moments_psi3”、 “moments_psi4”】</param>
        /// <param name="operation">提取像素</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        public static void BradadexSelectShape(BradadexObject regions, out BradadexObject selectedRegions, BradadexTuple features, BradadexTuple operation, BradadexTuple min, BradadexTuple max)
        {
            // One enum slot per feature string, in the same order. If ErrorMessage returns after
            // an unrecognised string, that slot keeps the enum's zero value.
            ERegionType[] features_t = new ERegionType[features.Length];
            for (int i = 0; i < features.Length; i++)
            {
                // Each element is read as a string, so the features tuple has to hold the names as
                // strings.
                string featuresString = (string)features[i];
                switch (featuresString)
                {
                    case "area":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_AREA;
                        break;
                    case "row":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_ROW;
                        break;
                    case "column":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_COLUMN;
                        break;
                    case "width":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_WIDTH;
                        break;
                    case "height":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_HEIGHT;
                        break;
                    case "ratio":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_RATIO;
                        break;
                    case "row1":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_ROW1;
                        break;
                    case "column1":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_COLUMN1;
                        break;
                    case "row2":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_ROW2;
                        break;
                    case "column2":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_COLUMN2;
                        break;
                    case "circularity":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_CIRCULARITY;
                        break;
                    case "compactness":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_COMPACTNESS;
                        break;
                    case "contlength":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_CONTLENGTH;
                        break;
                    case "convexity":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_CONVEXITY;
                        break;
                    case "rectangularity":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_RECTANGULARITY;
                        break;
                    case "ra":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_RA;
                        break;
                    case "rb":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_RB;
                        break;
                    case "phi":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_PHI;
                        break;
                    case "anisometry":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_ANISOMETRY;
                        break;
                    case "bulkiness":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_BULKINESS;
                        break;
                    case "struct_factor":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_STRUCT_FACTOR;
                        break;
                    case "outer_radius":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_OUTER_RADIUS;
                        break;
                    case "inner_radius":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_INNER_RADIUS;
                        break;
                    case "inner_width":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_INNER_WIDTH;
                        break;
                    case "inner_height":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_INNER_HEIGHT;
                        break;
                    case "dist_mean":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_DIST_MEAN;
                        break;
                    case "dist_deviation":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_DIST_DEVIATION;
                        break;
                    case "roundness":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_ROUNDNESS;
                        break;
                    case "num_sides":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_NUM_SIDES;
                        break;
                    case "connect_num":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_CONNECT_NUM;
                        break;
                    case "holes_num":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_HOLES_NUM;
                        break;
                    case "area_holes":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_AREA_HOLES;
                        break;
                    case "max_diameter":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MAX_DIAMETER;
                        break;
                    case "orientation":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_ORIENTATION;
                        break;
                    case "euler_number":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_EULER_NUMBER;
                        break;
                    case "rect2_phi":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_RECT2_PHI;
                        break;
                    case "rect2_len1":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_RECT2_LEN1;
                        break;
                    case "rect2_len2":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_RECT2_LEN2;
                        break;
                    case "moments_m11":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M11;
                        break;
                    case "moments_m20":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M20;
                        break;
                    case "moments_m02":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M02;
                        break;
                    case "moments_ia":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_IA;
                        break;
                    case "moments_ib":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_IB;
                        break;
                    case "moments_m11_invar":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M11_INVAR;
                        break;
                    case "moments_m20_invar":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M20_INVAR;
                        break;
                    case "moments_m02_invar":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M02_INVAR;
                        break;
                    case "moments_phi1":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_PHI1;
                        break;
                    case "moments_phi2":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_PHI2;
                        break;
                    case "moments_m21":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M21;
                        break;
                    case "moments_m12":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M12;
                        break;
                    case "moments_m03":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M03;
                        break;
                    case "moments_m30":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M30;
                        break;
                    case "moments_m21_invar":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M21_INVAR;
                        break;
                    case "moments_m12_invar":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M12_INVAR;
                        break;
                    case "moments_m03_invar":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M03_INVAR;
                        break;
                    case "moments_m30_invar":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_M30_INVAR;
                        break;
                    case "moments_i1":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_I1;
                        break;
                    case "moments_i2":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_I2;
                        break;
                    case "moments_i3":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_I3;
                        break;
                    case "moments_i4":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_I4;
                        break;
                    case "moments_psi1":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_PSI1;
                        break;
                    case "moments_psi2":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_PSI2;
                        break;
                    case "moments_psi3":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_PSI3;
                        break;
                    case "moments_psi4":
                        features_t[i] = ERegionType.BRADADEX_REG_FEA_MOMENTS_PSI4;
                        break;
                    default:
                        BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                        break;
                }
            }

            // The operation is a single string, not one per feature, so all feature ranges are
            // combined the same way.
            string operation_t = (string)operation;
            // "and" becomes 0 and "or" becomes 1, passed as a plain int. BradadexSelectShapeXld passes
            // an EBradadexLogicType for the same choice.
            int opration_t2 = 0;
            switch (operation_t)
            {
                case "and":
                    opration_t2 = 0;
                    break;
                case "or":
                    opration_t2 = 1;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // min and max are cast to double arrays and matched to features by index: features
            // (area, width) with min (100, 10) and max (500, 40) give area 100 to 500 and width 10
            // to 40.
            selectedRegions = ((BradadexRegions)regions).BradadexSelectShape(features_t, opration_t2, (double[])min, (double[])max);
        }

        /// <summary>
        /// 基于面积的选择算子
        /// </summary>
        /// <param name="regions">区域集合</param>
        /// <param name="selectedRegions">输出区域集合</param>
        /// <param name="shape">区域形状 【支持类型：“max_area”、 “rectangle1”、 “rectangle2”】</param>
        /// <param name="percent">指定百分比</param>
        public static void BradadexSelectShapeStd(BradadexObject regions, out BradadexObject selectedRegions, BradadexTuple shape, BradadexTuple percent)
        {
            // max_area is the preset, and only max_area, rectangle1 and rectangle2 are accepted.
            ERegionSelectShapeType shapeType = ERegionSelectShapeType.BRADADEX_SEL_MAX_AREA;
            switch ((string)shape)
            {
                case "max_area":
                    shapeType = ERegionSelectShapeType.BRADADEX_SEL_MAX_AREA;
                    break;
                case "rectangle1":
                    shapeType = ERegionSelectShapeType.BRADADEX_SEL_RECTANGLE_1;
                    break;
                case "rectangle2":
                    shapeType = ERegionSelectShapeType.BRADADEX_SEL_RECTANGLE_2;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // percent goes through the tuple's double conversion and is passed together with the
            // mapped shape.
            selectedRegions = ((BradadexRegions)regions).BradadexSelectShapeStd(shapeType, (double)(percent));
        }

        /// <summary>
        /// 转换区域到二进制图像
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="binImage">输出图像</param>
        /// <param name="foregroundGray">前景灰度值</param>
        /// <param name="backgroundGray">背景灰度值</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        public static void BradadexRegionToBin(BradadexObject region, out BradadexObject binImage, BradadexTuple foregroundGray, BradadexTuple backgroundGray, BradadexTuple width, BradadexTuple height)
        {
            // Both gray values and the output size go through the tuple's int conversion, in
            // foreground, background, width, height order.
            binImage = ((BradadexRegions)region).BradadexRegionToBin((int)foregroundGray, (int)backgroundGray, (int)width, (int)height);
        }

        /// <summary>
        /// 区域的边缘连接
        /// </summary>
        /// <param name="region">输入域</param>
        /// <param name="connectedRegions">输出域</param>
        public static void BradadexConnection(BradadexObject region, out BradadexObject connectedRegions)
        {
            // No options. The library splits the hard-cast region into its connected parts.
            connectedRegions = ((BradadexRegions)region).BradadexConnection();
        }
        /// <summary>
        /// 区域的上下左右边沿的坐标
        /// </summary>
        /// <param name="regions">输入连接域</param>
        /// <param name="row1">左上角的行坐标</param>
        /// <param name="column1">左上角的列坐标</param>
        /// <param name="row2">右下角的行坐标</param>
        /// <param name="column2">右下角的列坐标</param>
        public static void BradadexSmallestRectangle1(BradadexObject regions, out BradadexTuple row1, out BradadexTuple column1, out BradadexTuple row2, out BradadexTuple column2)
        {
            // The corners come back as four int arrays. Locals of that type are needed because out
            // tuples cannot stand in for out int arrays.
            int[] row1_t;
            int[] column1_t;
            int[] row2_t;
            int[] column2_t;
            ((BradadexRegions)regions).BradadexSmallestRectangle1(out row1_t, out column1_t, out row2_t, out column2_t);
            row1 = (BradadexTuple)row1_t;
            column1 = (BradadexTuple)column1_t;
            row2 = (BradadexTuple)row2_t;
            column2 = (BradadexTuple)column2_t;
        }

        /// <summary>
        /// 面积，及面积中心坐标
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="area">区域面积</param>
        /// <param name="row">面积中心行坐标</param>
        /// <param name="column">面积中心列坐标</param>
        public static void BradadexAreaCenter(BradadexObject regions, out BradadexTuple area, out BradadexTuple row, out BradadexTuple column)
        {
            double[] row_t;
            double[] column_t;
            // Area is the return value and is wrapped directly. The centre coordinates come
            // through double-array outs.
            area = (BradadexTuple)((BradadexRegions)regions).BradadexAreaCenter(out row_t, out column_t);
            row = (BradadexTuple)row_t;
            column = (BradadexTuple)column_t;
        }

        /// <summary>
        /// 输入区域的紧密度
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="circularity">紧密度</param>
        public static void BradadexCircularity(BradadexObject regions, out BradadexTuple circularity)
        {
            // The library result is wrapped into a tuple with no further conversion.
            circularity = (BradadexTuple)((BradadexRegions)regions).BradadexCircularity();
        }

        /// <summary>
        /// 合并区域集之间的区域
        /// </summary>
        /// <param name="region">输入区域或区域集</param>
        /// <param name="regionUnion">两区域所有的公共区域</param>
        public static void BradadexUnion1(BradadexObject region, out BradadexObject regionUnion)
        {
            // No options. All regions in the input are merged by the library call.
            regionUnion = ((BradadexRegions)region).BradadexUnion1();
        }

        /// <summary>
        /// 多区域合并取交集
        /// </summary>
        /// <param name="region1">输入的区域或区域集</param>
        /// <param name="region2">输入的区域或区域集</param>
        /// <param name="regionUnion">两区域所有的公共区域</param>
        public static void BradadexUnion2(BradadexObject region1, BradadexObject region2, out BradadexObject regionUnion)
        {
            // region1 is the receiver and region2 the argument, and both are hard-cast to
            // BradadexRegions.
            regionUnion = ((BradadexRegions)region1).BradadexUnion2((BradadexRegions)region2);
        }

        /// <summary>
        /// 两区域交集
        /// </summary>
        /// <param name="region1">输入的区域或区域集</param>
        /// <param name="region2">输入的区域或区域集</param>
        /// <param name="regionIntersection">两区域交集区</param>
        public static void BradadexIntersection(BradadexObject region1, BradadexObject region2, out BradadexObject regionIntersection)
        {
            // Same receiver-and-argument layout as BradadexUnion2.
            regionIntersection = ((BradadexRegions)region1).BradadexIntersection((BradadexRegions)region2);
        }

        /// <summary>
        /// 生成矩形
        /// </summary>
        /// <param name="rectangle">矩形区域</param>
        /// <param name="row1">矩形左上角的行坐标</param>
        /// <param name="column1">矩形左上角的列坐标</param>
        /// <param name="row2">矩形右下角的行坐标</param>
        /// <param name="column2">矩形右下角的列坐标</param>
        public static void BradadexGenRectangle1(out BradadexObject rectangle, BradadexTuple row1, BradadexTuple column1, BradadexTuple row2, BradadexTuple column2)
        {
            // An empty region is created first, and the generator fills it in place from the four
            // coordinate arrays.
            BradadexRegions region = new BradadexRegions();
            region.BradadexGenRectangle1((double[])row1, (double[])column1, (double[])row2, (double[])column2);
            // The filled region is handed out as the object output only after generation.
            rectangle = region;
        }

        /// <summary>
        /// 生成一个带有旋转角度的矩形
        /// </summary>
        /// <param name="rectangle">输出区域集合</param>
        /// <param name="row">矩形中心的行坐标</param>
        /// <param name="column">矩形中心的列坐标</param>
        /// <param name="phi">矩形的角度</param>
        /// <param name="length1">矩形的长度</param>
        /// <param name="length2">矩形的宽度</param>
        public static void BradadexGenRectangle2(out BradadexObject rectangle, BradadexTuple row, BradadexTuple column, BradadexTuple phi, BradadexTuple length1, BradadexTuple length2)
        {
            // Here the region is built by the constructor that takes the five arrays, while
            // BradadexGenRectangle1 and BradadexGenCircle create an empty region and call a
            // generator on it.
            rectangle = new BradadexRegions((double[])row, (double[])column, (double[])phi, (double[])length1, (double[])length2);
        }

        /// <summary>
        /// 输入区域的边缘坐标
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="rows">区域边界点的行坐标线</param>
        /// <param name="columns">区域边界点的列坐标线</param>
        public static void BradadexGetRegionContour(BradadexObject region, out BradadexTuple rows, out BradadexTuple columns)
        {
            // The contour points come back as int arrays and are wrapped into the row and column
            // tuples.
            int[] tempRows;
            int[] tempColumns;
            ((BradadexRegions)region).BradadexGetRegionContour(out tempRows, out tempColumns);
            rows = (BradadexTuple)tempRows;
            columns = (BradadexTuple)tempColumns;
        }

        /// <summary>
        /// 1970年1月后当前总毫秒数
        /// </summary>
        /// <param name="seconds">总毫秒数</param>
        public static void BradadexCountMilliSeconds(out BradadexTuple seconds)
        {
            double seconds_t = 0;
            ToolInterfaceTool _bradadexToolInterfaceTool = new ToolInterfaceTool();
            // Tuple version of the millisecond count. No division, so it matches
            // BradadexCountMilliSeconds(out double).
            _bradadexToolInterfaceTool.bradadexCountSeconds(ref seconds_t);
            seconds = (BradadexTuple)seconds_t;
        }

        /// <summary>
        /// 输出区域在行坐标和列坐标
        /// </summary>
        /// <param name="region">输入的区域集</param>
        /// <param name="row">区域每一行的行坐标</param>
        /// <param name="columnBegin">区域起始列点的列坐标</param>
        /// <param name="columnEnd">区域终止列点的列坐标</param>
        public static void BradadexGetRegionRuns(BradadexObject region, out BradadexTuple row, out BradadexTuple columnBegin, out BradadexTuple columnEnd)
        {
            // The runs come back as three int arrays: row, first column and last column.
            int[] row_t;
            int[] columnBegin_t;
            int[] columnEnd_t;
            ((BradadexRegions)region).BradadexGetRegionRuns(out row_t, out columnBegin_t, out columnEnd_t);
            row = (BradadexTuple)row_t;
            columnBegin = (BradadexTuple)columnBegin_t;
            columnEnd = (BradadexTuple)columnEnd_t;
        }

        /// <summary>
        /// 生成一个使区域最小的外接矩形
        /// </summary>
        /// <param name="regions">输入区域集合</param>
        /// <param name="row">矩形中心的行坐标</param>
        /// <param name="column">矩形中心的列坐标</param>
        /// <param name="phi">矩形的角度</param>
        /// <param name="length1">矩形的长度</param>
        /// <param name="length2">矩形的宽度</param>
        public static void BradadexSmallestRectangle2(BradadexObject regions, out BradadexTuple row, out BradadexTuple column, out BradadexTuple phi, out BradadexTuple length1, out BradadexTuple length2)
        {
            // Centre, angle and both half-lengths come back as double arrays and each is wrapped
            // separately.
            double[] row_t, column_t, phi_t, length1_t, length2_t;
            ((BradadexRegions)regions).BradadexSmallestRectangle2(out row_t, out column_t, out phi_t, out length1_t, out length2_t);
            row = (BradadexTuple)row_t;
            column = (BradadexTuple)column_t;
            phi = (BradadexTuple)phi_t;
            length1 = (BradadexTuple)length1_t;
            length2 = (BradadexTuple)length2_t;
        }

        /// <summary>
        /// 两区域求差集
        /// </summary>
        /// <param name="region">区域集或区域</param>
        /// <param name="sub">区域集或区域</param>
        /// <param name="regionDifference">两区域求差集</param>
        public static void BradadexDifference(BradadexObject region, BradadexObject sub, out BradadexObject regionDifference)
        {
            // region is the receiver and sub the argument, so the parts of sub are taken away from
            // region.
            regionDifference = ((BradadexRegions)region).BradadexDifference((BradadexRegions)sub);
        }

        /// <summary>
        /// 变换区域的形状
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionTrans">变换的区域</param>
        /// <param name="type">区域形状【支持类型：“convex”、 “ellipse”、 “outer_circle”、 “inner_circle”、 “rectangle1”、 “rectangle2”、 “inner_rectangle1”、 “inner_center”】</param>
        public static void BradadexShapeTrans(BradadexObject region, out BradadexObject regionTrans, BradadexTuple type)
        {
            string type_t = (string)type;
            // convex is the preset. outer_circle maps to the enum member spelled OUT_CIRCLE, so
            // the string and member names differ.
            ERegionShapeType regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_CONVEX;
            switch (type_t)
            {
                case "convex":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_CONVEX;
                    break;
                case "ellipse":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_ELLIPSE;
                    break;
                case "outer_circle":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_OUT_CIRCLE;
                    break;
                case "inner_circle":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_INNER_CIRCLE;
                    break;
                case "rectangle1":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_RECTANGLE_1;
                    break;
                case "rectangle2":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_RECTANGLE_2;
                    break;
                case "inner_rectangle1":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_INNER_RECTANGLE_1;
                    break;
                case "inner_center":
                    regionShapeType = ERegionShapeType.BRADADEX_REG_SHAPE_INNER_CENTER;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // The mapped shape type is the only parameter besides the region.
            regionTrans = ((BradadexRegions)region).BradadexShapeTrans(regionShapeType);
        }

        /// <summary>
        /// 填充孔
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionFillUp">输出区域集合</param>
        public static void BradadexFillUp(BradadexObject region, out BradadexObject regionFillUp)
        {
            // No options. The library fills the holes of the hard-cast region.
            regionFillUp = ((BradadexRegions)region).BradadexFillUp();
        }
        
        /// <summary>
        /// 基于区域特征通过计算给定区域中包含的空洞进而实现空洞的填充
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionFillUp">输出区域集合</param>
        /// <param name="feature">指定抽取特征 【支持类型：“anisometry”、 “area”、 “compactness”、 “convexity”、 “inner_circle”、 “outer_circle”、 “phi”、 “ra”、 “rb”】</param>
        /// <param name="min">较小值</param>
        /// <param name="max">较大值</param>
        public static void BradadexFillUpShape(BradadexObject region, out BradadexObject regionFillUp, BradadexTuple feature, BradadexTuple min, BradadexTuple max)
        {
            string feature_t = (string)feature;
            // Area is the preset. inner_circle and outer_circle select the inner and outer radius
            // features, so the string and enum names differ.
            ERegionType regionType = ERegionType.BRADADEX_REG_FEA_AREA;
            switch (feature_t)
            {
                case "anisometry":
                    regionType = ERegionType.BRADADEX_REG_FEA_ANISOMETRY;
                    break;
                case "area":
                    regionType = ERegionType.BRADADEX_REG_FEA_AREA;
                    break;
                case "compactness":
                    regionType = ERegionType.BRADADEX_REG_FEA_COMPACTNESS;
                    break;
                case "convexity":
                    regionType = ERegionType.BRADADEX_REG_FEA_CONVEXITY;
                    break;
                case "inner_circle":
                    regionType = ERegionType.BRADADEX_REG_FEA_INNER_RADIUS;
                    break;
                case "outer_circle":
                    regionType = ERegionType.BRADADEX_REG_FEA_OUTER_RADIUS;
                    break;
                case "phi":
                    regionType = ERegionType.BRADADEX_REG_FEA_PHI;
                    break;
                case "ra":
                    regionType = ERegionType.BRADADEX_REG_FEA_RA;
                    break;
                case "rb":
                    regionType = ERegionType.BRADADEX_REG_FEA_RB;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // min and max are each converted to a single double, so one feature range applies per
            // call.
            regionFillUp = ((BradadexRegions)region).BradadexFillUpShape(regionType, (double)(min), (double)(max));
        }

        /// <summary>
        /// 排序区域集
        /// </summary>
        /// <param name="regions">输入区域集合</param>
        /// <param name="sortedRegions">输出区域集合</param>
        /// <param name="sortMode">排序方式 【支持类型：“character”、 “first_point”、 “last_point”、 “upper_left”、 “upper_right”、 “lower_left”、 “lower_right”】</param>
        /// <param name="order">排序值顺序 【支持类型：“true”、 “false”】</param>
        /// <param name="rowOrCol">基础行列排序标识 【支持类型：“column”、 “row”】</param>
        public static void BradadexSortRegion(BradadexObject regions, out BradadexObject sortedRegions, BradadexTuple sortMode, BradadexTuple order, BradadexTuple rowOrCol)
        {
            string sortMode_t = (string)sortMode;
            // character is the preset, and the seven accepted names are listed in the summary.
            ERegionSortType sortType = ERegionSortType.BRADADEX_REG_SORT_CHARACTER;
            switch (sortMode_t)
            {
                case "character":
                    sortType = ERegionSortType.BRADADEX_REG_SORT_CHARACTER;
                    break;
                case "first_point":
                    sortType = ERegionSortType.BRADADEX_REG_SORT_FIRST_POINT;
                    break;
                case "last_point":
                    sortType = ERegionSortType.BRADADEX_REG_SORT_LAST_POINT;
                    break;
                case "upper_left":
                    sortType = ERegionSortType.BRADADEX_REG_SORT_UPPER_LEFT;
                    break;
                case "upper_right":
                    sortType = ERegionSortType.BRADADEX_REG_SORT_UPPER_RIGHT;
                    break;
                case "lower_left":
                    sortType = ERegionSortType.BRADADEX_REG_SORT_LOWER_LEFT;
                    break;
                case "lower_right":
                    sortType = ERegionSortType.BRADADEX_REG_SORT_LOWER_RIGHT;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            string order_t = (string)order;
            // order is given as the strings true or false, not as a boolean tuple. True with a
            // capital letter reaches the error branch, and false is used if that returns.
            bool order_t2 = false;
            switch (order_t)
            {
                case "true":
                    order_t2 = true;
                    break;
                case "false":
                    order_t2 = false;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            string rowOrCol_t = (string)rowOrCol;
            // "column" becomes true and "row" becomes false, the same encoding as
            // BradadexSortContoursXld.
            bool rowOrCol_t2 = false;
            switch (rowOrCol_t)
            {
                case "column":
                    rowOrCol_t2 = true;
                    break;
                case "row":
                    rowOrCol_t2 = false;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The three mapped values go in sort type, order, row-or-column order.
            sortedRegions = ((BradadexRegions)regions).BradadexSortRegion(sortType, order_t2, rowOrCol_t2);
        }

        /// <summary>
        /// 划分矩形区域
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="partitioned">划分区域集合</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        public static void BradadexPartitionRectangle(BradadexObject region, out BradadexObject partitioned, BradadexTuple width, BradadexTuple height)
        {
            // Width and height go through the tuple's double conversion and are passed in that
            // order.
            partitioned = ((BradadexRegions)region).BradadexPartitionRectangle((double)(width), (double)(height));
        }

        /// <summary>
        /// 区域的缩放
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionZoom">输出区域</param>
        /// <param name="scaleWidth">宽比例</param>
        /// <param name="scaleHeight">高比例</param>
        public static void BradadexZoomRegion(BradadexObject region, out BradadexObject regionZoom, BradadexTuple scaleWidth, BradadexTuple scaleHeight)
        {
            // The horizontal factor first, then the vertical, as doubles.
            regionZoom = ((BradadexRegions)region).BradadexZoomRegion((double)(scaleWidth), (double)(scaleHeight));
        }

        /// <summary>
        /// 判断两个区域是否相等
        /// </summary>
        /// <param name="regions1">区域1</param>
        /// <param name="regions2">区域2</param>
        /// <param name="isEqual">区域12是否相等</param>
        public static void BradadexTestEqualRegion(BradadexObject regions1, BradadexObject regions2, out BradadexTuple isEqual)
        {
            // Preset to an empty int array, so isEqual is assigned even when the native count is
            // not 1.
            isEqual = new int[0];
            // These are as-casts. An input that is not an BradadexRegions arrives at GetRegionStruct as
            // null instead of throwing InvalidCastException here.
            BradadexRegionStruct firstImage = BradadexRegionsExtesion.GetRegionStruct(regions1 as BradadexRegions);
            BradadexRegionStruct secondImage = BradadexRegionsExtesion.GetRegionStruct(regions2 as BradadexRegions);
            // bradadexData receives a pointer to memory owned by the native side. The count is preset
            // to -1 so an untouched counter never matches 1.
            IntPtr bradadexData = IntPtr.Zero;
            int outIsEqualNum = -1;
            int ret = RegionApi.bradadexTestEqualRegion(ref firstImage, ref secondImage, ref bradadexData, ref outIsEqualNum);
            // Only a count of exactly 1 is read. The int at bradadexData becomes the single
            // element of isEqual.
            if (1 == outIsEqualNum)
            {
                isEqual = new int[1];
                isEqual[0] = (BradadexTupleElements)MarshalTool.MarshalPtrToStruct<int>(bradadexData);
            }
            // The error check comes after the read but before the native tuple is released, so the
            // release below runs only if ErrorMessage returns.
            BradadexAPI.ErrorMessage(ret);
            // Releases the native tuple behind bradadexData. It has to come after the read above,
            // because the pointer is not valid afterwards.
            RegionApi.bradadexClearRegionTuple(bradadexData);
        }

        /// <summary>
        /// 区域与矩形的内部包含关系
        /// </summary>
        /// <param name="regions">输入区域集合</param>
        /// <param name="row1">左上角在图像中行坐标</param>
        /// <param name="column1">左上角在图像中列坐标</param>
        /// <param name="row2">右下角在图像中行坐标</param>
        /// <param name="column2">行下角在图像中行坐标</param>
        public static void BradadexInnerRectangle1(BradadexObject regions, out BradadexTuple row1, out BradadexTuple column1, out BradadexTuple row2, out BradadexTuple column2)
        {
            // The inner rectangle corners come back as int arrays, like
            // BradadexSmallestRectangle1.
            int[] row1_t;
            int[] column1_t;
            int[] row2_t;
            int[] column2_t;
            ((BradadexRegions)regions).BradadexInnerRectangle1(out row1_t, out column1_t, out row2_t, out column2_t);
            row1 = (BradadexTuple)row1_t;
            column1 = (BradadexTuple)column1_t;
            row2 = (BradadexTuple)row2_t;
            column2 = (BradadexTuple)column2_t;
        }

        /// <summary>
        /// 输入区域的周长
        /// </summary>
        /// <param name="regions">输入区域集合</param>
        /// <param name="contLength">周长</param>
        public static void BradadexContlength(BradadexObject regions, out BradadexTuple contLength)
        {
            // The perimeter values are wrapped into a tuple with no further conversion.
            contLength = (BradadexTuple)((BradadexRegions)regions).BradadexContlength();
        }

        /// <summary>
        /// 输入区域的矩形度
        /// </summary>
        /// <param name="regions">输入区域集合</param>
        /// <param name="rectangularity">矩形度</param>
        public static void BradadexRectangularity(BradadexObject regions, out BradadexTuple rectangularity)
        {
            // The rectangularity values are wrapped into a tuple with no further conversion.
            rectangularity = (BradadexTuple)((BradadexRegions)regions).BradadexRectangularity();
        }

        /// <summary>
        /// 通过圆心和半径确定区域
        /// </summary>
        /// <param name="circle">带有指定确定的圆区域</param>
        /// <param name="row">中心点的行坐标</param>
        /// <param name="column">中心点的列坐标</param>
        /// <param name="radius">圆的半径</param>
        public static void BradadexGenCircle(out BradadexObject circle, BradadexTuple row, BradadexTuple column, BradadexTuple radius)
        {
            // An empty region is created and then filled in place from the three double arrays.
            BradadexRegions region = new BradadexRegions();
            region.BradadexGenCircle((double[])row, (double[])column, (double[])radius);
            circle = region;
        }

        /// <summary>
        /// 输入区域的外接圆
        /// </summary>
        /// <param name="regions">输入区域集合</param>
        /// <param name="row">最小圆的行坐标</param>
        /// <param name="column">最小圆的列坐标</param>
        /// <param name="radius">最小圆的半径</param>
        public static void BradadexSmallestCircle(BradadexObject regions, out BradadexTuple row, out BradadexTuple column, out BradadexTuple radius)
        {
            // Centre and radius come back as double arrays, one tuple each.
            double[] row_t;
            double[] column_t;
            double[] radius_t;
            ((BradadexRegions)regions).BradadexSmallestCircle(out row_t, out column_t, out radius_t);
            row = (BradadexTuple)row_t;
            column = (BradadexTuple)column_t;
            radius = (BradadexTuple)radius_t;
        }

        /// <summary>
        /// 膨胀圆形结构元素
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionDilation">膨胀区域</param>
        /// <param name="radius">膨胀半径</param>
        public static void BradadexDilationCircle(BradadexObject region, out BradadexObject regionDilation, BradadexTuple radius)
        {
            // radius goes through the tuple's double conversion, so a fractional radius such as
            // 3.5 reaches the library as given.
            regionDilation = ((BradadexRegions)region).BradadexDilationCircle((double)(radius));
        }

        /// <summary>
        /// 腐蚀圆结构元素
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionErosion">腐蚀区域</param>
        /// <param name="radius">腐蚀半径</param>
        public static void BradadexErosionCircle(BradadexObject region, out BradadexObject regionErosion, BradadexTuple radius)
        {
            // Same double conversion of radius as BradadexDilationCircle.
            regionErosion = ((BradadexRegions)region).BradadexErosionCircle((double)(radius));
        }

        /// <summary>
        /// 开圆形元素运算
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionOpening">开圆形元素区域</param>
        /// <param name="radius">开圆半径</param>
        public static void BradadexOpeningCircle(BradadexObject region, out BradadexObject regionOpening, BradadexTuple radius)
        {
            // Same double conversion of radius as BradadexDilationCircle.
            regionOpening = ((BradadexRegions)region).BradadexOpeningCircle((double)(radius));
        }

        /// <summary>
        /// 圆形的闭操作算子
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionClosing">闭圆形元素区域</param>
        /// <param name="radius">闭圆半径</param>
        public static void BradadexClosingCircle(BradadexObject region, out BradadexObject regionClosing, BradadexTuple radius)
        {
            // Same double conversion of radius as BradadexDilationCircle.
            regionClosing = ((BradadexRegions)region).BradadexClosingCircle((double)(radius));
        }

        /// <summary>
        /// 区域的膨胀算子
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionDilation">膨胀后的区域</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        public static void BradadexDilationRectangle1(BradadexObject region, out BradadexObject regionDilation, BradadexTuple width, BradadexTuple height)
        {
            // Width and height are passed in that order, matching the parameters, so no swap is
            // made here, unlike the gray-value rectangle filters.
            regionDilation = ((BradadexRegions)region).BradadexDilationRectangle1((int)width, (int)height);
        }

        /// <summary>
        /// 通过矩形结构元素实现区域的腐蚀算子
        /// </summary>
        /// <param name="region">输入区</param>
        /// <param name="regionErosion">腐蚀后图像</param>
        /// <param name="width">扫描窗口宽度</param>
        /// <param name="height">扫描窗口高度</param>
        public static void BradadexErosionRectangle1(BradadexObject region, out BradadexObject regionErosion, BradadexTuple width, BradadexTuple height)
        {
            // Same int conversion and width-then-height order as BradadexDilationRectangle1.
            regionErosion = ((BradadexRegions)region).BradadexErosionRectangle1((int)width, (int)height);
        }

        /// <summary>
        /// 区域的开操作，先腐蚀后膨胀
        /// </summary>
        /// <param name="region">输入区</param>
        /// <param name="regionOpening">开运算后区域</param>
        /// <param name="width">扫描窗口宽度</param>
        /// <param name="height">扫描窗口高度</param>
        public static void BradadexOpeningRectangle1(BradadexObject region, out BradadexObject regionOpening, BradadexTuple width, BradadexTuple height)
        {
            // Same int conversion and width-then-height order as BradadexDilationRectangle1.
            regionOpening = ((BradadexRegions)region).BradadexOpeningRectangle1((int)width, (int)height);
        }

        /// <summary>
        /// 区域的闭操作，先膨胀后腐蚀
        /// </summary>
        /// <param name="region">输入区</param>
        /// <param name="regionClosing">闭运算后的区域</param>
        /// <param name="width">扫描窗口宽度</param>
        /// <param name="height">扫描窗口高度</param>
        public static void BradadexClosingRectangle1(BradadexObject region, out BradadexObject regionClosing, BradadexTuple width, BradadexTuple height)
        {
            // Same int conversion and width-then-height order as BradadexDilationRectangle1.
            regionClosing = ((BradadexRegions)region).BradadexClosingRectangle1((int)width, (int)height);
        }

        /// <summary>
        /// 输入区域的方向
        /// </summary>
        /// <param name="regions">输入区域集合</param>
        /// <param name="phi">区域的方向</param>
        public static void BradadexOrientationRegion(BradadexObject regions, out BradadexTuple phi)
        {
            // The orientation values are wrapped into a tuple with no unit conversion.
            phi = (BradadexTuple)((BradadexRegions)regions).BradadexOrientationRegion();
        }

        /// <summary>
        /// 将一个或多个区域写入一个文件
        /// </summary>
        /// <param name="region">输入区域或区域集</param>
        /// <param name="fileName">文件名</param>
        public static void BradadexWriteRegion(BradadexObject region, BradadexTuple fileName)
        {
            ((BradadexRegions)region).BradadexWriteRegion((string)fileName);
        }

        /// <summary>
        /// 从一个文件中读取一个或多个区域
        /// </summary>
        /// <param name="region">输出区域或区域集</param>
        /// <param name="fileName">文件名</param>
        public static void BradadexReadRegion(out BradadexObject region, BradadexTuple fileName)
        {
            // A new empty region is created, filled from the file and then handed out, so the out
            // is only assigned once reading has run.
            BradadexRegions new_region = new BradadexRegions();
            new_region.BradadexReadRegion((string)fileName);
            region = new_region;
        }

        /// <summary>
        /// 移动区域
        /// </summary>
        /// <param name="region">输入区域或区域集合</param>
        /// <param name="regionMoved">移动后的区域</param>
        /// <param name="row">行的位移</param>
        /// <param name="column">纵的位移</param>
        public static void BradadexMoveRegion(BradadexObject region, out BradadexObject regionMoved, BradadexTuple row, BradadexTuple column)
        {
            // The offsets go through the tuple's int conversion, so the region moves by whole
            // pixels: row 5 and column -3 shift it down 5 and left 3.
            regionMoved = ((BradadexRegions)region).BradadexMoveRegion((int)row, (int)column);
        }

        /// <summary>
        /// 从输入的轮廓XLD生成一个新的区域
        /// </summary>
        /// <param name="contour">输入区域以MvpContour类型表示</param>
        /// <param name="region">输出填充区域</param>
        /// <param name="mode">区域类型</param>
        public static void BradadexGenRegionContourXld(BradadexObject contour, out BradadexObject region, BradadexTuple mode)
        {
            string mode_t = (string)mode;
            ERegionFillType filledType = ERegionFillType.BRADADEX_REG_FILL;
            // This operator takes "filled", while BradadexPaintRegion takes "fill" for the same fill
            // type.
            switch (mode_t)
            {
                case "filled":
                    filledType = ERegionFillType.BRADADEX_REG_FILL;
                    break;
                case "margin":
                    filledType = ERegionFillType.BRADADEX_REG_MARGIN;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // contour is hard-cast to BradadexContours, so a non-null region or image passed here
            // throws InvalidCastException.
            region = ((BradadexContours)contour).BradadexGenRegionContourXld(filledType);
        }

        /// <summary>
        /// 计算XLD的面积和中心坐标
        /// </summary>
        /// <param name="XLD">输入图像</param>
        /// <param name="area">XLD的面积</param>
        /// <param name="row">XLD的行中心坐标</param>
        /// <param name="column">XLD的列中心坐标</param>
        /// <param name="pointOrder">XLD的围绕方向</param>
        public static void BradadexAreaCenterXld(BradadexObject XLD, out BradadexTuple area, out BradadexTuple row, out BradadexTuple column, out BradadexTuple pointOrder)
        {
            // Three typed locals receive the centre and point-order outs. The point order comes
            // back as strings and is wrapped into a string tuple.
            double[] row_t;
            double[] column_t;
            string[] pointOrder_t;
            // The area is the return value. The centre coordinates and the point order arrive
            // through the outs.
            area = (BradadexTuple)((BradadexContours)XLD).BradadexAreaCenterContourXld(out row_t, out column_t, out pointOrder_t);
            row = (BradadexTuple)row_t;
            column = (BradadexTuple)column_t;
            pointOrder = (BradadexTuple)pointOrder_t;
        }

        /// <summary>
        /// 获取组成XLD世界坐标的高，宽和长宽比
        /// </summary>
        /// <param name="XLD">输入XLD</param>
        /// <param name="height">XLD的高度</param>
        /// <param name="width">XLD的宽度</param>
        /// <param name="ratio">XLD高与宽的比值</param>
        public static void BradadexHeightWidthRatioXld(BradadexObject XLD, out BradadexTuple height, out BradadexTuple width, out BradadexTuple ratio)
        {
            double[] height_t;
            double[] width_t;
            height = (BradadexTuple)((BradadexContours)XLD).BradadexHeightWidthRatioContourXld(out height_t, out width_t);
            width = (BradadexTuple)height_t;
            ratio = (BradadexTuple)width_t;
        }

        /// <summary>
        /// 输入一个XLD，输出轮廓世界坐标的行坐标，列坐标
        /// </summary>
        /// <param name="contour">輪廓XLD对象</param>
        /// <param name="row">输出轮廓的行坐标</param>
        /// <param name="col">输出轮廓的列坐标</param>
        public static void BradadexGetContourXld(BradadexObject contour, out BradadexTuple row, out BradadexTuple col)
        {
            // The contour points come back as double arrays, unlike the int arrays of
            // BradadexGetRegionContour.
            double[] rows, cols;
            ((BradadexContours)contour).BradadexGetContourXld(out rows, out cols);
            row = (BradadexTuple)rows;
            col = (BradadexTuple)cols;
        }

        /// <summary>
        /// 输入XLD，构建最小外接圆
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="row">输出最小外接圆的圆心纵坐标</param>
        /// <param name="column">输出最小外接圆的圆心横坐标</param>
        /// <param name="radius">输出最小外接圆的半径</param>
        public static void BradadexSmallestCircleXld(BradadexObject XLD, out BradadexTuple row, out BradadexTuple column, out BradadexTuple radius)
        {
            // Centre and radius come back as double arrays, as in the region version
            // BradadexSmallestCircle.
            double[] row_t;
            double[] column_t;
            double[] radius_t;
            ((BradadexContours)XLD).BradadexSmallestCircleContourXld(out row_t, out column_t, out radius_t);
            row = (BradadexTuple)row_t;
            column = (BradadexTuple)column_t;
            radius = (BradadexTuple)radius_t;
        }

        /// <summary>
        /// 输入XLD输出XLD的圆度
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="circularity">输出圆度特征值</param>
        public static void BradadexCircularityXld(BradadexObject XLD, out BradadexTuple circularity)
        {
            // The circularity values are wrapped into a tuple with no further conversion.
            circularity = (BradadexTuple)((BradadexContours)XLD).BradadexCircularityContourXld();
        }

        /// <summary>
        /// 输入XLD输出XLD的矩形度
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="rectangularity">图像矩形度特征值</param>
        public static void BradadexRectangularityXld(BradadexObject XLD, out BradadexTuple rectangularity)
        {
            // The rectangularity values are wrapped into a tuple.
            rectangularity = (BradadexTuple)((BradadexContours)XLD).BradadexRectangularityContourXld();
        }

        /// <summary>
        /// 输入XLD输出XLD的密度
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="compactness">输出图像的密度特征值</param>
        public static void BradadexCompactnessXld(BradadexObject XLD, out BradadexTuple compactness)
        {
            // The compactness values are wrapped into a tuple.
            compactness = (BradadexTuple)((BradadexContours)XLD).BradadexCompactnessContourXld();
        }

        /// <summary>
        /// 输入XLD输出XLD的凸形度
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="convexity">输出凸行度特征值</param>
        public static void BradadexConvexityXld(BradadexObject XLD, out BradadexTuple convexity)
        {
            // The convexity values are wrapped into a tuple.
            convexity = (BradadexTuple)((BradadexContours)XLD).BradadexConvexityContourXld();
        }

        /// <summary>
        /// 计算XLD的矩
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="m11">输出m11矩特征</param>
        /// <param name="m20">输出m20矩特征</param>
        /// <param name="m02">输出m02特征</param>
        public static void BradadexMomentsXld(BradadexObject XLD, out BradadexTuple m11, out BradadexTuple m20, out BradadexTuple m02)
        {
            double[] m20_t, m02_t;
            // m11 is the return value, and m20 and m02 come through the outs.
            m11 = (BradadexTuple)((BradadexContours)XLD).BradadexMomentsContourXld(out m20_t, out m02_t);
            m20 = (BradadexTuple)m20_t;
            m02 = (BradadexTuple)m02_t;
        }

        /// <summary>
        /// 输入XLD，得到以点为单位的二阶矩
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="m11">输出m11矩特征</param>
        /// <param name="m20">输出m20矩特征</param>
        /// <param name="m02">输出m02矩特征</param>
        public static void BradadexMomentsPointsXld(BradadexObject XLD, out BradadexTuple m11, out BradadexTuple m20, out BradadexTuple m02)
        {
            double[] m20_t, m02_t;
            // Same output layout as BradadexMomentsXld, computed from the points.
            m11 = (BradadexTuple)((BradadexContours)XLD).BradadexMomentsPointsContourXld(out m20_t, out m02_t);
            m20 = (BradadexTuple)m20_t;
            m02 = (BradadexTuple)m02_t;
        }

        /// <summary>
        /// 输入xld，获取其椭圆主轴
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="ra">椭圆的大轴</param>
        /// <param name="rb">椭圆的小轴</param>
        /// <param name="phi">椭圆的全局角度</param>
        public static void BradadexEllipticAxisXld(BradadexObject XLD, out BradadexTuple ra, out BradadexTuple rb, out BradadexTuple phi)
        {
            double[] rb_t, phi_t;
            // ra is the return value, and rb and phi come through the outs.
            ra = (BradadexTuple)((BradadexContours)XLD).BradadexEllipticAxisContourXld(out rb_t, out phi_t);
            rb = (BradadexTuple)rb_t;
            phi = (BradadexTuple)phi_t;
        }

        /// <summary>
        /// 输入一个XLD，输出XLD的椭圆主轴
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="ra">椭圆的大轴</param>
        /// <param name="rb">椭圆的小轴</param>
        /// <param name="phi">椭圆的全局角度</param>
        public static void BradadexEllipticAxisPointsXld(BradadexObject XLD, out BradadexTuple ra, out BradadexTuple rb, out BradadexTuple phi)
        {
            double[] rb_t, phi_t;
            // Same output layout as BradadexEllipticAxisXld, computed from the points.
            ra = (BradadexTuple)((BradadexContours)XLD).BradadexEllipticAxisPointsContourXld(out rb_t, out phi_t);
            rb = (BradadexTuple)rb_t;
            phi = (BradadexTuple)phi_t;
        }

        /// <summary>
        /// 输入XLD，输出XLD的异向性特征等
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="anisometry">异向性特征值</param>
        /// <param name="bulkiness">蓬松度特征值</param>
        /// <param name="structureFactor">结构因子特征值</param>
        public static void BradadexEccentricityXld(BradadexObject XLD, out BradadexTuple anisometry, out BradadexTuple bulkiness, out BradadexTuple structureFactor)
        {
            double[] anisometry_t;
            double[] bulkiness_t;
            anisometry = (BradadexTuple)((BradadexContours)XLD).BradadexEccentricityContourXld(out anisometry_t, out bulkiness_t);
            bulkiness = (BradadexTuple)anisometry_t;
            structureFactor = (BradadexTuple)bulkiness_t;
        }

        /// <summary>
        /// 获取XLD的异向性
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="anisometry">输出异向性特征值</param>
        public static void BradadexEccentricityPointsXld(BradadexObject XLD, out BradadexTuple anisometry)
        {
            // The single anisometry result is wrapped into a tuple.
            anisometry = (BradadexTuple)((BradadexContours)XLD).BradadexEccentricityPointsContourXld();
        }

        /// <summary>
        /// 输入一个XLD输出XLD的点数
        /// </summary>
        /// <param name="contour">输入XLD对象</param>
        /// <param name="length">输出XLD的点数</param>
        public static void BradadexContourPointNumXld(BradadexObject contour, out BradadexTuple length)
        {
            // The point counts are wrapped into a tuple.
            length = (BradadexTuple)((BradadexContours)contour).BradadexContourPointNumContourXld();
        }

        /// <summary>
        /// 计算XLD的方向
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="phi">XLD的方向</param>
        public static void BradadexOrientationXld(BradadexObject XLD, out BradadexTuple phi)
        {
            // The orientation values are wrapped into a tuple with no unit conversion.
            phi = (BradadexTuple)((BradadexContours)XLD).BradadexOrientationContourXld();
        }

        /// <summary>
        /// 计算XLD的点的方向
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="phi">XLD的方向</param>
        public static void BradadexOrientationPointsXld(BradadexObject XLD, out BradadexTuple phi)
        {
            // Same as BradadexOrientationXld but computed from the points.
            phi = (BradadexTuple)((BradadexContours)XLD).BradadexOrientationPointsContourXld();
        }

        /// <summary>
        /// 计算XLD闭合区域的最大直径及最大直径端点的坐标
        /// </summary>
        /// <param name="XLD">输入XLD</param>
        /// <param name="row1">最大直径的第一个端点的Y坐标</param>
        /// <param name="column1">最大直径的第一个端点X坐标</param>
        /// <param name="row2">最大直径的第二个端点的Y坐标</param>
        /// <param name="column2">最大直径的第二个端点X坐标</param>
        /// <param name="diameter">直径的长度</param>
        public static void BradadexDiameterXld(BradadexObject XLD, out BradadexTuple row1, out BradadexTuple column1, out BradadexTuple row2, out BradadexTuple column2, out BradadexTuple diameter)
        {
            // Both endpoints and the diameter come back as five double arrays, each wrapped
            // separately.
            double[] row1_t;
            double[] column1_t;
            double[] row2_t;
            double[] column2_t;
            double[] diameter_t;
            ((BradadexContours)XLD).BradadexDiameterContourXld(out row1_t, out column1_t, out row2_t, out column2_t, out diameter_t);
            row1 = (BradadexTuple)row1_t;
            column1 = (BradadexTuple)column1_t;
            row2 = (BradadexTuple)row2_t;
            column2 = (BradadexTuple)column2_t;
            diameter = (BradadexTuple)diameter_t;
        }

        /// <summary>
        /// 分割XLD
        /// </summary>
        /// <param name="contours">XLD对象的轮廓</param>
        /// <param name="contoursSplit">分割出来的XLD对象轮廓表示</param>
        /// <param name="mode">分割后输出XLD对象的形状类型 【支持类型：“lines”、 “lines_circles”、 “lines_ellipses”】</param>
        /// <param name="smoothCont">平滑XLD的点数量</param>
        /// <param name="maxLineDist1">用于直线逼近XLD的距离，越小分割出的线段越多</param>
        /// <param name="maxLineDist2">用于圆或椭圆逼近时XLD的距离，越小分割出的线段越多</param>
        public static void BradadexSegmentContoursXld(BradadexObject contours, out BradadexObject contoursSplit, BradadexTuple mode, BradadexTuple smoothCont, BradadexTuple maxLineDist1, BradadexTuple maxLineDist2)
        {
            string mode_t = (string)mode;
            // lines is the preset, and the three accepted modes are lines, lines_circles and
            // lines_ellipses.
            EContoursSplitType spiltType = EContoursSplitType.BRADADEX_CON_SEG_LINES;
            switch (mode_t)
            {
                case "lines":
                    spiltType = EContoursSplitType.BRADADEX_CON_SEG_LINES;
                    break;
                case "lines_circles":
                    spiltType = EContoursSplitType.BRADADEX_CON_SEG_LINES_CIRCLES;
                    break;
                case "lines_ellipses":
                    spiltType = EContoursSplitType.BRADADEX_CON_SEG_LINES_ELLIPSES;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // smoothCont goes through the tuple's int conversion, and both distances through the
            // double conversion.
            contoursSplit = ((BradadexContours)contours).BradadexSegmentContoursXld(spiltType, (int)smoothCont, (double)(maxLineDist1), (double)(maxLineDist2));
        }

        /// <summary>
        /// 从输入的XLD集合中筛选出符合特征值条件的XLD整体作为输出
        /// </summary>
        /// <param name="XLD">输入的XLD对象</param>
        /// <param name="selectedXLD">输出的XLD对象</param>
        /// <param name="features">特征值列表, 多值下拉框 【支持类型：“area”、 “area_points”、 “circularity”、 “column”、 “column_points”、 “column1”、 “column2”、 “compactness”、 “contlength”、 “convexity”、 “height”、 “moments_m11”、 “moments_m11_points”、 “moments_m20”、 “moments_m20_points”、 “moments_m02”、 “moments_m02_points”、 “orientation”、 “orientation_points”、 “ra”、 “ra_points”、 “rb”、 “rb_points”、 “rectangularity”、 “phi”、 “phi_points”、 “rect2_phi”、 “rect2_len1”、 “rect2_len2”、 “ratio”、 “row”、 “row_points”、 “row1”、 “row2”、 “width”、 “anisometry”、 “anisometry_points”、 “bulkiness”、 “struct_factor”、 “outer_radius”、 “max_diameter”】</param>
        /// <param name="operation">逻辑 【支持类型：“and”、 “or”】</param>
        /// <param name="min">各特征对应的下界</param>
        /// <param name="max">各特征对应的上界</param>
        public static void BradadexSelectShapeXld(BradadexObject XLD, out BradadexObject selectedXLD, BradadexTuple features, BradadexTuple operation, BradadexTuple min, BradadexTuple max)
        {
            // Same per-slot mapping as BradadexSelectShape, but into the contour feature enum. The
            // contour list has "_points" variants that the region list does not.
            EContoursShapeType[] features_t = new EContoursShapeType[features.Length];
            for (int i = 0; i < features.Length; i++)
            {
                string featuresString = (string)features[i];
                switch (featuresString)
                {
                    case "area":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_AREA;
                        break;
                    case "area_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_AREA_POINTS;
                        break;
                    case "row":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ROW;
                        break;
                    case "column":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_COLUMN;
                        break;
                    case "row_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ROW_POINTS;
                        break;
                    case "column_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_COLUMN_POINTS;
                        break;
                    case "width":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_WIDTH;
                        break;
                    case "height":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_HEIGHT;
                        break;
                    case "ratio":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RATIO;
                        break;
                    case "row1":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ROW1;
                        break;
                    case "column1":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_COLUMN1;
                        break;
                    case "row2":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ROW2;
                        break;
                    case "column2":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_COLUMN2;
                        break;
                    case "circularity":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_CIRCULARITY;
                        break;
                    case "compactness":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_COMPACTNESS;
                        break;
                    case "rectangularity":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RECTANGULARITY;
                        break;
                    case "contlength":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_CONTLENGTH;
                        break;
                    case "convexity":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_CONVEXITY;
                        break;
                    case "ra":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RA;
                        break;
                    case "rb":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RB;
                        break;
                    case "phi":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_PHI;
                        break;
                    case "ra_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RA_POINTS;
                        break;
                    case "rb_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RB_POINTS;
                        break;
                    case "phi_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_PHI_POINTS;
                        break;
                    case "anisometry":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ANISOMETRY;
                        break;
                    case "anisometry_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ANISOMETRY_POINTS;
                        break;
                    case "bulkiness":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_BULKINESS;
                        break;
                    case "struct_factor":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_STRUCT_FACTOR;
                        break;
                    case "outer_radius":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_OUTER_RADIUS;
                        break;
                    case "max_diameter":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_MAX_DIAMETER;
                        break;
                    case "orientation":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ORIENTATION;
                        break;
                    case "orientation_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_ORIENTATION_POINTS;
                        break;
                    case "rect2_phi":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RECT2_PHI;
                        break;
                    case "rect2_len1":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RECT2_LEN1;
                        break;
                    case "rect2_len2":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_RECT2_LEN2;
                        break;
                    case "moments_m11":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_M11;
                        break;
                    case "moments_m20":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_M20;
                        break;
                    case "moments_m02":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_M02;
                        break;
                    case "moments_m11_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_M11_POINTS;
                        break;
                    case "moments_m20_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_M20_POINTS;
                        break;
                    case "moments_m02_points":
                        features_t[i] = EContoursShapeType.BRADADEX_CON_SEL_SHAPE_M02_POINTS;
                        break;
                    default:
                        BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                        break;
                }
            }

            string operation_t = (string)operation;
            // Here the logic choice is an EBradadexLogicType member with AND as preset, not the
            // plain int that BradadexSelectShape uses.
            EBradadexLogicType operation_t2 = EBradadexLogicType.BRADADEX_OPERATION_AND;
            switch (operation_t)
            {
                case "and":
                    operation_t2 = EBradadexLogicType.BRADADEX_OPERATION_AND;
                    break;
                case "or":
                    operation_t2 = EBradadexLogicType.BRADADEX_OPERATION_OR;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // The bounds are matched to features by index, as in BradadexSelectShape.
            selectedXLD = ((BradadexContours)XLD).BradadexSelectShapeContoursXld(features_t, operation_t2, (double[])min, (double[])max);
        }

        /// <summary>
        /// 多边形XLD的面积和围绕面积的中心
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="area">多边形的面积,像素点的空间表示</param>
        /// <param name="row">多边形的行中心坐标,像素点的空间表示</param>
        /// <param name="column">多边形的列中心坐标,像素点的空间表示</param>
        public static void BradadexAreaCenterPointsXld(BradadexObject XLD, out BradadexTuple area, out BradadexTuple row, out BradadexTuple column)
        {
            double[] row_t;
            double[] column_t;
            // The area is the return value and the centre comes through the outs, as in
            // BradadexAreaCenterXld but without the point order.
            area = (BradadexTuple)((BradadexContours)XLD).BradadexAreaCenterPointsContourXld(out row_t, out column_t);
            row = (BradadexTuple)row_t;
            column = (BradadexTuple)column_t;
        }

        /// <summary>
        /// 测试XLD是否闭合
        /// </summary>
        /// <param name="XLD">需要判断的图像</param>
        /// <param name="isClosed">是否闭合</param>
        public static void BradadexTestClosedXld(BradadexObject XLD, out BradadexTuple isClosed)
        {
            // The closed flags are wrapped into a tuple.
            isClosed = (BradadexTuple)((BradadexContours)XLD).BradadexTestClosedContourXld();
        }

        /// <summary>
        /// 检测XLD是否相交
        /// </summary>
        /// <param name="XLD">输入XLD</param>
        /// <param name="closeXLD">是否封闭该XLD</param>
        /// <param name="doesIntersect">XLD是否相交</param>
        public static void BradadexTestSelfIntersectionXld(BradadexObject XLD, BradadexTuple closeXLD, out BradadexTuple doesIntersect)
        {
            string closeXLD_t = (string)closeXLD;
            // closeXLD is the string true or false, and false is the preset.
            bool closeXLD_t2 = false;
            switch (closeXLD_t)
            {
                case "true":
                    closeXLD_t2 = true;
                    break;
                case "false":
                    closeXLD_t2 = false;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // The mapped bool is the only option passed to the library.
            doesIntersect = (BradadexTuple)((BradadexContours)XLD).BradadexTestSelfIntersectionContourXld(closeXLD_t2);
        }

        /// <summary>
        /// 计算XLD的长度
        /// </summary>
        /// <param name="XLD">图像输入XLD</param>
        /// <param name="length">XLD计算的长度</param>
        public static void BradadexLengthXld(BradadexObject XLD, out BradadexTuple length)
        {
            // The lengths are wrapped into a tuple.
            length = (BradadexTuple)((BradadexContours)XLD).BradadexLengthContourXld();
        }

        /// <summary>
        /// 输入XLD生成使XLD最小的外接矩形1
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="row1">输出最小外接矩形左上角的纵坐标</param>
        /// <param name="column1">输出最小外接矩形左上角的横坐标</param>
        /// <param name="row2">输出最小外接矩形右下角的纵坐标</param>
        /// <param name="column2">输出最小外接矩形右下角的横坐标</param>
        public static void BradadexSmallestRectangle1Xld(BradadexObject XLD, out BradadexTuple row1, out BradadexTuple column1, out BradadexTuple row2, out BradadexTuple column2)
        {
            // The corners come back as double arrays, unlike the int arrays of the region version
            // BradadexSmallestRectangle1.
            double[] row1_t;
            double[] column1_t;
            double[] row2_t;
            double[] column2_t;
            ((BradadexContours)XLD).BradadexSmallestRectangle1ContourXld(out row1_t, out column1_t, out row2_t, out column2_t);
            row1 = (BradadexTuple)row1_t;
            column1 = (BradadexTuple)column1_t;
            row2 = (BradadexTuple)row2_t;
            column2 = (BradadexTuple)column2_t;
        }

        /// <summary>
        /// 输入XLD，输出XLD的最小外接矩阵2
        /// </summary>
        /// <param name="XLD">输入XLD对象</param>
        /// <param name="row">矩形中心的行坐标</param>
        /// <param name="column">矩形中心的列坐标</param>
        /// <param name="phi">矩形的角度</param>
        /// <param name="length1">矩形的长度</param>
        /// <param name="length2">矩形的宽度</param>
        public static void BradadexSmallestRectangle2Xld(BradadexObject XLD, out BradadexTuple row, out BradadexTuple column, out BradadexTuple phi, out BradadexTuple length1, out BradadexTuple length2)
        {
            // Five double arrays, one tuple each, in the same layout as
            // BradadexSmallestRectangle2.
            double[] row_t;
            double[] column_t;
            double[] phi_t;
            double[] length1_t;
            double[] length2_t;
            ((BradadexContours)XLD).BradadexSmallestRectangle2ContourXld(out row_t, out column_t, out phi_t, out length1_t, out length2_t);
            row = (BradadexTuple)row_t;
            column = (BradadexTuple)column_t;
            phi = (BradadexTuple)phi_t;
            length1 = (BradadexTuple)length1_t;
            length2 = (BradadexTuple)length2_t;
        }

        /// <summary>
        /// 在给定行列坐标的情况下，生成一个多边形XLD对象
        /// </summary>
        /// <param name="contour">输出的含有多边形XLD对象</param>
        /// <param name="row">多边形XLD对象的行坐标</param>
        /// <param name="col">多边形XLD对象的列坐标</param>
        public static void BradadexGenContourPolygonXld(out BradadexObject contour, BradadexTuple row, BradadexTuple col)
        {
            // An empty contour is created and filled in place from the two coordinate arrays.
            BradadexContours contour_t = new BradadexContours();
            contour_t.BradadexGenContourPolygonXld((double[])row, (double[])col);
            contour = contour_t;
        }
        /// <summary>
        /// 产生平行轮廓XLD对象
        /// </summary>
        /// <param name="contours">输入XLD轮廓</param>
        /// <param name="parallelContours">输出XLD平行轮廓</param>
        /// <param name="mode">平行轮廓的计算模式</param>
        /// <param name="distance">与输入XLD对象的平行距离</param>
        public static void BradadexGenParallelContourXld(BradadexObject contours, out BradadexObject parallelContours, BradadexTuple mode, BradadexTuple distance)
        {
            string mode_t = (string)mode;
            // The preset is the enum's zero value, cast explicitly. regression_normal is the only
            // accepted mode.
            EContourParallelContour parallelContourType = (EContourParallelContour)0;
            switch (mode_t)
            {
                case "regression_normal":
                    parallelContourType = EContourParallelContour.BRADADEX_REGRESSION_NORMAL;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // distance goes through the tuple's double conversion.
            parallelContours = ((BradadexContours)contours).BradadexGenParallelContourXld(parallelContourType, (double)(distance));
        }

        /// <summary>
        /// 通过加权移动的方法拟合XLD的线条
        /// </summary>
        /// <param name="contours">输入XLD对象</param>
        /// <param name="algorithm">拟合算法</param>
        /// <param name="maxNumPoints">参与拟合的最大点数</param>
        /// <param name="clippingEndPoints">两端忽略的点数</param>
        /// <param name="iterations">迭代次数</param>
        /// <param name="clippingFactor">剔除因子</param>
        /// <param name="rowBegin">输出的直线段的起始行</param>
        /// <param name="colBegin">输出的直线段的起始列</param>
        /// <param name="rowEnd">输出的直线段的结束行</param>
        /// <param name="colEnd">输出的直线段的结束列</param>
        /// <param name="nr">直线法向的行分量</param>
        /// <param name="nc">直线法向的列分量</param>
        /// <param name="dist">直线的距离</param>
        public static void BradadexFitLineContourXld(BradadexObject contours, BradadexTuple algorithm, BradadexTuple maxNumPoints, BradadexTuple clippingEndPoints, BradadexTuple iterations, BradadexTuple clippingFactor, out BradadexTuple rowBegin, out BradadexTuple colBegin, out BradadexTuple rowEnd, out BradadexTuple colEnd, out BradadexTuple nr, out BradadexTuple nc, out BradadexTuple dist)
        {
            double[] rowBegin_t;
            double[] colBegin_t;
            double[] rowEnd_t;
            double[] colEnd_t;
            double[] nr_t;
            double[] nc_t;
            double[] dist_t;
            string algorithm_t = (string)algorithm;
            // regression is the preset. The five accepted names are regression, huber, tukey, drop
            // and gauss.
            EFitLineType fitLineType = EFitLineType.BRADADEX_FIT_LINE_REGRESSION;
            switch (algorithm_t)
            {
                case "regression":
                    fitLineType = EFitLineType.BRADADEX_FIT_LINE_REGRESSION;
                    break;
                case "huber":
                    fitLineType = EFitLineType.BRADADEX_FIT_LINE_HUBER;
                    break;
                case "tukey":
                    fitLineType = EFitLineType.BRADADEX_FIT_LINE_TUKEY;
                    break;
                case "drop":
                    fitLineType = EFitLineType.BRADADEX_FIT_LINE_DROP;
                    break;
                case "gauss":
                    fitLineType = EFitLineType.BRADADEX_FIT_LINE_GAUSS;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            ((BradadexContours)contours).BradadexFitLineContourXld(fitLineType, (int)maxNumPoints, (int)clippingEndPoints, (int)iterations, (double)(clippingFactor), out rowBegin_t, out colBegin_t, out rowEnd_t, out colEnd_t, out nr_t, out nc_t, out dist_t);
            rowBegin = (BradadexTuple)rowBegin_t;
            colBegin = (BradadexTuple)colBegin_t;
            rowEnd = (BradadexTuple)rowEnd_t;
            colEnd = (BradadexTuple)colEnd_t;
            nr = (BradadexTuple)nr_t;
            nc = (BradadexTuple)nc_t;
            dist = (BradadexTuple)dist_t;
        }

        /// <summary>
        /// 输入中心点，带旋转角度及长宽，得到十字区域XLD
        /// </summary>
        /// <param name="cross">输出的十字区域XLD</param>
        /// <param name="row">输入十字区域XLD的行坐标中心</param>
        /// <param name="col">输入十字区域XLD的列坐标中心</param>
        /// <param name="size">十字区域的大小</param>
        /// <param name="angle">十字区域的旋转角度</param>
        public static void BradadexGenCrossContourXld(out BradadexObject cross, BradadexTuple row, BradadexTuple col, BradadexTuple size, BradadexTuple angle)
        {
            // This first check fires only when all four tuples are empty. A single empty tuple
            // among non-empty ones passes it.
            if (row.Length < 1 && col.Length < 1 && size.Length < 1 && angle.Length < 1)
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
            // Several sizes together with several angles are rejected. Either one may still hold
            // several values on its own, but size and angle are each converted to a single double
            // in the call below.
            if (size.Length > 1 && angle.Length > 1)
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
            BradadexContours contour_t = new BradadexContours();
            // row and col are passed as arrays, while size and angle are single doubles shared by
            // every cross.
            contour_t.BradadexGenCrossContourXld((double[])row, (double[])col, (double)(size), (double)(angle));
            cross = contour_t;
        }

        /// <summary>
        /// 根据中心点坐标、角度、宽和高来确定Xld的长方形
        /// </summary>
        /// <param name="rectangle">输出Xld长方形</param>
        /// <param name="row">中心点坐标的行</param>
        /// <param name="column">中心点坐标的列</param>
        /// <param name="phi">旋转角度</param>
        /// <param name="length1">宽度</param>
        /// <param name="length2">高度</param>
        public static void BradadexGenRectangle2ContourXld(out BradadexObject rectangle, BradadexTuple row, BradadexTuple column, BradadexTuple phi, BradadexTuple length1, BradadexTuple length2)
        {
            // An empty contour is created and filled in place from the five arrays.
            BradadexContours contour_t = new BradadexContours();
            contour_t.BradadexGenRectangle2ContourXld((double[])row, (double[])column, (double[])phi, (double[])length1, (double[])length2);
            rectangle = contour_t;
        }

        /// <summary>
        /// 在区域范围内得到中心点和边界点的Xld
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="contours">输出的XLD对象</param>
        /// <param name="mode">Xld有区域边缘和中心点两个模式 【支持类型：“center”、 “border”、 “border_holes”】</param>
        public static void BradadexGenContourRegionXld(BradadexObject regions, out BradadexObject contours, BradadexTuple mode)
        {
            string mode_t = (string)mode;
            // border is the preset, and the accepted modes are center, border and border_holes.
            EContoursModelType contoursModel = EContoursModelType.BRADADEX_CON_REG_BORDER;
            switch (mode_t)
            {
                case "center":
                    contoursModel = EContoursModelType.BRADADEX_CON_REG_CENTER;
                    break;
                case "border":
                    contoursModel = EContoursModelType.BRADADEX_CON_REG_BORDER;
                    break;
                case "border_holes":
                    contoursModel = EContoursModelType.BRADADEX_CON_REG_BORDER_HOLES;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // regions is hard-cast to BradadexRegions, since the contours are produced from a
            // region.
            contours = ((BradadexRegions)regions).BradadexGenContourRegionXld(contoursModel);
        }

        /// <summary>
        /// 模糊的Xld集合排序
        /// </summary>
        /// <param name="contours">输入XLD对象</param>
        /// <param name="sortedContours">输出XLD排序集</param>
        /// <param name="sortMode">排序模式 【支持类型：“upper_left”、 “upper_right”、 “lower_left”、 “lower_right”、 “character”】</param>
        /// <param name="order">排序顺序 【支持类型：“false”、 “true”】</param>
        /// <param name="rowOrCol">行优先列优先 【支持类型：“column”、 “row”】</param>
        public static void BradadexSortContoursXld(BradadexObject contours, out BradadexObject sortedContours, BradadexTuple sortMode, BradadexTuple order, BradadexTuple rowOrCol)
        {
            string sortMode_t = (string)sortMode;
            // character is the preset, and the five accepted modes are listed in the summary.
            EContoursSortType sortType = EContoursSortType.BRADADEX_CON_SORT_CHARACTER;
            switch (sortMode_t)
            {
                case "upper_left":
                    sortType = EContoursSortType.BRADADEX_CON_SORT_UPPER_LEFT;
                    break;
                case "upper_right":
                    sortType = EContoursSortType.BRADADEX_CON_SORT_UPPER_RIGHT;
                    break;
                case "lower_left":
                    sortType = EContoursSortType.BRADADEX_CON_SORT_LOWER_LEFT;
                    break;
                case "lower_right":
                    sortType = EContoursSortType.BRADADEX_CON_SORT_LOWER_RIGHT;
                    break;
                case "character":
                    sortType = EContoursSortType.BRADADEX_CON_SORT_CHARACTER;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // order is the string false or true, and false is the preset.
            bool order_t = false;
            string order_t2 = (string)order;
            switch (order_t2)
            {
                case "false":
                    order_t = false;
                    break;
                case "true":
                    order_t = true;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            bool rowOrCol_t = false;
            string rowOrCol_t2 = (string)rowOrCol;
            // "column" becomes true and "row" becomes false, the same as BradadexSortRegion.
            switch (rowOrCol_t2)
            {
                case "column":
                    rowOrCol_t = true;
                    break;
                case "row":
                    rowOrCol_t = false;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The three mapped values go in sort type, order, row-or-column order, the same as
            // BradadexSortRegion.
            sortedContours = ((BradadexContours)contours).BradadexSortContourXld(sortType, order_t, rowOrCol_t);
        }

        /// <summary>
        /// 输入圆的中心坐标生成一个圆Xld
        /// </summary>
        /// <param name="contCircle">输出XLD对象</param>
        /// <param name="row">XLD中心圆的行坐标</param>
        /// <param name="column">XLD中心圆的列坐标</param>
        /// <param name="radius">XLD圆的半径</param>
        /// <param name="startPhi">圆开始的初始角度</param>
        /// <param name="endPhi">圆结束的终止角度</param>
        /// <param name="pointOrder">点在圆旋转方向 【支持类型：“positive”、 “negative”】</param>
        /// <param name="resolution">分辨率</param>
        public static void BradadexGenCircleContourXld(out BradadexObject contCircle, BradadexTuple row, BradadexTuple column, BradadexTuple radius, BradadexTuple startPhi, BradadexTuple endPhi, BradadexTuple pointOrder, BradadexTuple resolution)
        {
            // As in BradadexGenCrossContourXld, this fires only if every tuple is empty.
            if (row.Length < 1 && column.Length < 1 && radius.Length < 1 && startPhi.Length < 1 && endPhi.Length < 1 && pointOrder.Length < 1 && resolution.Length < 1)
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
            BradadexContours contour_t = new BradadexContours();
            // One enum slot per point-order string. An unrecognised one keeps the enum's zero
            // value if ErrorMessage returns.
            EContourPointOrderType[] pointOrderList = new EContourPointOrderType[pointOrder.Length];
            for (int i = 0; i < pointOrder.Length; i++)
            {
                string pointOrder_t = (string)pointOrder[i];
                switch (pointOrder_t)
                {
                    case "positive":
                        pointOrderList[i] = EContourPointOrderType.BRADADEX_POINTORDER_POSITIVE;
                        break;
                    case "negative":
                        pointOrderList[i] = EContourPointOrderType.BRADADEX_POINTORDER_NEGATIVE;
                        break;
                    default:
                        BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                        break;
                }
            }
            // resolution is a single double shared by all circles, while the other geometry and
            // the point orders are passed as arrays.
            contour_t.BradadexGenCircleContourXld((double[])row, (double[])column, (double[])radius, (double[])startPhi, (double[])endPhi, pointOrderList, (double)(resolution));
            contCircle = contour_t;
        }

        /// <summary>
        /// 对XLD的形状进行变换
        /// </summary>
        /// <param name="XLD">输入XLD</param>
        /// <param name="XLDTrans">XLD的形状变换</param>
        /// <param name="type">XLD的形状类型 【支持类型：“convex”、 “ellipse”、 “outer_circle”、 “rectangle1”、 “rectangle2”】</param>
        public static void BradadexShapeTransXld(BradadexObject XLD, out BradadexObject XLDTrans, BradadexTuple type)
        {
            string type_t = (string)type;
            // convex is the preset. Unlike BradadexShapeTrans for regions, inner_circle and the
            // inner rectangle types are not accepted.
            EContourShapeType contourShapeType = EContourShapeType.BRADADEX_CON_SHAPE_CONVEX;
            switch (type_t)
            {
                case "convex":
                    contourShapeType = EContourShapeType.BRADADEX_CON_SHAPE_CONVEX;
                    break;
                case "ellipse":
                    contourShapeType = EContourShapeType.BRADADEX_CON_SHAPE_ELLIPSE;
                    break;
                case "outer_circle":
                    contourShapeType = EContourShapeType.BRADADEX_CON_SHAPE_OUT_CIRCLE;
                    break;
                case "rectangle1":
                    contourShapeType = EContourShapeType.BRADADEX_CON_SHAPE_RECTANGLE_1;
                    break;
                case "rectangle2":
                    contourShapeType = EContourShapeType.BRADADEX_CON_SHAPE_RECTANGLE_2;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            XLDTrans = ((BradadexContours)XLD).BradadexShapeTransXld(contourShapeType);
        }

        /// <summary>
        /// 输出一个单位仿射变换矩阵
        /// </summary>
        /// <param name="homMat2DIdentity">输出仿射变换矩阵</param>
        public static void BradadexHomMat2dIdentity(out BradadexTuple homMat2DIdentity)
        {
            // The result is whatever matrix a newly constructed BradadexHomMat holds. Nothing here sets
            // its values.
            BradadexHomMat homMatic = new BradadexHomMat();
            // The new matrix object is wrapped into a tuple through its conversion to
            // BradadexTuple.
            homMat2DIdentity = (BradadexTuple)homMatic;
        }

        /// <summary>
        /// 计算仿射矩阵的逆矩阵
        /// </summary>
        /// <param name="homMat2D">2d仿射矩阵</param>
        /// <param name="homMat2DInvert">输出逆矩阵</param>
        public static void BradadexHomMat2dInvert(BradadexTuple homMat2D, out BradadexTuple homMat2DInvert)
        {
            homMat2DInvert = new BradadexTuple();
            // The matrix tuple must be a numeric 3×3, checked by BradadexHomMatAnalysis. Otherwise the
            // bad-parameter error is raised and the output stays the empty tuple created above.
            // The other matrix wrappers follow the same pattern.
            if (BradadexHomMatAnalysis(homMat2D))
            {
                // The validated tuple is loaded into a fresh BradadexHomMat's mat field before the
                // library inverts it.
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);

                BradadexHomMat homMat2DInvert_t = homMat2D_t.BradadexHomMat2dInvert();
                homMat2DInvert = (BradadexTuple)homMat2DInvert_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 根据两个点的旋转得到一个旋转矩阵
        /// </summary>
        /// <param name="row1">旋转前的行坐标</param>
        /// <param name="column1">旋转前的列坐标</param>
        /// <param name="angle1">旋转前的角度</param>
        /// <param name="row2">旋转后的行坐标</param>
        /// <param name="column2">旋转后的列坐标</param>
        /// <param name="angle2">旋转后的角度</param>
        /// <param name="homMat2D">输出仿射变换矩阵</param>
        public static void BradadexVectorAngleToRigid(BradadexTuple row1, BradadexTuple column1, BradadexTuple angle1, BradadexTuple row2, BradadexTuple column2, BradadexTuple angle2, out BradadexTuple homMat2D)
        {
            BradadexHomMat ObjClass = new BradadexHomMat();
            // All six arguments are single doubles, so one point-and-angle pair defines each
            // transform.
            ObjClass.BradadexVectorAngleToRigid((double)(row1), (double)(column1), (double)(angle1), (double)(row2), (double)(column2), (double)(angle2));
            // Returns the raw mat array. The other matrix wrappers convert the whole BradadexHomMat
            // object instead.
            homMat2D = (BradadexTuple)ObjClass.mat;
        }

        /// <summary>
        /// 计算图像像素点仿射投影
        /// </summary>
        /// <param name="homMat2D">仿射矩阵</param>
        /// <param name="row">图像像素行坐标</param>
        /// <param name="col">像素点列坐标</param>
        /// <param name="rowTrans">像素点变换后的行坐标</param>
        /// <param name="colTrans">像素点变换后的列坐标</param>
        public static void BradadexAffineTransPixel(BradadexTuple homMat2D, BradadexTuple row, BradadexTuple col, out BradadexTuple rowTrans, out BradadexTuple colTrans)
        {
            // Both outputs start as empty tuples and stay empty when the matrix is rejected.
            rowTrans = new BradadexTuple();
            colTrans = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                double[] rowDouble;
                double[] colDouble;
                // row and col are passed as double arrays. The transformed values come back
                // through double-array outs.
                homMat2D_t.BradadexAffineTransPixel((double[])row, (double[])col, out rowDouble, out colDouble);
                rowTrans = (BradadexTuple)rowDouble;
                colTrans = (BradadexTuple)colDouble;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 计算点的仿射投影
        /// </summary>
        /// <param name="homMat2D">仿射矩阵</param>
        /// <param name="px">像素点纵坐标</param>
        /// <param name="py">像素点横坐标</param>
        /// <param name="qx">变换后的像素点纵坐标</param>
        /// <param name="qy">变换后的像素点横坐标</param>
        public static void BradadexAffineTransPoint2d(BradadexTuple homMat2D, BradadexTuple px, BradadexTuple py, out BradadexTuple qx, out BradadexTuple qy)
        {
            // Both outputs start empty and stay empty when the matrix is rejected.
            qx = new BradadexTuple();
            qy = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                double[] qx_double;
                // qx is the return value and qy the out array.
                qx = (BradadexTuple)homMat2D_t.BradadexAffineTransPoint2d((double[])px, (double[])py, out qx_double);
                qy = (BradadexTuple)qx_double;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 得到图像位移后的矩阵
        /// </summary>
        /// <param name="homMat2D">仿射矩阵</param>
        /// <param name="tx">位移坐标x</param>
        /// <param name="ty">位移坐标y</param>
        /// <param name="homMat2DTranslate">输出仿射矩阵</param>
        public static void BradadexHomMat2dTranslate(BradadexTuple homMat2D, BradadexTuple tx, BradadexTuple ty, out BradadexTuple homMat2DTranslate)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DTranslate = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);

                // tx and ty go through the tuple's double conversion.
                BradadexHomMat homMat2DTranslate_t = homMat2D_t.BradadexHomMat2dTranslate((double)(tx), (double)(ty));
                homMat2DTranslate = (BradadexTuple)homMat2DTranslate_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入两个齐次矩阵，得到一个各自矩阵乘积的齐次矩阵
        /// </summary>
        /// <param name="homMat2DLeft">左仿射变换矩阵</param>
        /// <param name="homMat2DRight">右仿射变换矩阵</param>
        /// <param name="homMat2DCompose">输出仿射变换矩阵</param>
        public static void BradadexHomMat2dCompose(BradadexTuple homMat2DLeft, BradadexTuple homMat2DRight, out BradadexTuple homMat2DCompose)
        {
            // Starts empty and stays empty when either matrix is rejected.
            homMat2DCompose = new BradadexTuple();
            // Both matrices must pass the 3×3 check. The left one is the receiver and the right
            // one the argument, so operand order is kept.
            if (BradadexHomMatAnalysis(homMat2DLeft) && BradadexHomMatAnalysis(homMat2DRight))
            {
                BradadexHomMat homMat2D_tLeft = new BradadexHomMat();
                BradadexHomMat homMat2D_tRight = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2DLeft, out homMat2D_tLeft.mat);
                BradadexTupleToDoubleArray(homMat2DRight, out homMat2D_tRight.mat);
                BradadexHomMat homMat2DCompose_t = homMat2D_tLeft.BradadexHomMat2dCompose(homMat2D_tRight);
                homMat2DCompose = (BradadexTuple)homMat2DCompose_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入一个齐次矩阵得到齐次矩阵的行列式
        /// </summary>
        /// <param name="homMat2D">输入Hom2D类型矩阵</param>
        /// <param name="determinant">矩阵的行列式</param>
        public static void BradadexHomMat2dDeterminant(BradadexTuple homMat2D, out BradadexTuple determinant)
        {
            // Starts empty and stays empty when the matrix is rejected.
            determinant = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                double detertinat = homMat2D_t.BradadexHomMat2dDeterminant();
                // The determinant is a single double, wrapped into a tuple.
                determinant = (BradadexTuple)(double)detertinat;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 通过一个旋转得到图像经过该旋转得到的矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="phi">以弧度为单位的旋转角</param>
        /// <param name="px">旋转中心的纵坐标</param>
        /// <param name="py">旋转中心的横坐标</param>
        /// <param name="homMat2DRotate">输出仿射变换矩阵</param>
        public static void BradadexHomMat2dRotate(BradadexTuple homMat2D, BradadexTuple phi, BradadexTuple px, BradadexTuple py, out BradadexTuple homMat2DRotate)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DRotate = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // phi, px and py go through the tuple's double conversion.
                BradadexHomMat homMat2DRotate_t = homMat2D_t.BradadexHomMat2dRotate((double)(phi), (double)(px), (double)(py));
                homMat2DRotate = (BradadexTuple)homMat2DRotate_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入矩阵进行本地旋转得到图像在本地旋转后的矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="phi">以弧度为单位的旋转角</param>
        /// <param name="homMat2DRotate">输出仿射变换矩阵</param>
        public static void BradadexHomMat2dRotateLocal(BradadexTuple homMat2D, BradadexTuple phi, out BradadexTuple homMat2DRotate)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DRotate = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // Only the angle is passed, with no centre point, unlike BradadexHomMat2dRotate.
                BradadexHomMat homMat2DRotate_t = homMat2D_t.BradadexHomMat2dRotateLocal((double)(phi));
                homMat2DRotate = (BradadexTuple)homMat2DRotate_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入一个矩阵沿着缩放参数传给图像得到的新的图像矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="sx">对于点坐标的缩放</param>
        /// <param name="sy">对于行列坐标的缩放</param>
        /// <param name="px">缩放中心的纵坐标</param>
        /// <param name="py">缩放中心的横坐标</param>
        /// <param name="homMat2DScale">输出变换后的矩阵</param>
        public static void BradadexHomMat2dScale(BradadexTuple homMat2D, BradadexTuple sx, BradadexTuple sy, BradadexTuple px, BradadexTuple py, out BradadexTuple homMat2DScale)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DScale = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // The two factors and the centre point are converted to double in sx, sy, px, py
                // order.
                BradadexHomMat homMat2DScale_t = homMat2D_t.BradadexHomMat2dScale((double)(sx), (double)(sy), (double)(px), (double)(py));
                homMat2DScale = (BradadexTuple)homMat2DScale_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入一个矩阵沿着缩放参数传给图像得到的新的图像矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="sx">对于点坐标的缩放</param>
        /// <param name="sy">对于行列坐标的缩放</param>
        /// <param name="homMat2DScale">输出坐标放缩后的矩阵</param>
        public static void BradadexHomMat2dScaleLocal(BradadexTuple homMat2D, BradadexTuple sx, BradadexTuple sy, out BradadexTuple homMat2DScale)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DScale = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // Only the two factors are passed, with no centre point, unlike
                // BradadexHomMat2dScale.
                BradadexHomMat homMat2DScale_t = homMat2D_t.BradadexHomMat2dScaleLocal((double)(sx), (double)(sy));
                homMat2DScale = (BradadexTuple)homMat2DScale_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入齐次矩阵，通过倾斜参数得到新的齐次矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="theta">用给定的轴倾斜变换</param>
        /// <param name="axis">沿着x或y轴进行倾斜变换 【支持类型：“x”、 “y”】</param>
        /// <param name="px">倾斜轴的纵坐标</param>
        /// <param name="py">倾斜轴的横坐标</param>
        /// <param name="homMat2DSlant">输出变换矩阵</param>
        public static void BradadexHomMat2dSlant(BradadexTuple homMat2D, BradadexTuple theta, BradadexTuple axis, BradadexTuple px, BradadexTuple py, out BradadexTuple homMat2DSlant)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DSlant = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);

                // The axis is mapped only after the matrix passes the check, so with a rejected
                // matrix the axis string is never examined.
                string axis_t = (string)axis;
                BradadexAxis axis_t2 = BradadexAxis.BRADADEX_AXIS_X;
                switch (axis_t)
                {
                    case "x":
                        axis_t2 = BradadexAxis.BRADADEX_AXIS_X;
                        break;
                    case "y":
                        axis_t2 = BradadexAxis.BRADADEX_AXIS_Y;
                        break;
                    default:
                        BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                        break;
                }
                // theta, px and py go through the tuple's double conversion, and the mapped axis
                // is passed between them.
                BradadexHomMat homMat2DSlant_t = homMat2D_t.BradadexHomMat2dSlant((double)(theta), axis_t2, (double)(px), (double)(py));
                homMat2DSlant = (BradadexTuple)homMat2DSlant_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入齐次矩阵，通过本地倾斜参数得到新的齐次矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="theta">用给定的轴倾斜变换</param>
        /// <param name="axis">沿着x或y轴进行倾斜变换 【支持类型：“x”、 “y”】</param>
        /// <param name="homMat2DSlant">输出变换矩阵</param>
        public static void BradadexHomMat2dSlantLocal(BradadexTuple homMat2D, BradadexTuple theta, BradadexTuple axis, out BradadexTuple homMat2DSlant)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DSlant = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                string axis_t = (string)axis;
                // Same axis mapping and fallback as BradadexHomMat2dSlant.
                BradadexAxis axis_t2 = BradadexAxis.BRADADEX_AXIS_X;
                switch (axis_t)
                {
                    case "x":
                        axis_t2 = BradadexAxis.BRADADEX_AXIS_X;
                        break;
                    case "y":
                        axis_t2 = BradadexAxis.BRADADEX_AXIS_Y;
                        break;
                    default:
                        BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                        break;
                }
                // Only theta and the axis are passed, with no point, unlike BradadexHomMat2dSlant.
                BradadexHomMat homMat2DSlant_t = homMat2D_t.BradadexHomMat2dSlantLocal((double)(theta), axis_t2);
                homMat2DSlant = (BradadexTuple)homMat2DSlant_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 根据输入的3X3矩阵判断是否属于仿射变换矩阵并分析得到仿射变换参数
        /// </summary>
        /// <param name="homMat2D">仿射变换齐次矩阵</param>
        /// <param name="sx">x缩放量</param>
        /// <param name="sy">Y缩放量</param>
        /// <param name="phi">旋转角度</param>
        /// <param name="theta">倾斜参数</param>
        /// <param name="tx">Tx平移度</param>
        /// <param name="ty">Ty平移度</param>
        public static void BradadexHomMat2dToAffinePar(BradadexTuple homMat2D, out BradadexTuple sx, out BradadexTuple sy, out BradadexTuple phi, out BradadexTuple theta, out BradadexTuple tx, out BradadexTuple ty)
        {
            // All six outputs start as empty tuples so they are assigned when the matrix is
            // rejected.
            sx = new BradadexTuple();
            sy = new BradadexTuple();
            phi = new BradadexTuple();
            theta = new BradadexTuple();
            tx = new BradadexTuple();
            ty = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                double sy_t;
                double phi_t;
                double theta_t;
                double tx_t;
                double ty_t;
                // sx is the return value and the other five come through outs. Each single double
                // is wrapped separately below.
                double sx_t = homMat2D_t.BradadexHomMat2dToAffinePar(out sy_t, out phi_t, out theta_t, out tx_t, out ty_t);

                sx = (BradadexTuple)(double)sx_t;
                sy = (BradadexTuple)(double)sy_t;
                phi = (BradadexTuple)(double)phi_t;
                theta = (BradadexTuple)(double)theta_t;
                tx = (BradadexTuple)(double)tx_t;
                ty = (BradadexTuple)(double)ty_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入齐次矩阵获得图像位移后的图像矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="tx">图像变化后矩阵纵轴</param>
        /// <param name="ty">图像变化后矩阵横轴</param>
        /// <param name="homMat2DTranslate">输出仿射变换矩阵</param>
        public static void BradadexHomMat2dTranslateLocal(BradadexTuple homMat2D, BradadexTuple tx, BradadexTuple ty, out BradadexTuple homMat2DTranslate)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DTranslate = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // The local variant of the translation. It uses the same conversion and check as
                // BradadexHomMat2dTranslate.
                BradadexHomMat homMat2DTranslate_t = homMat2D_t.BradadexHomMat2dTranslateLocal((double)(tx), (double)(ty));
                homMat2DTranslate = (BradadexTuple)homMat2DTranslate_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 传入齐次矩阵，得到转置矩阵
        /// </summary>
        /// <param name="homMat2D">输入仿射变换矩阵</param>
        /// <param name="homMat2DTranspose">输出转置仿射变换矩阵</param>
        public static void BradadexHomMat2dTranspose(BradadexTuple homMat2D, out BradadexTuple homMat2DTranspose)
        {
            // Starts empty and stays empty when the matrix is rejected.
            homMat2DTranspose = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                BradadexHomMat homMat2DTranspose_t = homMat2D_t.BradadexHomMat2dTranspose();
                homMat2DTranspose = (BradadexTuple)homMat2DTranspose_t;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 图像像素点进行射影投影
        /// </summary>
        /// <param name="homMat2D">射影矩阵</param>
        /// <param name="row">需要进行射影变化的图像纵轴</param>
        /// <param name="col">需要进行射影变化的图像横轴</param>
        /// <param name="rowTrans">变换后的图像纵轴</param>
        /// <param name="colTrans">变化后的图像横轴</param>
        public static void BradadexProjectiveTransPixel(BradadexTuple homMat2D, BradadexTuple row, BradadexTuple col, out BradadexTuple rowTrans, out BradadexTuple colTrans)
        {
            // Both outputs start empty and stay empty when the matrix is rejected.
            rowTrans = new BradadexTuple();
            colTrans = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                double[] rowDouble;
                double[] colDouble;
                // Same pairing of parallel arrays as BradadexAffineTransPixel, but using the projective
                // call.
                homMat2D_t.BradadexProjectiveTransPixel((double[])row, (double[])col, out rowDouble, out colDouble);
                colTrans = (BradadexTuple)colDouble;
                rowTrans = (BradadexTuple)rowDouble;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 图像像素点进行射影投影计算
        /// </summary>
        /// <param name="homMat2D">射影矩阵</param>
        /// <param name="px">射影的图像纵轴</param>
        /// <param name="py">射影的图像横轴</param>
        /// <param name="pw">射影的图像特征参数</param>
        /// <param name="qx">射影后的图像纵轴</param>
        /// <param name="qy">射影后的图像横轴</param>
        /// <param name="qw">射影后的图像特征参数</param>
        public static void BradadexProjectiveTransPoint2d(BradadexTuple homMat2D, BradadexTuple px, BradadexTuple py, BradadexTuple pw, out BradadexTuple qx, out BradadexTuple qy, out BradadexTuple qw)
        {
            // All three outputs start empty and stay empty when the matrix is rejected.
            qx = new BradadexTuple();
            qy = new BradadexTuple();
            qw = new BradadexTuple();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                double[] qy_double;
                double[] qw_double;
                // qx is the return value and qy and qw the outs. px, py and pw are passed as
                // double arrays.
                qx = (BradadexTuple)homMat2D_t.BradadexProjectiveTransPoint2d((double[])px, (double[])py, (double[])pw, out qy_double, out qw_double);
                qy = (BradadexTuple)qy_double;
                qw = (BradadexTuple)qw_double;
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 由两组简单组成的点计算单映射矩阵
        /// </summary>
        /// <param name="px">图像像素点的行坐标</param>
        /// <param name="py">图像像素点的列坐标</param>
        /// <param name="qx">输出图像像素点的行坐标</param>
        /// <param name="qy">输出图像像素点的列坐标</param>
        /// <param name="homMat2D">输出仿射矩阵</param>
        public static void BradadexVectorToHomMat2d(BradadexTuple px, BradadexTuple py, BradadexTuple qx, BradadexTuple qy, out BradadexTuple homMat2D)
        {
            // No matrix check runs here, because the inputs are point lists. The library builds
            // the matrix from them.
            BradadexHomMat ObjClass = new BradadexHomMat();
            BradadexHomMat outHomMat2D = ObjClass.BradadexVectorToHomMat2d((double[])px, (double[])py, (double[])qx, (double[])qy);
            homMat2D = (BradadexTuple)outHomMat2D;
        }

        /// <summary>
        /// 刚性变化矩阵
        /// </summary>
        /// <param name="px">行坐标</param>
        /// <param name="py">列坐标</param>
        /// <param name="qx">变换后的行坐标</param>
        /// <param name="qy">变换后的列坐标</param>
        /// <param name="homMat2D">输出矩阵</param>
        public static void BradadexVectorToRigid(BradadexTuple px, BradadexTuple py, BradadexTuple qx, BradadexTuple qy, out BradadexTuple homMat2D)
        {
            // Same pairing as BradadexVectorToHomMat2d, but the library is asked for a rigid transform.
            BradadexHomMat ObjClass = new BradadexHomMat();
            BradadexHomMat outHomMat2D = ObjClass.BradadexVectorToRigid((double[])px, (double[])py, (double[])qx, (double[])qy);
            homMat2D = (BradadexTuple)outHomMat2D;
        }

        /// <summary>
        /// 图像相似换算使用
        /// </summary>
        /// <param name="px">行坐标</param>
        /// <param name="py">列坐标</param>
        /// <param name="qx">变换后的行坐标</param>
        /// <param name="qy">变换后的列坐标</param>
        /// <param name="homMat2D">输出矩阵</param>
        public static void BradadexVectorToSimilarity(BradadexTuple px, BradadexTuple py, BradadexTuple qx, BradadexTuple qy, out BradadexTuple homMat2D)
        {
            // Same pattern as BradadexVectorToHomMat2d, but the library is asked for a similarity
            // transform.
            BradadexHomMat ObjClass = new BradadexHomMat();
            BradadexHomMat outHomMat2D = ObjClass.BradadexVectorToSimilarity((double[])px, (double[])py, (double[])qx, (double[])qy);
            homMat2D = (BradadexTuple)outHomMat2D;
        }

        /// <summary>
        /// 计算仿射变换后的图像
        /// </summary>
        /// <param name="image">输入的图像</param>
        /// <param name="imageAffineTrans">转换后的图像</param>
        /// <param name="homMat2D">仿射矩阵</param>
        /// <param name="interpolation">插值方式</param>
        /// <param name="adaptImageSize">决定输出图像大小的模式</param>
        public static void BradadexAffineTransImage(BradadexObject image, out BradadexObject imageAffineTrans, BradadexTuple homMat2D, BradadexTuple interpolation, BradadexTuple adaptImageSize)
        {
            // Preset to an empty image so the output exists when the matrix is rejected.
            imageAffineTrans = new BradadexImage();
            string interpolation_t = (string)interpolation;
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch (interpolation_t)
            {
                case "bicubic":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BICUBIC;
                    break;
                case "bilinear":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "constant":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            string adaptImageSize_t = (string)adaptImageSize;
            // adaptImageSize is the string true or false, and false is the preset.
            bool adaptImageSize_t2 = false;
            switch (adaptImageSize_t)
            {
                case "true":
                    adaptImageSize_t2 = true;
                    break;
                case "false":
                    adaptImageSize_t2 = false;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }

            // The option strings are mapped before the matrix check, so an unknown interpolation
            // and a bad matrix can each reach the error call in one invocation.
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // The loaded BradadexHomMat object itself is passed to the image, together with
                // the mapped interpolation and size flag.
                imageAffineTrans = ((BradadexImage)image).BradadexAffineTransImage(homMat2D_t, interpolateType, adaptImageSize_t2);
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 通过仿射变换得到指定大小的图像
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="imageAffineTrans">输出图像</param>
        /// <param name="homMat2D">齐次矩阵</param>
        /// <param name="interpolation">插值方式</param>
        /// <param name="width">变换后图像的宽度</param>
        /// <param name="height">变换后图像的高度</param>
        public static void BradadexAffineTransImageSize(BradadexObject image, out BradadexObject imageAffineTrans, BradadexTuple homMat2D, BradadexTuple interpolation, BradadexTuple width, BradadexTuple height)
        {
            // Empty image on rejection, as in BradadexAffineTransImage. The size comes from width and
            // height instead of from the input image.
            imageAffineTrans = new BradadexImage();
            string interpolation_t = (string)interpolation;
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch (interpolation_t)
            {
                case "bicubic":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BICUBIC;
                    break;
                case "bilinear":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "constant":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // width and height go through the tuple's int conversion.
                imageAffineTrans = ((BradadexImage)image).BradadexAffineTransImageSize(homMat2D_t, interpolateType, (int)width, (int)height);
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 图像区域仿射变换
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionAffineTrans">变换后的区域</param>
        /// <param name="homMat2D">输入仿射矩阵</param>
        /// <param name="interpolate">插值方式"constant", "nearest_neighbor"</param>
        public static void BradadexAffineTransRegion(BradadexObject region, out BradadexObject regionAffineTrans, BradadexTuple homMat2D, BradadexTuple interpolate)
        {
            regionAffineTrans = new BradadexRegions();
            string interpolate_t = (string)interpolate;
            // Region transforms accept only constant and nearest_neighbor. constant maps to
            // bilinear, as in the image wrappers.
            EBradadexInterType interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
            switch (interpolate_t)
            {
                case "constant":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
                    break;
                case "nearest_neighbor":
                    interpolateType = EBradadexInterType.BRADADEX_INTERPOLATION_NEAREST;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                // The loaded matrix and the mapped interpolation are passed to the hard-cast
                // region.
                regionAffineTrans = ((BradadexRegions)region).BradadexAffineTransRegion(homMat2D_t, interpolateType);
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 计算区域的补集
        /// </summary>
        /// <param name="region">输入区域</param>
        /// <param name="regionComplement">输出补集区域</param>
        public static void BradadexComplement(BradadexObject region, out BradadexObject regionComplement)
        {
            // No options. The library computes the complement of the hard-cast region.
            regionComplement = ((BradadexRegions)region).BradadexComplement();
        }

        /// <summary>
        /// 按行或者列映射区域
        /// </summary>
        /// <param name="region">被映射的区域</param>
        /// <param name="regionMirror">映射之后的区域</param>
        /// <param name="mode">映射的方式 【支持类型：“row”、 “column”、 “diagonal”】</param>
        /// <param name="widthHeight">行和列为对称轴的位置</param>
        public static void BradadexMirrorRegion(BradadexObject region, out BradadexObject regionMirror, BradadexTuple mode, BradadexTuple widthHeight)
        {
            string mode_t = (string)mode;
            // The fallback is column. Here "row" maps to the ROW mirror mode, unlike the crossed
            // pairing in BradadexMirrorImage.
            ERegionMirrorType mirrorType = ERegionMirrorType.BRADADEX_REG_MIRROR_MODE_COLUMN;
            switch (mode_t)
            {
                case "row":
                    mirrorType = ERegionMirrorType.BRADADEX_REG_MIRROR_MODE_ROW;
                    break;
                case "column":
                    mirrorType = ERegionMirrorType.BRADADEX_REG_MIRROR_MODE_COLUMN;
                    break;
                case "diagonal":
                    mirrorType = ERegionMirrorType.BRADADEX_REG_MIRROR_MODE_DIAGONAL;
                    break;
                default:
                    BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
                    break;
            }
            // widthHeight goes through the tuple's int conversion and is passed with the mapped
            // mode.
            regionMirror = ((BradadexRegions)region).BradadexMirrorRegion(mirrorType, (int)widthHeight);
        }

        /// <summary>
        /// 映射XLD
        /// </summary>
        /// <param name="contours">输入XLD</param>
        /// <param name="contoursAffineTrans">输出XLD</param>
        /// <param name="homMat2D">仿射矩阵</param>
        public static void BradadexAffineTransContourXld(BradadexObject contours, out BradadexObject contoursAffineTrans, BradadexTuple homMat2D)
        {
            // Preset to an empty contour set so the output exists when the matrix is rejected.
            contoursAffineTrans = new BradadexContours();
            if (BradadexHomMatAnalysis(homMat2D))
            {
                BradadexHomMat homMat2D_t = new BradadexHomMat();
                BradadexTupleToDoubleArray(homMat2D, out homMat2D_t.mat);
                contoursAffineTrans = ((BradadexContours)contours).BradadexAffineTransContourXld(homMat2D_t);
            }
            else
            {
                BradadexAPI.ErrorMessage((int)EBradadexResult.BRADADEX_BADPARAM_NAME);
            }
        }

        /// <summary>
        /// 产生一个空的对象类型
        /// </summary>
        /// <param name="emptyObject">输出的空对象</param>
        public static void BradadexGenEmptyObj(out BradadexObject emptyObject)
        {
            // A plain BradadexObject with no image, region or contour type. Operators that cast to a
            // concrete type will throw on it.
            emptyObject = new BradadexObject();
        }

        /// <summary>
        /// 产生一个空区域
        /// </summary>
        /// <param name="emptyRegion">输出的空区域</param>
        public static void BradadexGenEmptyRegion(out BradadexObject emptyRegion)
        {
            // Unlike BradadexGenEmptyObj, this hands out a BradadexRegions, so the region wrappers
            // can take it directly.
            emptyRegion = new BradadexRegions();
        }

        /// <summary>
        /// 判断两个对象集合是否相等
        /// </summary>
        /// <param name="objects1">输入的第一个对象集</param>
        /// <param name="objects2">输入的第二个对象集</param>
        /// <param name="isEqual">两个对象是否完全相等</param>
        public static void BradadexTestEqualObj(BradadexObject objects1, BradadexObject objects2, out BradadexTuple isEqual)
        {
            // The comparison runs on objects1, so objects1 must not be null. The result is wrapped
            // into a tuple.
            isEqual = (BradadexTuple)objects1.TestEqualObj(objects2);
        }
        /// <summary>
        /// 级联两对象集
        /// </summary>
        /// <param name="objects1">第一个对象集</param>
        /// <param name="objects2">第二个对象集</param>
        /// <param name="objectsConcat">输出对象集</param>
        public static void BradadexConcatObj(BradadexObject objects1, BradadexObject objects2, out BradadexObject objectsConcat)
        {
            // The call is made on objects1, so it must not be null. The result is whatever
            // ConcatObj returns.
            objectsConcat = objects1.ConcatObj(objects2);
        }
        /// <summary>
        /// 设置全参数的函数
        /// </summary>
        /// <param name="type">输入系统参数</param>
        /// <param name="value">设置值</param>
        public static void BradadexSetSystem(EBradadexSysParamType type, EBradadexSysValueType value)
        {
            // The native setting is applied and its result code passed to ErrorMessage before any
            // local state changes.
            int result = ToolInterfaceApi.bradadexSetSystem((int)type, (int)value);
            BradadexAPI.ErrorMessage(result);

            //显示方向：顺逆时针
            if (EBradadexSysParamType.BRADADEX_SYS_TYPE_CLOCKWISE == type)
            {
                // Set as soon as a clockwise call arrives, before the value is examined.
                isSetDirection = true;
                // BRADADEX_SYS_DEfAULT counts as clockwise here. A value other than true, false or
                // default leaves UIDirection as it was before the radian part is added.
                if (EBradadexSysValueType.BRADADEX_SYS_TRUE == value || EBradadexSysValueType.BRADADEX_SYS_DEfAULT == value)
                {
                    UIDirection = 0;//顺时针
                }
                if (EBradadexSysValueType.BRADADEX_SYS_FALSE == value)
                {
                    UIDirection = 1;//逆时针
                }
                // After the clockwise part is set, the radian setting is read back and adds 2 when
                // it equals 1. Clockwise false with radians on gives 1 + 2 = 3.
                int outValue = -1;
                MvsGetSystem(EBradadexSysParamType.BRADADEX_SYS_TYPE_RADIAN, out outValue);
                if (1 == outValue)
                {
                    UIDirection += 2;//弧度+顺逆
                }

                // Every handle in WindowList and OperatorWindowHandleList gets the same combined
                // code, for example 3 for counter-clockwise with radians.
                for (int i = 0; i < WindowList.Count; i++)
                {
                    Int32 ret = BradadexWindowsApi.bradadexSetClockWiseDircetion(WindowList[i], UIDirection);
                }
                for (int i = 0; i < OperatorWindowHandleList.Count; i++)
                {
                    BradadexWindowsApi.bradadexSetClockWiseDircetion(OperatorWindowHandleList[i], UIDirection);
                }
            }

            if (EBradadexSysParamType.BRADADEX_SYS_TYPE_RADIAN == type)
            {
                isSetDirection = true;
                // Radians on sets 2. The clockwise part is added below.
                if (EBradadexSysValueType.BRADADEX_SYS_TRUE == value)
                {
                    UIDirection = 2;//弧度
                }
                // BRADADEX_SYS_DEfAULT means degrees here, while in the clockwise branch it means
                // clockwise. Both defaults give a radian or clockwise part of 0.
                if (EBradadexSysValueType.BRADADEX_SYS_FALSE == value || EBradadexSysValueType.BRADADEX_SYS_DEfAULT == value)
                {
                    UIDirection = 0;//角度
                }
                // The clockwise setting is read back and adds 1 when it equals 2. Radians true
                // with that setting gives 2 + 1 = 3, the code the clockwise branch produces for
                // the same pair.
                int outValue = -1;
                MvsGetSystem(EBradadexSysParamType.BRADADEX_SYS_TYPE_CLOCKWISE, out outValue);
                if (2 == outValue)
                {
                    UIDirection += 1;//+顺逆
                }

                // Same push to both handle lists as in the clockwise branch, so both branches
                // leave every registered window with the same code.
                for (int i = 0; i < WindowList.Count; i++)
                {
                    Int32 ret = BradadexWindowsApi.bradadexSetClockWiseDircetion(WindowList[i], UIDirection);
                }
                for (int i = 0; i < OperatorWindowHandleList.Count; i++)
                {
                    BradadexWindowsApi.bradadexSetClockWiseDircetion(OperatorWindowHandleList[i], UIDirection);
                }
            }

            // Every call is cached, including parameter types other than clockwise and radian,
            // after the native call and any window update.
            if (!_systemParamDic.ContainsKey(type))
            {
               _systemParamDic.Add(type, value);
            }
            else
            {
               _systemParamDic[type] = value;
            }
         }


         /// <summary>
         /// 获取系统参数
         /// </summary>
         /// <param name="type">系统参数</param>
         /// <param name="value">系统参数的值</param>
         public static void MvsGetSystem(EBradadexSysParamType type, out int value)
         {
             // The getter writes value directly. BradadexSetSystem compares this value with 1 for
             // radians and 2 for the clockwise setting.
             int result = ToolInterfaceApi.mvsGetSystem((int)type, out value);
         }

        /// <summary>
        /// 检查普通加密狗
        /// </summary>
        /// <returns>返回普通加密狗是否有效</returns>
        public static bool BradadexCheckOrdinaryDongle()
        {
            // The check creates an empty native image. A return code of 0 counts as valid, and any
            // other code gives false without calling the error routine.
            bool isValid = false;
            int ret = 0;
            BradadexImageStruct emptyImage = new BradadexImageStruct();
            ret = ToolInterfaceApi.bradadexCreateEmptyImage(ref emptyImage);
            if (ret == 0)
            {
                isValid = true;
                // Released straight away, only on success, because the image exists only to probe
                // the native call.
                ToolInterfaceApi.bradadexReleaseImage(ref emptyImage);
            }

            return isValid;
        }

        /// <summary>
        /// 检查智能预测功能的加密狗
        /// </summary>
        /// <returns>智能预测功能的加密狗是否有效</returns>
        public static bool BradadexCheckSmartPredictDongle()
        {
            bool isValid = false;
            int ret = 0;
            // The handle starts at IntPtr.Zero and is filled by the create call.
            IntPtr MeasureHandle = IntPtr.Zero;
            BradadexSmartPredictChannelParam m_bradadexSmartPredictChannelParam = new BradadexSmartPredictChannelParam();
            // The 100 by 100, one-channel settings serve only the creation call. No image is
            // processed.
            m_bradadexSmartPredictChannelParam.width = 100;
            m_bradadexSmartPredictChannelParam.height = 100;
            m_bradadexSmartPredictChannelParam.channel = 1;
            // A zero return counts as valid. The handle is then released at once, so nothing
            // outlives the check.
            ret = SmartPredictApi.bradadexSmartPredictCreate(ref MeasureHandle, m_bradadexSmartPredictChannelParam);
            if (ret == 0)
            {
                isValid = true;
                SmartPredictApi.bradadexSmartPredictRelease(ref MeasureHandle);
            }
            return isValid;
        }

        /// <summary>
        /// 获取错误信息
        /// </summary>
        /// <param name="errorCode">输入错误码</param>
        /// <returns>错误码对应的错误信息</returns>
        public static string BradadexGetErrorInfo(int errorCode)
        {
            IntPtr handleStr = IntPtr.Zero;
            // The native side sets handleStr to its message text, and the return code goes to
            // ErrorMessage first.
            int ret = ToolInterfaceApi.bradadexGetErrorInfo(errorCode, ref handleStr);
            BradadexAPI.ErrorMessage(ret);
            // PtrToStringAnsi reads a null-terminated ANSI string from the pointer. If the pointer
            // is still IntPtr.Zero it returns null.
            string errorInfo = Marshal.PtrToStringAnsi(handleStr);
            return errorInfo;
        }
        #region  内部方法
        /// <summary>
        /// 弧度转角度
        /// </summary>
        /// <param name="arc">输入的弧度</param>
        /// <param name="angle">输出的角度</param>
        internal static void BradadexAcrToAngle(double arc, out double angle)
        {
            // Example: arc = Math.PI / 2 gives 90, and arc = -Math.PI gives -180. No wrapping into
            // a range is done.
            angle = arc * 180 / Math.PI;
        }

        /// <summary>
        /// 检查输入的3X3矩阵是否为仿射矩阵
        /// </summary>
        /// <param name="bradadexTuple">输入的普通矩阵</param>
        /// <returns>判断输入矩阵是否为仿射矩阵</returns>
        internal static bool BradadexHomMatAnalysis(BradadexTuple bradadexTuple)
        {
            //判断元组类型是否为整型、浮点数、长整形
            if (bradadexTuple.Type == BradadexTupleType.DOUBLE || bradadexTuple.Type == BradadexTupleType.INTEGER || bradadexTuple.Type == BradadexTupleType.LONG)
            {
                // Only the element count is checked, not the values, so any nine numbers pass,
                // including a last row other than 0, 0, 1.
                if (bradadexTuple.Length == 9)//判断矩阵大小是否是3*3
                {
                    return true;
                }
                else//矩阵大小不是3*3
                {
                    return false;
                }
            }
            else//类型不符
            {
                return false;
            }
        }

        /// <summary>
        /// 类型转换，将任意类型的一维数据转换成double型[]
        /// </summary>
        /// <param name="bradadexTuple">输入数组</param>
        /// <param name="doubleArray">转换后的输出值</param>
        internal static void BradadexTupleToDoubleArray(BradadexTuple bradadexTuple, out double[] doubleArray)
        {
            // Starts as nine zeros. For a double tuple the array is replaced by DArr, whose length
            // is whatever the tuple holds, so the nine-element size relies on
            // BradadexHomMatAnalysis.
            doubleArray = new double[9];
            if (bradadexTuple.Type == BradadexTupleType.DOUBLE)
            {
                doubleArray = bradadexTuple.DArr;
            }
            // The int and long branches copy exactly the first nine elements. A shorter tuple
            // would throw IndexOutOfRangeException, which is why every caller here runs
            // BradadexHomMatAnalysis first.
            if (bradadexTuple.Type == BradadexTupleType.INTEGER)
            {
                int[] intArray = bradadexTuple.IArr;
                for (int i = 0; i < 9; i++)
                {
                    doubleArray[i] = intArray[i];
                }
            }
            if (bradadexTuple.Type == BradadexTupleType.LONG)
            {
                long[] longArray = bradadexTuple.LArr;
                for (int i = 0; i < 9; i++)
                {
                    doubleArray[i] = longArray[i];
                }
            }
        }
        #endregion
    }
}

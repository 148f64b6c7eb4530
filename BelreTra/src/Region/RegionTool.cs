/*
 * Wraps the native region functions declared in RegionApi so that managed callers can work with
 * BradadexRegions and BradadexImage objects and get ErrorInfoEnum results. Each method takes the
 * struct form of its objects through GetRegionStruct or GetImageStruct and passes it by ref to one
 * native call. It then hands the structs the call may have changed back through Update and casts
 * the int status to ErrorInfoEnum. Measurement methods receive buffers and a count from the native
 * side, copy them into managed arrays and release each buffer with bradadexClearRegionTuple. Input
 * arrays go across either as a ref to element 0 or as copies in AllocHGlobal blocks. The methods
 * read no instance fields, so calls do not depend on one another's order.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexContour.Params;
using BelreTra.Region.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.Region
{
    /// <summary>
    /// 区域操作相关接口
    /// </summary>
    public class RegionTool : IDisposable
    {
        /// <summary>
        /// 区域句柄
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// 是否完成析构标识
        /// 非托管资源析构后标记位真，重复析构则不再处理
        /// </summary>
        private bool isDispose = false;

        /// <summary>
        /// 区域工具构造函数
        /// </summary>
        /// <param name="imgWidth">图片宽度 废弃</param>
        /// <param name="imgHeight">图片高度废弃</param>
        public RegionTool(int imgWidth = 0, int imgHeight = 0)
        {

        }

        /// <summary>
        /// 析构函数
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (handle != IntPtr.Zero && !isDispose)
                {
                }
            }
            catch (Exception e) { }
            finally
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// 计算面积,最小矩阵,矩阵中心,最小外接矩(不带旋转角),最大轮廓,圆度,矩形度,连通个数,孔洞个数,孔洞面积,周长,紧凑度,伸长率,凸度,密度,矩,惯量
        /// static Error bradadexSelectShapeSfea(const BradadexRegion& regSrc,BradadexRegion* regDst,ERegionSelectShapeType features,float min,float max);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="features">特性参数</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSelectShapeSfea(BradadexRegions regSrc, ref BradadexRegions regDst,
            ERegionType features, float min, float max)
        {
            int errorCode = -1;
            // The source is only read, while the destination struct is written by the native call.
            // features travels as its underlying int value, and min and max are the float bounds
            // given for that feature.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // RegionApi returns a plain int status, which is kept here and cast only at the
            // return.
            errorCode = RegionApi.bradadexSelectShapeSfea(ref regSrcStruct, ref regDstStruct, (int)features, min, max);
            // Update passes the struct the native call filled back to regDst. This is how the
            // selection result reaches the caller's object, so leaving it out would leave regDst
            // as it was before the call.
            regDst.Update(regDstStruct);
            // GC.KeepAlive keeps regSrc reachable until this point. The garbage collector
            // therefore cannot finalize it while the native call above is still working with the
            // struct taken from it.
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            // Casting an int to an enum never fails in C#. A status with no matching ErrorInfoEnum
            // member still comes through, and it prints as its number.
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取灰度区域属性
        /// static Error bradadexSelectGraySfea(const BradadexRegion& regSrc, const BradadexImage& img, BradadexRegion* regDst, ERegionGrayType features, double min, double max);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="imgSrc">原始图像</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="features">特征属性</param>
        /// <param name="min">特性参数的最小值 废弃</param>
        /// <param name="max">特性参数的最大值 废弃</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSelectGraySfea(BradadexRegions regSrc, ref BradadexImage imgSrc, ref BradadexRegions regDst,
            ERegionGrayType features, double min, double max)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The image struct is taken after both region structs. All three are passed by ref, so
            // the native side gets addresses rather than values.
            BradadexImageStruct imgSrcStruct = imgSrc.GetImageStruct();
            // min and max are doubles here, unlike the floats of bradadexSelectShapeSfea. They are
            // forwarded unchanged.
            errorCode = RegionApi.bradadexSelectGraySfea(ref regSrcStruct, ref imgSrcStruct, ref regDstStruct, (int)features, min, max);
            regDst.Update(regDstStruct);
            // The image is an input, yet it also goes by ref. Its struct is therefore handed back
            // to imgSrc in the same way as the output region, keeping the wrapper in step with
            // anything the native side wrote.
            imgSrc.Update(imgSrcStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 灰度选择
        /// static Error bradadexSelectGray(const BradadexRegion& regSrc, const BradadexImage& imgSrc, BradadexRegion* regDst, ERegionGrayType* features, int operation, const double* min, int minLen, const double* max, int maxLen);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="imgSrc">原始图像</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="features">特征属性</param>
        /// <param name="operation">筛选方式</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSelectGray(BradadexRegions regSrc, BradadexImage imgSrc, ref BradadexRegions regDst, ERegionGrayType[] features,
            int operation, double[] min, double[] max)
        {
            //入参检查
            if (features == null || features.Length < 1 || min == null || max == null || min.Length < 1 || max.Length < 1)
            {
                // Any null or empty array returns before anything is marshalled. The call below
                // passes ref features[0], min[0] and max[0], and indexing element 0 of an empty
                // array would throw IndexOutOfRangeException.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            int errorCode = -1;
            // The native side takes a plain int array. The enum values are therefore converted one
            // by one: if features held two members whose underlying values were 3 and 7,
            // featuresStruct would become {3, 7}.
            int[] featuresStruct = new int[features.Length];
            // Count() is the LINQ extension from System.Linq. On an array it yields the same
            // number as Length.
            for (int i = 0; i < featuresStruct.Count(); i++)
            {
                featuresStruct[i] = (int)features[i];
            }
            // The struct conversions happen only after the arrays pass the checks, so a rejected
            // call leaves regSrc, regDst and imgSrc untouched.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            BradadexImageStruct imgSrcStruct = imgSrc.GetImageStruct();
            // Each array is sent as a reference to its first element with its own length.
            // features, min and max may therefore differ in length, and the native side receives
            // three separate counts to match them.
            errorCode = RegionApi.bradadexSelectGray(ref regSrcStruct, ref imgSrcStruct, ref regDstStruct,
                ref featuresStruct[0], features.Length, operation, ref min[0], min.Length, ref max[0], max.Length);
            regDst.Update(regDstStruct);
            // The image was passed by ref alongside the regions and is written back after the
            // output region.
            imgSrc.Update(imgSrcStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域属性
        /// static Error bradadexSelectShape(const BradadexRegion& regSrc, BradadexRegion* regDst, ERegionType* features, int operation, float* min, int minLen, float* max, int maxLen);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="features">特征属性</param>
        /// <param name="operation">输入方式 废弃</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSelectShape(BradadexRegions regSrc, ref BradadexRegions regDst, ERegionType[] features,
            int operation, float[] min, float[] max)
        {
            // This method reports both null and empty arrays as BRADADEX_ERR_INPUT_NULL_POINTER, while
            // bradadexSelectGray reports them as BRADADEX_ERR_INPUT_CONTROL_VALUE. Callers that check the
            // code must allow for both.
            if (features == null || min == null || max == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (features.Length < 1 || min.Length < 1 || max.Length < 1)
            {
                // An empty array counts as a null pointer here. This guard protects the ref
                // features[0], min[0] and max[0] used below in the same way the null guard does.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            int errorCode = -1;
            // The enum array is converted to ints element by element, in the same order. Entry i
            // of featuresStruct holds the int value of features[i].
            int[] featuresStruct = new int[features.Length];
            for (int i = 0; i < featuresStruct.Count(); i++)
            {
                featuresStruct[i] = (int)features[i];
            }
            // The source struct is only read by the native call and is never passed to Update
            // afterwards.
            BradadexRegionStruct regStcSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // min and max are float arrays here, unlike the double arrays of bradadexSelectGray.
            // operation is forwarded exactly as the caller gave it.
            errorCode = RegionApi.bradadexSelectShape(ref regStcSrcStruct, ref regDstStruct, ref featuresStruct[0], features.Length,
                operation, ref min[0], min.Length, ref max[0], max.Length);
            // Only the destination is written back. For this call the source is an input alone.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 根据区域的外形标准选取区域
        /// static Error bradadexSelectShapeStd(const BradadexRegion& regSrc, BradadexRegion* regDst, int shape, double percent);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="shape">形状</param>
        /// <param name="percent">百分比</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSelectShapeStd(BradadexRegions regSrc, ref BradadexRegions regDst, ERegionSelectShapeType shape,
            double percent)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // shape is converted to its int value and percent is forwarded unchanged. Neither is
            // checked in this method.
            errorCode = RegionApi.bradadexSelectShapeStd(ref regSrcStruct, ref regDstStruct, (int)shape, percent);
            // regDst receives whatever regions the native selection kept.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算生成区域
        /// static Error bradadexBinaryToRegion(BradadexImage& imgBin, BradadexRegion* regDst);
        /// </summary>
        /// <param name="imgBin">输入图像</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexBinaryToRegion(ref BradadexImage imgBin, ref BradadexRegions regDst)
        {
            int errorCode = -1;
            // The only input is the binary image, so no region needs GC.KeepAlive afterwards. The
            // region struct only receives the result.
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            BradadexImageStruct imgBinDst = imgBin.GetImageStruct();
            // The image struct goes by ref and the region struct receives the generated region.
            errorCode = RegionApi.bradadexBinaryToRegion(ref imgBinDst, ref regDstStruct);
            // The region result and the image are both handed back, in that order, once the call
            // has returned.
            regDst.Update(regDstStruct);
            // imgBin is written back even though it is the input. The native call took it by ref,
            // so any change it made reaches the wrapper this way.
            imgBin.Update(imgBinDst);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算二值图像
        /// static Error bradadexRegionToBin(const BradadexRegion& regSrc, BradadexImage* imgBin, byte foregroundGray, byte backgroundGray,int width, int height);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="imgBin">输出图像</param>
        /// <param name="foregroundGray">区域内填充的灰度值</param>
        /// <param name="backgroundGray">区域外填充的灰度值</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRegionToBin(BradadexRegions regSrc, ref BradadexImage imgBin, byte foregroundGray,
            byte backgroundGray, int width, int height)
        {
            int errorCode = -1;
            // regSrc is read, and imgBin is the image the native call fills.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgBinDst = imgBin.GetImageStruct();
            // foregroundGray and backgroundGray are bytes, so each lies in 0 to 255. width and
            // height are forwarded without a check.
            errorCode = RegionApi.bradadexRegionToBin(ref regSrcStruct, ref imgBinDst, foregroundGray, backgroundGray,
                width, height);
            // Only the image is written back. The source region is never updated here.
            imgBin.Update(imgBinDst);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算二值化
        /// static Error bradadexRegionToBinary(const BradadexRegion& regSrc, BradadexImage* imgBin);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="imgBin">输出图像</param>
        /// <returns>函数执行返回结果码</returns>
        internal ErrorInfoEnum bradadexRegionToBinary(BradadexRegions regSrc, ref BradadexImage imgBin)
        {
            // This variant takes no gray values and no size, so those choices are left to the
            // native side. Its internal visibility limits callers to this assembly.
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgBinDst = imgBin.GetImageStruct();
            errorCode = RegionApi.bradadexRegionToBinary(ref regSrcStruct, ref imgBinDst);
            // The filled image returns to imgBin through Update, as in bradadexRegionToBin.
            imgBin.Update(imgBinDst);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 连接区域
        /// static Error bradadexConnection(const BradadexRegion& regSrc, BradadexRegion* regDst);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexConnection(BradadexRegions regSrc, ref BradadexRegions regDst)
        {
            int errorCode = -1;
            // The input region set and the output container are passed as separate structs. The
            // connected parts are written into the destination struct.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The native call returns only a status. The connected components reach the caller
            // solely through regDstStruct.
            errorCode = RegionApi.bradadexConnection(ref regSrcStruct, ref regDstStruct);
            // regDst gets the split result through Update, and regSrc is left as passed in.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域最小外接矩形,无角度(int)
        /// static Error bradadexSmallestRectangle1(const BradadexRegion& regSrc,int* row1,int* column1,int* row2,int* column2,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row1">矩形左上顶点的行号</param>
        /// <param name="column1">矩形左上顶点的列号</param>
        /// <param name="row2">矩形右下顶点的行号</param>
        /// <param name="column2">矩形右下顶点的列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSmallestRectangle1(BradadexRegions regSrc, ref int[] row1, ref int[] column1, ref int[] row2,
            ref int[] column2)
        {
            // The native call allocates these four buffers and returns their addresses through the
            // ref IntPtr arguments. regionCount receives the element count, which is one entry per region.
            IntPtr ptrRow1 = IntPtr.Zero;
            IntPtr ptrColumn1 = IntPtr.Zero;
            IntPtr ptrRow2 = IntPtr.Zero;
            IntPtr ptrColumn2 = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The outputs are reset to empty arrays before the native call. A failing status or a
            // zero count therefore gives the caller length-0 arrays rather than null or stale
            // data.
            row1 = new int[0];
            column1 = new int[0];
            row2 = new int[0];
            column2 = new int[0];

            // Each IntPtr is passed by ref so that the native side can store a buffer address in
            // it. regionCount comes back as the number of entries in every buffer.
            int errorCode = RegionApi.bradadexSmallestRectangle1(ref regSrcStruct, ref ptrRow1, ref ptrColumn1, ref ptrRow2,
                ref ptrColumn2, ref regionCount);
            // The copy runs only when the status is OK and the count is positive. For a source
            // holding 2 regions, regionCount is 2 and each of the four arrays ends up with 2
            // entries.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                row1 = new int[regionCount];
                column1 = new int[regionCount];
                row2 = new int[regionCount];
                column2 = new int[regionCount];
                if (regionCount != 0)
                {
                    //从非托管代码拷贝输出结果
                    row1 = MarshalTool.MarshalPtrToStructArray<int>(ptrRow1, regionCount).ToArray();
                    column1 = MarshalTool.MarshalPtrToStructArray<int>(ptrColumn1, regionCount).ToArray();
                    row2 = MarshalTool.MarshalPtrToStructArray<int>(ptrRow2, regionCount).ToArray();
                    column2 = MarshalTool.MarshalPtrToStructArray<int>(ptrColumn2, regionCount).ToArray();
                    // Each native buffer is released through the library's own
                    // bradadexClearRegionTuple, not through Marshal.FreeHGlobal, because the native
                    // side allocated it.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrRow1);
                    // From here on, errorCode holds the status of each release call. On this path
                    // the method therefore returns the result of the last release rather than that
                    // of the measurement.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn1);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrRow2);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn2);
                }
            }
            // regSrc stays reachable until after the copies and releases. Its finalizer cannot run
            // while its struct is still in use.
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域面积和中心,中心isDouble(double)
        /// static Error bradadexAreaCenter(const BradadexRegion& regSrc,int* IDarea,double* row,double* column,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="area">区域面积</param>
        /// <param name="row">区域中心的行号</param>
        /// <param name="column">区域中心的列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexAreaCenter(BradadexRegions regSrc,ref int[] area,ref double[] row,ref double[] column)
        {
            IntPtr ptrArea = IntPtr.Zero;
            IntPtr ptrRow = IntPtr.Zero;
            IntPtr ptrColumn = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // Empty outputs are the result the caller sees whenever the native call fails or
            // reports no regions.
            area = new int[0];
            row = new double[0];
            column = new double[0];
            // Three buffer addresses and one count come back through ref. The area buffer holds
            // ints, and the two centre buffers hold doubles.
            int errorCode = RegionApi.bradadexAreaCenter(ref regSrcStruct, ref ptrArea, ref ptrRow, ref ptrColumn, ref regionCount);
            GC.KeepAlive(regSrc);
            // The same gate as in the other measurement methods applies: an OK status and at least
            // one region.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                area = new int[regionCount];
                row = new double[regionCount];
                column = new double[regionCount];
                // Each buffer is read with its own element type, int for area and double for the
                // centre coordinates. Reading with the wrong type would misplace every value after
                // the first.
                area = MarshalTool.MarshalPtrToStructArray<int>(ptrArea, regionCount).ToArray();
                row = MarshalTool.MarshalPtrToStructArray<double>(ptrRow, regionCount).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(ptrColumn, regionCount).ToArray();
                // The buffers are released only after all three copies are made. Releasing one
                // earlier would leave its copy reading memory that the native side had already
                // given back.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrArea);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRow);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            // The returned code is the status of the last release when the copy path ran, and that
            // of the measurement otherwise.
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域面积和中心-灰度(uint)
        /// static Error bradadexAreaCenterGray(const BradadexRegion& regSrc,BradadexImage imgSrc,unsigned int* IDarea,double* row,double* column,int* num);
        /// </summary>
        /// <param name="regSrc">输入灰度区域</param>
        /// <param name="imgSrc">灰度图象。计算面积和中心点的坐标时，需要此图象用来提取灰度值。</param>
        /// <param name="area">区域面积</param>
        /// <param name="row">区域中心的行号</param>
        /// <param name="column">区域中心的列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexAreaCenterGray(BradadexRegions regSrc, ref BradadexImage imgSrc, ref uint[] area, ref double[] row, ref double[] column)
        {
            // The method returns before any struct is built if the image object is null or its
            // imageData pointer is IntPtr.Zero. A gray-weighted area and centre need pixel values
            // to read.
            if (imgSrc == null || imgSrc.imageData == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            IntPtr ptrArea = IntPtr.Zero;
            IntPtr ptrRow = IntPtr.Zero;
            IntPtr ptrColumn = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The image struct is built after the region struct. Both go to native code by ref.
            BradadexImageStruct imgStcSrc = imgSrc.GetImageStruct();
            area = new uint[0];
            row = new double[0];
            column = new double[0];
            // area is read as uint here, while bradadexAreaCenter reads it as int.
            int errorCode = RegionApi.bradadexAreaCenterGray(ref regSrcStruct, ref imgStcSrc, ref ptrArea, ref ptrRow, ref ptrColumn, ref regionCount);
            // The image is written back straight after the call, before the status is checked.
            // This happens even when the native call fails.
            imgSrc.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                area = new uint[regionCount];
                row = new double[regionCount];
                column = new double[regionCount];
                // Area is read as uint here, while bradadexAreaCenter reads it as int. Each
                // buffer's element type must match what the native side wrote.
                area = MarshalTool.MarshalPtrToStructArray<uint>(ptrArea, regionCount).ToArray();
                row = MarshalTool.MarshalPtrToStructArray<double>(ptrRow, regionCount).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(ptrColumn, regionCount).ToArray();
                // Releasing all three buffers here overwrites errorCode, so a successful copy path
                // returns the status of the last release.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrArea);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRow);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算圆度(float)
        /// static Error bradadexCircularity(const BradadexRegion& regSrc,float* circular,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="circular">圆度值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexCircularity(BradadexRegions regSrc, ref float[] circular)
        {
            IntPtr ptrCircular = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // A failed call or one that reports no regions leaves circular as this empty array.
            circular = new float[0];
            // One circularity value comes back per region. regionCount is the count, for example 3 for a
            // source holding three regions.
            int errorCode = RegionApi.bradadexCircularity(ref regSrcStruct, ref ptrCircular, ref regionCount);
            // Nothing is read unless the status is OK and at least one value came back.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                circular = new float[regionCount];
                // The values are floats, one per region. The array built on the previous line is
                // replaced by the helper's result.
                circular = MarshalTool.MarshalPtrToStructArray<float>(ptrCircular, regionCount).ToArray();
                // The buffer is handed back to the native library once its values are copied.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrCircular);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 合并区域1
        /// static Error bradadexUnion1(const BradadexRegion& regSrc,BradadexRegion* regDst);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexUnion1(BradadexRegions regSrc, ref BradadexRegions regDst)
        {
            // Only the source is read. The destination struct receives the merged result.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // bradadexUnion1 merges all regions of one source into the destination. bradadexUnion2 below
            // combines two separate sources.
            int errorCode = RegionApi.bradadexUnion1(ref regSrcStruct, ref regDstStruct);
            // The merged region reaches regDst through Update. regSrc itself is not modified by
            // this wrapper.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 合并连通轮廓区域2
        /// static Error bradadexUnion2(const BradadexRegion& regSrc1,const BradadexRegion& regSrc2,BradadexRegion* regDst);
        /// </summary>
        /// <param name="regSrc1">输入区域一</param>
        /// <param name="regSrc2">输入区域二</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexUnion2(BradadexRegions regSrc1, BradadexRegions regSrc2, ref BradadexRegions regDst)
        {
            // The two sources are converted separately, and neither is written back after the
            // call.
            BradadexRegionStruct regSrcStruct1 = regSrc1.GetRegionStruct();
            BradadexRegionStruct regSrcStruct2 = regSrc2.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // Both inputs go by ref and only the destination struct is filled.
            int errorCode = RegionApi.bradadexUnion2(ref regSrcStruct1, ref regSrcStruct2, ref regDstStruct);
            regDst.Update(regDstStruct);
            // Each source needs its own GC.KeepAlive, because either one could otherwise be
            // finalized while its struct is still in native use.
            GC.KeepAlive(regSrc1);
            GC.KeepAlive(regSrc2);
            regSrc1.isDipose = false;
            regSrc2.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取两个区域交集交集
        /// static Error bradadexIntersection(const BradadexRegion& regSrc1,const BradadexRegion& regSrc2,BradadexRegion* regDst);
        /// </summary>
        /// <param name="regSrc1">输入区域一</param>
        /// <param name="regSrc2">输入区域二</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexIntersection(BradadexRegions regSrc1, BradadexRegions regSrc2, ref BradadexRegions regDst)
        {
            // The two input sets and the output container become three separate structs.
            BradadexRegionStruct regSrcStruct1 = regSrc1.GetRegionStruct();
            BradadexRegionStruct regSrcStruct2 = regSrc2.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // Only regDstStruct carries the intersection. The two source structs are only read.
            int errorCode = RegionApi.bradadexIntersection(ref regSrcStruct1, ref regSrcStruct2, ref regDstStruct);
            regDst.Update(regDstStruct);
            // Both sources are kept alive past the native call, just as in bradadexUnion2.
            GC.KeepAlive(regSrc1);
            GC.KeepAlive(regSrc2);
            regSrc1.isDipose = false;
            regSrc2.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 复制区域
        /// static Error bradadexCopyRegion(const BradadexRegion& regSrc,BradadexRegion* regDst,int index,int numObj);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="index">被复制的区域在输入区域阵中的索引</param>
        /// <param name="numObj">复制的个数</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexCopyRegion(BradadexRegions regSrc, ref BradadexRegions regDst, int index, int numObj)
        {
            // The source and destination structs are built before errorCode is initialised. The
            // order makes no difference, because neither depends on the other.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            int errorCode = -1;
            // index and numObj are passed on without any check in this method, so any out-of-range
            // request is handled entirely by the native call.
            errorCode = RegionApi.bradadexCopyRegion(ref regSrcStruct, ref regDstStruct, index, numObj);
            // The copied regions reach regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取指定序号的区域
        /// static Error bradadexSelectRegion(const BradadexRegion& regSrc,BradadexRegion* regDst,int* index,int indexNum);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="index">序号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSelectRegion(BradadexRegions regSrc, ref BradadexRegions regDst, int[] index, int indexNum)
        {
            //入参检查
            if (index == null || index.Length < 1)
            {
                // An empty or null index array returns here, because the call below passes ref
                // index[0] and would throw on an empty array.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The count sent is the caller's indexNum rather than index.Length, so the two must
            // agree. For index {0, 2} the caller should pass indexNum 2.
            errorCode = RegionApi.bradadexSelectRegion(ref regSrcStruct, ref regDstStruct, ref index[0], indexNum);
            // The selected regions reach regDst through Update, and regSrc is only read.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建矩形函数(int)
        /// static Error bradadexGenRectangle1(BradadexRegion* regDst,const int* row1,const int* column1,const int* row2,const int* column2,int nDims);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="row1">矩形左上角的行号</param>
        /// <param name="column1">矩形左上角的列号</param>
        /// <param name="row2">矩形右下角的行号</param>
        /// <param name="column2">矩形右下角的列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenRectangle1(ref BradadexRegions regDst, int[] row1, int[] column1, int[] row2, int[] column2)
        {
            //入参检查
            if (row1 == null || column1 == null || row2 == null || column2 == null)
            {
                // A null array returns before any unmanaged memory is allocated, so nothing has to
                // be freed on this path.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (row1.Length < 1 || column1.Length < 1 || row2.Length < 1 || column2.Length < 1)
            {
                // Empty arrays are reported with the same null-pointer code as null ones.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            // Each coordinate array is copied into its own unmanaged block of Marshal.SizeOf(int)
            // × Length bytes. Since an int is 4 bytes, 3 rectangles need a 12-byte block per
            // array.
            IntPtr ptrRow1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * row1.Length);
            Marshal.Copy(row1, 0, ptrRow1, row1.Length);
            IntPtr ptrColumn1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * column1.Length);
            Marshal.Copy(column1, 0, ptrColumn1, column1.Length);
            IntPtr ptrRow2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * row2.Length);
            Marshal.Copy(row2, 0, ptrRow2, row2.Length);
            IntPtr ptrColumn2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * column2.Length);
            Marshal.Copy(column2, 0, ptrColumn2, column2.Length);
            // The destination struct is taken only after all four blocks are filled.
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The rectangle count is row1.Length. The native side reads that many entries from all
            // four blocks, so column1, row2 and column2 each need at least row1.Length values.
            int errorCode = RegionApi.bradadexGenRectangle1(ref regDstStruct, ptrRow1, ptrColumn1, ptrRow2, ptrColumn2,
                row1.Length);
            regDst.Update(regDstStruct);
            // The blocks are freed only after the native call has returned, since it reads from
            // them during the call. Each AllocHGlobal above has exactly one FreeHGlobal here.
            Marshal.FreeHGlobal(ptrRow1);
            Marshal.FreeHGlobal(ptrColumn1);
            Marshal.FreeHGlobal(ptrRow2);
            Marshal.FreeHGlobal(ptrColumn2);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域边缘(short)
        /// static Error bradadexGetRegionContour(const BradadexRegion& regSrc,short* rows,short* columns,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="rows">区域边缘的行号</param>
        /// <param name="columns">区域边缘的列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGetRegionContour(BradadexRegions regSrc, ref short[] rows, ref short[] columns)
        {
            IntPtr ptrRows = IntPtr.Zero;
            IntPtr ptrColumns = IntPtr.Zero;
            int pointCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // These empty arrays are what the caller gets when the call fails or finds no contour
            // points.
            rows = new short[0];
            columns = new short[0];
            // Contour coordinates come back as 16-bit shorts. Marshal.Copy reads pointCount shorts from
            // each native buffer.
            int errorCode = RegionApi.bradadexGetRegionContour(ref regSrcStruct, ref ptrRows, ref ptrColumns, ref pointCount);
            // pointCount counts contour points here, not regions.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && pointCount > 0)
            {
                // The arrays are sized to pointCount before Marshal.Copy fills them, because this
                // Copy overload writes into an existing array.
                rows = new short[pointCount];
                columns = new short[pointCount];
                Marshal.Copy(ptrRows, rows, 0, pointCount);
                Marshal.Copy(ptrColumns, columns, 0, pointCount);
                // The release results are not assigned to errorCode here, so this method returns
                // the status of the contour call itself.
                RegionApi.bradadexClearRegionTuple(ptrRows);
                RegionApi.bradadexClearRegionTuple(ptrColumns);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域总数
        /// static Error bradadexGetHandleRegionsNumber(int* number);
        /// </summary>
        /// <param name="number">区域数量</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGetHandleRegionsNumber(ref int number)
        {
            // No region is involved. The native side writes the count straight into the caller's
            // number through the ref, and that value is kept whatever the status.
            int errorCode = RegionApi.bradadexGetHandleRegionsNumber(ref number);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域边缘-short
        /// static Error bradadexGetRegionRuns(const BradadexRegion& regSrc,short** row,short** columnBegin,short** columnEnd,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row">区域的行号</param>
        /// <param name="columnBegin">区域的开始列号</param>
        /// <param name="columnEnd">区域的结束列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGetRegionRuns(BradadexRegions regSrc, ref short[] row, ref short[] columnBegin,
            ref short[] columnEnd)
        {
            IntPtr ptrRows = IntPtr.Zero;
            IntPtr ptrColumnBegin = IntPtr.Zero;
            IntPtr ptrColumnEnd = IntPtr.Zero;
            int runCount = 0;
            // The three buffers are parallel, and entry i of row, columnBegin and columnEnd
            // together describe one run.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            row = new short[0];
            columnBegin = new short[0];
            columnEnd = new short[0];
            // runCount is the number of runs, and each buffer holds that many shorts.
            int errorCode = RegionApi.bradadexGetRegionRuns(ref regSrcStruct, ref ptrRows, ref ptrColumnBegin, ref ptrColumnEnd, ref runCount);
            //获取参数值
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && runCount > 0)
            {
                // Each array is allocated at full size first, since Marshal.Copy writes into a
                // given array instead of returning one.
                row = new short[runCount];
                columnBegin = new short[runCount];
                columnEnd = new short[runCount];
                // The run data are copied out before any buffer is released. A release first would
                // leave the copy reading memory the native side had freed.
                Marshal.Copy(ptrRows, row, 0, runCount);
                Marshal.Copy(ptrColumnBegin, columnBegin, 0, runCount);
                Marshal.Copy(ptrColumnEnd, columnEnd, 0, runCount);
                //释放内存
                RegionApi.bradadexClearRegionTuple(ptrRows);
                RegionApi.bradadexClearRegionTuple(ptrColumnBegin);
                RegionApi.bradadexClearRegionTuple(ptrColumnEnd);
            }
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建区域-short
        /// static Error bradadexGenRegionRuns(BradadexRegion* regDst,short* rows,short* columnBegin,short* columnEnd,int num);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="row">输入区域的行号</param>
        /// <param name="columnBegin">输入区域的开始列号</param>
        /// <param name="columnEnd">输入区域的结束列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenRegionRuns(ref BradadexRegions regDst, short[] row, short[] columnBegin, short[] columnEnd)
        {
            //入参检查
            if (row == null || columnBegin == null || columnEnd == null)
            {
                // Null arrays return CONTROL_VALUE here, whereas bradadexGenRectangle1 reports the
                // same case as a null pointer.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            if (row.Length < 1 || columnBegin.Length < 1 || columnEnd.Length < 1)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            // An unmanaged block of Marshal.SizeOf(short) × Length bytes is made for each array.
            // At 2 bytes per short, 4 runs need 8 bytes per block.
            IntPtr ptrRows = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * row.Length);
            Marshal.Copy(row, 0, ptrRows, row.Length);
            IntPtr ptrColumnBegin = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * columnBegin.Length);
            Marshal.Copy(columnBegin, 0, ptrColumnBegin, columnBegin.Length);
            IntPtr ptrColumnEnd = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * columnEnd.Length);
            Marshal.Copy(columnEnd, 0, ptrColumnEnd, columnEnd.Length);
            // The run count comes from columnBegin.Length, and the same count is used for row and
            // columnEnd. All three should therefore have the same length.
            int runCount = columnBegin.Length;
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The three blocks are passed as raw pointers, not by ref, because they already live
            // in unmanaged memory.
            int errorCode = RegionApi.bradadexGenRegionRuns(ref regDstStruct, ptrRows, ptrColumnBegin, ptrColumnEnd, runCount);
            regDst.Update(regDstStruct);
            // The blocks are freed once the native call and the Update have completed.
            Marshal.FreeHGlobal(ptrRows);
            Marshal.FreeHGlobal(ptrColumnBegin);
            Marshal.FreeHGlobal(ptrColumnEnd);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的最小外接矩形，带角度（double）
        /// static Error bradadexSmallestRectangle2(const BradadexRegion& regSrc,double* row,double* column,double* phi,double* length1,double* length2,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row">矩形中心点的行坐标</param>
        /// <param name="column">矩形中心点的列坐标</param>
        /// <param name="phi">主轴和x轴正向的夹角.其取值范围是（-pi/2,pi/2)弧度</param>
        /// <param name="length1">沿主轴方向的边长，其值是length2的两倍</param>
        /// <param name="length2">沿主轴垂直方向的边长，其值是主轴长度的一半</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSmallestRectangle2(BradadexRegions regSrc, ref double[] row, ref double[] column,
            ref double[] phi, ref double[] length1, ref double[] length2)
        {
            int regionCount = 0;
            IntPtr ptrRow = IntPtr.Zero;
            IntPtr ptrColumn = IntPtr.Zero;
            IntPtr ptrPhi = IntPtr.Zero;
            IntPtr ptrLength1 = IntPtr.Zero;
            IntPtr ptrLength2 = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // Five empty outputs stand ready for the failure and zero-count cases.
            row = new double[0];
            column = new double[0];
            phi = new double[0];
            length1 = new double[0];
            length2 = new double[0];
            // Five parallel output arrays come back, one entry per region, all with the same regionCount.
            int errorCode = RegionApi.bradadexSmallestRectangle2(ref regSrcStruct, ref ptrRow, ref ptrColumn, ref ptrPhi,
                ref ptrLength1, ref ptrLength2, ref regionCount);
            //获取参数值
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                row = new double[regionCount];
                column = new double[regionCount];
                phi = new double[regionCount];
                length1 = new double[regionCount];
                length2 = new double[regionCount];
                // Each of the five buffers is read as doubles into its own array, replacing the
                // arrays built just above.
                row = MarshalTool.MarshalPtrToStructArray<double>(ptrRow, regionCount).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(ptrColumn, regionCount).ToArray();
                phi = MarshalTool.MarshalPtrToStructArray<double>(ptrPhi, regionCount).ToArray();
                length1 = MarshalTool.MarshalPtrToStructArray<double>(ptrLength1, regionCount).ToArray();
                length2 = MarshalTool.MarshalPtrToStructArray<double>(ptrLength2, regionCount).ToArray();
                //释放内存
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRow);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrPhi);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrLength1);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrLength2);
            }
            // regSrc stays reachable across the native call and all the copies.
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建矩形(double)
        /// static Error bradadexGenRectangle2(BradadexRegion* regDst,const double* row,const double* column,const double* phi,const double* length1,const double* length2,int num);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="row">矩形中心点的行坐标</param>
        /// <param name="column">矩形中心点的列坐标</param>
        /// <param name="phi">主轴和x轴正向的夹角.其取值范围是（-pi/2,pi/2)弧度</param>
        /// <param name="length1">沿主轴方向的边长，其值是length2的两倍</param>
        /// <param name="length2">沿主轴垂直方向的边长，其值是主轴长度的一半</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenRectangle2(ref BradadexRegions regDst, double[] row, double[] column, double[] phi,
            double[] length1, double[] length2)
        {
            //入参检查
            if (row == null || column == null || phi == null || length1 == null || length2 == null)
            {
                // The guard runs before any unmanaged block exists, so returning early leaks
                // nothing.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (row.Length < 1 || column.Length < 1 || phi.Length < 1 || length1.Length < 1 || length2.Length < 1)
            {
                // Empty arrays are rejected with the same code as null ones.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            //区域个数默认为象素的个数
            int rectangleCount = row.Length;
            // Each double array gets a block of Marshal.SizeOf(double) × Length bytes. At 8 bytes
            // per double, 2 rectangles need 16 bytes per block.
            IntPtr ptrRow = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * row.Length);
            Marshal.Copy(row, 0, ptrRow, row.Length);
            IntPtr ptrColumn = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * column.Length);
            Marshal.Copy(column, 0, ptrColumn, column.Length);
            IntPtr ptrPhi = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * phi.Length);
            Marshal.Copy(phi, 0, ptrPhi, phi.Length);
            IntPtr ptrLength1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * length1.Length);
            Marshal.Copy(length1, 0, ptrLength1, length1.Length);
            IntPtr ptrLength2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * length2.Length);
            Marshal.Copy(length2, 0, ptrLength2, length2.Length);
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // rectangleCount, taken from row.Length, is the single count for all five blocks.
            // column, phi, length1 and length2 each need at least that many entries.
            int errorCode = RegionApi.bradadexGenRectangle2(ref regDstStruct, ptrRow, ptrColumn, ptrPhi, ptrLength1, ptrLength2,
                rectangleCount);
            regDst.Update(regDstStruct);
            // The five blocks are freed only after the native call has returned and the result has
            // been written back.
            Marshal.FreeHGlobal(ptrRow);
            Marshal.FreeHGlobal(ptrColumn);
            Marshal.FreeHGlobal(ptrPhi);
            Marshal.FreeHGlobal(ptrLength1);
            Marshal.FreeHGlobal(ptrLength2);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取差集
        /// static Error bradadexDifference(const BradadexRegion& regSrc1,const BradadexRegion& regSrc2,BradadexRegion* regDst);
        /// </summary>
        /// <param name="regSrc1">输入区域一</param>
        /// <param name="regSrc2">输入区域二</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexDifference(BradadexRegions regSrc1, BradadexRegions regSrc2, ref BradadexRegions regDst)
        {
            // Both source sets and the destination become structs, and only the destination is
            // filled.
            BradadexRegionStruct regSrcStruct1 = regSrc1.GetRegionStruct();
            BradadexRegionStruct regSrcStruct2 = regSrc2.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The two sources are passed in the given order, regSrc1 then regSrc2. For a
            // difference, that order decides which set is subtracted from which.
            int errorCode = RegionApi.bradadexDifference(ref regSrcStruct1, ref regSrcStruct2, ref regDstStruct);
            regDst.Update(regDstStruct);
            // Each source is kept alive up to here, so neither can be finalized while the native
            // call uses its struct.
            GC.KeepAlive(regSrc1);
            GC.KeepAlive(regSrc2);
            regSrc1.isDipose = false;
            regSrc2.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 转换的形状
        /// static Error bradadexShapeTrans(const BradadexRegion& regSrc,BradadexRegion* regDst,ERegionShapeType type);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="type">形状类型</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexShapeTrans(BradadexRegions regSrc, ref BradadexRegions regDst, ERegionShapeType type)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // type is converted to its int value. The transformed shape is written into the
            // destination struct.
            errorCode = RegionApi.bradadexShapeTrans(ref regSrcStruct, ref regDstStruct, (int)type);
            // The transformed region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 填充区域中的孔洞
        /// static Error bradadexFillUp(const BradadexRegion& regSrc,BradadexRegion* regDst);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexFillUp(BradadexRegions regSrc, ref BradadexRegions regDst)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The filled-in regions go into the destination struct. The source is only read.
            errorCode = RegionApi.bradadexFillUp(ref regSrcStruct, ref regDstStruct);
            // regDst receives the result through Update, and regSrc is unchanged by this wrapper.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 显示特征中过滤出的区域，然后填充
        /// static Error bradadexFillUpShape(const BradadexRegion& regSrc,BradadexRegion* regDst,ERegionType feature,double min,double max);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="feature">形状参数</param>
        /// <param name="min">最小值</param>
        /// <param name="max">最大值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexFillUpShape(BradadexRegions regSrc, ref BradadexRegions regDst, ERegionType feature, double min,
            double max)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // feature is sent as an int, and min and max as doubles, unlike the float bounds of
            // bradadexSelectShapeSfea.
            errorCode = RegionApi.bradadexFillUpShape(ref regSrcStruct, ref regDstStruct, (int)feature, min, max);
            // The filled result reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 区域排序
        /// static Error bradadexSortRegion(const BradadexRegion& regSrc,BradadexRegion* regDst,ERegionSortType sortMode,bool IsAscOrder,bool IsCol);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="IsAscOrder">是否按升序排列</param>
        /// <param name="IsCol">排序的维度</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSortRegion(BradadexRegions regSrc, ref BradadexRegions regDst, ERegionSortType sortMode, bool IsAscOrder, bool IsCol)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // Convert.ToInt32 turns each bool into 1 for true and 0 for false. An ascending sort
            // along the column dimension therefore sends 1 and 1, and a descending row sort sends
            // 0 and 0.
            errorCode = RegionApi.bradadexSortRegion(ref regSrcStruct, ref regDstStruct, (int)sortMode, Convert.ToInt32(IsAscOrder), Convert.ToInt32(IsCol));
            // The sorted regions reach regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 生成网格
        /// static Error bradadexPartitionRectangle(const BradadexRegion& regSrc,BradadexRegion* regDst,double width,double height);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="width">分割的长度</param>
        /// <param name="height">分割的宽度</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexPartitionRectangle(BradadexRegions regSrc, ref BradadexRegions regDst, double width, double height)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // width and height are doubles and are forwarded without a check.
            errorCode = RegionApi.bradadexPartitionRectangle(ref regSrcStruct, ref regDstStruct, width, height);
            // The partition result reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 区域的仿射变换
        /// static Error bradadexAffineTransRegion(const BradadexRegion& regSrc,BradadexRegion* regDst,const BradadexHomMat2D& homMat,EBradadexInterType interpolation);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="homMat">齐次变换矩阵</param>
        /// <param name="interpolation">插值方式</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexAffineTransRegion(BradadexRegions regSrc, ref BradadexRegions regDst,
            BradadexHomMat homMat, EBradadexInterType interpolation)
        {
            // BRADADEX_INTERPOLATION_CONSTANT is replaced by bilinear before the call, so the native
            // side never receives the constant mode for region transforms.
            if (interpolation == EBradadexInterType.BRADADEX_INTERPOLATION_CONSTANT)
            {
                interpolation = EBradadexInterType.BRADADEX_INTERPOLATION_BILINEAR;
            }
            // From here on the possibly replaced interpolation value is the one sent to native
            // code.
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The matrix is converted with getHomMatStruct and passed by ref. It is never written
            // back to homMat afterwards.
            BradadexHomMatStruct homMatStruect = homMat.getHomMatStruct();
            // The interpolation mode travels as the int value of the enum.
            errorCode = RegionApi.bradadexAffineTransRegion(ref regSrcStruct, ref regDstStruct, ref homMatStruect, (int)interpolation);
            // The transformed region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 缩放区域
        /// static Error bradadexZoomRegion(const BradadexRegion& regSrc,BradadexRegion* regZoom,float scaleWidth,float scaleHeight);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regZoom">输出区域</param>
        /// <param name="scaleWidth">宽度的缩放系数</param>
        /// <param name="scaleHeight">高度的缩放系数</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexZoomRegion(BradadexRegions regSrc, ref BradadexRegions regZoom, float scaleWidth,
            float scaleHeight)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // regZoom plays the destination role here, in the same way regDst does elsewhere.
            BradadexRegionStruct regZoomStruct = regZoom.GetRegionStruct();
            // Both scale factors are floats and are forwarded unchanged.
            errorCode = RegionApi.bradadexZoomRegion(ref regSrcStruct, ref regZoomStruct, scaleWidth, scaleHeight);
            // The zoomed region reaches regZoom through Update.
            regZoom.Update(regZoomStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 输出区域的凸轮廓
        /// static Error bradadexGetRegionConvex(const BradadexRegion& regSrc,short* rows,short* columns,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="rows">多边形的行坐标</param>
        /// <param name="columns">多边形的列坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGetRegionConvex(BradadexRegions regSrc, ref short[] rows, ref short[] columns,ref int nConvex)
        {
            IntPtr ptrRows = IntPtr.Zero;
            IntPtr ptrColumns = IntPtr.Zero;
            // Unlike the other point queries, this method has no local count. The caller's nConvex
            // is passed in by ref and holds the hull point count afterwards.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            rows = new short[0];
            columns = new short[0];
            // Whatever value nConvex held before the call is what the native side receives. After
            // the call it is the number of hull points.
            int errorCode = RegionApi.bradadexGetRegionConvex(ref regSrcStruct, ref ptrRows, ref ptrColumns, ref nConvex);
            //获取参数值
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nConvex > 0)
            {
                rows = new short[nConvex];
                columns = new short[nConvex];
                // Each buffer holds nConvex shorts. For a hull of 4 corners both arrays get 4
                // entries.
                Marshal.Copy(ptrRows, rows, 0, nConvex);
                Marshal.Copy(ptrColumns, columns, 0, nConvex);
                //释放内存
                RegionApi.bradadexClearRegionTuple(ptrRows);
                RegionApi.bradadexClearRegionTuple(ptrColumns);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 输出区域的多边形
        /// static Error bradadexGetRegionPolygon(const BradadexRegion& regSrc, double tolerance, int* rows, int* columns, int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="tolerance">近似度</param>
        /// <param name="rows">多边形的行坐标</param>
        /// <param name="columns">多边形的列坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGetRegionPolygon(BradadexRegions regSrc, double tolerance, ref int[] rows, ref int[] columns)
        {
            IntPtr ptrRows = IntPtr.Zero;
            IntPtr ptrColumns = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            int pointCount = 0;
            rows = new int[0];
            columns = new int[0];
            // tolerance is a double forwarded as given. The native side reports the vertex count
            // through pointCount.
            int errorCode = RegionApi.bradadexGetRegionPolygon(ref regSrcStruct, tolerance, ref ptrRows, ref ptrColumns, ref pointCount);
            // The vertices are copied only when the status is OK and at least one vertex came
            // back.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && pointCount > 0)
            {
                rows = new int[pointCount];
                columns = new int[pointCount];
                // The int overload of Marshal.Copy reads pointCount ints from each buffer into the
                // preallocated arrays.
                Marshal.Copy(ptrRows, rows, 0, pointCount);
                Marshal.Copy(ptrColumns, columns, 0, pointCount);
                // The release results are ignored, so this method returns the polygon query's
                // status.
                RegionApi.bradadexClearRegionTuple(ptrRows);
                RegionApi.bradadexClearRegionTuple(ptrColumns);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 二值图像生成枚举图像
        /// static Error bradadexImageToLabel(BradadexImage* imgBin,BradadexImage* imgLabel);
        /// </summary>
        /// <param name="imgBin">输入二值化图像</param>
        /// <param name="imgLabel">输出枚举图像</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexImageToLabel(BradadexImage imgBin, ref BradadexImage imgLabel)
        {
            // Both images are converted and passed by ref. No region is involved, so no
            // GC.KeepAlive follows.
            BradadexImageStruct imgBinStruct = imgBin.GetImageStruct();
            BradadexImageStruct imgLabelStruct = imgLabel.GetImageStruct();
            // The binary image is the input, and imgLabelStruct receives the label image.
            int errorCode = RegionApi.bradadexImageToLabel(ref imgBinStruct, ref imgLabelStruct);
            // Both images are written back, the input included, since the native call took each of
            // them by ref.
            imgBin.Update(imgBinStruct);
            imgLabel.Update(imgLabelStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 从枚举图像生成区域
        /// static Error bradadexLabelToRegion(BradadexImage* imgLabel,BradadexRegion* regDst);
        /// </summary>
        /// <param name="imgLabel">输入枚举图像</param>
        /// <param name="regDst">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexLabelToRegion(BradadexImage imgLabel, ref BradadexRegions regDst)
        {
            // The destination struct is taken before the label image struct. The two are
            // independent.
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            BradadexImageStruct imgLabelStruct = imgLabel.GetImageStruct();
            // The label image is read, and regDstStruct receives the regions built from it.
            int errorCode = RegionApi.bradadexLabelToRegion(ref imgLabelStruct, ref regDstStruct);
            // The label image is written back as well as the region, because it too went by ref.
            imgLabel.Update(imgLabelStruct);
            regDst.Update(regDstStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 区域生成枚举图像
        /// static Error bradadexRegionToLabel(const BradadexRegion& regSrc,BradadexImage* imgLabel,EBradadexImgDataType type,int width,int height);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="imgLabel">输出图像</param>
        /// <param name="type">图像类型8or16位</param>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRegionToLabel(BradadexRegions regSrc, ref BradadexImage imgLabel, EBradadexImgDataType type,
            int width, int height)
        {
            // The source region is read, and the label image struct is the one the native call
            // fills.
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgLabelStruct = imgLabel.GetImageStruct();
            // The type is passed as an int from EBradadexImgDataType and selects the pixel depth of the
            // label image.
            int errorCode = RegionApi.bradadexRegionToLabel(ref regSrcStruct, ref imgLabelStruct, (int)type, width, height);
            // Only the image is written back. The source region is only read.
            imgLabel.Update(imgLabelStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 输出区域的点(short)
        /// static Error bradadexGetRegionPoints(const BradadexRegion &regSrc, short* rows, short* columns, int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="rows">区域点的行坐标</param>
        /// <param name="columns">区域点的列坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGetRegionPoints(BradadexRegions regSrc, ref short[] rows, ref short[] columns)
        {
            IntPtr ptrRows = IntPtr.Zero;
            IntPtr ptrColumns = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            int pointCount = 0;
            // These empty arrays are the result on failure or when the region has no points.
            rows = new short[0];
            columns = new short[0];
            // pointCount counts individual pixels, so it can be far larger than the number of
            // regions.
            int errorCode = RegionApi.bradadexGetRegionPoints(ref regSrcStruct, ref ptrRows, ref ptrColumns, ref pointCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && pointCount > 0)
            {
                // Both arrays are sized to the full point count before Marshal.Copy writes into
                // them.
                rows = new short[pointCount];
                columns = new short[pointCount];
                Marshal.Copy(ptrRows, rows, 0, pointCount);
                Marshal.Copy(ptrColumns, columns, 0, pointCount);
                // Releasing the two buffers overwrites errorCode, so the copy path returns the
                // second release's status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRows);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumns);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建区域的点(short)
        /// static Error bradadexGenRegionPoints(BradadexRegion* regDst, short* rows, short* columns, int num);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="rows">区域点的行坐标</param>
        /// <param name="columns">区域点的列坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenRegionPoints(ref BradadexRegions regDst, short[] rows, short[] columns)
        {
            // The point count is rows.Length and is used for both arrays, so columns must hold at
            // least rows.Length entries.
            int pointCount = rows.Length;
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // Both arrays go across as references to their first elements, and the pinned managed
            // memory is read directly.
            int errorCode = RegionApi.bradadexGenRegionPoints(ref regDstStruct, ref rows[0], ref columns[0], pointCount);
            // The built region reaches regDst through Update.
            regDst.Update(regDstStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 测试点是否在区域的内部(int)
        /// static Error bradadexTestRegionPoint(const BradadexRegion& regSrc,int* rows,int* columns,int num,int* isInside);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="rows">点的行坐标</param>
        /// <param name="columns">点的列坐标</param>
        /// <param name="isInside">是否在区域内部</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexTestRegionPoint(BradadexRegions regSrc, int[] rows, int[] columns, ref bool isInside)
        {
            // Null or empty point arrays return before the native call, which needs ref rows[0]
            // and ref columns[0].
            if (rows == null || columns == null || rows.Length < 1 || columns.Length < 1)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            // inside starts at -1. isInside is set to false before the call, so it has a defined
            // value if the call changes nothing.
            int inside = -1;
            isInside = false;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // One int result comes back for the whole set of rows.Length points, not one result
            // per point.
            int errorCode = RegionApi.bradadexTestRegionPoint(ref regSrcStruct, ref rows[0], ref columns[0], rows.Length,
                ref inside);
            // Only 0 maps to false, and any other value, 1 for example, maps to true.
            if (inside == 0)
            {
                isInside = false;
            }
            else
            {
                isInside = true;
            }
            // regSrc is kept alive until after the result has been interpreted.
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 从区域中去除指定点的区域
        /// static Error bradadexRemoveRegionPoint(const BradadexRegion& regSrc,BradadexRegion* regDst,short row,short column);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="row">要去除的区域点的行坐标</param>
        /// <param name="column">要去除的区域点的列坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRemoveRegionPoint(BradadexRegions regSrc, ref BradadexRegions regDst, short row, short column)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // row and column are shorts, so each coordinate lies in -32768 to 32767.
            errorCode = RegionApi.bradadexRemoveRegionPoint(ref regSrcStruct, ref regDstStruct, row, column);
            // The region without the point reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域的内切矩形，不带旋转角度(int)
        /// static Error bradadexInnerRectangle1(const BradadexRegion& regSrc,int* row1,int* column1,int* row2,int* column2,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row1">矩形左上顶点的行号</param>
        /// <param name="column1">矩形左上顶点的列号</param>
        /// <param name="row2">矩形右下顶点的行号</param>
        /// <param name="column2">矩形右下顶点的列号</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexInnerRectangle1(BradadexRegions regSrc, ref int[] row1, ref int[] column1, ref int[] row2,
            ref int[] column2)
        {
            IntPtr ptrRow1 = IntPtr.Zero;
            IntPtr ptrColumn1 = IntPtr.Zero;
            IntPtr ptrRow2 = IntPtr.Zero;
            IntPtr ptrColumn2 = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The empty arrays are the result on failure or when no regions are reported.
            row1 = new int[0];
            column1 = new int[0];
            row2 = new int[0];
            column2 = new int[0];
            // Four buffer addresses and one count come back through ref, one rectangle per region.
            int errorCode = RegionApi.bradadexInnerRectangle1(ref regSrcStruct, ref ptrRow1, ref ptrColumn1, ref ptrRow2,
                ref ptrColumn2, ref regionCount);
            //获取参数值
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                row1 = new int[regionCount];
                column1 = new int[regionCount];
                row2 = new int[regionCount];
                column2 = new int[regionCount];
                // This inner check repeats the outer regionCount > 0 test and never changes the flow.
                if (regionCount != 0)
                {
                    // All four buffers are read as ints, and index i of every array belongs to the
                    // same region.
                    row1 = MarshalTool.MarshalPtrToStructArray<int>(ptrRow1, regionCount).ToArray();
                    column1 = MarshalTool.MarshalPtrToStructArray<int>(ptrColumn1, regionCount).ToArray();
                    row2 = MarshalTool.MarshalPtrToStructArray<int>(ptrRow2, regionCount).ToArray();
                    column2 = MarshalTool.MarshalPtrToStructArray<int>(ptrColumn2, regionCount).ToArray();
                    //释放内存
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrRow1);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn1);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrRow2);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn2);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域外边界的外接圆周长(float)
        /// static Error bradadexContlength(const BradadexRegion& regSrc,float* contLength,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="contLength">外边界周长</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexContlength(BradadexRegions regSrc,ref float[] contLength)
        {
            IntPtr ptrContLength = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // An empty array is the answer when the call fails or reports no regions.
            contLength = new float[0];
            // One float contour length comes back per region.
            int errorCode = RegionApi.bradadexContlength(ref regSrcStruct,ref ptrContLength,ref regionCount);
            if(errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount >0)
            {
                contLength = new float[regionCount];
                if(regionCount != 0)
                {
                    // The helper's array replaces the one allocated just above.
                    contLength = MarshalTool.MarshalPtrToStructArray<float>(ptrContLength,regionCount).ToArray();
                    // The release overwrites errorCode, so the copy path returns the release
                    // status.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrContLength);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的紧凑度值(float)
        /// static Error bradadexCompactness(const BradadexRegion& regSrc,float* compact,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="compact">紧凑度值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexCompactness(BradadexRegions regSrc, ref float[] compact)
        {
            IntPtr ptrCompact = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // An empty array remains when nothing is copied.
            compact = new float[0];
            // One float compactness value comes back per region.
            int errorCode = RegionApi.bradadexCompactness(ref regSrcStruct, ref ptrCompact, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                compact = new float[regionCount];
                if (regionCount != 0)
                {
                    // The values are read as floats into a new array.
                    compact = MarshalTool.MarshalPtrToStructArray<float>(ptrCompact, regionCount).ToArray();
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrCompact);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的凸度特性值(float)
        /// static Error bradadexConvexity(const BradadexRegion& regSrc,double* convexityy,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="convexityy">凸度特性值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexConvexity(BradadexRegions regSrc, ref float[] convexityy)
        {
            IntPtr ptrConvexity = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The empty array remains unless the gate below passes.
            convexityy = new float[0];
            // One convexity value per region comes back in a single buffer.
            int errorCode = RegionApi.bradadexConvexity(ref regSrcStruct, ref ptrConvexity, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                convexityy = new float[regionCount];
                if (regionCount != 0)
                {
                    // The buffer is read as floats, so the native side must have written 4-byte
                    // values for them to line up.
                    convexityy = MarshalTool.MarshalPtrToStructArray<float>(ptrConvexity, regionCount).ToArray();
                    // The release overwrites errorCode, so the copy path returns the release
                    // status.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrConvexity);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域二阶矩的平方根(double)
        /// static Error bradadexMomentsRegion2nd(const BradadexRegion& regSrc,double* m11,double* m20,double* m02,double* ia,double* ib,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="m11">二阶矩</param>
        /// <param name="m20">二阶矩</param>
        /// <param name="m02">二阶矩</param>
        /// <param name="ia">特征值的平方根</param>
        /// <param name="ib">特征值的平方根</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsRegion2nd(BradadexRegions regSrc, ref double[] m11, ref double[] m20,
            ref double[] m02, ref double[] ia, ref double[] ib)
        {
            IntPtr ptrM11 = IntPtr.Zero;
            IntPtr ptrM20 = IntPtr.Zero;
            IntPtr ptrM02 = IntPtr.Zero;
            IntPtr ptrIa = IntPtr.Zero;
            IntPtr ptrIb = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // Five empty outputs are kept if the call fails or reports no regions.
            m11 = new double[0];
            m20 = new double[0];
            m02 = new double[0];
            ia = new double[0];
            ib = new double[0];
            // m11, m20 and m02 are second-order moments. ia and ib come back as separate parallel
            // arrays of the same length regionCount.
            int errorCode = RegionApi.bradadexMomentsRegion2nd(ref regSrcStruct, ref ptrM11, ref ptrM20, ref ptrM02, ref ptrIa,
                ref ptrIb, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                m11 = new double[regionCount];
                m20 = new double[regionCount];
                m02 = new double[regionCount];
                ia = new double[regionCount];
                ib = new double[regionCount];
                if (regionCount != 0)
                {
                    // Every buffer is read as doubles, with index i in all five arrays describing
                    // one region.
                    m11 = MarshalTool.MarshalPtrToStructArray<double>(ptrM11, regionCount).ToArray();
                    m20 = MarshalTool.MarshalPtrToStructArray<double>(ptrM20, regionCount).ToArray();
                    m02 = MarshalTool.MarshalPtrToStructArray<double>(ptrM02, regionCount).ToArray();
                    ia = MarshalTool.MarshalPtrToStructArray<double>(ptrIa, regionCount).ToArray();
                    ib = MarshalTool.MarshalPtrToStructArray<double>(ptrIb, regionCount).ToArray();
                    // The five releases follow the five copies. errorCode keeps only the last
                    // one's status.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM11);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM20);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM02);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrIa);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrIb);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 区域二阶矩的不变性(double)
        /// static Error bradadexMomentsRegion2ndInvar(const BradadexRegion& regSrc,double* m11,double* m20,double* m02,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="m11">区域二阶矩的不变性</param>
        /// <param name="m20">区域二阶矩的不变性</param>
        /// <param name="m02">区域二阶矩的不变性</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsRegion2ndInvar(BradadexRegions regSrc, ref double[] m11, ref double[] m20,
            ref double[] m02)
        {
            IntPtr ptrM11 = IntPtr.Zero;
            IntPtr ptrM20 = IntPtr.Zero;
            IntPtr ptrM02 = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The three outputs start empty and stay so unless the gate below passes.
            m11 = new double[0];
            m20 = new double[0];
            m02 = new double[0];
            int errorCode =
                RegionApi.bradadexMomentsRegion2ndInvar(ref regSrcStruct, ref ptrM11, ref ptrM20, ref ptrM02, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                m11 = new double[regionCount];
                m20 = new double[regionCount];
                m02 = new double[regionCount];
                if (regionCount != 0)
                {
                    // Each invariant moment array is filled from its own buffer, with regionCount
                    // entries each.
                    m11 = MarshalTool.MarshalPtrToStructArray<double>(ptrM11, regionCount).ToArray();
                    m20 = MarshalTool.MarshalPtrToStructArray<double>(ptrM20, regionCount).ToArray();
                    m02 = MarshalTool.MarshalPtrToStructArray<double>(ptrM02, regionCount).ToArray();
                    // The buffers are released after copying, and errorCode is overwritten each
                    // time.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM11);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM20);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM02);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域二阶矩的相对不变性，该不变性对区域着色处理因子保持不变(double)
        /// static Error bradadexMomentsRegion2ndRelInvar(const BradadexRegion& regSrc,double* phi1,double* phi2,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="phi1">输出值1</param>
        /// <param name="phi2">输出值2</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsRegion2ndRelInvar(BradadexRegions regSrc, ref double[] phi1, ref double[] phi2)
        {
            IntPtr ptrPhi1 = IntPtr.Zero;
            IntPtr ptrPhi2 = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // Both outputs start empty.
            phi1 = new double[0];
            phi2 = new double[0];
            // Two parallel double buffers and one count come back, one pair of values per region.
            int errorCode = RegionApi.bradadexMomentsRegion2ndRelInvar(ref regSrcStruct, ref ptrPhi1, ref ptrPhi2, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                phi1 = new double[regionCount];
                phi2 = new double[regionCount];
                if (regionCount != 0)
                {
                    // phi1 and phi2 share index i for the same region.
                    phi1 = MarshalTool.MarshalPtrToStructArray<double>(ptrPhi1, regionCount).ToArray();
                    phi2 = MarshalTool.MarshalPtrToStructArray<double>(ptrPhi2, regionCount).ToArray();
                    // The releases overwrite errorCode, so the copy path returns the last
                    // release's status.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrPhi1);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrPhi2);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 区域三阶矩(double)
        /// static Error bradadexMomentsRegion3rd(const BradadexRegion& regSrc,double* m21,double* m12,double* m03,double* m30,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="m21">三阶矩</param>
        /// <param name="m12">三阶矩</param>
        /// <param name="m03">三阶矩</param>
        /// <param name="m30">三阶矩</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsRegion3rd(BradadexRegions regSrc, ref double[] m21, ref double[] m12,
            ref double[] m03, ref double[] m30)
        {
            int regionCount = 0;
            // ptrM12 is declared before ptrM21, but the call passes them in the order m21, m12,
            // m03, m30. Each pointer is matched by name, so declaration order does not matter.
            IntPtr ptrM12 = IntPtr.Zero;
            IntPtr ptrM21 = IntPtr.Zero;
            IntPtr ptrM03 = IntPtr.Zero;
            IntPtr ptrM30 = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            m21 = new double[0];
            m12 = new double[0];
            m03 = new double[0];
            m30 = new double[0];
            int errorCode =
                RegionApi.bradadexMomentsRegion3rd(ref regSrcStruct, ref ptrM21, ref ptrM12, ref ptrM03, ref ptrM30, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                m21 = new double[regionCount];
                m12 = new double[regionCount];
                m03 = new double[regionCount];
                m30 = new double[regionCount];
                if (regionCount != 0)
                {
                    // Every array gets regionCount doubles from the buffer of the same name.
                    m21 = MarshalTool.MarshalPtrToStructArray<double>(ptrM21, regionCount).ToArray();
                    m12 = MarshalTool.MarshalPtrToStructArray<double>(ptrM12, regionCount).ToArray();
                    m03 = MarshalTool.MarshalPtrToStructArray<double>(ptrM03, regionCount).ToArray();
                    m30 = MarshalTool.MarshalPtrToStructArray<double>(ptrM30, regionCount).ToArray();
                    // The four releases follow the copies, and errorCode ends with the last one.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM21);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM12);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM03);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrM30);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 区域三阶矩的不变性(double)
        /// static Error bradadexMomentsRegion3rdInvar(const BradadexRegion& regSrc,double* m21,double* m12,double* m03,double* m30,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="m21">三阶矩的不变性</param>
        /// <param name="m12">三阶矩的不变性</param>
        /// <param name="m03">三阶矩的不变性</param>
        /// <param name="m30">三阶矩的不变性</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsRegion3rdInvar(BradadexRegions regSrc, ref double[] m21, ref double[] m12,
            ref double[] m03, ref double[] m30)
        {
            IntPtr ptrM21 = IntPtr.Zero;
            IntPtr ptrM12 = IntPtr.Zero;
            IntPtr ptrM03 = IntPtr.Zero;
            IntPtr ptrM30 = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // nums plays the same role as regionCount in the other moment methods.
            int nums = 0;
            m21 = new double[0];
            m12 = new double[0];
            m03 = new double[0];
            m30 = new double[0];
            int errorCode = RegionApi.bradadexMomentsRegion3rdInvar(ref regSrcStruct, ref ptrM21, ref ptrM12, ref ptrM03,
                ref ptrM30, ref nums);
            // The single & evaluates both comparisons without short-circuiting. Since both are
            // plain comparisons with no side effects, the outcome equals that of &&.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK & nums > 0)
            {
                m21 = new double[nums];
                m12 = new double[nums];
                m03 = new double[nums];
                m30 = new double[nums];
                // Each array is filled from its matching buffer with nums doubles.
                m21 = MarshalTool.MarshalPtrToStructArray<double>(ptrM21, nums).ToArray();
                m12 = MarshalTool.MarshalPtrToStructArray<double>(ptrM12, nums).ToArray();
                m03 = MarshalTool.MarshalPtrToStructArray<double>(ptrM03, nums).ToArray();
                m30 = MarshalTool.MarshalPtrToStructArray<double>(ptrM30, nums).ToArray();
                // The releases overwrite errorCode, so the copy path returns the last release's
                // status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrM21);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrM12);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrM03);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrM30);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域中心距，二维高阶矩(double)
        /// static Error bradadexMomentsRegionCentral(const BradadexRegion& regSrc,double* psi1,double* psi2,double* psi3,double* psi4,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="psi1">二维高阶矩</param>
        /// <param name="psi2">二维高阶矩</param>
        /// <param name="psi3">二维高阶矩</param>
        /// <param name="psi4">二维高阶矩</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsRegionCentral(BradadexRegions regSrc, ref double[] psi1, ref double[] psi2,
            ref double[] psi3, ref double[] psi4)
        {
            IntPtr ptrPsi1 = IntPtr.Zero;
            IntPtr ptrPsi2 = IntPtr.Zero;
            IntPtr ptrPsi3 = IntPtr.Zero;
            IntPtr ptrPsi4 = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            int nums = 0;
            psi1 = new double[0];
            psi2 = new double[0];
            psi3 = new double[0];
            psi4 = new double[0];
            // Four double buffers and a shared count nums come back through ref.
            int errorCode = RegionApi.bradadexMomentsRegionCentral(ref regSrcStruct, ref ptrPsi1, ref ptrPsi2, ref ptrPsi3, ref ptrPsi4, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                psi1 = new double[nums];
                psi2 = new double[nums];
                psi3 = new double[nums];
                psi4 = new double[nums];
                // psi1 to psi4 are read in the same order as the buffers were returned, each with
                // nums entries.
                psi1 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi1, nums).ToArray();
                psi2 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi2, nums).ToArray();
                psi3 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi3, nums).ToArray();
                psi4 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi4, nums).ToArray();
                // The release results are ignored here, so this method returns the status of the
                // moment call itself.
                RegionApi.bradadexClearRegionTuple(ptrPsi1);
                RegionApi.bradadexClearRegionTuple(ptrPsi2);
                RegionApi.bradadexClearRegionTuple(ptrPsi3);
                RegionApi.bradadexClearRegionTuple(ptrPsi4);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域中心距不变性，二维高阶矩(double)
        /// static Error bradadexMomentsRegionCentralInvar(const BradadexRegion& regSrc,double* psi1,double* psi2,double* psi3,double* psi4,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="psi1">二维高阶矩</param>
        /// <param name="psi2">二维高阶矩</param>
        /// <param name="psi3">二维高阶矩</param>
        /// <param name="psi4">二维高阶矩</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsRegionCentralInvar(BradadexRegions regSrc, ref double[] psi1, ref double[] psi2,
            ref double[] psi3, ref double[] psi4)
        {
            IntPtr ptrPsi1 = IntPtr.Zero;
            IntPtr ptrPsi2 = IntPtr.Zero;
            IntPtr ptrPsi3 = IntPtr.Zero;
            IntPtr ptrPsi4 = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            int nums = 0;
            psi1 = new double[0];
            psi2 = new double[0];
            psi3 = new double[0];
            psi4 = new double[0];
            // The invariant version has the same shape as bradadexMomentsRegionCentral: four
            // buffers and one count.
            int errorCode = RegionApi.bradadexMomentsRegionCentralInvar(ref regSrcStruct, ref ptrPsi1, ref ptrPsi2, ref ptrPsi3, ref ptrPsi4, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                psi1 = new double[nums];
                psi2 = new double[nums];
                psi3 = new double[nums];
                psi4 = new double[nums];
                // Each psi array gets nums doubles from its own buffer.
                psi1 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi1, nums).ToArray();
                psi2 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi2, nums).ToArray();
                psi3 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi3, nums).ToArray();
                psi4 = MarshalTool.MarshalPtrToStructArray<double>(ptrPsi4, nums).ToArray();
                // The release statuses are discarded, so the returned code is the moment call's.
                RegionApi.bradadexClearRegionTuple(ptrPsi1);
                RegionApi.bradadexClearRegionTuple(ptrPsi2);
                RegionApi.bradadexClearRegionTuple(ptrPsi3);
                RegionApi.bradadexClearRegionTuple(ptrPsi4);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算Rectangleness值（float)
        /// static Error bradadexRectangularity(const BradadexRegion& regSrc,float* rectangularityy,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="rectangularityy">Rectangleness值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRectangularity(BradadexRegions regSrc, ref float[] rectangularityy)
        {
            IntPtr ptrRectanularityy = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            int regionCount = 0;
            // This empty array is what the caller sees when the call fails or reports no regions.
            rectangularityy = new float[0];
            // One float value comes back per region.
            int errorCode = RegionApi.bradadexRectangularity(ref regSrcStruct, ref ptrRectanularityy, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                rectangularityy = new float[regionCount];
                // The float buffer is read into a new array that replaces the preallocated one.
                rectangularityy = MarshalTool.MarshalPtrToStructArray<float>(ptrRectanularityy, regionCount).ToArray();
                // The release overwrites errorCode, so the copy path returns the release status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRectanularityy);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的高度和宽度之比(double)
        /// static Error bradadexHeightWidthRatio(const BradadexRegion& regSrc,int* height,int* width,double* ratio,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="height">区域的高度</param>
        /// <param name="width">输出区域的宽度</param>
        /// <param name="ratio">区域的高度和宽度之比</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexHeightWidthRatio(BradadexRegions regSrc, ref int[] height, ref int[] width,
            ref double[] ratio)
        {
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            IntPtr ptrHeight = IntPtr.Zero;
            IntPtr ptrWidth = IntPtr.Zero;
            IntPtr ptrRatio = IntPtr.Zero;
            int nums = 0;
            height = new int[0];
            width = new int[0];
            ratio = new double[0];
            // height and width come back as int buffers, and ratio as a double buffer, all with
            // nums entries.
            int errorCode =
                RegionApi.bradadexHeightWidthRatio(ref regSrcStruct, ref ptrHeight, ref ptrWidth, ref ptrRatio, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                height = new int[nums];
                width = new int[nums];
                ratio = new double[nums];
                // Each buffer is read with its own element type. Per the param docs a region 20
                // high and 40 wide would give height 20, width 40 and ratio 0.5.
                height = MarshalTool.MarshalPtrToStructArray<int>(ptrHeight, nums).ToArray();
                width = MarshalTool.MarshalPtrToStructArray<int>(ptrWidth, nums).ToArray();
                ratio = MarshalTool.MarshalPtrToStructArray<double>(ptrRatio, nums).ToArray();
                // The three releases follow the copies, and errorCode ends with the last one.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrHeight);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrWidth);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRatio);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建圆(double)
        /// static Error bradadexGenCircle(BradadexRegion* regDst,const double* row,const double* column,const double* radius,int num);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="row">圆的中心位置的行坐标</param>
        /// <param name="column">圆的中心位置的列坐标</param>
        /// <param name="radius">圆的半径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenCircle(ref BradadexRegions regDst, double[] row, double[] column, double[] radius)
        {
            //入参检查
            if (row == null || column == null || radius == null)
            {
                // Null arrays return before the region struct is taken, so regDst is left
                // untouched.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (row.Length < 1 || column.Length < 1 || radius.Length < 1)
            {
                // Empty arrays are rejected as null pointers, protecting the ref row[0] used
                // below.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The circle count is row.Length, and the native side reads that many entries from
            // column and radius too. Two circles need two entries in each of the three arrays.
            int errorCode = RegionApi.bradadexGenCircle(ref regDstStruct, ref row[0], ref column[0], ref radius[0],
                row.Length);
            // The created circles reach regDst through Update.
            regDst.Update(regDstStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建椭圆(double)
        /// static Error bradadexGenEllipse(BradadexRegion* regDst,const double* row,const double* column,const double* phi,const double* radius1,const double* radius2,int num);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="row">椭圆中心的行坐标</param>
        /// <param name="column">椭圆中心的列坐标</param>
        /// <param name="phi">椭圆主轴与X轴的夹角之半</param>
        /// <param name="radius1">椭圆的长轴</param>
        /// <param name="radius2">椭圆的短轴</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenEllipse(ref BradadexRegions regDst, double[] row, double[] column, double[] phi,
            double[] radius1, double[] radius2)
        {
            // The struct is taken before the guards, but an early return skips Update, so regDst
            // is left as it was.
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            if (row == null || column == null || phi == null || radius1 == null || radius2 == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (row.Length < 1 || column.Length < 1 || phi.Length < 1 || radius1.Length < 1 || radius2.Length < 1)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            // row.Length is the ellipse count for all five arrays, each passed as a ref to its
            // first element.
            int errorCode = RegionApi.bradadexGenEllipse(ref regDstStruct, ref row[0], ref column[0], ref phi[0],
                ref radius1[0], ref radius2[0], row.Length);
            // The created ellipses reach regDst through Update.
            regDst.Update(regDstStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的最小外接圆(double)
        /// static Error bradadexSmallestCircle(const BradadexRegion& regSrc,double* row,double* column,double* radius,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row">最小外接圆的圆心坐标</param>
        /// <param name="column">最小外接圆的圆心坐标</param>
        /// <param name="radius">最小外接圆的圆半径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexSmallestCircle(BradadexRegions regSrc, ref double[] row, ref double[] column,
            ref double[] radius)
        {
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            IntPtr ptrRow = IntPtr.Zero;
            IntPtr ptrColumn = IntPtr.Zero;
            IntPtr ptrRadius = IntPtr.Zero;
            int regionCount = 0;
            row = new double[0];
            column = new double[0];
            // The outputs start empty and stay so unless the gate below passes.
            radius = new double[0];
            // Centre row, column and radius come back as three double buffers, one entry per
            // region.
            int errorCode = RegionApi.bradadexSmallestCircle(ref regSrcStruct, ref ptrRow, ref ptrColumn, ref ptrRadius, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                // The helper's arrays are assigned directly, with no preallocation step in this
                // method.
                row = MarshalTool.MarshalPtrToStructArray<double>(ptrRow, regionCount).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(ptrColumn, regionCount).ToArray();
                radius = MarshalTool.MarshalPtrToStructArray<double>(ptrRadius, regionCount).ToArray();
                // The releases overwrite errorCode, so the copy path returns the last release's
                // status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRow);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRadius);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域内切圆(double)
        /// static Error bradadexInnerCircle(const BradadexRegion& regSrc,double* row,double* column,double* radius,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row">内切圆的圆心坐标</param>
        /// <param name="column">内切圆的圆心坐标</param>
        /// <param name="radius">内切圆的圆半径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexInnerCircle(BradadexRegions regSrc, ref double[] row, ref double[] column,
            ref double[] radius)
        {
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            IntPtr ptrRow = IntPtr.Zero;
            IntPtr ptrColumn = IntPtr.Zero;
            IntPtr ptrRadius = IntPtr.Zero;
            int regionCount = 0;
            row = new double[0];
            column = new double[0];
            // Empty outputs remain on failure or when no regions are reported.
            radius = new double[0];
            // Three double buffers, one entry per region, come back through ref.
            int errorCode = RegionApi.bradadexInnerCircle(ref regSrcStruct, ref ptrRow, ref ptrColumn, ref ptrRadius, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                // Index i of row, column and radius together describe the inner circle of region
                // i.
                row = MarshalTool.MarshalPtrToStructArray<double>(ptrRow, regionCount).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(ptrColumn, regionCount).ToArray();
                radius = MarshalTool.MarshalPtrToStructArray<double>(ptrRadius, regionCount).ToArray();
                // The releases follow the copies. errorCode keeps the last release's status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRow);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRadius);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域形状特征值(double)
        /// static Error bradadexRegionFeatures(const BradadexRegion& regSrc,ERegionType features,double* value,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="features">区域形状特征值</param>
        /// <param name="value">输出区域的特征操作的结果</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRegionFeatures(BradadexRegions regSrc, ERegionType features, ref double[] value)
        {
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            IntPtr ptrFeature = IntPtr.Zero;
            int valueCount = 0;
            // The single feature is wrapped in a one-element int array and copied to unmanaged
            // memory, and the native call receives a count of 1.
            IntPtr ptrShapeStru = MarshalTool.MarshalStructArrayToPtr(new int[] {(int)features},1);
            value = new double[0];
            // The feature block is passed as a raw pointer, and the result buffer and its length
            // come back through ref.
            int errorCode = RegionApi.bradadexRegionFeatures(ref regSrcStruct, ptrShapeStru, 1, ref ptrFeature, ref valueCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && valueCount > 0)
            {
                if (valueCount != 0)
                {
                    // valueCount can exceed 1, with one value per region for the single requested
                    // feature.
                    value = MarshalTool.MarshalPtrToStructArray<double>(ptrFeature, valueCount).ToArray();
                    // The result buffer is released once copied, and errorCode then holds the
                    // release status.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrFeature);
                }
            }
            // The feature block is freed after the native call on every path that created it,
            // whether the call succeeded or not.
            Marshal.FreeHGlobal(ptrShapeStru);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域形状特征值(double)
        /// static Error bradadexRegionFeatures(const BradadexRegion& regSrc,ERegionType features,double* value,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="features">区域形状特征值</param>
        /// <param name="value">输出区域的特征操作的结果</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRegionFeatures(BradadexRegions regSrc, ERegionType[] features, ref double[] value)
        {
            // A null or empty feature list is rejected with CONTROL_VALUE before any unmanaged
            // memory is made.
            if (features == null || features.Length < 1)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_CONTROL_VALUE;
            }
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            IntPtr ptrFeature = IntPtr.Zero;
            int valueCount = 0;
            // The enum array is converted to ints, so st[i] is the int value of features[i].
            int[] st = new int[features.Length];
            for (int i = 0; i < features.Length; i++)
            {
                st[i] = (int)features[i];
            }
            // The int array is copied into unmanaged memory, with features.Length entries.
            IntPtr ptrShapeStru = MarshalTool.MarshalStructArrayToPtr(st,features.Length);
            value = new double[0];
            // The native side returns valueCount values for features.Length features over all regions.
            // The layout of value is decided by the native call.
            int errorCode = RegionApi.bradadexRegionFeatures(ref regSrcStruct, ptrShapeStru, features.Length, ref ptrFeature, ref valueCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && valueCount > 0)
            {
                if (valueCount != 0)
                {
                    // valueCount doubles are read, whatever layout the native side used to arrange
                    // them.
                    value = MarshalTool.MarshalPtrToStructArray<double>(ptrFeature, valueCount).ToArray();
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrFeature);
                }
            }
            // The feature block is freed after the call whatever the status, so it does not
            // outlive this method.
            Marshal.FreeHGlobal(ptrShapeStru);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 合并区域(追加)
        /// static Error bradadexConcatRegion(const BradadexRegion& regSrc1,const BradadexRegion& regSrc2,BradadexRegion* regConcat);
        /// </summary>
        /// <param name="regSrc1">输入区域</param>
        /// <param name="regSrc2">输入区域</param>
        /// <param name="regConcat">输出区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexConcatRegion(BradadexRegions regSrc1, BradadexRegions regSrc2, ref BradadexRegions regConcat)
        {
            BradadexRegionStruct regSrcStruct1 = regSrc1.GetRegionStruct();
            BradadexRegionStruct regSrcStruct2 = regSrc2.GetRegionStruct();
            // regConcat is the destination. Both sources are only read.
            BradadexRegionStruct regDstStruct = regConcat.GetRegionStruct();
            // The two sources are passed in order, regSrc1 then regSrc2, and the destination
            // struct receives the combined set.
            int errorCode = RegionApi.bradadexConcatRegion(ref regSrcStruct1, ref regSrcStruct2, ref regDstStruct);
            regConcat.Update(regDstStruct);
            // Each source is kept alive separately until the native call and Update are done.
            GC.KeepAlive(regSrc1);
            GC.KeepAlive(regSrc2);
            regSrc1.isDipose = false;
            regSrc2.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用圆形结构元素对区域进行膨胀变换
        /// static Error bradadexDilationCircle(const BradadexRegion& regSrc,BradadexRegion* regDst,float radius);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="radius">半径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexDilationCircle(BradadexRegions regSrc, ref BradadexRegions regDst, float radius)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // radius is a float forwarded unchanged. The dilated result goes into the destination
            // struct.
            errorCode = RegionApi.bradadexDilationCircle(ref regSrcStruct, ref regDstStruct, radius);
            // The dilated region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用圆形结构元素腐蚀区域
        /// static Error bradadexErosionCircle(const BradadexRegion& regSrc,BradadexRegion* regDst,float radius);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="radius">半径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexErosionCircle(BradadexRegions regSrc, ref BradadexRegions regDst, float radius)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The erosion radius is a float passed as given.
            errorCode = RegionApi.bradadexErosionCircle(ref regSrcStruct, ref regDstStruct, radius);
            // The eroded region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用圆形结构元素对区域进行开运算
        /// static Error bradadexOpeningCircle(const BradadexRegion& regSrc,BradadexRegion* regDst,float radius);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="radius">半径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexOpeningCircle(BradadexRegions regSrc, ref BradadexRegions regDst, float radius)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The opening radius is forwarded as a float without a check.
            errorCode = RegionApi.bradadexOpeningCircle(ref regSrcStruct, ref regDstStruct, radius);
            // The opened region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用圆形结构元素对区域进行闭运算
        /// static Error bradadexClosingCircle(const BradadexRegion& regSrc,BradadexRegion* regDst,float radius);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="radius">半径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexClosingCircle(BradadexRegions regSrc, ref BradadexRegions regDst, float radius)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The closing radius is a float passed through unchanged.
            errorCode = RegionApi.bradadexClosingCircle(ref regSrcStruct, ref regDstStruct, radius);
            // The closed region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用矩形结构元素对一个区域进行膨胀变换
        /// static Error bradadexDilationRectangle1(const BradadexRegion& regSrc,BradadexRegion* regDst,int sWidth,int sHeight);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="sWidth">宽；sWidth为偶数时分配宽度(sWidth-2)/2给中心左侧，(sWidth-2)/2+1给中心右侧</param>
        /// <param name="sHeight">高；sHeight为偶数时分配高度(sHeight-2)/2给中心上侧，(sHeight-2)/2+1给中心下侧</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexDilationRectangle1(BradadexRegions regSrc, ref BradadexRegions regDst, int sWidth, int sHeight)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // sWidth and sHeight are the structuring element's size. By the split rule in the
            // param docs, sWidth 6 gives (6-2)/2 = 2 columns left of centre and 3 to the right.
            errorCode = RegionApi.bradadexDilationRectangle1(ref regSrcStruct, ref regDstStruct, sWidth, sHeight);
            // The dilated region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用矩形结构元素对一个区域进行腐蚀变换
        /// static Error bradadexErosionRectangle1(const BradadexRegion& regSrc,BradadexRegion* regDst,int sWidth,int sHeight);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="sWidth">宽；sWidth为偶数时分配宽度(sWidth-2)/2给中心左侧，(sWidth-2)/2+1给中心右侧</param>
        /// <param name="sHeight">高；sHeight为偶数时分配高度(sHeight-2)/2给中心上侧，(sHeight-2)/2+1给中心下侧</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexErosionRectangle1(BradadexRegions regSrc, ref BradadexRegions regDst, int sWidth, int sHeight)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The element size is forwarded as two ints and uses the same even-size split as the
            // dilation.
            errorCode = RegionApi.bradadexErosionRectangle1(ref regSrcStruct, ref regDstStruct, sWidth, sHeight);
            // The eroded region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用矩形结构元素对一个区域进行开运算
        /// static Error bradadexOpeningRectangle1(const BradadexRegion& regSrc,BradadexRegion* regDst,int sWidth,int sHeight);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="sWidth">宽；sWidth为偶数时分配宽度(sWidth-2)/2给中心左侧，(sWidth-2)/2+1给中心右侧</param>
        /// <param name="sHeight">高；sHeight为偶数时分配高度(sHeight-2)/2给中心上侧，(sHeight-2)/2+1给中心下侧</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexOpeningRectangle1(BradadexRegions regSrc, ref BradadexRegions regDst, int sWidth, int sHeight)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // sWidth and sHeight are forwarded unchanged to the native opening.
            errorCode = RegionApi.bradadexOpeningRectangle1(ref regSrcStruct, ref regDstStruct, sWidth, sHeight);
            // The opened region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 用矩形结构元素对一个区域进行闭运算
        /// static Error bradadexClosingRectangle1(const BradadexRegion& regSrc,BradadexRegion* regDst,int sWidth,int sHeight);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="sWidth">宽；sWidth为偶数时分配宽度(sWidth-2)/2给中心左侧，(sWidth-2)/2+1给中心右侧</param>
        /// <param name="sHeight">高；sHeight为偶数时分配高度(sHeight-2)/2给中心上侧，(sHeight-2)/2+1给中心下侧</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexClosingRectangle1(BradadexRegions regSrc, ref BradadexRegions regDst, int sWidth, int sHeight)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The closing uses the same rectangular element sizes as the other rectangle
            // operations.
            errorCode = RegionApi.bradadexClosingRectangle1(ref regSrcStruct, ref regDstStruct, sWidth, sHeight);
            // The closed region reaches regDst through Update.
            regDst.Update(regDstStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 选取灰度阈值范围内的区域
        /// static Error bradadexThresholdDomain(BradadexImage* image,const BradadexRegion* domain,BradadexRegion* regDst,int minGray,int maxGray);
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="domain">定义域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="minGray">最小灰度值</param>
        /// <param name="maxGray">最大灰度值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexThresholdDomain(BradadexImage image, BradadexRegions domain, 
            ref BradadexRegions regDst, int minGray, int maxGray)
        {
            // A null domain is replaced with a new empty BradadexRegions, so the native call always
            // gets a valid pointer. What an empty domain means is decided natively.
            if (domain == null) domain = new BradadexRegions(); 
            IntPtr ptrDomain;
            int errorCode = -1;
            // The destination struct is taken before the domain is marshalled. The order of these
            // two steps does not matter.
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            BradadexRegionStruct regDomainStruct = domain.GetRegionStruct();
            // The domain goes to native code as a pointer to a marshalled struct copy, matching
            // the const BradadexRegion* parameter. That memory is freed right after the call.
            ptrDomain = MarshalTool.MarshalStructureToPtr(regDomainStruct);

            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            // minGray and maxGray are forwarded as ints, and the image goes by ref.
            errorCode = RegionApi.bradadexThresholdDomain(ref imgStcSrc, ptrDomain, ref regDstStruct, minGray, maxGray);
            Marshal.FreeHGlobal(ptrDomain);
            // The image and destination are written back after the domain block is freed. Neither
            // depends on that block.
            image.Update(imgStcSrc);
            regDst.Update(regDstStruct);
            // The domain object, possibly the empty one made above, stays alive past the native
            // call and the free.
            GC.KeepAlive(domain);
            domain.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建区域控制句柄
        /// static void* bradadexCreateRegionHandle(int imgWidth, int imgHeight);
        /// </summary>
        /// <param name="imgWidth">图片宽度 废弃</param>
        /// <param name="imgHeight">图片高度废弃</param>
        [Obsolete("该接口已弃用")]
        public IntPtr bradadexCreateRegionHandle(int imgWidth, int imgHeight)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// 释放区域控制句柄
        /// static Error bradadexReleaseRegionHandle(void* handle);
        /// </summary>
        /// <returns>函数执行返回结果码</returns>
        [Obsolete("该接口已弃用")]
        private ErrorInfoEnum bradadexReleaseRegionHandle(ref IntPtr handle)
        {
            return ErrorInfoEnum.BRADADEX_SYS_OK;
        }

        /// <summary>
        /// 重置区域控制句柄
        /// static Error bradadexResetRegionHandle(void* handle);
        /// </summary>
        /// <param name="handle">句柄 废弃</param>
        /// <returns>函数执行返回结果码</returns>
        [Obsolete("该接口已弃用")]
        public ErrorInfoEnum bradadexResetRegionHandle(IntPtr handle)
        {
            return ErrorInfoEnum.BRADADEX_SYS_OK;
        }

        /// <summary>
        /// 创建空区域
        /// static Error bradadexCreateEmptyRegion(BradadexRegion* regObj);
        /// </summary>
        /// <param name="regObj">区域</param> 
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexCreateEmptyRegion(ref BradadexRegions regObj)
        {
            BradadexRegionStruct regStruct = regObj.GetRegionStruct();
            int errorCode = RegionApi.bradadexCreateEmptyRegion(ref regStruct);
            regObj.Update(regStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 选中方差大于阈值的图像区域
        /// static Error bradadexVarThresholdDomain(BradadexImage* image,const BradadexRegion* domain,BradadexRegion* regDst,int maskWidth,int maskHeight,double stdDevScale,int absThreshold,ESeparateLighType lightOrDark);
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="domain">定义域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="maskWidth">掩膜宽</param>
        /// <param name="maskHeight">掩膜高</param>
        /// <param name="stdDevScale">标准差分系数</param>
        /// <param name="absThreshold">绝度阈值</param>
        /// <param name="lightOrDark">阈值方式</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexVarThresholdDomain(ref BradadexImage image, BradadexRegions domain, ref BradadexRegions regDst,
            int maskWidth, int maskHeight, double stdDevScale, int absThreshold, ESeparateLighType lightOrDark)
        {
            // A null domain becomes a fresh empty region here, in the same way as in the other
            // threshold methods.
            if(null == domain)domain = new BradadexRegions();
            IntPtr ptrDomain;
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            BradadexRegionStruct regDomainStruct = domain.GetRegionStruct();
            // The domain struct is copied to an unmanaged block, which is freed only after the
            // native call and both Updates.
            ptrDomain = MarshalTool.MarshalStructureToPtr(regDomainStruct);
            int errorCode = -1;
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            // The mask size, stdDevScale and absThreshold are forwarded unchanged, and lightOrDark
            // is sent as its int value.
            errorCode = RegionApi.bradadexVarThresholdDomain(ref imgStcSrc, ptrDomain, ref regDstStruct, maskWidth, maskHeight,
                stdDevScale, absThreshold, (int)lightOrDark);
            regDst.Update(regDstStruct);
            // image is a ref parameter here, and its struct is written back after the destination.
            image.Update(imgStcSrc);
            // The domain block is released after the Updates. What matters is that this happens
            // after the native call has returned.
            Marshal.FreeHGlobal(ptrDomain);
            GC.KeepAlive(domain);
            domain.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 使用局部阈值分割
        /// static Error bradadexLocalThresholdDomain(BradadexImage* image,const BradadexRegion* domain,BradadexRegion* regDst,int maskWidth,int maskHeight,double stdDevScale,ESeparateLighType lightOrDark);
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="domain">定义域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="maskWidth">掩膜宽</param>
        /// <param name="maskHeight">掩膜高</param>
        /// <param name="stdDevScale">标准差分系数</param>
        /// <param name="lightOrDark">阈值方式</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexLocalThresholdDomain(BradadexImage image, BradadexRegions domain, ref BradadexRegions regDst,
            int maskWidth, int maskHeight, double stdDevScale, ESeparateLighType lightOrDark)
        {
            // A missing domain is replaced by an empty region object before marshalling.
            if (null == domain) domain = new BradadexRegions();
            IntPtr ptrDomain;
            int errorCode = -1;
            BradadexRegionStruct regDomainStruct = domain.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The domain's struct is placed in unmanaged memory, and its address is what the
            // native call receives.
            ptrDomain = MarshalTool.MarshalStructureToPtr(regDomainStruct);

            BradadexImageStruct imgSrcStruct = image.GetImageStruct();
            // The mask size and stdDevScale go through as given, and lightOrDark as an int.
            errorCode = RegionApi.bradadexLocalThresholdDomain(ref imgSrcStruct, ptrDomain, ref regDstStruct, maskWidth, maskHeight,
                stdDevScale, (int)lightOrDark);
            // The image and the thresholded region are written back before the domain block is
            // freed.
            image.Update(imgSrcStruct);
            regDst.Update(regDstStruct);
            // The unmanaged domain copy is released once nothing reads it any more.
            Marshal.FreeHGlobal(ptrDomain);
            GC.KeepAlive(domain);
            domain.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 使用动态阈值分割
        /// static Error bradadexDynThresholdDomain(BradadexImage* imgOrig,BradadexImage* imgThreshold,const BradadexRegion* domain,BradadexRegion* regDst,int offset,ESeparateLighType lightOrDark);
        /// </summary>
        /// <param name="imgOrig">原始图像</param>
        /// <param name="imgThreshold">阈值化图像</param>
        /// <param name="domain">定义域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="offset">偏移值</param>
        /// <param name="lightOrDark">阈值方式</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexDynThresholdDomain(BradadexImage imgOrig, BradadexImage imgThreshold, BradadexRegions domain,
            ref BradadexRegions regDst, int offset, ESeparateLighType lightOrDark)
        {
            // A null domain is swapped for an empty region object.
            if (null == domain) domain = new BradadexRegions();
            int errorCode = -1;
            IntPtr ptrDomain;
            BradadexRegionStruct regDomainStruct = domain.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The domain goes to native code as a pointer to an unmanaged copy of its struct.
            ptrDomain = MarshalTool.MarshalStructureToPtr(regDomainStruct);

            BradadexImageStruct imgStcSrc = imgOrig.GetImageStruct();
            BradadexImageStruct imgStcThresh = imgThreshold.GetImageStruct();
            // Two images go by ref: the original and the threshold image. offset is an int and
            // lightOrDark an enum value.
            errorCode = RegionApi.bradadexDynThresholdDomain(ref imgStcSrc, ref imgStcThresh, ptrDomain, ref regDstStruct, offset,
                (int)lightOrDark);
            // The destination and both images are written back, since every one of them went by
            // ref.
            regDst.Update(regDstStruct);
            imgOrig.Update(imgStcSrc);
            imgThreshold.Update(imgStcThresh);
            // The domain block is freed after all three Updates.
            Marshal.FreeHGlobal(ptrDomain);
            GC.KeepAlive(domain);
            domain.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 提取亮暗区域
        /// static Error bradadexBinThresholdDomain(BradadexImage* image,const BradadexRegion* domain,BradadexRegion* regDst);
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="domain">定义域</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexBinThresholdDomain(BradadexImage image, BradadexRegions domain, ref BradadexRegions regDst)
        {
            // A null domain is replaced by an empty region object.
            if (null == domain) domain = new BradadexRegions();
            int errorCode = -1;
            IntPtr ptrDomain;
            BradadexRegionStruct regDomainStruct = domain.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The domain struct is marshalled into unmanaged memory for the const BradadexRegion*
            // parameter.
            ptrDomain = MarshalTool.MarshalStructureToPtr(regDomainStruct);

            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            // Besides the status, this threshold takes only the image, domain and destination.
            errorCode = RegionApi.bradadexBinThresholdDomain(ref imgStcSrc, ptrDomain, ref regDstStruct);
            // The destination region and then the image are written back.
            regDst.Update(regDstStruct);
            image.Update(imgStcSrc);
            // The domain block is freed after the Updates.
            Marshal.FreeHGlobal(ptrDomain);
            GC.KeepAlive(domain);
            domain.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 对图像灰度进行二值化
        /// static Error bradadexBinaryThresholdDomain(BradadexImage* image,const BradadexRegion* domain,BradadexRegion* regDst,ESeparatemethodType method,ESeparateLighType lightOrDark,int* usedThreshold);
        /// </summary>
        /// <param name="image">图像</param>
        /// <param name="domain">定义域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="method">方式类型</param>
        /// <param name="lightOrDark">阈值方式</param>
        /// <param name="usedThreshold">阈值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexBinaryThresholdDomain(BradadexImage image, BradadexRegions domain, ref BradadexRegions regDst,
            ESeparatemethodType method, ESeparateLighType lightOrDark, ref int usedThreshold)
        {
            // A null domain is replaced by an empty region object before marshalling.
            if (null == domain) domain = new BradadexRegions();

            int errorCode = -1;
            IntPtr ptrDomain;
            BradadexRegionStruct regDomainStruct = domain.GetRegionStruct();
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The domain becomes an unmanaged struct copy whose address is passed to native code.
            ptrDomain = MarshalTool.MarshalStructureToPtr(regDomainStruct);

            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            // method and lightOrDark travel as ints. usedThreshold is passed by ref, so the native
            // side writes the threshold it applied straight into the caller's variable.
            errorCode = RegionApi.bradadexBinaryThresholdDomain(ref imgStcSrc, ptrDomain, ref regDstStruct, (int)method, 
                (int)lightOrDark, ref usedThreshold);
            // The destination and the image are handed back, and usedThreshold needs no Update
            // because it was written in place.
            regDst.Update(regDstStruct);
            image.Update(imgStcSrc);
            // The domain block is released last, after both Updates.
            Marshal.FreeHGlobal(ptrDomain);
            GC.KeepAlive(domain);
            domain.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 情空区域中的数据
        /// static Error bradadexClearRegion(BradadexRegion* regObj);
        /// </summary>
        /// <param name="regObj">输入区域</param>
        /// <returns>函数执行返回结果码</returns>
        [Obsolete("该接口已弃用")]
        public ErrorInfoEnum bradadexClearRegion(BradadexRegions regObj)
        {
            return ErrorInfoEnum.BRADADEX_SYS_OK;
        }

        /// <summary>
        /// 获取区域的数量
        /// static Error bradadexCountRegion(const BradadexRegion& regSrc,int* number);
        /// </summary> 
        /// <param name="regSrc">输入区域</param>
        /// <param name="number">个数</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexCountRegion(BradadexRegions regSrc, ref int number)
        {
            BradadexRegionStruct regStruct = regSrc.GetRegionStruct();
            // The native side writes the region count straight into the caller's number, and
            // regSrc is not written back.
            int errorCode = RegionApi.bradadexCountRegion(ref regStruct, ref number);
            // regSrc is kept alive until the count has been produced.
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算椭圆轴的长度和方向（float)
        /// static Error bradadexEllipticAxis(const BradadexRegion& regSrc,double* ra,double* rb,double* phi,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="ra">椭圆最大半径</param>
        /// <param name="rb">椭圆最小半径</param>
        /// <param name="phi">圆方向</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexEllipticAxis(BradadexRegions regSrc, ref double[] ra, ref double[] rb, ref double[] phi)
        {
            IntPtr ptrRa = IntPtr.Zero; 
            IntPtr ptrRb = IntPtr.Zero;
            IntPtr ptrPhi = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The three outputs start empty.
            ra = new double[0];
            rb = new double[0];
            phi = new double[0];
            // ra, rb and phi come back as three double buffers, one entry per region.
            int errorCode = RegionApi.bradadexEllipticAxis(ref regSrcStruct, ref ptrRa, ref ptrRb, ref ptrPhi, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                ra = new double[regionCount];
                rb = new double[regionCount];
                phi = new double[regionCount];
                // Index i of ra, rb and phi belong to the same region.
                ra = MarshalTool.MarshalPtrToStructArray<double>(ptrRa, regionCount).ToArray();
                rb = MarshalTool.MarshalPtrToStructArray<double>(ptrRb, regionCount).ToArray();
                phi = MarshalTool.MarshalPtrToStructArray<double>(ptrPhi, regionCount).ToArray();
                // The releases overwrite errorCode, so the copy path returns the last release's
                // status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRa);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRb);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrPhi);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 几何特征原语，如长度/宽度、紧凑度和偏心率(float)
        /// static Error bradadexEccentricity(const BradadexRegion& regSrc,double* anisometry,double* bulkiness,double* structureFactor,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="anisometry">长宽比</param>
        /// <param name="bulkiness">紧凑度</param>
        /// <param name="structureFactor">结构因子</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexEccentricity(BradadexRegions regSrc, ref double[] anisometry, ref double[] bulkiness,
            ref double[] structureFactor)
        {
            IntPtr ptrAnisometry = IntPtr.Zero;
            IntPtr ptrBulkiness = IntPtr.Zero;
            IntPtr ptrStructureFactor = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            int regionCount = 0;
            // Empty outputs stand ready for the failure and zero-count cases.
            anisometry = new double[0];
            bulkiness = new double[0];
            structureFactor = new double[0];
            // Three double buffers and one count come back, one triple of values per region.
            int errorCode = RegionApi.bradadexEccentricity(ref regSrcStruct, ref ptrAnisometry, ref ptrBulkiness, ref ptrStructureFactor, ref regionCount);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                anisometry = new double[regionCount];
                bulkiness = new double[regionCount];
                structureFactor = new double[regionCount];
                // Each array is read from its own buffer with regionCount entries.
                anisometry = MarshalTool.MarshalPtrToStructArray<double>(ptrAnisometry, regionCount).ToArray();
                bulkiness = MarshalTool.MarshalPtrToStructArray<double>(ptrBulkiness, regionCount).ToArray();
                structureFactor = MarshalTool.MarshalPtrToStructArray<double>(ptrStructureFactor, regionCount).ToArray();
                // The three buffers are released after the copies, and errorCode keeps the last
                // status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrAnisometry);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrBulkiness);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrStructureFactor);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的形状特征(double)
        /// static Error bradadexRoundness(const BradadexRegion& regSrc,double* distance,double* sigma,double* roundnesss,double* sides,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域链表</param>
        /// <param name="distance">质心到边界距离的均值</param>
        /// <param name="sigma">质心到边界的距离的方差</param>
        /// <param name="roundnesss">计算区域的圆度值</param>
        /// <param name="sides">多边形的边数</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRoundness(BradadexRegions regSrc, ref double[] distance, ref double[] sigma, ref double[] roundnesss,
            ref double[] sides)
        {
            IntPtr ptrDistance = IntPtr.Zero;
            IntPtr ptrSigma = IntPtr.Zero;
            IntPtr ptrRoundness = IntPtr.Zero;
            IntPtr ptrSides = IntPtr.Zero;
            int nums = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // Four empty outputs remain unless the gate below passes.
            distance = new double[0];
            sigma = new double[0];
            roundnesss = new double[0];
            sides = new double[0];
            // Four double buffers come back with the shared count nums, one set per region.
            int errorCode = RegionApi.bradadexRoundness(ref regSrcStruct, ref ptrDistance, ref ptrSigma, ref ptrRoundness, ref ptrSides, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                distance = new double[nums];
                sigma = new double[nums];
                roundnesss = new double[nums];
                sides = new double[nums];
                // sides is read as doubles like the other three, because the native signature
                // declares it double*.
                distance = MarshalTool.MarshalPtrToStructArray<double>(ptrDistance, nums).ToArray();
                sigma = MarshalTool.MarshalPtrToStructArray<double>(ptrSigma, nums).ToArray();
                roundnesss = MarshalTool.MarshalPtrToStructArray<double>(ptrRoundness, nums).ToArray();
                sides = MarshalTool.MarshalPtrToStructArray<double>(ptrSides, nums).ToArray();
                // The four releases follow the copies, and errorCode ends with the last one.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrDistance);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrSigma);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRoundness);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrSides);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 连接区域并获得孔洞的个数
        /// static Error bradadexConnectAndHoles(const BradadexRegion& regSrc,int* numConnected,int* numHoles,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域链表</param>
        /// <param name="numConnected">区域中的连通区</param>
        /// <param name="numHoles">区域中的孔洞</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexConnectAndHoles(BradadexRegions regSrc, ref int[] numConnected, ref int[] numHoles)
        {
            IntPtr ptrNumConn = IntPtr.Zero;
            IntPtr ptrNumHoles = IntPtr.Zero;
            int nums = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // Both outputs start empty.
            numConnected = new int[0];
            numHoles = new int[0];
            // Two int buffers and one count come back, one pair per region.
            int errorCode = RegionApi.bradadexConnectAndHoles(ref regSrcStruct, ref ptrNumConn, ref ptrNumHoles, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                numConnected = new int[nums];
                numHoles = new int[nums];
                // The int overload of Marshal.Copy fills the preallocated arrays from the two
                // buffers.
                Marshal.Copy(ptrNumConn, numConnected, 0, nums);
                Marshal.Copy(ptrNumHoles, numHoles, 0, nums);
                // The releases overwrite errorCode, so the copy path returns the second release's
                // status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrNumConn);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrNumHoles);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算孔洞的面积
        /// static Error bradadexAreaHoles(const BradadexRegion& regSrc,int* area,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="area">区域面积</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexAreaHoles(BradadexRegions regSrc, ref int[] area)
        {
            IntPtr ptrArea = IntPtr.Zero;
            int nums = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // Here the native call comes before the output is reset. The effect is the same,
            // because area is assigned on every path after the call.
            int errorCode = RegionApi.bradadexAreaHoles(ref regSrcStruct, ref ptrArea, ref nums);
            area = new int[0];
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                // One int hole area per region is copied into the new array.
                area = new int[nums];
                Marshal.Copy(ptrArea, area, 0, nums);
                // The release overwrites errorCode on the copy path.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrArea);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域的最大直径(int)
        /// static Error bradadexDiameterRegion(const BradadexRegion& regSrc,int* row1,int* column1,int* row2,int* column2,double* diameter,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row1">直径端点的行号</param>
        /// <param name="column1">直径端点的列号</param>
        /// <param name="row2">直径端点的行号</param>
        /// <param name="column2">直径端点的列号</param>
        /// <param name="diameter">区域形状的最大直径</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexDiameterRegion(BradadexRegions regSrc, ref int[] row1, ref int[] column1, ref int[] row2,
            ref int[] column2, ref double[] diameter)
        {
            IntPtr ptrRow1 = IntPtr.Zero;
            IntPtr ptrColumn1 = IntPtr.Zero;
            IntPtr ptrRow2 = IntPtr.Zero;
            IntPtr ptrColumn2 = IntPtr.Zero;
            IntPtr ptrDiameter = IntPtr.Zero;
            int nums = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The five outputs start empty, and four are ints while one is doubles.
            row1 = new int[0];
            column1 = new int[0];
            row2 = new int[0];
            column2 = new int[0];
            diameter = new double[0];
            // Row and column pairs for both diameter end points come back as int buffers, and
            // diameter as a double buffer.
            int errorCode = RegionApi.bradadexDiameterRegion(ref regSrcStruct, ref ptrRow1, ref ptrColumn1, ref ptrRow2, ref ptrColumn2, ref ptrDiameter, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                row1 = new int[nums];
                column1 = new int[nums];
                row2 = new int[nums];
                column2 = new int[nums];
                diameter = new double[nums];
                // The copies run in the order row1, row2, column1, column2. Each pointer is
                // matched to its own array, so the order does not matter.
                Marshal.Copy(ptrRow1, row1, 0, nums);
                Marshal.Copy(ptrRow2, row2, 0, nums);
                Marshal.Copy(ptrColumn1, column1, 0, nums);
                Marshal.Copy(ptrColumn2, column2, 0, nums);
                // The diameter buffer holds doubles, so it is read with the double type rather
                // than the int Copy overload.
                diameter = MarshalTool.MarshalPtrToStructArray<double>(ptrDiameter, nums).ToArray();
                // Five releases follow the copies, and errorCode keeps the last status.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRow1);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn1);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrRow2);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrColumn2);
                errorCode = RegionApi.bradadexClearRegionTuple(ptrDiameter);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域的方向(double)
        /// static Error bradadexOrientationRegion(const BradadexRegion& regSrc,double* phi,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="phi">区域的方向</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexOrientationRegion(BradadexRegions regSrc, ref double[] phi)
        {
            IntPtr ptrPhi = IntPtr.Zero;
            int nums = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // An empty array remains when the call fails or reports no regions.
            phi = new double[0];
            // One double orientation per region comes back in a single buffer.
            int errorCode = RegionApi.bradadexOrientationRegion(ref regSrcStruct, ref ptrPhi, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                phi = new double[nums];
                // The helper's array replaces the preallocated one.
                phi = MarshalTool.MarshalPtrToStructArray<double>(ptrPhi, nums).ToArray();
                // The release overwrites errorCode on the copy path.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrPhi);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的欧拉数(int)
        /// static Error bradadexEulerNumber(const BradadexRegion& regSrc,int* eulerNumber,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="eulerNumber">需要计算的欧拉数</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexEulerNumber(BradadexRegions regSrc, ref int[] eulerNumber)
        {
            IntPtr ptrEuler = IntPtr.Zero;
            int nums = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // An empty result stands ready for failure or zero regions.
            eulerNumber = new int[0];
            // One int Euler number per region comes back.
            int errorCode = RegionApi.bradadexEulerNumber(ref regSrcStruct, ref ptrEuler, ref nums);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && nums > 0)
            {
                eulerNumber = new int[nums];
                // The int Copy overload fills the array from the buffer.
                Marshal.Copy(ptrEuler, eulerNumber, 0, nums);
                // The release overwrites errorCode on the copy path.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrEuler);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 将区域写入文件(reg)
        /// static Error bradadexWriteRegion(const BradadexRegion& regObj,const char* fileName);
        /// </summary>
        /// <param name="regObj">输入区域</param>
        /// <param name="fileName">文件名称</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexWriteRegion(BradadexRegions regObj, string fileName)
        {
            BradadexRegionStruct regStruct = regObj.GetRegionStruct();

            // The file name is handed to the native call as a managed string, and regObj is only
            // read.
            int errorCode = RegionApi.bradadexWriteRegion(ref regStruct, fileName);
            // regObj is kept alive until the write has returned.
            GC.KeepAlive(regObj);
            regObj.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 从文件中读取区域
        /// static Error bradadexReadRegion(BradadexRegion* regObj,const char* fileName);
        /// </summary>
        /// <param name="regObj">输出区域</param>
        /// <param name="fileName">文件名称</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexReadRegion(ref BradadexRegions regObj, string fileName)
        {
            // The same struct carries the container in and the read regions out.
            BradadexRegionStruct regStruct = regObj.GetRegionStruct();
            // The native call fills regStruct from the named file.
            int errorCode = RegionApi.bradadexReadRegion(ref regStruct, fileName);
            // The loaded regions reach regObj through Update, whatever the status.
            regObj.Update(regStruct);
            GC.KeepAlive(regObj);
            regObj.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 将区域进行平移
        /// static Error bradadexMoveRegion(const BradadexRegion& regSrc,BradadexRegion* regMoved,int row,int column);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regMoved">平移后的区域</param>
        /// <param name="row">水平坐标</param>
        /// <param name="column">垂直坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMoveRegion(BradadexRegions regSrc, ref BradadexRegions regMoved, int row, int column)
        {
            int errorCode = -1;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexRegionStruct regMovedStruct = regMoved.GetRegionStruct();
            // row and column are int offsets forwarded unchanged, and regMoved receives the
            // shifted region.
            errorCode = RegionApi.bradadexMoveRegion(ref regSrcStruct, ref regMovedStruct, row, column);
            // The moved region reaches regMoved through Update.
            regMoved.Update(regMovedStruct);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取点位置序号
        /// static Error bradadexGetRegionIndex(const BradadexRegion& regSrc,int row,int column,int** index);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row">坐标点行</param>
        /// <param name="column">坐标点列</param>
        /// <param name="index">点的区域中序号 区域集合中默认为0</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGetRegionIndex(BradadexRegions regSrc, int row, int column, ref int[] index)
        {
            IntPtr ptrIndex = IntPtr.Zero;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            int indexCount = 0;
            index = new int[0];
            // The point's row and column go by value, while the index buffer and its count come
            // back by ref.
            int errorCode = RegionApi.bradadexGetRegionIndex(ref regSrcStruct, row, column, ref ptrIndex, ref indexCount);
            // This method tests indexCount != 0 rather than indexCount > 0. A negative count would reach
            // Marshal.Copy and throw.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && indexCount != 0)
            {
                index = new int[indexCount];
                // The int Copy overload fills index from the native buffer, with indexCount
                // entries.
                Marshal.Copy(ptrIndex, index, 0, indexCount);
                // The release overwrites errorCode on the copy path.
                errorCode = RegionApi.bradadexClearRegionTuple(ptrIndex);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建区域线段
        /// static Error bradadexGenRegionLine(BradadexRegion* regDst,const int* beginRow,const int* beginCol,const int* endRow,const int* endCol,int num);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="beginRow">线段起始点的行坐标</param>
        /// <param name="beginCol">线段起始点的列坐标</param>
        /// <param name="endRow">线段终止点的行坐标</param>
        /// <param name="endCol">线段终止点的列坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenRegionLine(ref BradadexRegions regDst, int[] beginRow, int[] beginCol, int[] endRow, int[] endCol)
        {
            // The struct is taken before the guards, but an early return skips Update, so regDst
            // is left unchanged.
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            //入参检查
            if (beginRow == null || beginCol == null || endRow == null || endCol == null)
            {
                // Null arrays return here before any ref to element 0 is taken.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (beginRow.Length < 1 || beginCol.Length < 1 || endRow.Length < 1 || endCol.Length < 1)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            // beginRow.Length is the line count for all four arrays. Three lines need three
            // entries in each.
            int errorCode = RegionApi.bradadexGenRegionLine(ref regDstStruct, ref beginRow[0], 
                ref beginCol[0], ref endRow[0], ref endCol[0], beginRow.Length);
            // The created lines reach regDst through Update.
            regDst.Update(regDstStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 创建区域多边形
        /// static Error bradadexGenRegionPolygon(BradadexRegion* regDst,const int* rows,const int* columns,int num);
        /// </summary>
        /// <param name="regDst">输出区域</param>
        /// <param name="rows">多边形控制点的行坐标</param>
        /// <param name="columns">多边形控制点的列坐标</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGenRegionPolygon(ref BradadexRegions regDst, int[] rows, int[] columns)
        {
            if (rows == null || columns == null || rows.Length < 1 || columns.Length < 1)
            {
                // Null or empty coordinate arrays return the null-pointer code before any struct
                // is taken.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (rows != null && columns != null)
            {
                BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
                // rows.Length is the vertex count for both arrays, passed as refs to their first
                // elements.
                int errorCode = RegionApi.bradadexGenRegionPolygon(ref regDstStruct, ref rows[0], ref columns[0], rows.Length);
                // The created polygon reaches regDst through Update.
                regDst.Update(regDstStruct);
                return (ErrorInfoEnum)errorCode;
            }
            else {
                ErrorInfoEnum errorCode = ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
                return errorCode;
            }
        }

        /// <summary>
        /// 获取区域灰度特征值
        /// static Error bradadexRegionIntensity(const BradadexRegion& regSrc,const BradadexImage image,double* mean,double* deviation,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">原始图像</param>
        /// <param name="mean">平均灰度值</param>
        /// <param name="deviation">灰度偏差</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRegionIntensity(BradadexRegions regSrc, BradadexImage image, ref double[] mean,
            ref double[] deviation)
        {
            IntPtr ptrMean = IntPtr.Zero;
            IntPtr ptrDeviation = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The image struct is taken alongside the region and goes by ref.
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            mean = new double[0];
            deviation = new double[0];
            // Mean and deviation come back as two double buffers, one pair per region.
            int errorCode = RegionApi.bradadexRegionIntensity(ref regSrcStruct, ref imgStcSrc, ref ptrMean, ref ptrDeviation, ref regionCount);
            // The image is written back before the status is checked, so this happens even when
            // the call fails.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                mean = new double[regionCount];
                // Each output is sized and then replaced by the helper's array with regionCount
                // doubles.
                mean = MarshalTool.MarshalPtrToStructArray<double>(ptrMean, regionCount).ToArray();
                deviation = new double[regionCount];
                deviation = MarshalTool.MarshalPtrToStructArray<double>(ptrDeviation, regionCount).ToArray();
                // The release results are ignored, so this method returns the intensity call's
                // status.
                RegionApi.bradadexClearRegionTuple(ptrMean);
                RegionApi.bradadexClearRegionTuple(ptrDeviation);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域内灰度的最大特征值(double)
        /// static Error bradadexEllipticAxisGray(const BradadexRegion& regSrc,const BradadexImage image,double* ra,double* rb,double* phi,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="ra">区域内灰度的最大特征值</param>
        /// <param name="rb">区域内灰度的最大特征值</param>
        /// <param name="phi">区域内灰度的最大特征值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexEllipticAxisGray(BradadexRegions regSrc, BradadexImage image, ref double[] ra, ref double[] rb,
            ref double[] phi)
        {
            IntPtr ptrRa = IntPtr.Zero;
            IntPtr ptrRb = IntPtr.Zero;
            IntPtr ptrPhi = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            // The image struct is needed because these axes are computed from gray values.
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            ra = new double[0];
            rb = new double[0];
            phi = new double[0];
            // Three double buffers and one count come back, one set per region.
            int errorCode = RegionApi.bradadexEllipticAxisGray(ref regSrcStruct, ref imgStcSrc,
                ref ptrRa, ref ptrRb, ref ptrPhi, ref regionCount);
            // The image is written back right after the call, before the status gate.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                ra = new double[regionCount];
                // ra, rb and phi are each filled with regionCount doubles.
                ra = MarshalTool.MarshalPtrToStructArray<double>(ptrRa, regionCount).ToArray();
                rb = new double[regionCount];
                rb = MarshalTool.MarshalPtrToStructArray<double>(ptrRb, regionCount).ToArray();
                phi = new double[regionCount];
                phi = MarshalTool.MarshalPtrToStructArray<double>(ptrPhi, regionCount).ToArray();
                // The release results are ignored, so this method returns the status of the axis
                // call.
                RegionApi.bradadexClearRegionTuple(ptrRa);
                RegionApi.bradadexClearRegionTuple(ptrRb);
                RegionApi.bradadexClearRegionTuple(ptrPhi);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的绝对直方图和相对直方图(int)
        /// static Error bradadexRegionGrayHisto(const BradadexRegion& regSrc,const BradadexImage image,int* absoluteHisto,double* relativeHisto,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="absoluteHisto">绝对直方图</param>
        /// <param name="relativeHisto">相对直方图</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexRegionGrayHisto(BradadexRegions regSrc, BradadexImage image, ref int[] absoluteHisto,
            ref double[] relativeHisto)
        {
            IntPtr ptrAbsoluteHisto = IntPtr.Zero;
            IntPtr ptrRelativeHisto = IntPtr.Zero;
            // valueCount is the histogram length the native side reports, not a region count.
            int valueCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            absoluteHisto = new int[0];
            relativeHisto = new double[0];
            // The absolute histogram comes back as ints and the relative one as doubles, both with
            // valueCount entries.
            int errorCode = RegionApi.bradadexRegionGrayHisto(ref regSrcStruct, ref imgStcSrc, ref ptrAbsoluteHisto, ref ptrRelativeHisto, ref valueCount);
            // The image is written back straight after the call.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && valueCount > 0)
            {
                absoluteHisto = new int[valueCount];
                // The int Copy overload fills absoluteHisto, while relativeHisto is read as
                // doubles through the helper.
                Marshal.Copy(ptrAbsoluteHisto, absoluteHisto, 0, valueCount);
                relativeHisto = new double[valueCount];
                relativeHisto = MarshalTool.MarshalPtrToStructArray<double>(ptrRelativeHisto, valueCount).ToArray();
                // The release results are ignored, so the returned code is the histogram call's.
                RegionApi.bradadexClearRegionTuple(ptrAbsoluteHisto);
                RegionApi.bradadexClearRegionTuple(ptrRelativeHisto);
            }
            // regSrc is kept alive until both histograms have been copied.
            GC.KeepAlive(regSrc);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的灰度的最大值和最小值(double)
        /// static Error bradadexMinMaxGray(const BradadexRegion& regSrc,const BradadexImage image,double percent,double* minv,double* maxv,double* range,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="percent">比例</param>
        /// <param name="minv">区域内的灰度最小值</param>
        /// <param name="maxv">区域内的灰度最大值</param>
        /// <param name="range">区域内的灰度范围</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMinMaxGray(BradadexRegions regSrc, BradadexImage image, double percent, ref double[] minv,
            ref double[] maxv, ref double[] range)
        {
            IntPtr ptrMin = IntPtr.Zero;
            IntPtr ptrMax = IntPtr.Zero;
            IntPtr ptrRange = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            minv = new double[0];
            maxv = new double[0];
            range = new double[0];
            // percent is forwarded as a double. Minimum, maximum and range come back as three
            // double buffers.
            int errorCode = RegionApi.bradadexMinMaxGray(ref regSrcStruct, ref imgStcSrc, percent,
                ref ptrMin, ref ptrMax, ref ptrRange, ref regionCount);
            // The image is written back before the status gate.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                minv = new double[regionCount];
                // Each output is filled with regionCount doubles from its own buffer.
                minv = MarshalTool.MarshalPtrToStructArray<double>(ptrMin, regionCount).ToArray();
                maxv = new double[regionCount];
                maxv = MarshalTool.MarshalPtrToStructArray<double>(ptrMax, regionCount).ToArray();
                range = new double[regionCount];
                range = MarshalTool.MarshalPtrToStructArray<double>(ptrRange, regionCount).ToArray();
                // The release results are ignored, so this method returns the min/max call's
                // status.
                RegionApi.bradadexClearRegionTuple(ptrMin);
                RegionApi.bradadexClearRegionTuple(ptrMax);
                RegionApi.bradadexClearRegionTuple(ptrRange);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的熵和各向异性(double)
        /// static Error bradadexEntropyGray(const BradadexRegion& regSrc,const BradadexImage image,double* entropy,double* anisotropy,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="entropy">区域的熵</param>
        /// <param name="anisotropy">区域的各向异性</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexEntropyGray(BradadexRegions regSrc, BradadexImage image, ref double[] entropy, ref double[] anisotropy)
        {
            IntPtr ptrEny = IntPtr.Zero;
            IntPtr ptrAni = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            entropy = new double[0];
            anisotropy = new double[0];
            // Entropy and anisotropy come back as two double buffers, one pair per region.
            int errorCode = RegionApi.bradadexEntropyGray(ref regSrcStruct, ref imgStcSrc, ref ptrEny, ref ptrAni, ref regionCount);
            // The image is written back before the status is checked.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                entropy = new double[regionCount];
                // Both outputs are filled with regionCount doubles.
                entropy = MarshalTool.MarshalPtrToStructArray<double>(ptrEny, regionCount).ToArray();
                anisotropy = new double[regionCount];
                anisotropy = MarshalTool.MarshalPtrToStructArray<double>(ptrAni, regionCount).ToArray();
                // The release statuses are discarded, so the returned code is the entropy call's.
                RegionApi.bradadexClearRegionTuple(ptrEny);
                RegionApi.bradadexClearRegionTuple(ptrAni);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域中平面灰度的一阶矩(double)
        /// static Error bradadexMomentsGrayPlane(const BradadexRegion& regSrc,const BradadexImage image,double* mRow,double* mCol,double* alpha,double* beta,double* mean,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="mRow">区域中平面灰度的一阶矩行</param>
        /// <param name="mCol">区域中平面灰度的一阶列</param>
        /// <param name="alpha">区域中平面灰度的一阶矩</param>
        /// <param name="beta">区域中平面灰度的一阶矩</param>
        /// <param name="mean">区域中平面灰度的一阶矩</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexMomentsGrayPlane(BradadexRegions regSrc, BradadexImage image, ref double[] mRow, ref double[] mCol,
            ref double[] alpha, ref double[] beta, ref double[] mean)
        {
            IntPtr ptrMrow = IntPtr.Zero;
            IntPtr ptrMcol = IntPtr.Zero;
            IntPtr ptrAlpha = IntPtr.Zero;
            IntPtr ptrBeta = IntPtr.Zero;
            IntPtr ptrMean = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            mRow = new double[0];
            mCol = new double[0];
            alpha = new double[0];
            beta = new double[0];
            mean = new double[0];
            // Five double buffers come back, mRow, mCol, alpha, beta and mean, with one shared
            // count.
            int errorCode = RegionApi.bradadexMomentsGrayPlane(ref regSrcStruct, ref imgStcSrc, ref ptrMrow, ref ptrMcol,
                ref ptrAlpha, ref ptrBeta, ref ptrMean, ref regionCount);
            // The image is written back straight after the native call.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                mRow = new double[regionCount];
                // Each of the five arrays is filled from its own buffer, and index i describes
                // region i in all of them.
                mRow = MarshalTool.MarshalPtrToStructArray<double>(ptrMrow, regionCount).ToArray();
                mCol = new double[regionCount];
                mCol = MarshalTool.MarshalPtrToStructArray<double>(ptrMcol, regionCount).ToArray();
                alpha = new double[regionCount];
                alpha = MarshalTool.MarshalPtrToStructArray<double>(ptrAlpha, regionCount).ToArray();
                beta = new double[regionCount];
                beta = MarshalTool.MarshalPtrToStructArray<double>(ptrBeta, regionCount).ToArray();
                mean = new double[regionCount];
                mean = MarshalTool.MarshalPtrToStructArray<double>(ptrMean, regionCount).ToArray();
                // The release results are ignored, so this method returns the moment call's
                // status.
                RegionApi.bradadexClearRegionTuple(ptrMrow);
                RegionApi.bradadexClearRegionTuple(ptrMcol);
                RegionApi.bradadexClearRegionTuple(ptrAlpha);
                RegionApi.bradadexClearRegionTuple(ptrBeta);
                RegionApi.bradadexClearRegionTuple(ptrMean);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域的灰度拟合得到的平面离差(double)
        /// static Error bradadexPlaneDeviation(const BradadexRegion& regSrc,const BradadexImage image,double* deviation,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="deviation">灰度拟合得到的平面离差</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexPlaneDeviation(BradadexRegions regSrc, BradadexImage image, ref double[] deviation)
        {
            IntPtr ptrDeviation = IntPtr.Zero;
            int regionCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            deviation = new double[0];
            // One double deviation per region comes back in a single buffer.
            int errorCode = RegionApi.bradadexPlaneDeviation(ref regSrcStruct, ref imgStcSrc, ref ptrDeviation, ref regionCount);
            // The image is written back before the status gate.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && regionCount > 0)
            {
                deviation = new double[regionCount];
                // The helper's array replaces the preallocated one.
                deviation = MarshalTool.MarshalPtrToStructArray<double>(ptrDeviation, regionCount).ToArray();
                // The release result is ignored, so this method returns the deviation call's
                // status.
                RegionApi.bradadexClearRegionTuple(ptrDeviation);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 获取区域灰度特征值，单个特征(double)
        /// static Error bradadexGrayFeatures(const BradadexRegion& regSrc,const BradadexImage image,ERegionGrayType features,double* value,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="features">灰度特征值类型</param>
        /// <param name="value">输出区域的特征操作的结果</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGrayFeatures(BradadexRegions regSrc, BradadexImage image, ERegionGrayType features,
            ref double[] value)
        {
            IntPtr ptrValue = IntPtr.Zero;
            int valueCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            // The single feature is wrapped in a one-element int array, so it can be passed the
            // same way as a list.
            int[] featuresTemp = { (int)features };
            value = new double[0];
            // The one-element array is copied into unmanaged memory, and the native call receives
            // a count of 1.
            IntPtr ptrFeatures = MarshalTool.MarshalStructArrayToPtr(featuresTemp, featuresTemp.Length);
            int errorCode = RegionApi.bradadexGrayFeatures(ref regSrcStruct, ref imgStcSrc,
                ptrFeatures, 1, ref ptrValue, ref valueCount);
            // The image is written back before the status is checked.
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && valueCount > 0)
            {
                // valueCount doubles are read directly into value with no preallocation.
                value = MarshalTool.MarshalPtrToStructArray<double>(ptrValue, valueCount).ToArray();
                RegionApi.bradadexClearRegionTuple(ptrValue);
            }
            // The feature block is freed after the call on every path that allocated it.
            Marshal.FreeHGlobal(ptrFeatures);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域内灰度的最大特征值(double)
        /// static Error bradadexGrayFeatures(const BradadexRegion& regSrc,const BradadexImage image,ERegionGrayType* features,int nums,double* value,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="features">区域内形状特征值几种类型</param>
        /// <param name="value">区域内灰度的最大特征值</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGrayFeatures(BradadexRegions regSrc, BradadexImage image, ERegionGrayType[] features,
            ref double[] value)
        {
            //入参检查
            if (features == null || features.Length < 1)
            {
                // A null or empty feature list returns NULL_POINTER here, while the region-feature
                // list overload returns CONTROL_VALUE for the same case.
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            IntPtr ptrValue = IntPtr.Zero;
            int valueCount = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            // Each gray feature enum is converted to its int value in order.
            int[] featuresTemp = new int[features.Length];
            for (int i = 0; i < featuresTemp.Length; i++)
            {
                featuresTemp[i] = (int)features[i];
            }
            // The int array goes to unmanaged memory, with features.Length entries.
            IntPtr ptrFeatures = MarshalTool.MarshalStructArrayToPtr(featuresTemp, featuresTemp.Length);
            value = new double[0];
            // The feature block is passed as a raw pointer with features.Length as its count.
            int errorCode = RegionApi.bradadexGrayFeatures(ref regSrcStruct, ref imgStcSrc,
                ptrFeatures, features.Length, ref ptrValue, ref valueCount);
            image.Update(imgStcSrc);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && valueCount > 0)
            {
                value = new double[valueCount];
                // The values come back as valueCount doubles. Their arrangement over features and
                // regions is decided natively.
                value = MarshalTool.MarshalPtrToStructArray<double>(ptrValue, valueCount).ToArray();
                RegionApi.bradadexClearRegionTuple(ptrValue);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            // The feature block is freed last, after regSrc has been kept alive.
            Marshal.FreeHGlobal(ptrFeatures);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 计算区域中水平和垂直方向上投影和特征(double)
        /// static Error bradadexGrayProjections(const BradadexRegion& regSrc,const BradadexImage image,ERegionModeProjType mode,double* horProjection,double* vertProjection,int* num);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="mode">投影方式</param>
        /// <param name="horProjection">水平方向上投影和特征</param>
        /// <param name="vertProjection">垂直方向上投影和特征</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexGrayProjections(BradadexRegions regSrc, BradadexImage image, ERegionModeProjType mode,
            ref double[] horProjection, ref double[] vertProjection)
        {
            IntPtr ptrHorProjection = IntPtr.Zero;
            IntPtr ptrVerProjection = IntPtr.Zero;
            // Two counts come back. num gates the copy, and lens sizes the two projection arrays.
            int num = 0;
            int lens = 0;
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            horProjection = new double[0];
            vertProjection = new double[0];
            // mode travels as an int, and the two projection buffers and both counts come back
            // through ref.
            int errorCode = RegionApi.bradadexGrayProjections(ref regSrcStruct, ref imgStcSrc, (int)mode, ref ptrHorProjection, ref ptrVerProjection, ref num, ref lens);
            // The image is written back before the status gate.
            image.Update(imgStcSrc);
            // The copy is gated on num, but lens entries are read. If num were 1 and lens 480,
            // each array would get 480 doubles.
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && num > 0)
            {
                horProjection = new double[lens];
                // Both projections are read with the same length lens.
                horProjection = MarshalTool.MarshalPtrToStructArray<double>(ptrHorProjection, lens).ToArray();
                vertProjection = new double[lens];
                vertProjection = MarshalTool.MarshalPtrToStructArray<double>(ptrVerProjection, lens).ToArray();
                // The release results are ignored, so this method returns the projection call's
                // status.
                RegionApi.bradadexClearRegionTuple(ptrHorProjection);
                RegionApi.bradadexClearRegionTuple(ptrVerProjection);
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 根据区域绘制指定灰度的图像
        /// static Error bradadexPaintRegion(const BradadexRegion& regSrc,const BradadexImage image,BradadexImage* imageResult,int* grayValue,ERegionFillType type);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="image">图像</param>
        /// <param name="imageResult">绘制后的图像</param>
        /// <param name="grayValue">灰度</param>
        /// <param name="type">绘制方式</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexPaintRegion(BradadexRegions regSrc, BradadexImage image, ref BradadexImage imageResult, int[] grayValue,
            ERegionFillType type)
        {
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            BradadexImageStruct imgStcSrc = image.GetImageStruct();
            // The result image is converted as well, because the native call writes the painted
            // image into it.
            BradadexImageStruct imgStcResult = imageResult.GetImageStruct();
            // grayValue is passed as a whole array with its Length, not as a ref to element 0, and
            // type is sent as an int.
            int errorCode = RegionApi.bradadexPaintRegion(ref regSrcStruct, ref imgStcSrc, ref imgStcResult, grayValue, grayValue.Length, (int)type);
            // The status is cast before the Updates. Those calls do not change errorCode, so the
            // returned value is the same.
            ErrorInfoEnum ret = (ErrorInfoEnum)errorCode;
            // The source image and the result image are both written back, since both went by ref.
            image.Update(imgStcSrc);
            imageResult.Update(imgStcResult);
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return ret;
        }

        /// <summary>
        /// 输出区域的点到给定坐标点的距离(double)
        /// static Error bradadexDistancePr(const BradadexRegion& regSrc,const double* row,const double* column,int num,double* distanceMin,double* distanceMax);
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row">坐标点的行坐标</param>
        /// <param name="column">坐标点的列坐标</param>
        /// <param name="distanceMin">距离区域中最近点的距离</param>
        /// <param name="distanceMax">距离区域中最远点的距离</param>
        /// <returns>函数执行返回结果码</returns>
        public ErrorInfoEnum bradadexDistancePr(BradadexRegions regSrc, double[] row, double[] column, ref double[] distanceMin, ref double[] distanceMax)
        {
            // A null or empty input is reported through BradadexAPI.ErrorMessage, but execution
            // continues. row[0] below would then throw.
            if (row == null || column == null || row.Length < 1 || column.Length < 1)
            {
                BradadexAPI.ErrorMessage(-1111);
            }
            BradadexRegionStruct regSrcStruct = regSrc.GetRegionStruct();
            IntPtr ptrDistanceMin = IntPtr.Zero;
            IntPtr ptrDistanceMax = IntPtr.Zero;
            // The point count is taken from column.Length and applies to row as well.
            int pointCount = column.Length;
            // Both outputs start as null rather than empty arrays, so a failed call gives the
            // caller null where other methods give length-0 arrays.
            distanceMin = null;
            distanceMax = null;
            // Each point array goes across as a ref to its first element. Two double buffers come
            // back, and pointCount is not updated by the call.
            int errorCode = RegionApi.bradadexDistancePr(ref regSrcStruct, ref row[0], ref column[0], pointCount, ref ptrDistanceMin, ref  ptrDistanceMax);
            if (errorCode == (int)ErrorInfoEnum.BRADADEX_SYS_OK && pointCount > 0)
            {
                if (pointCount != 0)
                {
                    // One minimum and one maximum distance are read per input point. Three points
                    // give three entries in each array.
                    distanceMin = MarshalTool.MarshalPtrToStructArray<double>(ptrDistanceMin, pointCount).ToArray();
                    distanceMax = MarshalTool.MarshalPtrToStructArray<double>(ptrDistanceMax, pointCount).ToArray();
                    // The releases overwrite errorCode on the copy path.
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrDistanceMin);
                    errorCode = RegionApi.bradadexClearRegionTuple(ptrDistanceMax);
                }
            }
            GC.KeepAlive(regSrc);
            regSrc.isDipose = false;
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 从MvpContours中创建区域
        /// static Error bradadexGenRegionContourXld(const BradadexContours& contour,BradadexRegion* regDst,ERegionFillType mode);
        /// </summary>
        /// <param name="contour">轮廓</param>
        /// <param name="regDst">输出区域</param>
        /// <param name="mode">mode</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexGenRegionContourXld(BradadexContours contour,ref BradadexRegions regDst, ERegionFillType mode)
        {
            BradadexRegionStruct regDstStruct = regDst.GetRegionStruct();
            // The contour is converted with GetBradadexContourStruct and passed by ref, and it is
            // never written back.
            BradadexContourStruct contourStruct = contour.GetBradadexContourStruct();
            // mode travels as the int value of the fill type.
            int errorCode = RegionApi.bradadexGenRegionContourXld(ref contourStruct, ref regDstStruct, (int)mode);
            // The region built from the contour reaches regDst through Update.
            regDst.Update(regDstStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 在区域中按condition对区域进行选择过滤.src region is mutilpattern then filter patterns about src region then conduct the dst region
        /// static Error bradadexSelectShapeProto(const BradadexRegion& regions,const BradadexRegion& pattern,BradadexRegion* selectedRegions,ERegionShapeProto feature,float min,float max);
        /// </summary>
        /// <param name="regions">regions</param>
        /// <param name="pattern">pattern</param>
        /// <param name="selectedRegions">output region</param>
        /// <param name="feature">feature</param>
        /// <param name="min">min thr of region shape</param>
        /// <param name="max">max thr of region shape</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSelectShapeProto(BradadexRegions regions,BradadexRegions pattern,ref BradadexRegions selectedRegions,ERegionShapeProto feature,double min,double max)
        {
            BradadexRegionStruct regionsStruct = regions.GetRegionStruct();
            BradadexRegionStruct patternStruct = pattern.GetRegionStruct();
            // Only selectedRegions receives output. regions and pattern are read.
            BradadexRegionStruct selectedStruct = selectedRegions.GetRegionStruct();
            // min and max are narrowed from double to float. For example 0.1 becomes the nearest
            // float, 0.100000001, which can shift a bound by a tiny amount.
            int errorCode = RegionApi.bradadexSelectShapeProto(ref regionsStruct,ref patternStruct,ref selectedStruct,(int)feature,(float)min,(float)max);
            // The selection reaches selectedRegions through Update.
            selectedRegions.Update(selectedStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 求定义域的补集
        /// static Error bradadexComplement(const BradadexRegion& regions,BradadexRegion* regionComplement);
        /// </summary>
        /// <param name="regions">第一个区域</param>
        /// <param name="regionComplements">第二个区域</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexComplement(ref BradadexRegions regions,ref BradadexRegions regionComplements)
        {
            BradadexRegionStruct regionStruct = regions.GetRegionStruct();
            BradadexRegionStruct complementStruct = regionComplements.GetRegionStruct();
            // Both structs go by ref. The complement is written into complementStruct.
            int errorCode = RegionApi.bradadexComplement(ref regionStruct,ref complementStruct);
            // The input regions are written back as well as the complement, because this method
            // takes both by ref.
            regions.Update(regionStruct);
            regionComplements.Update(complementStruct);
            return (ErrorInfoEnum)errorCode;
        }

        /// <summary>
        /// 求区域的镜像区域，区域的影像关于轴或点对称的镜像区.
        /// static Error bradadexMirrorRegion(const BradadexRegion& regions,BradadexRegion* regionMirrors,ERegionMirrorType mode,int widthHeight);
        /// </summary>
        /// <param name="regions">第一个区域</param>
        /// <param name="regionMirrors">第二个区域</param>
        /// <param name="mode">镜像模式</param>
        /// <param name="widthHeight">计算镜像区域需要的宽度或高度（根据模式确定）</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexMirrorRegion(ref BradadexRegions regions,ref BradadexRegions regionMirrors,ERegionMirrorType mode,int widthHeight)
        {
            BradadexRegionStruct regionStruct = regions.GetRegionStruct();
            BradadexRegionStruct mirrorStruct = regionMirrors.GetRegionStruct();
            // mode is sent as an int, and widthHeight gives the width or height the mirroring is
            // computed against.
            int errorCode = RegionApi.bradadexMirrorRegion(ref regionStruct, ref mirrorStruct, (int)mode, widthHeight);
            // Both regions are written back, the input included, because both go by ref.
            regions.Update(regionStruct);
            regionMirrors.Update(mirrorStruct);
            return (ErrorInfoEnum)errorCode;
        }
    }
}

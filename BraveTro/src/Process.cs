using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace BraveTro
{
    public partial class Process
    {
        /// <summary>
        /// Every DllImport in this class binds to this one native library with the Cdecl
        /// convention. Changing the name redirects all entry points at once.
        /// </summary>
        private const String DLL_NAME = "ObvoToS_API.dll";
        #region variable for GPU
        /// <summary>
        /// A GPGPU object used to specify the GPU running computing tasks.
        /// 
        /// If gGpu is NULL pointer, it means that no CUDA Device can be used.
        /// </summary>
        private static Cudafy.Host.GPGPU gGpu = null;
        /// <summary>
        /// Flag of initialization of Class Process.
        /// </summary>
        private static bool gIsGpuInit = false;
        /// <summary>
        /// The multi-processor count of the CUDA device.
        /// </summary>
        private static int gMultiProcessorCount = 1;
        /// <summary>
        /// The maximum number of sub-threads of a block of GPU.
        /// </summary>
        private static int gMaxThreadsPerBlock = 128;
        /// <summary>
        /// The maximum number of sub-block of GPU.
        /// </summary>
        private static int gMaxGridSizeX = 128;
        #endregion
        #region variable for remove burrs
        /// <summary>
        /// Shared by the burr-removal buffers below. These are static, so all callers in the
        /// process share them.
        /// </summary>
        private static Boolean UseGlobalBuffer = false;
        private static byte[] markArr_dev_global_removeBurrs = null;
        private static byte[] maskPtr_dev_global_removeBurrs = null;
        private static ushort[] zFixedPointPtr_dev_global_removeBurrs = null;
        private static float[] zFloatPointPtr_dev_global_removeBurrs = null;
        /// <summary>
        /// Element count the removeBurrs buffers above are tied to. Compare it with the frame size
        /// before reusing those buffers.
        /// </summary>
        private static int sizeRemoveBurrs_global = 0;
        #endregion
        #region variable for dilate
        private static byte[] maskPtr_dev_global_Mend = null;
        private static ushort[] fixedPointPtr_dev_global_Mend = null;
        private static float[] floatPointPtr_dev_global_Mend = null;
        private static ushort[] fixedPointPtrNew_dev_global_Mend = null;
        private static float[] floatPointPtrNew_dev_global_Mend = null;
        private static int[] dilate_horiClosestNeiborDisMorePtr_dev_global_Mend = null;
        private static int[] dilate_vertiClosestNeiborDisMorePtr_dev_global_Mend = null;
        private static ushort[] zFixedPointArray_global_Mend = null;
        private static float[] zFloatPointArray_global_Mend = null;
        /// <summary>
        /// Element count the Mend buffers above are tied to. Compare it with the frame size before
        /// reusing them.
        /// </summary>
        private static int sizeMend_global = 0;
        /// <summary>
        /// Also static and shared across calls, like the Mend buffers above.
        /// </summary>
        private static int moreNeiborTotal_current = 0;
        #endregion
        #region variable for filtrate
        private static byte[] maskPtr_dev_global_Filtrate = null;
        private static ushort[] fixedPointPtr_dev_global_Filtrate = null;
        private static float[] floatPointPtr_dev_global_Filtrate = null;
        private static ushort[] fixedPointPtrNew_dev_global_Filtrate = null;
        private static float[] floatPointPtrNew_dev_global_Filtrate = null;
        private static ushort[] zFixedPointArray_global_Filtrate = null;
        private static float[] zFloatPointArray_global_Filtrate = null;
        /// <summary>
        /// Element count the Filtrate buffers above are tied to. Compare it with the frame size
        /// before reusing them.
        /// </summary>
        private static int sizeFiltrate_global = 0;
        #endregion
        #region variable for Undistort functions
        /// <summary>
        /// The source ushort array for Z data on device (GPU Memory). 
        /// The length of the array is width x height.
        /// </summary>
        private static ushort[] mUshortZ_device_spi = null;
        /// <summary>
        /// The destination ushort array for Z data on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static ushort[] mUshortZClone_device_spi = null;
        /// <summary>
        /// The source mask array on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mMask_device_spi = null;
        /// <summary>
        /// The destination mask array on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mMaskClone_device_spi = null;
        /// <summary>
        /// Feature buffer1 on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mFeatureChannel1_device_spi = null;
        /// <summary>
        /// Feature buffer2 on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mFeatureChannel2_device_spi = null;
        /// <summary>
        /// Feature buffer3 on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mFeatureChannel3_device_spi = null;
        /// <summary>
        /// Memory where use osed as output buffer to store the processed Z data.
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mTable_device_spi = null;
        /// <summary>
        /// The kernel buffer on device (GPU Memory).
        ///  5x5 =25 bytes
        /// </summary>
        private static byte[] mKernel_device_spi = null;
        /// <summary>
        /// The histogram buffer on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mHist2DMap_device = null;
        /// <summary>
        /// Controls the level of quantization resolution. 
        /// For example, a value of 10 means that up to 10 different
        /// classes will be generated.
        /// The value must not exceed 255.
        /// </summary>
        private static int mResolution_spi = 0;
        #endregion

        #region variable for segmentMedianFilter functions
        /// <summary>
        /// Work group size of GPU.
        /// </summary>
        private static UInt32 gGpuBlockSize = 0;
        /// <summary>
        /// Grid (NDRange) size of GPU.
        /// </summary>
        private static UInt32 gGpuGridSize = 0;

        /// <summary>
        /// Total size of arrays that called in the function of segmentMedianFilter().
        /// This parameter is evaluated by width element, height element and the
        /// capacity of work group of GPU.
        /// </summary>
        private static int mTotalArrayLen_segmentMedianFilter = 0;
        /// <summary>
        /// Total size of hightlevel array that called in the function of segmentMedianFilter().
        /// This parameter is evaluated by resolution element and the
        /// capacity of work group of GPU.
        /// </summary>
        private static int mTotalHighLevelHistLen_segmentMedianFilter = 0;
        /// <summary>
        /// Quantization resolution for segmentMedianFilter.
        /// For example, a parameter of 10 means that up to 10 different
        /// classes will be generated. 
        /// The value cannot exceed 255.
        /// </summary>
        private static int mResolution_segmentMedianFilter = 0;

        /// <summary>
        /// Memory where user used as source masking / mask channel on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static byte[] mMask_device_segmentMedianFilter = null;
        /// <summary>
        /// Memory where user used as source Z data / element channel on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static ushort[] mUshortZ_device_segmentMedianFilter = null;
        /// <summary>
        /// Memory where user used as output buffer to store the processed Z data / result channel on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static ushort[] mUshortZClone_device_segmentMedianFilter = null;
        /// <summary>
        /// The histogram array of 2D on device (GPU Memory).
        /// Typical length is about: 
        /// def_RgnSegment_Max x mResolution.
        /// the real length is calculated by follow fomular:
        /// mResolution_segmentMedianFilter + mGpuBlockSize x mResolution_segmentMedianFilter
        /// </summary>
        private static ushort[] mHistArray_segmentMedianFilter = null;
        /// <summary>
        /// The histogram array of 1D on device (GPU Memory).
        /// Typical length is about:
        /// mGpuBlockSize x mResolution.
        /// the real length is calculated by follow fomular:
        /// mGpuBlockSize x mResolution_segmentMedianFilter
        /// </summary>
        private static ushort[] mHighLevelHistArrayPtr_segmentMedianFilter = null;
        /// <summary>
        /// The sum array of Z data on device (GPU Memory).
        /// Typical length is about:
        /// def_RgnSegment_Max.
        /// the real length is calculated by follow fomular:
        /// mGpuBlockSize
        /// </summary>
        private static int[] mSumUshortZArrayPtr_segmentMedianFilter = null;
        #endregion
        #region variable for MendByFeatures

        /// <summary>
        /// Source and destination Z buffers are kept apart, so a pass reads unchanged input while
        /// writing its results.
        /// </summary>
        private static ushort[] fixedPointPtr_dev_global_MendByFeatures = null;
        private static ushort[] fixedPointPtrNew_dev_global_MendByFeatures = null;

        /// <summary>
        /// One buffer per channel (W, R, G and B), each the same pixel count as the Z buffers.
        /// </summary>
        private static byte[] grayWPtr_dev_global_MendByFeatures = null;
        private static byte[] grayRPtr_dev_global_MendByFeatures = null;
        private static byte[] grayGPtr_dev_global_MendByFeatures = null;
        private static byte[] grayBPtr_dev_global_MendByFeatures = null;

        /// <summary>
        /// Element count the MendByFeatures buffers above are tied to. Compare it with the frame
        /// size before reusing them.
        /// </summary>
        private static int sizeMendByFeatures_global = 0;

        #endregion

        #region Variable for Transform
        /// <summary>
        /// Same meaning as the other resolution fields: the number of quantization classes, which
        /// must not exceed 255.
        /// </summary>
        private static int mResolution_transform = 0;
        /// <summary>
        /// The source ushort array for Z data on device (GPU Memory). 
        /// The length of the array is width x height.
        /// </summary>
        private static ushort[] mSrcUshortZDevice_transform = null;
        /// <summary>
        /// The destination ushort array for Z data on device (GPU Memory).
        /// The length of the array is width x height.
        /// </summary>
        private static ushort[] mDstUshortZDevice_transform = null;
        /// <summary>
        /// Holds the inverse transform, so each destination pixel can be mapped back to its source
        /// pixel.
        /// </summary>
        private static float[] mTransMatrixInvDevice_transform = null;
        /// <summary>
        /// Each texture channel has its own source and destination pair, so the transform moves
        /// them in step with Z.
        /// </summary>
        private static byte[] mSrcWDevice_transform = null;
        private static byte[] mDstWDevice_transform = null;
        private static byte[] mSrcRDevice_transform = null;
        private static byte[] mDstRDevice_transform = null;
        private static byte[] mSrcGDevice_transform = null;
        private static byte[] mDstGDevice_transform = null;
        private static byte[] mSrcBDevice_transform = null;
        private static byte[] mDstBDevice_transform = null;
        #endregion
        static Process()
        {
            // The native library is loaded once, before any P/Invoke in this class can run, so
            // every entry point below resolves against it.
            ObvoToS.LoadDll();
        }

        #region Post Process API
        /// <summary>
        /// 将 z 坐标图像数据转换为 xyz 三维坐标图像数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="float3DData"></param>
        /// <param name="calibParam"></param>
        /// <returns>转换结果，成功返回 UInt8（1），失败返回 UInt8（0）</returns>
        [DllImport(DLL_NAME, EntryPoint = "ObvoToS_Process_ConvertZMapFrameToFloat3DFrame", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ConvertZMapFrameToFloat3DFrame(UnmanagedDataFrameUndefinedStruct data, out UnmanagedDataFrameUndefinedStruct float3DData, CalibParamStructType calibParam);
        /// <summary>
        /// Takes raw pointers to an unmanaged frame and range image. It is reached through the
        /// ConvertToRangeImage overloads, which do the pinning and marshalling.
        /// </summary>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean ObvoToS_Process_ConvertToRangeImage_Float3D(IntPtr src_frame, IntPtr dst_image);
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean ObvoToS_Process_ConvertToRangeImage_Fix3D(IntPtr src_frame, IntPtr dst_image);
        /// <summary>
        /// 保存为 ply 点云格式
        /// </summary>
        /// <param name="DataFrame"></param>
        /// <param name="FileName"></param>
        /// <returns>保存结果，成功返回 bool（true），失败返回 bool（false）</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean ObvoToS_Process_SavePLY(UnmanagedDataFrameUndefinedStruct DataFrame, Byte[] FileName);
        /// <summary>
        /// 保存为 pcd 点云格式
        /// </summary>
        /// <param name="DataFrame"></param>
        /// <param name="FileName"></param>
        /// <returns>保存结果，成功返回 bool（true），失败返回 bool（false）</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean ObvoToS_Process_SavePCD(UnmanagedDataFrameUndefinedStruct DataFrame, Byte[] FileName);
        /// <summary>
        /// 保存为 Tiff 图像格式
        /// </summary>
        /// <param name="DataFrame"></param>
        /// <param name="convertToRangeImage">true:保存为深度图像(8bit灰度图,越近灰度值越大，越远灰度值越小)，false:保存距离图像（8bit灰度图，越近灰度值越小，越远灰度值越大，512为最远距离）</param>
        /// <param name="FileName"></param>
        /// <param name="EnableSaveFloatTypeData">保存浮点数据（超出16bit数据范围的数据）</param>
        /// <returns>保存结果，成功返回 bool（true），失败返回 bool（false）</returns>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern Boolean ObvoToS_Process_SaveTIFF(UnmanagedDataFrameUndefinedStruct DataFrame, Boolean convertToRangeImage, Byte[] FileName, Boolean EnableSaveFloatTypeData);
        /// <summary>
        /// 按轮胎边角端面检查法对图像进行后处理
        /// 在 ZMinRange 和 ZMaxRange 范围内由后处理数据中计算
        /// 然后根据上述计算结果将图像数据中上述设定范围外值置 0
        /// 
        /// 注意：此函数作用于图像数据而非后处理数据，也就是图像数据后处理结果会改变
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="RingEndRectCenterX"></param>
        /// <param name="RingEndRectCenterY"></param>
        /// <param name="RingEndRectWidth"></param>
        /// <param name="RingEndRectOuterR"></param>
        /// <param name="RingEndRectInnerR"></param>
        /// <param name="RingEndRectAngle"></param>
        /// <param name="XMin">X 轴方向有效数据区下限</param>
        /// <param name="XMax">X 轴方向有效数据区上限</param>
        /// <param name="YMin">Y 轴方向有效数据区下限</param>
        /// <param name="YMax">Y 轴方向有效数据区上限</param>
        /// <param name="ZMin">Z 轴方向有效数据区下限</param>
        /// <param name="ZMax">Z 轴方向有效数据区上限</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessRangeCheckRingEndRect(UnmanagedDataFrameUndefinedStruct dataFrame, float RingEndRectCenterX, float RingEndRectCenterY, float RingEndRectWidth, float RingEndRectOuterR, float RingEndRectInnerR, float RingEndRectAngle, float XMin, float XMax, float YMin, float YMax, float ZMin, float ZMax);
        /// <summary>
        /// 按矩形区域对图像进行后处理。
        /// 在 ZMinRange 和 ZMaxRange 范围内由后处理数据中计算
        /// 然后根据上述计算结果将图像数据中上述设定范围外值置 0
        /// 
        /// 注意：此函数作用于图像数据而非后处理数据，也就是图像数据后处理结果会改变
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="RecCenterX"></param>
        /// <param name="RecCenterY"></param>
        /// <param name="InnerRecWidth"></param>
        /// <param name="InnerRecHeight"></param>
        /// <param name="OuterRecWidth"></param>
        /// <param name="OuterRecHeight"></param>
        /// <param name="XMin">X 轴方向有效数据区下限</param>
        /// <param name="XMax">X 轴方向有效数据区上限</param>
        /// <param name="YMin">Y 轴方向有效数据区下限</param>
        /// <param name="YMax">Y 轴方向有效数据区上限</param>
        /// <param name="ZMin">Z 轴方向有效数据区下限</param>
        /// <param name="ZMax">Z 轴方向有效数据区上限</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessRangeCheckRect(UnmanagedDataFrameUndefinedStruct dataFrame, float RecCenterX, float RecCenterY, float InnerRecWidth, float InnerRecHeight, float OuterRecWidth, float OuterRecHeight, float XMin, float XMax, float YMin, float YMax, float ZMin, float ZMax);
        /// <summary>
        /// 按圆环形区域对图像进行后处理
        /// 在 ZMinRange 和 ZMaxRange 范围内由后处理数据中计算
        /// 然后根据上述计算结果将图像数据中上述设定范围外值置 0
        /// 
        /// 注意：此函数作用于图像数据而非后处理数据，也就是图像数据后处理结果会改变
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="CircleCenterX"></param>
        /// <param name="CircleCenterY"></param>
        /// <param name="InnerCircleRadius"></param>
        /// <param name="OuterCircleRadius"></param>
        /// <param name="XMin">X 轴方向有效数据区下限</param>
        /// <param name="XMax">X 轴方向有效数据区上限</param>
        /// <param name="YMin">Y 轴方向有效数据区下限</param>
        /// <param name="YMax">Y 轴方向有效数据区上限</param>
        /// <param name="ZMin">Z 轴方向有效数据区下限</param>
        /// <param name="ZMax">Z 轴方向有效数据区上限</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessRangeCheckCircle(UnmanagedDataFrameUndefinedStruct dataFrame, float CircleCenterX, float CircleCenterY, float InnerCircleRadius,float OuterCircleRadius, float XMin, float XMax, float YMin, float YMax, float ZMin, float ZMax);
        /// <summary>
        /// 按圆环形区域对图像进行后处理
        /// 在 circleCenterX、circleCenterY、InnerCricleRadius、OuterCircleRadius 指定的范围内进行垂直距离检查
        /// 然后根据上述计算结果将图像数据中上述设定范围外值置 0
        /// 
        /// 注意：此函数作用于图像数据而非后处理数据，也就是图像数据后处理结果会改变
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="circleCenterX"></param>
        /// <param name="circleCenterY"></param>
        /// <param name="innerCricleRadius"></param>
        /// <param name="outerCircleRadius"></param>
        /// <param name="planeNormalX"></param>
        /// <param name="planeNormalY"></param>
        /// <param name="planeNormalZ"></param>
        /// <param name="planeMeanX"></param>
        /// <param name="planeMeanY"></param>
        /// <param name="planeMeanZ"></param>
        /// <param name="distanceMin"></param>
        /// <param name="distanceMax"></param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessCircleRangeCheck_ByReferencePlan(UnmanagedDataFrameUndefinedStruct dataFrame, float circleCenterX, float circleCenterY, float innerCricleRadius, float outerCircleRadius, float planeNormalX, float planeNormalY, float planeNormalZ, float planeMeanX, float planeMeanY, float planeMeanZ, float distanceMin, float distanceMax);
        /// <summary>
        /// 按Rectangel形区域对图像进行后处理
        /// 在 RecCenterX、RecCenterY、InnerRecWidth、InnerRecHeight、OuterRecWidth、OuterRecHeight 指定的范围内进行垂直距离检查
        /// 然后根据上述计算结果将图像数据中上述设定范围外值置 0
        /// 
        /// 注意：此函数作用于图像数据而非后处理数据，也就是图像数据后处理结果会改变
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="recCenterX"></param>
        /// <param name="recCenterY"></param>
        /// <param name="innerRecWidth"></param>
        /// <param name="innerRecHeight"></param>
        /// <param name="outerRecWidth"></param>
        /// <param name="outerRecHeight"></param>
        /// <param name="planeNormalX"></param>
        /// <param name="planeNormalY"></param>
        /// <param name="planeNormalZ"></param>
        /// <param name="planeMeanX"></param>
        /// <param name="planeMeanY"></param>
        /// <param name="planeMeanZ"></param>
        /// <param name="distanceMin"></param>
        /// <param name="distanceMax"></param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessRectangleRangeCheck_ByReferencePlan(UnmanagedDataFrameUndefinedStruct dataFrame, float recCenterX, float recCenterY, float innerRecWidth, float innerRecHeight, float outerRecWidth, float outerRecHeight, float planeNormalX, float planeNormalY, float planeNormalZ, float planeMeanX, float planeMeanY, float planeMeanZ, float distanceMin, float distanceMax);
        /// <summary>
        /// 按RingEndRect形区域对图像进行后处理
        /// 在 RingEndRectCenterX、RingEndRectCenterY、RingEndRectWidth、RingEndRectOuterR、RingEndRectInnerR、RingEndRectAngle 指定的范围内进行垂直距离检查
        /// 然后根据上述计算结果将图像数据中上述设定范围外值置 0
        /// 
        /// 注意：此函数作用于图像数据而非后处理数据，也就是图像数据后处理结果会改变
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="RingEndRectCenterX"></param>
        /// <param name="RingEndRectCenterY"></param>
        /// <param name="RingEndRectWidth"></param>
        /// <param name="RingEndRectOuterR"></param>
        /// <param name="RingEndRectInnerR"></param>
        /// <param name="RingEndRectAngle"></param>
        /// <param name="planeNormalX"></param>
        /// <param name="planeNormalY"></param>
        /// <param name="planeNormalZ"></param>
        /// <param name="planeMeanX"></param>
        /// <param name="planeMeanY"></param>
        /// <param name="planeMeanZ"></param>
        /// <param name="distanceMin"></param>
        /// <param name="distanceMax"></param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessRingEndRectRangeCheck_ByReferencePlan(UnmanagedDataFrameUndefinedStruct dataFrame, float RingEndRectCenterX, float RingEndRectCenterY, float RingEndRectWidth, float RingEndRectOuterR, float RingEndRectInnerR, float RingEndRectAngle, float planeNormalX, float planeNormalY, float planeNormalZ, float planeMeanX, float planeMeanY, float planeMeanZ, float distanceMin, float distanceMax);
        /// <summary>
        /// 去毛刺
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="paramWinSize"> 取值范围 [1，7]，Default is 1</param>
        /// <param name="paramWinSize2"> 取值范围 [1，7]，Not used</param>
        /// <param name="paramSlopeLevel"> 取值范围 [0，7]，Default is 4</param>
        /// <param name="paramNeighborCloseLevel"> 取值范围 [0，7]，Default is 1</param>
        /// <param name="paramNeighborNumLevel">取值范围 [0，7]，Default is 0</param>
        /// <param name="paramEdgeSuppressLevel">Not used</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessRemoveBurrs(UnmanagedDataFrameUndefinedStruct dataFrame, UInt32 paramWinSize, UInt32 paramWinSize2, UInt32 paramSlopeLevel, UInt32 paramNeighborCloseLevel, UInt32 paramNeighborNumLevel, UInt32 paramEdgeSuppressLevel);
        /// <summary>
        /// 补点
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="paramWinSize">取值范围 [1，7]，Default is 1</param>
        /// <param name="method">Not used</param>
        /// <param name="paramWinSize2">Not used</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessMend(UnmanagedDataFrameUndefinedStruct dataFrame, UInt32 paramWinSize, UInt32 method, UInt32 paramWinSize2);
        /// <summary>
        /// 滤波
        /// </summary>
        /// <param name="dataFrame"></param>
        /// <param name="paramWinSize">取值范围 [1，5]，Default is 1</param>
        /// <param name="paramNeighborCloseLevel">取值范围 [0，7]，Default is 1</param>
        /// <param name="paramNeighborNumLevel">取值范围 [0，16]，Default is 4</param>
        /// <param name="filtrateMendPointOnly">if true, only filtrate mend point.</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_PostProcessFiltrate(UnmanagedDataFrameUndefinedStruct dataFrame, UInt32 paramWinSize, UInt32 paramNeighborCloseLevel, UInt32 paramNeighborNumLevel, bool filtrateMendPointOnly);
        /// <summary>
        /// 2倍上采样
        /// </summary>
        /// <param name="src_frame"></param>
        /// <param name="out_frame"></param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_UpSamplingData2X(UnmanagedDataFrameUndefinedStruct src_frame, IntPtr out_frame);
        /// <summary>
        /// 下采样
        /// </summary>
        /// <param name="src_frame"></param>
        /// <param name="out_frame"></param>
        /// <param name="samplingRate">下采样率 2\4\8\16</param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_DownSamplingData(UnmanagedDataFrameUndefinedStruct src_frame, IntPtr out_frame, Int32 samplingRate);
        /// <summary>
        /// W和RGB合成
        /// </summary>
        /// <param name="src_frame3D"></param>
        /// <param name="src_frame2D"></param>
        /// <param name="WIndex"></param>
        /// <param name="RGBIndex"></param>
        /// <param name="out_frame"></param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_MergeWRGBData(UnmanagedDataFrameUndefinedStruct src_frame3D, UnmanagedDataFrameUndefinedStruct src_frame2D, int WIndex, int RGBIndex, IntPtr out_frame);
        /// <summary>
        /// ROI
        /// </summary>
        /// <param name="src_frame"></param>
        /// <param name="out_frame"></param>
        /// <param name="StartX"></param>
        /// <param name="StartY"></param>
        /// <param name="Width"></param>
        /// <param name="Height"></param>
        [DllImport(DLL_NAME, CallingConvention = CallingConvention.Cdecl)]
        private static extern void ObvoToS_Process_GetROIData(UnmanagedDataFrameUndefinedStruct src_frame, IntPtr out_frame, Int32 StartX, Int32 StartY, Int32 Width, Int32 Height);

        /// <summary>
        /// Undistort With SDK Setting Intrinsic Matrix and Dist Coeff
        /// </summary>
        [DllImport(DLL_NAME, EntryPoint = "ObvoToS_Process_Undistort", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool Undistort(UnmanagedDataFrameUndefinedStruct Frame, CalibParamStructType CalibParam);
        #endregion

        #region helper
        /// <summary>
        /// 将 Float3D 点云帧数据转换为距离图像
        /// </summary>
        /// <param name="src_frame">Float3D 点云帧</param>
        /// <param name="dst_image">距离图像</param>
        public static unsafe void ConvertToRangeImage(ManagedDataFrameFloat3DStruct src_frame, RangeImageManaged dst_image)
        {
            // With no source points or no destination Z buffer there is nothing to convert, so it
            // returns before pinning anything.
            if (src_frame.Data == null || dst_image.ZRawData == null) return;

            // Pinned so the GC cannot move the point array while native code reads it through the
            // raw pointer.
            GCHandle pinnedArray_src_data = GCHandle.Alloc(src_frame.Data, GCHandleType.Pinned);
            IntPtr pointer_src_data = pinnedArray_src_data.AddrOfPinnedObject();

            // The native frame only borrows the pinned managed arrays through these pointers. It
            // does not own them.
            UnmanagedDataFrameFloat3DStruct temp_frame = new UnmanagedDataFrameFloat3DStruct();
            temp_frame.Data = (DataPointFloat3DStruct*)pointer_src_data;
            temp_frame.FrameInfo = src_frame.FrameInfo;
            // Auxiliary channels are optional. When a channel is null its pointer stays null, and
            // native code must treat it as absent.
            GCHandle pinnedArray_src_w = new GCHandle();
            GCHandle pinnedArray_src_rgb = new GCHandle();
            if (src_frame.AuxiliaryWhite != null)
            {
                pinnedArray_src_w = GCHandle.Alloc(src_frame.AuxiliaryWhite, GCHandleType.Pinned);
                temp_frame.AuxiliaryWhite = (byte*)pinnedArray_src_w.AddrOfPinnedObject();
            }
            if (src_frame.AuxiliaryRGB != null)
            {
                pinnedArray_src_rgb = GCHandle.Alloc(src_frame.AuxiliaryRGB, GCHandleType.Pinned);
                temp_frame.AuxiliaryRGB = (byte*)pinnedArray_src_rgb.AddrOfPinnedObject();
            }
            // The frame is copied into unmanaged memory because the native entry point takes a
            // pointer to the frame rather than the struct by value. The copy holds the pinned
            // array addresses, so it is valid only while those pins last.
            IntPtr local_temp_frame = Marshal.AllocHGlobal(Marshal.SizeOf(temp_frame));
            Marshal.StructureToPtr(temp_frame, local_temp_frame, true);
            RangeImageUnmanaged temp_image = new RangeImageUnmanaged();
            // The geometry fields are copied by value. The destination arrays must already be
            // sized for Width x Height, because native code writes into them without any bounds
            // known on the managed side.
            temp_image.Width = dst_image.Width;
            temp_image.Height = dst_image.Height;
            temp_image.XOffset = dst_image.XOffset;
            temp_image.YOffset = dst_image.YOffset;
            temp_image.ZOffset = dst_image.ZOffset;
            temp_image.PixelInterval = dst_image.PixelInterval;
            temp_image.ZInterval = dst_image.ZInterval;
            GCHandle pinnedArray_dst_zraw = GCHandle.Alloc(dst_image.ZRawData, GCHandleType.Pinned);
            GCHandle pinnedArray_dst_range = GCHandle.Alloc(dst_image.RangeData, GCHandleType.Pinned);
            GCHandle pinnedArray_dst_mask = GCHandle.Alloc(dst_image.Mask, GCHandleType.Pinned);
            temp_image.ZRawData = (float*)pinnedArray_dst_zraw.AddrOfPinnedObject();
            temp_image.RangeData = (ushort*)pinnedArray_dst_range.AddrOfPinnedObject();
            temp_image.Mask = (bool*)pinnedArray_dst_mask.AddrOfPinnedObject();
            // A default handle is kept so Free is called only when Textures was actually pinned.
            // Freeing an unallocated handle throws.
            GCHandle pinnedArray_dst_textures = new GCHandle();
            if (dst_image.Textures != null)
            {
                pinnedArray_dst_textures = GCHandle.Alloc(dst_image.Textures, GCHandleType.Pinned);
                temp_image.Textures = (byte*)pinnedArray_dst_textures.AddrOfPinnedObject();
            }
            // temp_image is boxed and the box is pinned so the native call gets a fixed address.
            // Anything native writes into the struct's own fields stays in that box. Results reach
            // the caller only through the pinned ZRawData, RangeData, Mask and Textures arrays.
            GCHandle pinnedArray_pointer_dst = GCHandle.Alloc(temp_image, GCHandleType.Pinned);
            IntPtr pointer_dst_data = pinnedArray_pointer_dst.AddrOfPinnedObject();

            // Every pinned handle and the HGlobal block must stay alive until this call returns,
            // because native code reads and writes through the raw pointers.
            ObvoToS_Process_ConvertToRangeImage_Float3D(local_temp_frame, pointer_dst_data);
            if (pinnedArray_src_w.IsAllocated) pinnedArray_src_w.Free();
            if (pinnedArray_src_rgb.IsAllocated) pinnedArray_src_rgb.Free();

            // Handles are freed only after the native call. Freeing one earlier would let the GC
            // move an array that native code still points into.
            pinnedArray_src_data.Free();
            pinnedArray_pointer_dst.Free();
            pinnedArray_dst_zraw.Free();
            pinnedArray_dst_range.Free();
            pinnedArray_dst_mask.Free();
            // Must match the condition that allocated the textures handle.
            if (dst_image.Textures != null)
            {
                pinnedArray_dst_textures.Free();
            }
            Marshal.FreeHGlobal(local_temp_frame);
        }
        /// <summary>
        /// 将 Fix3D 点云帧数据转换为距离图像
        /// </summary>
        /// <param name="src_frame">Fix3D 点云帧</param>
        /// <param name="dst_image">距离图像</param>
        public static unsafe void ConvertToRangeImage(ManagedDataFrameFix3DStruct src_frame, RangeImageManaged dst_image)
        {
            // The Fix3D path writes integer range data, so RangeData rather than ZRawData is the
            // required buffer here. ZRawData and Mask are still pinned below, and GCHandle.Alloc
            // accepts a null target.
            if (src_frame.Data == null || dst_image.RangeData == null) return;

            GCHandle pinnedArray_src_data = GCHandle.Alloc(src_frame.Data, GCHandleType.Pinned);
            IntPtr pointer_src_data = pinnedArray_src_data.AddrOfPinnedObject();

            UnmanagedDataFrameFix3DStruct temp_frame = new UnmanagedDataFrameFix3DStruct();
            temp_frame.Data = (DataPointFix3DStruct*)pointer_src_data;
            temp_frame.FrameInfo = src_frame.FrameInfo;
            GCHandle pinnedArray_src_rgb = new GCHandle();
            GCHandle pinnedArray_src_w = new GCHandle();
            if (src_frame.AuxiliaryRGB != null)
            {
                pinnedArray_src_rgb = GCHandle.Alloc(src_frame.AuxiliaryRGB, GCHandleType.Pinned);
                temp_frame.AuxiliaryRGB = (byte*)pinnedArray_src_rgb.AddrOfPinnedObject();
            }
            if (src_frame.AuxiliaryWhite != null)
            {
                pinnedArray_src_w = GCHandle.Alloc(src_frame.AuxiliaryWhite, GCHandleType.Pinned);
                temp_frame.AuxiliaryWhite = (byte*)pinnedArray_src_w.AddrOfPinnedObject();
            }
            RangeImageUnmanaged temp_image = new RangeImageUnmanaged();
            temp_image.Width = dst_image.Width;
            temp_image.Height = dst_image.Height;
            temp_image.XOffset = dst_image.XOffset;
            temp_image.YOffset = dst_image.YOffset;
            temp_image.ZOffset = dst_image.ZOffset;
            temp_image.PixelInterval = dst_image.PixelInterval;
            temp_image.ZInterval = dst_image.ZInterval;
            GCHandle pinnedArray_dst_zraw = GCHandle.Alloc(dst_image.ZRawData, GCHandleType.Pinned);
            GCHandle pinnedArray_dst_range = GCHandle.Alloc(dst_image.RangeData, GCHandleType.Pinned);
            GCHandle pinnedArray_dst_mask = GCHandle.Alloc(dst_image.Mask, GCHandleType.Pinned);
            temp_image.ZRawData = (float*)pinnedArray_dst_zraw.AddrOfPinnedObject();
            temp_image.RangeData = (ushort*)pinnedArray_dst_range.AddrOfPinnedObject();
            temp_image.Mask = (bool*)pinnedArray_dst_mask.AddrOfPinnedObject();
            GCHandle pinnedArray_dst_textures = new GCHandle();
            if (dst_image.Textures != null)
            {
                pinnedArray_dst_textures = GCHandle.Alloc(dst_image.Textures, GCHandleType.Pinned);
                temp_image.Textures = (byte*)pinnedArray_dst_textures.AddrOfPinnedObject();
            }
            GCHandle pinnedArray_pointer_dst = GCHandle.Alloc(temp_image, GCHandleType.Pinned);
            IntPtr pointer_dst_data = pinnedArray_pointer_dst.AddrOfPinnedObject();

            // Marshalled only after all of temp_frame's pointer fields are set, because
            // StructureToPtr snapshots the struct at this moment.
            IntPtr local_temp_frame = Marshal.AllocHGlobal(Marshal.SizeOf(temp_frame));
            Marshal.StructureToPtr(temp_frame, local_temp_frame, true);
            ObvoToS_Process_ConvertToRangeImage_Fix3D(local_temp_frame, pointer_dst_data);
            if (pinnedArray_src_rgb.IsAllocated) pinnedArray_src_rgb.Free();
            if (pinnedArray_src_w.IsAllocated) pinnedArray_src_w.Free();

            pinnedArray_src_data.Free();
            pinnedArray_pointer_dst.Free();
            pinnedArray_dst_zraw.Free();
            pinnedArray_dst_range.Free();
            pinnedArray_dst_mask.Free();
            if (dst_image.Textures != null)
            {
                pinnedArray_dst_textures.Free();
            }
            Marshal.FreeHGlobal(local_temp_frame);
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <param name="FileName"></param>
        public unsafe static Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, DataPointFix3DStruct[] Data, String FileName)
        {
            // The fixed block pins Data only for its own scope. The pointer overload finishes
            // writing before the block exits, so the pin covers the whole save.
            fixed (DataPointFix3DStruct* pinnedArray_src = Data)
            {
                return SaveTextPointCloud(FrameInfo, pinnedArray_src, FileName);
            }
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <param name="FileName"></param>
        public unsafe static Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, DataPointFix3DStruct* Data, String FileName)
        {
            // The point count comes from the frame header, not from the array. The buffer behind
            // Data must hold at least XPixResolution * YPixResolution points.
            int len = FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
            try
            {
                // 创建写文件流对象，以系统默认编码写文件
                System.IO.StreamWriter writer1 = new System.IO.StreamWriter(FileName, false, System.Text.Encoding.Default);

                // Points are stored as fixed-point steps and converted as value * increment +
                // start. For example, X = 100 with XIncrement 0.01 and X0Pos -5 gives -4.
                float XStart = FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos;
                float XIncrenment = FrameInfo.PostProcessSettings.PointScaleSetting.XIncrement;
                float YStart = FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos;
                float YIncrenment = FrameInfo.PostProcessSettings.PointScaleSetting.YIncrement;
                float ZStart = FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
                float ZIncrenment = FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                for (int i = 0; i < len; i++)
                {
                    // Invalid points are skipped, so the file has one entry per valid point and no
                    // entry for gaps.
                    if (Data[i].IsValid)
                    {
                        // Each value is written with the current culture's number format,
                        // separated by tabs.
                        writer1.WriteLine((Data[i].X * XIncrenment + XStart).ToString()
                        + "\t" + (Data[i].Y * YIncrenment + YStart).ToString()
                        + "\t" + (Data[i].Z * ZIncrenment + ZStart).ToString() + "\r\n");
                    }
                }
                writer1.Close();
            }
            catch
            {
                // Any I/O or formatting failure is reported only as false. The exception detail is
                // dropped.
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <param name="FileName"></param>
        public static unsafe Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, DataPointFixZMapStruct[] Data, String FileName)
        {
            fixed (DataPointFixZMapStruct* pinnedArray_src = Data)
            {
                return SaveTextPointCloud(FrameInfo, pinnedArray_src, FileName);
            }
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <param name="FileName"></param>
        public static unsafe Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, DataPointFixZMapStruct* Data, String FileName)
        {
            try
            {
                System.IO.StreamWriter writer1 = new System.IO.StreamWriter(FileName, false, System.Text.Encoding.Default);

                // When binning is on (state 1), the binned sensor size is the reference for the
                // pixel pitch and the ROI offset, not the full sensor size.
                UInt32 SensorWidth = FrameInfo.BasicSetings.BinningState == 1 ? FrameInfo.DeviceInfo.SensorBinningWidth : FrameInfo.DeviceInfo.SensorWidth;
                UInt32 SensorHeight = FrameInfo.BasicSetings.BinningState == 1 ? FrameInfo.DeviceInfo.SensorBinningHeight : FrameInfo.DeviceInfo.SensorHeight;
                Int32 Width = FrameInfo.DataInfo.XPixResolution;
                Int32 Height = FrameInfo.DataInfo.YPixResolution;
                // The X step is the full field width (twice |X0Pos|) spread over the sensor pixel
                // count, so it depends on whether binning is on.
                float XIncrenment = Math.Abs(FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / SensorWidth;
                // The Y step is negated so that row 0 gets the largest Y and each later row sits
                // lower. Keep this sign in step with the -Y0Pos used for YOrigin.
                float YIncrenment = -Math.Abs(FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / SensorHeight;
                float ZIncrenment = FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                // Start offset of the ROI in sensor pixels, capped so the ROI still fits inside
                // the sensor. The product is divided by 255 and the smaller of it and SensorWidth
                // - Width is kept. For example, with SensorWidth 1280, ROIX0Ratio 51 and Width 640
                // the offset is min(1280 * 51 / 255, 640) = min(256, 640) = 256. With X0Pos -64
                // the increment is 128 / 1280 = 0.1, so XOrigin = -64 + 0.1 * 256 = -38.4.
                float XOrigin = FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos + XIncrenment * Math.Min((SensorWidth * FrameInfo.BasicSetings.ROIX0Ratio / 255), (SensorWidth - Width));
                // Same as the X origin, but it starts from -Y0Pos and adds a negative increment,
                // so Y falls as the row index grows. For example, with SensorHeight 1024,
                // ROIY0Ratio 0 and Y0Pos -51.2, the increment is -102.4 / 1024 = -0.1 and YOrigin
                // is 51.2.
                float YOrigin = -FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos + YIncrenment * Math.Min((SensorHeight * FrameInfo.BasicSetings.ROIY0Ratio / 255), (SensorHeight - Height));
                float ZOrigin = FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                int line = 0;
                for (int i = 0; i < Width; i++)
                {
                    for (int j = 0; j < Height; j++)
                    {
                        // Data is row-major with Width entries per row. The loops run column by
                        // column, so the file lists points column by column even though memory is
                        // row by row.
                        line = j * Width + i;
                        if (Data[line].IsValid)
                        {
                            // X and Y come from the pixel column and row, not from stored
                            // coordinates. Only Z is read from the data.
                            writer1.WriteLine((i * XIncrenment + XOrigin).ToString()
                            + "\t" + (j * YIncrenment + YOrigin).ToString()
                            + "\t" + (Data[line].Z * ZIncrenment + ZOrigin).ToString() + "\r\n");
                        }
                    }
                }
                writer1.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Z"></param>
        /// <param name="FileName"></param>
        public static unsafe Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, UInt16[] Z, String FileName)
        {
            fixed (UInt16* pinnedArray_src = Z)
            {
                return SaveTextPointCloud(FrameInfo, pinnedArray_src, FileName);
            }
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Z"></param>
        /// <param name="FileName"></param>
        public static unsafe Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, UInt16* Z, String FileName)
        {
            try
            {
                System.IO.StreamWriter writer1 = new System.IO.StreamWriter(FileName, false, System.Text.Encoding.Default);

                UInt32 SensorWidth = FrameInfo.BasicSetings.BinningState == 1 ? FrameInfo.DeviceInfo.SensorBinningWidth : FrameInfo.DeviceInfo.SensorWidth;
                UInt32 SensorHeight = FrameInfo.BasicSetings.BinningState == 1 ? FrameInfo.DeviceInfo.SensorBinningHeight : FrameInfo.DeviceInfo.SensorHeight;
                Int32 Width = FrameInfo.DataInfo.XPixResolution;
                Int32 Height = FrameInfo.DataInfo.YPixResolution;
                // Same scaling as the DataPointFixZMapStruct overload. Only the Z source differs,
                // so change both together.
                float XIncrenment = Math.Abs(FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / SensorWidth;
                float YIncrenment = -Math.Abs(FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / SensorHeight;
                float ZIncrenment = FrameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                float XOrigin = FrameInfo.PostProcessSettings.PointScaleSetting.X0Pos + XIncrenment * Math.Min((SensorWidth * FrameInfo.BasicSetings.ROIX0Ratio / 255), (SensorWidth - Width));
                float YOrigin = -FrameInfo.PostProcessSettings.PointScaleSetting.Y0Pos + YIncrenment * Math.Min((SensorHeight * FrameInfo.BasicSetings.ROIY0Ratio / 255), (SensorHeight - Height));
                float ZOrigin = FrameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

                int line = 0;
                for (int i = 0; i < Width; i++)
                {
                    for (int j = 0; j < Height; j++)
                    {
                        // Validity is decided from the raw Z value itself, because this overload
                        // has no per-point flag.
                        if (UnmanagedDataFrameFixZMapSimpleStruct.IsValid(Z[i + j * Width]))
                        {
                            line = i + j * Width;
                            writer1.WriteLine((i * XIncrenment + XOrigin).ToString()
                            + "\t" + (j * YIncrenment + YOrigin).ToString()
                            + "\t" + (Z[line] * ZIncrenment + ZOrigin).ToString() + "\r\n");
                        }
                    }
                }
                writer1.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <param name="FileName"></param>
        public unsafe static Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, DataPointFloat3DStruct[] Data, String FileName)
        {
            fixed (DataPointFloat3DStruct* pinnedArray_src = Data)
            {
                return SaveTextPointCloud(FrameInfo, pinnedArray_src, FileName);
            }
        }
        /// <summary>
        /// 保存为 xyz txt 格式的点云数据
        /// </summary>
        /// <param name="FrameInfo"></param>
        /// <param name="Data"></param>
        /// <param name="FileName"></param>
        public unsafe static Boolean SaveTextPointCloud(HeadPackStructType FrameInfo, DataPointFloat3DStruct* Data, String FileName)
        {
            // Float3D points already hold real coordinates, so they are written as-is with no
            // scale or offset.
            int len = FrameInfo.DataInfo.XPixResolution * FrameInfo.DataInfo.YPixResolution;
            try
            {
                // 创建写文件流对象，以系统默认编码写文件
                System.IO.StreamWriter writer1 = new System.IO.StreamWriter(FileName, false, System.Text.Encoding.Default);

                for (int i = 0; i < len; i++)
                {
                    if (Data[i].IsValid)
                    {
                        writer1.WriteLine(Data[i].X.ToString()
                        + "\t" + Data[i].Y.ToString()
                        + "\t" + Data[i].Z.ToString() + "\r\n");
                    }
                }
                writer1.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存为 ply 点云格式
        /// </summary>
        /// <param name="DataFrame"></param>
        /// <param name="FileName"></param>
        public static Boolean SavePLY(UnmanagedDataFrameUndefinedStruct DataFrame, String FileName)
        {
            // The path is converted with the system ANSI code page, because the native side takes
            // a narrow-character file name. Characters outside that code page do not survive the
            // conversion.
            return ObvoToS_Process_SavePLY(DataFrame, Encoding.Default.GetBytes(FileName));
        }
        /// <summary>
        /// 保存为 pcd 点云格式
        /// </summary>
        /// <param name="DataFrame"></param>
        /// <param name="FileName"></param>
        public static Boolean SavePCD(UnmanagedDataFrameUndefinedStruct DataFrame, String FileName)
        {
            // Same path conversion as SavePLY: ANSI code page bytes for the native call.
            return ObvoToS_Process_SavePCD(DataFrame, Encoding.Default.GetBytes(FileName));
        }
        /// <summary>
        /// 保存为 Tiff 图像格式
        /// </summary>
        /// <param name="DataFrame"></param>
        /// <param name="ConvertToRangeImage">true:保存为深度图像(8bit灰度图,越近灰度值越大，越远灰度值越小)，false:保存距离图像（8bit灰度图，越近灰度值越小，越远灰度值越大，512为最远距离）</param>
        /// <param name="FileName"></param>
        /// <param name="EnableSaveFloatTypeData">保存浮点数据（超出16bit数据范围的数据）</param>
        /// <returns></returns>
        public static Boolean SaveTIFF(UnmanagedDataFrameUndefinedStruct DataFrame, bool ConvertToRangeImage, String FileName, Boolean EnableSaveFloatTypeData = false)
        {
            // ConvertToRangeImage selects depth image output (near is brighter) versus distance
            // image output (near is darker). EnableSaveFloatTypeData keeps values that exceed the
            // 16-bit range.
            return ObvoToS_Process_SaveTIFF(DataFrame, ConvertToRangeImage, Encoding.Default.GetBytes(FileName), EnableSaveFloatTypeData);
        }

        /// <summary>
        /// GPU kernel: a grid-stride loop lets any launch size cover all size elements. Each
        /// element is replaced by the mean of itself and its in-range neighbours in the window -20
        /// to +19.
        /// </summary>
        [Cudafy.Cudafy]
        private static void WarmUpKernel(Cudafy.GThread thread, int[] a, int size)
        {
            int index = (thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x);
            // Stride is the total thread count of the grid, so each thread visits index, index +
            // stride, and so on, until size.
            int stride = thread.blockDim.x * thread.gridDim.x;
            while (index < size)
            {
                int c = 0;
                for (int i = -20; i < 20; i++)
                {
                    // Keeps neighbour reads inside the array. The strict > 0 also leaves element 0
                    // out of every window.
                    if (index + i > 0 && index + i < size)
                    {
                        a[index] += a[index + i];
                        c++;
                    }
                }
                // Guards the division when no neighbour fell in range, for example when size is 1.
                if (c > 0) a[index] /= c;
                index += stride;
            }
        }

        #endregion
    }
}

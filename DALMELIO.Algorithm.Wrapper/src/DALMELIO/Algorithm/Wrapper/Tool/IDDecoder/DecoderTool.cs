/*
 * Decodes barcodes and 2D codes in an 8-bit grey image through a native decoder and turns each hit
 * into a DecoderResult placed in the image's current space. DoDecod runs a fixed chain of native
 * calls: set input image, set region, set parameters, enable deep-learning location and
 * enhancement, compute, then fetch results. Every step goes through Check, and the first failure
 * returns false with that step's error code. The native result block is released in a finally on
 * every exit. InitializeTool creates the native tool and attaches the log function, and Dispose
 * releases that tool once.
 */
using WelmeFen;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Wrapper.Tool.IDDecoder
{
    /// <summary>
    /// Reads barcodes and 2D codes from an 8-bit grey image, with optional deep-learning location
    /// and enhancement.
    /// </summary>
    public class DecoderTool : VPToolBase
    {
        /// <summary>
        /// Set only after the native decoder has been released, so a second Dispose does nothing.
        /// </summary>
        private bool _disposed;

        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.DecoderTool;

        /// <summary>
        /// 解码实现
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="roi">操作区域</param>
        /// <param name="iDType">id类型</param>
        /// <param name="maxTime">条形码搜索时间</param>
        /// <param name="maxCount">条形码历遍数目，-1历遍所有</param>
        /// <param name="isMirror">水平或垂直镜像</param>
        /// <param name="isBlackCode">黒码</param>
        /// <param name="enableDLLocation">启用深度学习识别</param>
        /// <param name="enableDLEnhancement">启用深度学习增强</param>
        /// <param name="modelPath">深度学习识别的模型路径</param>
        /// <param name="enhancementFolder">深度学习增强的模型路径</param>
        /// <param name="decoderResults">解码结果</param>
        /// <returns>true-执行成功 false-执行失败</returns>
        public unsafe bool DoDecod(IVPImage image, VPRectAffine roi, IDDecodeType iDType,
            int maxTime, int maxCount,
            int isMirror, int isBlackCode, bool enableDLLocation, bool enableDLEnhancement,String modelPath, String enhancementFolder,
            out List<DecoderResult> decoderResults, out string errorCode)
        {
            errorCode = "";
            // Holds the native result address and stays 0 until GetToolResults succeeds, so the
            // release in the outer finally gets 0 when an earlier step returns.
            long uintPtr = 0;
            // Created before any check, so a caller that gets false still receives an empty list
            // rather than null.
            decoderResults = new List<DecoderResult>();
            try
            {
                // The type is rejected before any native call, but the outer finally still runs
                // its release with a zero address.
                if (!(image is VPImage8Gray))
                {
                    errorCode = TranslateHelper.Translate("ImageIsNot8Gray", true);
                    return false;
                }
                //设置输入图像
                if (!SetInputImage(image, out errorCode))
                {
                    return false;
                }

                //设置 ROI 参数
                DalreNo_Structure_RegionTypeAndParam[] regionParams = new DalreNo_Structure_RegionTypeAndParam[0];
                // With no roi, an array of length 0 is sent, so the native region call still runs
                // on every decode.
                if (roi != null)
                {
                    regionParams = new DalreNo_Structure_RegionTypeAndParam[1];
                    // Maps the roi from its own named space into Pixel space, because the region
                    // parameters are built in pixel coordinates.
                    var geo2Root = image.GetTransform(roi.SpaceName, "Pixel");
                    regionParams[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, geo2Root);
                }
                if (!Check(WelmeFen.BasicFunctions.DalreNo_Function_SetRegionParam(toolPtr.ToolHandle, regionParams, regionParams.Length, LogFunc), out errorCode))
                {
                    return false;
                }
                //设置参数
                //传输参数
                DalreNo_Structure_DecoderTool_Parameter param = default(DalreNo_Structure_DecoderTool_Parameter);
                param.MaxTime = maxTime;
                param.MaxCount = maxCount;
                // The native type value is the managed enum value plus one.
                param.OpenedTypes = (int)(iDType) + 1;
                param.DmParams = default(DalreNo_Structure_DecoderTool_DMParams);
                param.DmParams.Mirror = isMirror;
                param.DmParams.BlackCode = isBlackCode;
                // Marks the parameters as changed so the native tool takes them on this run.
                param.ParamChanged = 1;
                param.QrParams = default(DalreNo_Structure_DecoderTool_QRParams);
                //参数结构体指针化
                long m_param = (long)&param;
                if (!Check(WelmeFen.DecodeFunctions.DalreNo_Function_SetToolParameter_Decoder(toolPtr, m_param, LogFunc), out errorCode))
                {
                    return false;
                }

                //深度学习参数
                IntPtr modelPath_intptr = Marshal.StringToHGlobalAnsi(modelPath);
                IntPtr enhancementFolder_intptr = Marshal.StringToHGlobalAnsi(enhancementFolder);
                try
                {
                    // The bool becomes byte 1 or 0. The location step runs first, and a failure
                    // there skips the enhancement step.
                    if (!Check(WelmeFen.DecodeFunctions.DalreNo_Function_DecoderTool_EnableDLLocation(toolPtr, enableDLLocation== true? (byte)1:(byte)0,
                        modelPath_intptr.ToInt64(), LogFunc), out errorCode))
                    {
                        return false;
                    }
                    if (!Check(WelmeFen.DecodeFunctions.DalreNo_Function_DecoderTool_EnableDLEnhancement(toolPtr, enableDLEnhancement == true ? (byte)1 : (byte)0,
                        enhancementFolder_intptr.ToInt64(), LogFunc), out errorCode))
                    {
                        return false;
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(modelPath_intptr);
                    Marshal.FreeHGlobal(enhancementFolder_intptr);
                }
                //执行
                if (!Check(WelmeFen.DecodeFunctions.DalreNo_Function_Compute_Decoder(toolPtr, 0, LogFunc), out errorCode))
                {
                    return false;
                }

                // Result memory is owned by the native side and released in the outer finally,
                // even on failure.
                if (!Check(WelmeFen.DecodeFunctions.DalreNo_Function_GetToolResults_Decoder(toolPtr, ref uintPtr, LogFunc), out errorCode))
                {
                    return false;
                }
                unsafe
                {
                    // The long from GetToolResults is reinterpreted as the result vector header,
                    // which holds the count and a pointer to the result array.
                    var ptr = (DalreNo_Structure_DecoderTool_ResultVec*)(void*)(IntPtr)uintPtr;
                    DalreNo_Structure_DecoderTool_CodeResult* ptrPoints = ptr->ResultHandle;
                    // A count of 0 skips the loop, so a decode that finds nothing still returns
                    // true with an empty list.
                    int resultCount = ptr->ResultCount;
                    for (int i = 0; i < resultCount; i++)
                    {
                        // Each result is read straight from native memory, so it must all be
                        // copied before the release below.
                        var codeResult = ptrPoints[i];
                        //解析编码的字符
                        string codeContent = ConvertBytePointerToString(ptrPoints[i].CodeValue.Data, ptrPoints[i].CodeValue.Size);
                        //解析编码区域的点，码尺完整的编码区域
                        float p1X = ptrPoints[i].CornerPoint1.X,
                            p1Y =ptrPoints[i].CornerPoint1.Y,
                            p2X = ptrPoints[i].CornerPoint2.X,
                            p2Y = ptrPoints[i].CornerPoint2.Y,
                            p3X = ptrPoints[i].CornerPoint3.X,
                            p3Y = ptrPoints[i].CornerPoint3.Y,
                            p4X = ptrPoints[i].CornerPoint4.X,
                            p4Y = ptrPoints[i].CornerPoint4.Y;
                        //转换到当前图像的空间，构造编码区域
                        convertPointToCurrentSpace(image, p1X, p1Y
                            , out double p1XX, out double p1YY);
                        convertPointToCurrentSpace(image, p2X, p2Y
                            , out double p2XX, out double p2YY);
                        convertPointToCurrentSpace(image, p3X, p3Y
                            , out double p3XX, out double p3YY);
                        convertPointToCurrentSpace(image, p4X, p4Y
                            , out double p4XX, out double p4YY);
                        //构造线段
                        var line1 = new VPLineSegment(p1XX, p1YY, p2XX, p2YY) { SpaceName = image.CurrentSpaceName };
                        var line2 = new VPLineSegment(p2XX, p2YY, p3XX, p3YY) { SpaceName = image.CurrentSpaceName }; ;
                        var line3 = new VPLineSegment(p3XX, p3YY, p4XX, p4YY) { SpaceName = image.CurrentSpaceName }; ;
                        var line4 = new VPLineSegment(p4XX, p4YY, p1XX, p1YY) { SpaceName = image.CurrentSpaceName }; ;
                        //计算旋转角度
                        double angle1 = line1.ToLine().Rotation;
                        double angle2 = line2.ToLine().Rotation;
                        double angle3 = line3.ToLine().Rotation;
                        double angle4 = line4.ToLine().Rotation;
                        //计算矩型码尺的中心
                        var codeCenterPoint = new VPPoint((p1XX + p2XX + p3XX + p4XX) / 4
                            , (p1YY + p2YY + p3YY + p4YY) / 4)
                        {
                            SpaceName = image.CurrentSpaceName
                        };
                        //构造码区
                        var codeRect = new VPRectAffine(codeCenterPoint.X, codeCenterPoint.Y,
                            line1.GetLength(), line2.GetLength(), angle1, 0)
                        {
                            SpaceName = image.CurrentSpaceName
                        };
                        // The first corner in the native order is reported as the left-top point,
                        // whatever its actual position in the image.
                        var leftTopPoint = new VPPoint(p1XX, p1YY)
                        { SpaceName = image.CurrentSpaceName };
                        // Index is the position i in the native result array, so results keep the
                        // native order.
                        DecoderResult decoderResult = new DecoderResult()
                        {
                            CodeContent = codeContent,
                            CodeRect = codeRect,
                            CodeCenterPoint = codeCenterPoint,
                            CodeAngle = angle2,
                            Index = i,
                            LeftTopPoint = leftTopPoint
                        };
                        // Every field added here is managed data copied out before the finally
                        // releases the native block, so the list stays usable afterwards.
                        decoderResults.Add(decoderResult);
                    }
                }
            }
            finally
            {
                // The release result is logged and keeps the decode's own error code.
                if (!Check(WelmeFen.DecodeFunctions.DalreNo_Function_ReleaseToolResults_Decoder(uintPtr), out string releaseErrorCode))
                    RunningLog.WriteError(Core.Enums.VPModule.Algorithm, GetType().Name, GetType().Name, releaseErrorCode);
            }
            // Reached only when every step succeeded. A failed release in the finally is logged
            // and does not change this return value.
            return true;
        }

        /// <summary>
        /// Copies exactly length bytes and decodes with the system's default code page, so the text
        /// depends on the machine locale.
        /// </summary>
        private static unsafe string ConvertBytePointerToString(byte* bytePointer, int length)
        {
            // A Size of 0 gives an empty array and so an empty string.
            var bytes = new byte[length];
            Marshal.Copy((IntPtr)bytePointer, bytes, 0, length);
            return Encoding.Default.GetString(bytes);
        }

        /// <summary>
        /// The log function is set on the tool handle after the decoder tool is initialised;
        /// failures here are not reported.
        /// </summary>
        protected override void InitializeTool()
        {
            // Type is written into toolPtr before toolPtr is passed by ref to the native
            // initialisation.
            toolPtr.Type = Type;
            // Initialisation fills in toolPtr, including the ToolHandle the next line needs.
            // Swapping these two calls would attach the log function to a handle that does not
            // exist yet.
            Check(WelmeFen.DecodeFunctions.DalreNo_Function_InitializeTool_Decoder(ref toolPtr), out var erroInfo);
            Check(WelmeFen.BasicFunctions.DalreNo_Function_SetLogFunction(toolPtr.ToolHandle, LogFunc), out erroInfo);
        }

        /// <summary>
        /// Releases the native decoder only once; later calls do nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            // toolPtr is passed by ref, and the release result is not checked. _disposed is set
            // only after this call returns.
            WelmeFen.DecodeFunctions.DalreNo_Function_ReleaseTool_Decoder(ref toolPtr);
            _disposed = true;
        }
    }
}

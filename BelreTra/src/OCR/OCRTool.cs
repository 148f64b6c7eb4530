/*
 * Exposes the native OCR functions as instance methods that hand each handle, struct and file name
 * straight to OCRApi and cast its int return code to ErrorInfoEnum. No state is kept, so the
 * caller holds the channel and model handles and passes them into each call. Channel calls take
 * the handle produced by bradadexOCRCreate. bradadexOCRReadModel and bradadexOCRFreeModel work on
 * a separate model handle, while bradadexOCRGetVersion and bradadexOCRGraph2Vertex take no channel
 * handle at all.
 */
using System;

using BelreTra.OCR.Params;
using BelreTra.Common.Params;
using BelreTra.Common;

namespace BelreTra.OCR
{
    // OCR工具类
    public class OCRTool
    {
        /// <summary>
        /// handle is passed by ref because the native create writes the new channel handle into it.
        /// The cast keeps any return code, whether or not ErrorInfoEnum names it.
        /// </summary>
        public ErrorInfoEnum bradadexOCRCreate(ref IntPtr handle, ref BradadexOCRChannelParam param)
        {
            int ret = OCRApi.bradadexOCRCreate(ref handle, ref param);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRSetConfig(IntPtr handle, ref BradadexOCRConfigParam param)
        {
            int ret = OCRApi.bradadexOCRSetConfig(handle, ref param);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGetConfig(IntPtr handle, ref BradadexOCRConfigParam param)
        {
            int ret = OCRApi.bradadexOCRGetConfig(handle, ref param);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGetDebug(IntPtr handle, ref BradadexOCRDebugParam param)
        {
            int ret = OCRApi.bradadexOCRGetDebug(handle, ref param);
            return (ErrorInfoEnum)ret;
        }
        /// <summary>
        /// No marshaling happens here: the pointers inside param must already lead to unmanaged
        /// image, mask and graph data that the caller allocates and frees, unlike OCRToolEx, which
        /// builds that memory itself.
        /// </summary>
        public ErrorInfoEnum bradadexOCRProcess(IntPtr handle, ref BradadexOCRProcessParam param, ref BradadexOCRProcessResult result)
        {
            int ret = OCRApi.bradadexOCRProcess(handle, ref param, ref result);
            return (ErrorInfoEnum)ret;
        }

        public ErrorInfoEnum bradadexOCRGetVersion(ref IntPtr version)
        {
            int ret = OCRApi.bradadexOCRGetVersion(ref version);
            return (ErrorInfoEnum)ret;
        }
        /// <summary>
        /// The handle is passed by ref so the native side can update the caller's variable. Use the
        /// same handle that bradadexOCRCreate produced.
        /// </summary>
        public ErrorInfoEnum bradadexOCRRelease(ref IntPtr handle)
        {
            int ret = OCRApi.bradadexOCRRelease(ref handle);
            return (ErrorInfoEnum)ret;
        }
        /// <summary>
        /// jsonString receives a native pointer. The result must come from bradadexOCRProcess on the
        /// same handle.
        /// </summary>
        public ErrorInfoEnum bradadexOCRResult2Json(IntPtr handle, ref BradadexOCRProcessResult result, ref IntPtr jsonString)
        {
            int ret = OCRApi.bradadexOCRResult2Json(handle, ref result, ref jsonString);
            return (ErrorInfoEnum)ret;
        }
        /// <summary>
        /// modelHandle receives the native model handle for fileName. It is a separate handle from
        /// any channel, and bradadexOCRFreeModel releases it.
        /// </summary>
        public ErrorInfoEnum bradadexOCRReadModel(ref IntPtr modelHandle, string fileName)
        {
            int ret = OCRApi.bradadexOCRReadModel(ref modelHandle, fileName);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRFreeModel(ref IntPtr modelHandle)
        {
            int ret = OCRApi.bradadexOCRFreeModel(ref modelHandle);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGraph2Vertex(ref BradadexOCRGraphBase graph, ref BradadexPoint pts, int isAngle)
        {
            int ret = OCRApi.bradadexOCRGraph2Vertex(ref graph, ref pts, isAngle);
            return (ErrorInfoEnum)ret;
        }
    }
}

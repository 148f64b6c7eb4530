/*
 * Declares the P/Invoke entry points of the native BradadexOCRTool64 library, each returning the
 * native int status with no checking on the managed side. Native objects travel as IntPtr handles:
 * bradadexOCRCreate fills a handle that the config, debug, process and JSON calls then take by
 * value, and bradadexOCRRelease ends it. Models from bradadexOCRReadModel and pattern-match
 * training handles from bradadexOCRPatMatchTrainCreate follow their own create, use and free
 * pairs. Having no access modifier, the class is internal to its assembly.
 */
using System;

using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.OCR.Params;

namespace BelreTra.OCR
{
    class OCRApi
    {
        private const string dllName = "BradadexOCRTool64";

        /// <summary>
        /// Creates a channel and writes the new native handle into the ref argument. The handle
        /// must later be passed to bradadexOCRRelease.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRCreate(ref IntPtr handle, ref BradadexOCRChannelParam param);

        /// <summary>
        /// The config struct goes by ref while the handle goes by value, so this call cannot change
        /// the caller's handle variable.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRSetConfig(IntPtr handle, ref BradadexOCRConfigParam param);

        /// <summary>
        /// The caller's BradadexOCRConfigParam variable is handed over by ref for the native side
        /// to fill.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGetConfig(IntPtr handle, ref BradadexOCRConfigParam param);

        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGetDebug(IntPtr handle, ref BradadexOCRDebugParam param);

        /// <summary>
        /// The result struct is filled by the native side and is also the input for
        /// bradadexOCRResult2Json with the same handle.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRProcess(IntPtr handle, ref BradadexOCRProcessParam param, ref BradadexOCRProcessResult result);

        /// <summary>
        /// The native side writes a pointer into version, and no managed string is built here.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGetVersion(ref IntPtr version);

        /// <summary>
        /// Unlike the calls that use the handle, this one takes it by ref, so the native side can
        /// write to the caller's handle variable.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRRelease(ref IntPtr handle);

        /// <summary>
        /// jsonString receives a native pointer to the JSON text, and turning it into a managed
        /// string is left to the caller.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRResult2Json(IntPtr handle, ref BradadexOCRProcessResult result, ref IntPtr jsonString);
        /// <summary>
        /// No CharSet is set, so fileName is marshalled by the default DllImport string rules.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRReadModel(ref IntPtr modelHandle, String fileName);

        /// <summary>
        /// Frees a model handle from bradadexOCRReadModel, which is also passed by ref.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRFreeModel(ref IntPtr modelHandle);

        /// <summary>
        /// pts is a ref to a single BradadexPoint, so the native side receives the address of that
        /// one variable; isAngle goes as a plain int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGraph2Vertex(ref BradadexOCRGraphBase graph,ref BradadexPoint pts,int isAngle);

        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGetModelFileVersion(String modelPath, ref String version);

        /// <summary>
        /// The model handle goes by ref, as bradadexOCRReadModel filled it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGetModelVersion(ref IntPtr modelHandle, ref String version);

        /// <summary>
        /// Every structure here travels as a raw IntPtr, so the caller allocates, fills and frees
        /// the memory behind it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRResetGraphROI(IntPtr bradadexGraphROI, int width, int height, IntPtr bradadexRestRect);

        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGenerateTrfFile(IntPtr inputInfo, IntPtr labelStr, IntPtr dstTrfFileName);

        /// <summary>
        /// The training buffer goes as a pointer plus the int trfFileSize, and the new handle is
        /// written back through the ref.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRPatMatchTrainCreate(ref IntPtr handle, int mode, IntPtr trfFileBuf, int trfFileSize);
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRPatMatchTrainProcess(IntPtr handle, IntPtr modelName);
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRPatMatchTrainProcessMer(IntPtr handle, IntPtr modelName, IntPtr trfFileBuf, int trfFileSize);
        /// <summary>
        /// Unlike bradadexOCRRelease, this release takes its handle by value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRPatMatchTrainRelease(IntPtr handle);
        /// <summary>
        /// All three arguments are raw pointers that the caller must provide.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("BradadexOCRTool64")]
        public static extern int bradadexOCRGetTrfFileInfo(IntPtr trfFileName, IntPtr trfInfo, IntPtr labelString);
    }
}

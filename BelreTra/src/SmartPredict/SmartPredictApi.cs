/*
 * Declares P/Invoke entry points into one native library, each returning an int. Most take an
 * IntPtr predictor handle that bradadexSmartPredictCreate writes. Configuration, processing and
 * the result queries all operate on that handle, and release ends its use. Model handles from
 * bradadexSmartPredictReadModel are a separate kind of handle with their own free call.
 */
using System;
using System.Runtime.InteropServices;
using BelreTra.SmartPredict.Params;
using BelreTra.Common.Params;

namespace BelreTra.SmartPredict
{
    internal class SmartPredictApi
    {
        /// <summary>
        /// Every DllImport here names this constant without a file extension, so the platform
        /// loader adds it (".dll" on Windows), and the library can be renamed in one place.
        /// </summary>
        const string dllName = "BradadexSmartPredict64";

        /// <summary>
        /// The handle is passed by ref so the native side can write the new instance into it; it
        /// must later go to bradadexSmartPredictRelease.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictCreate(ref IntPtr handle, BradadexSmartPredictChannelParam param);


        /// <summary>
        /// The out parameter lets the native side fill the whole struct. A caller can change fields
        /// of that struct and hand it back through bradadexSmartPredictSetConfig.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictGetConfig(IntPtr handle, out BradadexSmartPredictConfigParam param);

        [DllImport(dllName)]
        public static extern int bradadexSmartPredictSetConfig(IntPtr handle, ref BradadexSmartPredictConfigParam param);

        /// <summary>
        /// The input struct goes by ref and the result comes back through out, so the marshaler
        /// copies the native-written result struct into managed memory after the call.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictProcess(IntPtr handle, ref BradadexSmartPredictProcessParam param, out BradadexSmartPredictProcessResult result);

        [DllImport(dllName)]
		public static extern int bradadexSmartPredictExtractFeature(IntPtr handle, ref BradadexSmartPredictExtractFeatureParam param);

		/// <summary>
		/// The version arrives as a native pointer, not a managed string, so the caller converts it
		/// with a Marshal string method.
		/// </summary>
		[DllImport(dllName)]
        public static extern int bradadexSmartPredictGetVersion(ref IntPtr version);

        /// <summary>
        /// Passed by ref, as in create, so the native side can write back to the caller's handle
        /// variable.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictRelease(ref IntPtr handle);

        //---------------------------------------Interfaces-----------------------------------
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictReadModel(ref IntPtr modelHandle, string modelPath);

        /// <summary>
        /// Models opened by bradadexSmartPredictReadModel are released here, separately from predictor
        /// handles.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictFreeModel(ref IntPtr modelHandle);

        [DllImport(dllName)]
        public static extern int bradadexSmartPredictGetRectangleVertex(IntPtr rect, ref BradadexPoint pts);


        [DllImport(dllName)]
        public static extern int bradadexSmartPredictGetLabelColor(IntPtr handle, int num, ref IntPtr color);

        [DllImport(dllName)]
        public static extern int bradadexSmartPredictGetSegmentColorImg(IntPtr handle, out BradadexImageStruct segImage);

        /// <summary>
        /// Memory the native side allocates inside modelInfo is released with
        /// bradadexSmartPredictFreeModelInfo.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictGetModelInfo(IntPtr model, ref BradadexSmartPredictModelsInfo modelInfo);

        /// <summary>
        /// The JSON text comes back as a raw pointer and must be converted on the managed side.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictResult2Json(IntPtr handle, out IntPtr jsonString);

        /// <summary>
        /// With DllImport's default CharSet, layerName is marshaled as an ANSI string. The shape
        /// comes back as a single int.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictGetLayerMaps(IntPtr handle, string layerName, out IntPtr outPutData, out int outshape);

        [DllImport(dllName)]
        public static extern int bradadexSmartPredictGetLabelName(IntPtr handle, out IntPtr labelName);

        [DllImport(dllName)]
		public static extern int bradadexSmartPredictGetExternelResult(IntPtr handle, ref BradadexSmartPredictExternelParam externelParam, out BradadexSmartPredictExternelResults externelRes);

        #region 机器学习接口

        [DllImport(dllName)]
		public static extern int bradadexSmartPredictReadFeatureModel(IntPtr handle, string featureModelPath);

		[DllImport(dllName)]
		public static extern int bradadexSmartPredictWriteFeatureModel(IntPtr handle, string featureModelPath);

        /// <summary>
        /// Takes no handle and works only on the two paths, which are marshaled as ANSI strings
        /// like the other path parameters here.
        /// </summary>
        [DllImport(dllName)]
        public static extern int bradadexSmartPredictDeployModel(string srcModelPath, string dstModelPath);

        /// <summary>
        /// The feature model path is passed as an ANSI string alongside an existing predictor
        /// handle.
        /// </summary>
        [DllImport(dllName)]
		public static extern int bradadexSmartPredictTrain(IntPtr handle, string featureModelPath);

		#endregion


		/// <summary>
		/// 获取模型设备信息(暂时只支持TCP的设备)
		/// </summary>
		/// <param name="handle"></param>
		/// <param name="device"></param>
		/// <returns></returns>
		[DllImport(dllName)]
		public static extern int bradadexSmartPredictGetDeviceInfo(IntPtr handle, out BradadexSmartPredictDeviceInfo device);

		/// <summary>
		/// 释放SmartPredict.ModelInfo申请的内部内存
		/// </summary>
		/// <param name="modelInfo"></param>
		/// <returns></returns>
		[DllImport(dllName)]
		public static extern int bradadexSmartPredictFreeModelInfo(ref BradadexSmartPredictModelsInfo modelInfo);
	}
}

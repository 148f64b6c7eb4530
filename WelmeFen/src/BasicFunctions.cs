/*
 * Declares the core native entry points of the 2D vision library as static P/Invoke stubs for
 * image load, save and release, tool lifetime, and per-tool region, image, transform, parameter
 * and result calls. Every stub uses the Cdecl convention, so the native exports must match it.
 * DALRENO_ConfigDumpFile loads from a different DLL than the rest. Each DLL is loaded on the first
 * call into it, so a missing DLL or entry name appears as DllNotFoundException or
 * EntryPointNotFoundException at that call, not at startup. LogFunctions is the callback type that
 * many of these calls take.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
	//Function Interface
	public class BasicFunctions
	{
		//日志函数回调
        public delegate void LogFunctions(Int64 c);

        #region 外部函数接口
        #region 基础图像功能

        /// <summary>
        /// Config dump file.
        /// </summary>
        [DllImport("Vision_BasicFunctions_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DALRENO_ConfigDumpFile();

        /// <summary>
        /// Function to Load Image from path.
        /// This function loads the image from the specified path.
        /// So the input image must have a valid path on disk.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_LoadImage(DalreNo_Structure_String path,
            ref DalreNo_Structure_Image image);

        /// <summary>
        /// Release image object.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_ReleaseImage(ref DalreNo_Structure_Image image);

        /// <summary>
        /// Save loaded image to the specified path with the specified format.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <param name="format"></param>
        /// <param name="jpgQuality">[0...100], only valid for jpg image format</param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_SaveImage(
                    DalreNo_Structure_Image image, DalreNo_Structure_String path,
                DalreNo_Structure_String name, DalreNo_Structure_String format, int jpgQuality);

        /// <summary>
        /// Initialize tool.
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_InitializeTool(ref DalreNo_Structure_ToolPtr tool);

        /// <summary>
        /// Release tool.
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DalreNo_Function_ReleaseTool(ref DalreNo_Structure_ToolPtr tool);

        /// <summary>
        /// Stop the specified tool manually.
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_StopToolManually(DalreNo_Structure_ToolPtr tool);

        /// <summary>
        /// Release string.
        /// </summary>
        /// <param name="str"></param>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DalreNo_Function_ReleaseString(ref DalreNo_Structure_String str);

        #endregion

        #region 基础的函数接口

        /// <summary>
        /// Registers logFunc for the tool named by a raw Int64 handle rather than the ToolPtr
        /// struct. The delegate is marshaled as a native function pointer, so if the library keeps
        /// it past this call, the caller must hold a reference to the delegate so the garbage
        /// collector cannot collect it while native code may still call it.
        /// </summary>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_SetLogFunction(Int64 toolHandle, LogFunctions logFunc);

		//设置区域参数
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_SetRegionParam(Int64 toolHandle, DalreNo_Structure_RegionTypeAndParam[] region, int regionSize, LogFunctions logFunc);


        //获取工具支持区域类型
        //regionTypePtr指针在返回的时候会指向一个新的内存
        //typeSize拿到数组大小之后需手动调用ReleaseRegionTypeArray函数释放内存
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern int DalreNo_Function_GetAllRegionTypes(Int64 toolHandle, 
                ref DalreNo_Enum_RegionType* regionTypePtr, ref int typeSize);

        //释放区域参数数组
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void DalreNo_Function_ReleaseRegionTypeArray(
            DalreNo_Enum_RegionType* regionTypePtr);

        //设置输出窗口的各窗口的显示参数
        //只有当工具参数是运行参数时此参数生效，如果是训练参数则无效
        //regionParamPtr为参数结构体数组的指针
        //regionSize  数组的大小，即区域的个数
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_AddRegionParams4Prepare(
            DalreNo_Structure_ToolPtr tool, int functionName,
            DalreNo_Structure_RegionTypeAndParam[] regionParamPtr,
            int regionCount, LogFunctions logFunc);

        //释放区域参数结构体
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DalreNo_Function_ReleaseRegionTypeAndParam(
            ref DalreNo_Structure_RegionTypeAndParam region);

        /// <summary>
        /// The image struct is passed by value, so the native side gets a copy of its fields and
        /// later changes to the managed variable do not reach this call.
        /// </summary>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_SetInputImage(Int64 toolHandle, DalreNo_Structure_Image image, LogFunctions logFunc);


		/// <summary>
		/// Writes the calibrated transform into the caller's matrix through ref, so the caller
		/// allocates the struct and reads it after the call returns.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_GetCalibedTransform(Int64 toolHandle, ref DalreNo_Structure_TransformMatrix transform, LogFunctions logFunc);


		/// <summary>
		/// Same out-parameter pattern as GetCalibedTransform, for the transform from source image
		/// to destination image.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_GetTransform_SrcImg2DstImg(Int64 toolHandle, ref DalreNo_Structure_TransformMatrix transform, LogFunctions logFunc);


		/// <summary>
		/// Fills img through ref, so its fields change in the caller's variable when the call
		/// returns.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_GetCalibedImage(Int64 toolHandle, ref DalreNo_Structure_Image img, LogFunctions logFunc);


		/// <summary>
		/// paramHandle crosses as a plain 64-bit integer, so the marshaler does no checking or
		/// conversion, and the value must be one the native tool understands.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_SetToolParameter(DalreNo_Structure_ToolPtr tool, Int64 paramHandle, LogFunctions logFunc);

		/// <summary>
		/// The results come back only as an Int64 written through ref. Releasing them needs the
		/// tool type as well, so the caller must keep track of which kind of tool produced the
		/// handle.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_GetToolResults(DalreNo_Structure_ToolPtr tool, ref Int64 handleResult, LogFunctions logFunc);


        /// <summary>
        /// Identifies the results by tool type and handle rather than by the tool struct, so the
        /// type given must be the one for the tool that produced resultHandle.
        /// </summary>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_ReleaseToolResults(DalreNo_Enum_ToolType toolType, Int64 resultHandle);

		/// <summary>
		/// Receives nothing but the tool and the callback, so whatever it works on comes from state
		/// the native tool already holds.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_CalibrationAndCreateNode(DalreNo_Structure_ToolPtr tool, LogFunctions logFunc);


		/// <summary>
		/// Has no output parameter, only the int status, so output is read through the separate
		/// getter calls.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_Compute(DalreNo_Structure_ToolPtr tool, Int64 paramHandle, LogFunctions logFunc);


		/// <summary>
		/// Works on an image and one region without a tool. histHandle goes by value, not by ref,
		/// so the Int64 itself cannot change in the caller, and any output must land in memory it
		/// refers to.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_CalculateHistogram(DalreNo_Structure_Image img, DalreNo_Structure_RegionTypeAndParam regionParam, Int64 histHandle, LogFunctions logFunc);


		/// <summary>
		/// Tool-free helper. The image and region go by value, and the single float comes back
		/// through ref.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_MeanGreyInRegion(DalreNo_Structure_Image img, DalreNo_Structure_RegionTypeAndParam regionParam, ref float meanGreyVal, LogFunctions logFunc);


		/// <summary>
		/// Same shape as MeanGreyInRegion, but returns a sharpness value through ref float.
		/// </summary>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_ComputeSharpness(DalreNo_Structure_Image img, DalreNo_Structure_RegionTypeAndParam regionParam, ref float sharpness, LogFunctions logFunc);


		
		#endregion

		#endregion
	};
};

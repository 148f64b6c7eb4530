/*
 * Declares the advanced-library counterparts of the tool lifecycle: initialize a
 * DalreNo_Structure_ToolPtr_Advanced, compute, fetch results as an Int64 handle, release those
 * results by tool type, and release the tool. It reuses BasicFunctions.LogFunctions as its
 * callback type.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    //Function Interface
    public class BasicFunctions_advanced
    {
        /////Advanced 基础方法

        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_InitializeTool_Advanced(ref DalreNo_Structure_ToolPtr_Advanced tool);

        /// <summary>
        /// Takes the tool by ref, so the native side can update the caller's struct while releasing
        /// it.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DalreNo_Function_ReleaseTool_Advanced(ref DalreNo_Structure_ToolPtr_Advanced tool);

        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_Compute_Advanced(DalreNo_Structure_ToolPtr_Advanced tool, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The handle written here is released through ReleaseToolResults_Advanced, together with
        /// the matching advanced tool type.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_GetToolResults_Advanced(DalreNo_Structure_ToolPtr_Advanced tool, ref Int64 resultHandle, BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_ReleaseToolResults_Advanced(DalreNo_Enum_ToolType_Advanced toolType, Int64 resultHandle);

    }

}

/*
 * Binds the advanced tool library's lifecycle: initialize a tool struct by ref, compute, fetch a
 * long result handle, release the results by tool type, then release the tool. It reuses the
 * LogFunctions delegate type from BasicFunctions, so one callback can serve both libraries.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class BasicFunctions_advanced
    {
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern int DalreNo_Function_InitializeTool_Advanced(ref DalreNo_Structure_ToolPtr_Advanced tool);

        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern void DalreNo_Function_ReleaseTool_Advanced(ref DalreNo_Structure_ToolPtr_Advanced tool);

        /// <summary>
        /// Unlike the basic Compute, this call takes no parameter handle.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern int DalreNo_Function_Compute_Advanced(DalreNo_Structure_ToolPtr_Advanced tool, WelmeFen.BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern int DalreNo_Function_GetToolResults_Advanced(DalreNo_Structure_ToolPtr_Advanced tool, ref long resultHandle, WelmeFen.BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern int DalreNo_Function_ReleaseToolResults_Advanced(DalreNo_Enum_ToolType_Advanced toolType, long resultHandle);
    }
}

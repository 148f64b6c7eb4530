using System;
using System.Runtime.InteropServices;
using static WelmeFen.BasicFunctions;

namespace WelmeFen
{
    /// <summary>
    /// The class holds only static extern declarations, so callers never need an instance of it.
    /// </summary>
    public class PixelMapFunctions
    {
        /// <summary>
        /// CharSet.Ansi governs only string marshaling, and none of these signatures passes a
        /// string. The flag crosses as a single byte rather than as a marshaled bool.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_EnableAutoCalculate(DalreNo_Structure_ToolPtr tool, byte flag, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_SetAutoMapParameters(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_PixelMap_AutoMapParamaters param, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_SetLinearPoints(DalreNo_Structure_ToolPtr tool, Int32 pointNumber, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_SetQuantization(DalreNo_Structure_ToolPtr tool, Int32 pointNumber, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_CalculateStandardPoints(DalreNo_Structure_ToolPtr tool, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_ModifyStandardPoint(DalreNo_Structure_ToolPtr tool, Int32 pointIndex, Int32 elementIndex, float newVal, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_EraseStandardPoint(DalreNo_Structure_ToolPtr tool, Int32 pointIndex, LogFunctions logFunction);

        /// <summary>
        /// pointHandle and pointNumber are outputs. Int64 keeps the handle 64 bits wide whatever
        /// the process bitness.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_StandardPoints(DalreNo_Structure_ToolPtr tool, ref Int64 pointHandle, ref Int32 pointNumber, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_Histogram(DalreNo_Structure_ToolPtr tool, ref Int64 histHandle, ref Int32 histSize, LogFunctions logFunction);

        /// <summary>
        /// The flag is passed by ref so native code can fill it in, and the caller reads it after
        /// the call returns.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_UseAutoStandardPoint(DalreNo_Structure_ToolPtr tool, ref byte flag, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_AutoMapParams(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_PixelMap_AutoMapParamaters param, LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_UseImage16(DalreNo_Structure_ToolPtr tool, ref byte useImg16, LogFunctions logFunction);

        /// <summary>
        /// Each ref Int32 and ref struct argument passes the address of the referenced value. A
        /// caller can therefore pass the first element of an array, with its length in histSize or
        /// stdPointSize.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_PixelMapTool_LoadParameters(DalreNo_Structure_ToolPtr tool, byte useImg16, ref Int32 histPtr, Int32 histSize, ref DalreNo_Structure_PixelMapTool_StandardPoint stdPointsPtr, Int32 stdPointSize, byte useAutoPoints, ref DalreNo_Structure_PixelMap_AutoMapParamaters autoParam, LogFunctions logFunction);
    }
}

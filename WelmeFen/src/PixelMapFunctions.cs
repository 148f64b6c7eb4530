/*
 * Declares static P/Invoke bindings to the pixel-map functions exported by
 * Vision2D_Interface_C_VTT.dll. Every call takes a DalreNo_Structure_ToolPtr for the native tool,
 * plus a BasicFunctions.LogFunctions delegate the native side can call back through, and returns
 * an int status. The setters send flags and counts by value and parameter structs by ref.
 * StandardPoints, Histogram, UseAutoStandardPoint and AutoMapParams hand results back through ref
 * arguments instead. The two array getters return a native address as Int64 together with an Int32
 * element count, and the caller reads that many entries from the address.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    /// <summary>
    /// All members are static extern, so the class holds no state of its own. The runtime resolves
    /// each binding by its EntryPoint string, not by the C# method name. Each EntryPoint must
    /// therefore match the exported symbol exactly, and a mismatch surfaces only when the method is
    /// first called.
    /// </summary>
    public class PixelMapFunctions
    {
        // 是否允许工具自动计算像素映射参数
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_EnableAutoCalculate")]
        public static extern int DalreNo_Function_PixelMapTool_EnableAutoCalculate(DalreNo_Structure_ToolPtr tool, byte flag, BasicFunctions.LogFunctions logFunction);

        // 设置自动计算的像素映射参数
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_SetAutoMapParameters")]
        public static extern int DalreNo_Function_PixelMapTool_SetAutoMapParameters(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_PixelMap_AutoMapParamaters param, BasicFunctions.LogFunctions logFunction);

        // 以标准像素均匀线性预置节点
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_SetLinearPoints")]
        public static extern int DalreNo_Function_PixelMapTool_SetLinearPoints(DalreNo_Structure_ToolPtr tool, Int32 pointNumber, BasicFunctions.LogFunctions logFunction);

        // 以标准像素均匀量化预置节点
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_SetQuantization")]
        public static extern int DalreNo_Function_PixelMapTool_SetQuantization(DalreNo_Structure_ToolPtr tool, Int32 pointNumber, BasicFunctions.LogFunctions logFunction);

        // 计算标准像素映射表
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_CalculateStandardPoints")]
        public static extern int DalreNo_Function_PixelMapTool_CalculateStandardPoints(DalreNo_Structure_ToolPtr tool, BasicFunctions.LogFunctions logFunction);

        // 修改标准像素表映射节点
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_ModifyStandardPoint")]
        public static extern int DalreNo_Function_PixelMapTool_ModifyStandardPoint(DalreNo_Structure_ToolPtr tool, Int32 pointIndex, Int32 elementIndex, Single newVal, BasicFunctions.LogFunctions logFunction);

        // 清除已经标记的标准像素映射点
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_EraseStandardPoint")]
        public static extern int DalreNo_Function_PixelMapTool_EraseStandardPoint(DalreNo_Structure_ToolPtr tool, Int32 pointIndex, BasicFunctions.LogFunctions logFunction);

        // 获取标准自适应像素映射函数
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_StandardPoints")]
        public static extern int DalreNo_Function_PixelMapTool_StandardPoints(DalreNo_Structure_ToolPtr tool, ref Int64 pointHandle, ref Int32 pointNumber, BasicFunctions.LogFunctions logFunction);

        //获取输入图像直方图
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_Histogram")]
        public static extern int DalreNo_Function_PixelMapTool_Histogram(DalreNo_Structure_ToolPtr tool, ref Int64 histHandle, ref Int32 histSize, BasicFunctions.LogFunctions logFunction);

        //查询是否使用工具当前自动映射节点
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_UseAutoStandardPoint")]
        public static extern int DalreNo_Function_PixelMapTool_UseAutoStandardPoint(DalreNo_Structure_ToolPtr tool, ref byte flag, BasicFunctions.LogFunctions logFunction);

        //获取自动映射节点参数
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_AutoMapParams")]
        public static extern int DalreNo_Function_PixelMapTool_AutoMapParams(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_PixelMap_AutoMapParamaters param, BasicFunctions.LogFunctions logFunction);

        /// <summary>
        /// histPtr and stdPointsPtr are ref parameters, so the native side receives the address of
        /// the referenced element. histSize and stdPointSize are the only values that tell it how
        /// many entries start there. useAutoPoints is a one-byte flag, like the flag in
        /// EnableAutoCalculate.
        /// </summary>
        [DllImport("Vision2D_Interface_C_VTT.dll", EntryPoint = "DalreNo_Function_PixelMapTool_LoadParameters")]
        public static extern int DalreNo_Function_PixelMapTool_LoadParameters(DalreNo_Structure_ToolPtr tool, ref int histPtr, int histSize, 
            ref DalreNo_Structure_PixelMapTool_StandardPoint stdPointsPtr, int stdPointSize, byte useAutoPoints,
            ref DalreNo_Structure_PixelMap_AutoMapParamaters autoParam, BasicFunctions.LogFunctions logFunction);
    }
}

/*
 * Declares native calls that manage a color match tool's extract regions. They add one region,
 * read all of them as a handle plus a count, release that set, remove one by index, and initialize
 * the list from a handle and a size.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
	#region NormalColorMatchTool

	/// <summary>
	/// Color Match Tool
	/// </summary>
	public class ColorMatchFunctions
	{

            /// <summary>
            /// regionParam goes by ref, so the native side reads it in place and can write back
            /// into the caller's struct.
            /// </summary>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorMatchTool_AddAExtractRegion(DalreNo_Structure_ToolPtr tool,
                ref DalreNo_Structure_ColorMatchTool_ExtractRegionParam regionParam, BasicFunctions.LogFunctions logFunc);

            /// <summary>
            /// The handle and the count come back as a pair through ref, and ReleaseAllRegions
            /// takes the same pair.
            /// </summary>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorMatchTool_AllExtractColorRegions(DalreNo_Structure_ToolPtr tool,
                ref Int64 regionHandle, ref int size);

            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern void DalreNo_Function_ColorMatchTool_ReleaseAllRegions(Int64 regionHandle, int size);


            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorMatchTool_RemoveAnExtractRegion(DalreNo_Structure_ToolPtr tool, int index);

            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorMatchTool_InitializeExtractRegions(DalreNo_Structure_ToolPtr tool, Int64 paramHead, int size);
        }
	#endregion
}

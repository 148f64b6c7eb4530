using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
	#region ColorExtractTool
	/// <summary>
	/// Color Extract Tool
	/// </summary> 
	public class ColorExtractFunctions
	{

            /// <summary>
            ///  clears the region parameters.
            /// </summary>
            /// <param name="tool"></param>
            /// <returns>return 0 if execution succeed!</returns>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_ClearRegionParams(DalreNo_Structure_ToolPtr tool);

            /// <summary>
            /// add a region param,if the region exist, just set the new region param. else new region.
            /// </summary>
            /// <param name="tool"></param>
            /// <param name="name"></param>
            /// <returns>return 0 if successed</returns>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_AddRegionParam(DalreNo_Structure_ToolPtr tool, DalreNo_Structure_String name,
                BasicFunctions.LogFunctions logFunction);



            /// <summary>
            /// remove the specified index region param.
            /// </summary>
            /// <param name="tool"></param>
            /// <param name="index"></param>
            /// <returns>return 0 if execution succeed.</returns>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_RemoveRegionParam(DalreNo_Structure_ToolPtr tool, int index,
                BasicFunctions.LogFunctions logFunction);


            /// <summary>
            /// initialize extract regions with specified regionCount used to show the extracted color.
            /// </summary>
            /// <param name="tool"></param>
            /// <param name="regionParamHandle"></param>
            /// <param name="regionCount"></param>
            /// <returns>return 0 if add all params successed.</returns>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_InitializeExtractRegions(DalreNo_Structure_ToolPtr tool, Int64 regionParamHandle,
                int regionCount, BasicFunctions.LogFunctions logFunction);

            /// <summary>
            /// set a extract region param's regionParam
            /// </summary>
            /// <param name="tool"></param>
            /// <param name="oldName"></param>
            /// <param name="regionParam"></param>
            /// <param name="isAdded"></param>
            /// <param name="isUsed"></param>
            /// <param name="dilationSize"></param>
            /// <param name="minArea"></param>
            /// <param name="newName"></param>
            /// <returns>return 0 if execution succeed</returns>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_SetExtractRegionParam(DalreNo_Structure_ToolPtr tool, DalreNo_Structure_String oldName,
                ref DalreNo_Structure_RegionTypeAndParam regionParam, int isAdded, int isUsed, int dilationSize, int minArea, DalreNo_Structure_String newName);



            /// <summary>
            /// get all extract region params.
            /// </summary>
            /// <param name="tool"></param>
            /// <param name="regionsHandle">regionParam__Handle</param>
            /// <param name="regionsCount"></param>
            /// <returns></returns>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_AllRegionParams(DalreNo_Structure_ToolPtr tool, ref Int64 regionsHandle,
                ref int regionsCount);

            /// <summary>
            /// release region params.
            /// </summary>
            /// <param name="regionHandle"></param>
            /// <param name="regionCount"></param>
            /// <returns></returns>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_ReleaseRegionParams(Int64 regionHandle, int regionCount);


            /// <summary>
            /// Writes into the caller's image struct; free it with ReleaseImage once it is no
            /// longer needed.
            /// </summary>
            [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int DalreNo_Function_ColorExtractTool_GetColorImage(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_Image colorImg,
                BasicFunctions.LogFunctions logFunction);

        }

	#endregion
}

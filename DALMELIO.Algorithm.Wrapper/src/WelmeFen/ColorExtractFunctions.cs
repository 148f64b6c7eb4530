/*
 * Declares colour-extraction calls on a tool: clearing, adding, removing and editing named region
 * parameters, reading them back as a handle plus a count, and fetching the colour image. Names
 * travel as DalreNo_Structure_String by value.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class ColorExtractFunctions
    {
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_ClearRegionParams(DalreNo_Structure_ToolPtr tool);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_AddRegionParam(DalreNo_Structure_ToolPtr tool, DalreNo_Structure_String name, BasicFunctions.LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_RemoveRegionParam(DalreNo_Structure_ToolPtr tool, int index, BasicFunctions.LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_InitializeExtractRegions(DalreNo_Structure_ToolPtr tool, long regionParamHandle, int regionCount, BasicFunctions.LogFunctions logFunction);

        /// <summary>
        /// isAdded, isUsed and onlyModifyBoolFlag are plain ints, so no bool marshaling is
        /// involved. The region struct goes by ref, so the library both sees and can write the
        /// caller's variable.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_SetExtractRegionParam(DalreNo_Structure_ToolPtr tool, DalreNo_Structure_String oldName, ref DalreNo_Structure_RegionTypeAndParam regionParam, int isAdded, int isUsed, int onlyModifyBoolFlag, int dilationSize, int minArea, DalreNo_Structure_String newName);

        /// <summary>
        /// Writes a long handle and an int count, the same pair of types that ReleaseRegionParams
        /// takes.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_AllRegionParams(DalreNo_Structure_ToolPtr tool, ref long regionsHandle, ref int regionsCount);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_ReleaseRegionParams(long regionHandle, int regionCount);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorExtractTool_GetColorImage(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_Image colorImg, BasicFunctions.LogFunctions logFunction);
    }
}

/*
 * Declares colour-match calls that add, list, remove and bulk-initialize extract regions on a
 * tool. Listing writes a long handle and an int size, the same pair ReleaseAllRegions accepts.
 * AddAExtractRegion is the only one of these calls that takes the log callback.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class ColorMatchFunctions
    {
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorMatchTool_AddAExtractRegion(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_ColorMatchTool_ExtractRegionParam regionParam, BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorMatchTool_AllExtractColorRegions(DalreNo_Structure_ToolPtr tool, ref long regionHandle, ref int size);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern void DalreNo_Function_ColorMatchTool_ReleaseAllRegions(long regionHandle, int size);

        /// <summary>
        /// Regions are removed by int index, not by name.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorMatchTool_RemoveAnExtractRegion(DalreNo_Structure_ToolPtr tool, int index);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ColorMatchTool_InitializeExtractRegions(DalreNo_Structure_ToolPtr tool, long paramHead, int size);
    }
}

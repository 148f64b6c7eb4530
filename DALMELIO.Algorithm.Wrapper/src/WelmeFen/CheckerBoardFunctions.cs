/*
 * Declares one call that takes a tool and a log callback and returns an int.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class CheckerBoardFunctions
    {
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_CheckerboardTool_CalibFromLocalData(DalreNo_Structure_ToolPtr tool, WelmeFen.BasicFunctions.LogFunctions logFunction);
    }
}

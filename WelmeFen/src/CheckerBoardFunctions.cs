using System.Runtime.InteropServices;

namespace WelmeFen
{
	#region CheckerBoardTool 棋盘格

	/// <summary>
	/// Bindings for the checkerboard calibration tool; this call calibrates from data already
	/// loaded into the tool.
	/// </summary>
	public class CheckerBoardFunctions
	{
		/// <summary>
		/// Calibrate in line with the loaded data (Set input parameter, not run, get validation result).
		/// </summary>
		/// <param name="tool"></param>
        /// <param name="logFunction"></param>
		/// <returns></returns>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_CheckerboardTool_CalibFromLocalData(
            DalreNo_Structure_ToolPtr tool, BasicFunctions.LogFunctions logFunction);

        #endregion
    }
}

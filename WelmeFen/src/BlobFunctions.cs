using System.Linq;
using System.Runtime.InteropServices;

namespace WelmeFen
{
	#region BlobTool

	/// <summary>
	/// Bindings for the blob tool; morphology operators are kept as an ordered list on the native
	/// side and are addressed by index.
	/// </summary>
	public class BlobFunctions
	{
		/// <summary>
		/// Set the transform from outer to roi.
		/// </summary>
		/// <param name="tool"></param>
		/// <param name="transform"></param>
		/// <returns></returns>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_BlobTool_SetTransform_Outer2ROI(
		DalreNo_Structure_ToolPtr tool, DalreNo_Structure_TransformMatrix transform, BasicFunctions.LogFunctions function);


		/// <summary>
		/// Set the operator type.
		/// </summary>
		/// <param name="tool"></param>
		/// <param name="morphType"></param>
        /// <param name="function"></param>
		/// <returns></returns>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_BlobTool_AddMorphOperator(DalreNo_Structure_ToolPtr tool,
		DalreNo_Enum_BlobTool_MorphologyOperatorType morphType, BasicFunctions.LogFunctions function);


		/// <summary>
		/// Delete the specified morphological operator.
		/// If index out of range or ROIParam is empty, then return false.
		/// </summary>
		/// <param name="tool"></param>
		/// <param name="index"></param>
        /// <param name="function"></param>
		/// <returns></returns>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_BlobTool_DeleteMorphOperator(DalreNo_Structure_ToolPtr tool, int index,
			BasicFunctions.LogFunctions function);


		/// <summary>
		/// Delete all base morphological operator.
		/// If ROIParam is empty, then return false.
		/// </summary>
		/// <param name="tool"></param>
        /// <param name="function"></param>
		/// <returns></returns>
		[DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_BlobTool_ClearMorphOperator(DalreNo_Structure_ToolPtr tool,
		BasicFunctions.LogFunctions function);
	}
	#endregion
}

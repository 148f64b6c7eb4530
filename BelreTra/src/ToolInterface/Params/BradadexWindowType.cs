using BelreTra.ToolInterface.Params;

namespace BelreTra.ToolInterface.Params
{
	#region 窗口类型
	/// <summary>
	/// 窗口显示类型
	/// </summary>
	public enum BradadexWindowType
	{
		/// <summary>
		/// 正常显示，通过图形界面缩放按钮调整窗口大小
		/// </summary>
		BRADADEX_WINDOW_NORMAL,
		/// <summary>
		/// 自动调整窗口大小来适应图形大小
		/// </summary>
		BRADADEX_WINDOW_AUTOSIZE
	}
	#endregion
}

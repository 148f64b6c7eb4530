/*
 * Four bytes in r, g, b, a order, laid out sequentially for native interop.
 */
using System.Runtime.InteropServices;

namespace BelreTra.ToolInterface.Params
{
	#region 颜色对象

	/// <summary>
	/// 颜色
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct BradadexColor
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;
	};

	#endregion
}

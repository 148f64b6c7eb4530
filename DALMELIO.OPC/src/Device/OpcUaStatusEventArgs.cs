using System;

namespace DALMELIO.OPC.Device
{
	/// <summary>
	/// OpcUa状态事件参数
	/// </summary>
	public class OpcUaStatusEventArgs
	{
		/// <summary>
		/// 是否异常
		/// </summary>
		public bool Error { get; set; }

		/// <summary>
		/// 事件发生时间
		/// </summary>
		public DateTime Time { get; set; }

		/// <summary>
		/// 事件说明
		/// </summary>
		public String Text { get; set; }

		/// <summary>
		/// 转化为显示时的字符串
		/// </summary>
		public override string ToString()
		{
			// Error picks the bracketed tag; the time pattern carries its own padding spaces, so
			// Text follows straight after it with no separator added.
			return (Error ? "[异常]" : "[正常]") + Time.ToString("  yyyy-MM-dd HH:mm:ss  ") + Text;
		}
	}
}

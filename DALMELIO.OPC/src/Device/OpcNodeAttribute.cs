using Opc.Ua;

namespace DALMELIO.OPC.Device
{
	/// <summary>
	/// OPC节点属性
	/// </summary>
	public class OpcNodeAttribute
	{
		/// <summary>
		/// 名称
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 类型
		/// </summary>
		public string Type { get; set; }

		/// <summary>
		/// 状态码
		/// </summary>
		public StatusCode StatusCode { get; set; }

		/// <summary>
		/// 值
		/// </summary>
		public object Value { get; set; }

	}
}

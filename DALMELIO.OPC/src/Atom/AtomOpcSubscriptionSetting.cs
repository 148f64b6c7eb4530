/*
 * Holds the options of the OPC subscription atom and stores them as attributes of a Setting XML
 * element. DoSerialize writes the device id, address id, both match values, the manual data and
 * the dialog flag. DoDeserialize reads the same attribute names back and uses a default for each
 * one that is missing.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.OPC.Atom
{
	/// <summary>
	/// OPC订阅的设置
	/// </summary>
	public class AtomOpcSubscriptionSetting : SignalAtomDeviceSetting
	{
		/// <summary>
		/// 设置段落：地址编码
		/// </summary>
		private const string SegAddressId = "AddressId";

		/// <summary>
		/// 设置段落：字符串匹配
		/// </summary>
		private const string SegMatchStringValue = "MatchStringValue";

		/// <summary>
		/// 设置段落：布尔匹配
		/// </summary>
		private const string SegMatchBoolValue = "MatchBoolValue";

		/// <summary>
		/// 设置段落：手动数据
		/// </summary>
		private const string SegManualData = "ManualData";

		/// <summary>
		/// 设置段落：是否弹窗确认
		/// </summary>
		private const string SegShowQuestionMessageBox = "ShowQuestionMessageBox";

		/// <summary>
		/// 地址编码
		/// </summary>
		public string AddressId { get; set; } = string.Empty;

		/// <summary>
		/// 匹配字符串
		/// </summary>
		public string MatchStringValue { get; set; } = string.Empty;

		/// <summary>
		/// 匹配布尔值
		/// </summary>
		public TrueFalseEnum MatchBoolValue { get; set; }

		/// <summary>
		/// 手动数据
		/// </summary>
		public string ManualData { get; set; } = "None";

		/// <summary>
		/// 是否弹窗提示
		/// </summary>
		public bool ShowQuestionMessageBox { get; set; } = false;

		/// <summary>
		/// 反序列化
		/// </summary>
		protected override void DoDeserialize(XElement ele)
		{
			// DeviceID is read and written by this class under the attribute name DeviceId, so
			// both methods must use exactly this name.
			DeviceID = XmlHelper.GetAttributeValue(ele, "DeviceId", string.Empty);
			AddressId = XmlHelper.GetAttributeValue(ele, SegAddressId, string.Empty);
			MatchStringValue = XmlHelper.GetAttributeValue(ele, SegMatchStringValue, string.Empty);
			MatchBoolValue = XmlHelper.GetAttributeValue(ele, SegMatchBoolValue, TrueFalseEnum.False);
			// A missing attribute falls back to "None", the same value a new instance starts with,
			// so a file without it behaves like a fresh setting.
			ManualData = XmlHelper.GetAttributeValue(ele, SegManualData, "None");
			ShowQuestionMessageBox = XmlHelper.GetAttributeValue(ele, SegShowQuestionMessageBox, false);
		}

		/// <summary>
		/// 序列化
		/// </summary>
		protected override XElement DoSerialize()
		{
			// The element name is always Setting, and the attribute names come from the Seg
			// constants shared with DoDeserialize.
			var ele = new XElement("Setting");
			ele.SetAttributeValue("DeviceId", DeviceID);
			ele.SetAttributeValue(SegAddressId, AddressId);
			ele.SetAttributeValue(SegMatchStringValue, MatchStringValue);
			ele.SetAttributeValue(SegMatchBoolValue, MatchBoolValue);
			ele.SetAttributeValue(SegManualData, ManualData);
			ele.SetAttributeValue(SegShowQuestionMessageBox, ShowQuestionMessageBox);
			return ele;
		}
	}
}

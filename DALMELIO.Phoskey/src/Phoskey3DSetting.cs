/*
 * XML-serialisable settings for a Phoskey camera, adding exposure and image type to the common 3D
 * camera settings. The constructor and OnReset apply the same defaults, and the two enum values
 * are stored as attributes on the element built by the base class.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Services.Zalnovio.Device.Camera3D;


namespace DALMELIO.Phoskey
{
	public class Phoskey3DSetting : Camera3DSettingBase
	{
		private const string SegIP = "IP";

		/// <summary>
		/// 曝光时间
		/// </summary>
		private const string SegExposurePhoskey = "ExposurePhoskey";

		/// <summary>
		/// 读取类型
		/// </summary>
		private const string SegImageType = "ImageType";

		#region 属性
		/// <summary>
		/// 曝光时间
		/// </summary>
		public PhoskeyExposureEnum ExposurePhoskey { get; set; }

		/// <summary>
		/// 读取类型
		/// </summary>
		public PhoskeyImageTypeEnum PhoskeyImageType { get; set; }

		#endregion

		public Phoskey3DSetting()
		{
			// These defaults must match the ones in OnReset, since both set the same values.
			this.NetSettings.IP = "192.168.1.10";
			this.TriggerMode = 0;
			this.BatchPoint = 5000;
			this.SamplingCycle = 2000;
			this.ExposurePhoskey = PhoskeyExposureEnum.ExposureTime_5;
			this.PhoskeyImageType = PhoskeyImageTypeEnum.Height_Intensity;
		}

		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="ele"></param>
		protected override void DoDeserialize(XElement ele)
		{
			// Each attribute falls back to its default when it is missing, and the base class
			// reads its own values afterwards.
			ExposurePhoskey = XmlHelper.GetAttributeValue<PhoskeyExposureEnum>(ele, SegExposurePhoskey, PhoskeyExposureEnum.ExposureTime_5);
			PhoskeyImageType = XmlHelper.GetAttributeValue<PhoskeyImageTypeEnum>(ele, SegImageType, PhoskeyImageTypeEnum.Height_Intensity);

			base.DoDeserialize(ele);
		}

		/// <summary>
		/// 序列化
		/// </summary>
		/// <returns></returns>
		protected override XElement DoSerialize()
		{
			// The base element is built first, and the two enum attributes are added to it.
			XElement ele = base.DoSerialize();

			ele.SetAttributeValue(SegExposurePhoskey, this.ExposurePhoskey);
			ele.SetAttributeValue(SegImageType, this.PhoskeyImageType);

			return ele;
		}


		protected override void OnReset()
		{
			// Base reset runs first, so the values below replace whatever it restored for the
			// shared properties.
			base.OnReset();

			this.NetSettings.IP = "192.168.1.10";
			this.TriggerMode = 0;
			this.BatchPoint = 5000;
			this.SamplingCycle = 2000;
			this.ExposurePhoskey = PhoskeyExposureEnum.ExposureTime_5;
			this.PhoskeyImageType = PhoskeyImageTypeEnum.Height_Intensity;
		}

	}
}

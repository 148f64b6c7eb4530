/*
 * Defines the ZendaDex 3D camera device, which supplies its own setting object and parameter
 * visitor to the Camera3DBase hooks and moves five parameters between them.
 * DownloadParamValueFromDevice reads profile, batch point, exposure, trigger mode and image type
 * from the visitor into the setting. UploadParamValueToDevice writes the same five back in the
 * same order. Fixed flags report which optional 3D-camera features apply.
 */
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Device.Camera3D;
using DALMELIO.Models.Base.Specific.Device;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
namespace DALMELIO.ZendaDex
{
	/// <summary>
	/// ZendaDex3D camera class.
	/// </summary>
	public class Camera3DZendaDex : Camera3DBase, IZendaDexCamera
	{
		public Camera3DZendaDex() : base("ZendaDex3D")
		{
		}
		public override DeviceTypeEnum DeviceType => DeviceTypeEnum.Camera3DZendaDex;

		#region protected methods
		protected override Camera3DSettingBase CreateCamera3DSetting() => new ZendaDex3DSetting();

		/// <summary>
		/// The visitor receives this device instance, giving the base class a ZendaDex-specific
		/// route for parameter reads and writes.
		/// </summary>
		protected override ICamera3DVisitor CreateCamera3DVisitor() => new ZendaDex3DVisitor(this);

		protected override void DownloadParamValueFromDevice()
		{
			// Setting comes from CreateCamera3DSetting, so the cast is expected to yield a
			// ZendaDex3DSetting; any other type gives null here.
			ZendaDex3DSetting setting = Setting as ZendaDex3DSetting;
			// Each parameter is fetched with its own call, type and log label, and the lambda
			// copies the value into the setting.
			TryGetParamValueFromVisitor<string>(DeviceParameterEnum.Camera3DProfile, (x) => setting.Profile = x, "DownloadParam Profile");
			TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DBatchPoint, (x) => setting.BatchPoint = x, "DownloadParam BatchPoint");
			TryGetParamValueFromVisitor<double>(DeviceParameterEnum.Camera3DExposure, (x) => setting.Exposure = x, "DownloadParam Exposure");
			TryGetParamValueFromVisitor<int>(DeviceParameterEnum.Camera3DTriggerMode, (x) => setting.TriggerMode = x, "DownloadParam TriggerMode");
			TryGetParamValueFromVisitor<ZendaDexImageTypeEnum>(DeviceParameterEnum.Camera3DImageType, (x) => setting.ImageType = x, "DownloadParam ImageType");
		}

		protected override void UploadParamValueToDevice()
		{
			ZendaDex3DSetting setting = Setting as ZendaDex3DSetting;
			// Values come from the setting as last stored, for example by the view model's
			// callbacks, and are sent in the same order as the download.
			TrySetParamValueToVisitor<string>(DeviceParameterEnum.Camera3DProfile, setting.Profile, "UploadParam Profile");
			TrySetParamValueToVisitor<int>(DeviceParameterEnum.Camera3DBatchPoint, setting.BatchPoint, "UploadParam BatchPoint");
			TrySetParamValueToVisitor<double>(DeviceParameterEnum.Camera3DExposure, setting.Exposure, "UploadParam Exposure");
			TrySetParamValueToVisitor<int>(DeviceParameterEnum.Camera3DTriggerMode, setting.TriggerMode, "UploadParam TriggerMode");
			TrySetParamValueToVisitor<ZendaDexImageTypeEnum>(DeviceParameterEnum.Camera3DImageType, setting.ImageType, "UploadParam ImageType");
		}
		/// <summary>
		/// These capability flags are constants rather than device queries: sampling cycle and
		/// pixel format report off, and batch point reports on.
		/// </summary>
		public bool IsSamplingCycleEnabled => false;

		public bool IsBatchPointEnabled => true;

		public bool IsPixelFormatEnabled => false;
		#endregion
	}
}

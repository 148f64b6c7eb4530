/*
 * Wraps one camera info as a choice element. Its description is the serial number, followed by a
 * GigE camera's IP in parentheses when the IP is not empty: serial X with IP Y shows as "X(Y)".
 */
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Device.Camera
{
	public class VpCameraInfoElementViewModel : ElementViewModel<IVPCameraInfo>
	{
		public VpCameraInfoElementViewModel(IVPCameraInfo cameraInfo)
		{
			Value = cameraInfo;
			string desc = cameraInfo.SN;
			if (cameraInfo is IGigECameraInfo giGeCameraInfo && !string.IsNullOrEmpty(giGeCameraInfo.IP))
			{
				desc += "(" + giGeCameraInfo.IP + ")";
			}
			Description = desc;
		}
	}
}

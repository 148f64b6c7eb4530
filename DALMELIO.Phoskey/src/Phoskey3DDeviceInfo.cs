/*
 * Plain data object naming one camera by IP, serial number and model, with a one-line text form
 * for display.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Phoskey
{
	public class Phoskey3DDeviceInfo : IVPCamera3DInfo
	{
        public int Index { get; set; }

        public string IP { get; set; }

		public string SN { get; set; }

		public string ModelName { get; set; }

		public override string ToString()
		{
			return "Phoskey3D SN=" + this.SN + ",IP=" + this.IP + ", ModelName=" + this.ModelName;
		}
	}
}

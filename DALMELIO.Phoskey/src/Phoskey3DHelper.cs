/*
 * Checks once whether the Phoskey native driver loads and builds camera info lists without
 * searching the network.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Models.Base.Specific.Log;


namespace DALMELIO.Phoskey
{
	public class Phoskey3DHelper
	{
		public static bool HasDriver
		{
			get
			{
				// Only a successful Initialize is cached; if it throws, the field stays null, the
				// property returns false, and the next read tries again.
				bool? flag = Phoskey3DHelper._hasDriver;
				if (flag == null)
				{
					try
					{
						phoskey_ss.GLX8_2_Initialize();
						Phoskey3DHelper._hasDriver = new bool?(true);
					}
					catch
					{
                        RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.Device, "Camera3D", "Phoskey", "0x0070003F", "LoadDriver Failed");
					}
				}
				return Phoskey3DHelper._hasDriver.GetValueOrDefault();
			}
		}


		public static IList<IVPCamera3DInfo> GetCameras()
		{
			List<IVPCamera3DInfo> cameras = new List<IVPCamera3DInfo>();
            // No discovery is done; the list always holds one entry with a fixed default address.
            Phoskey3DDeviceInfo phoskey3DDeviceInfo = new Phoskey3DDeviceInfo() { IP = "192.168.1.10" };
			cameras.Add(phoskey3DDeviceInfo);
			return cameras;
		}

		public static IList<IVPCamera3DInfo> GetCamera(string ip)
		{
			List<IVPCamera3DInfo> cameras = new List<IVPCamera3DInfo>();
            // A null or empty ip falls back to the same default address used by GetCameras.
            Phoskey3DDeviceInfo phoskey3DDeviceInfo = new Phoskey3DDeviceInfo() { IP = !string.IsNullOrEmpty(ip) ? ip : "192.168.1.10" };
			cameras.Add(phoskey3DDeviceInfo);
			return cameras;
		}

		private static bool? _hasDriver;
	}
}

/*
 * Holds what a network scan reports about one Wonsor 3D camera. Wonsor3DHelper.GetCamera fills
 * only IP and locatIP; the device uses IP to key handles and connection tracking, and passes
 * locatIP as the local adapter address when connecting.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Wonsor
{
    internal class Wonsor3DDeviceInfo : IVPCamera3DInfo
    {
        public int Index
        {
            get;
            set;
        }

        public string IP
        {
            get;
            set;
        }
        public string locatIP
        {
            get;
            set;
        }

        public string SN
        {
            get;
            set;
        }

        public string ModelName
        {
            get;
            set;
        }

        public string DeviceVersion
        {
            get;
            set;
        }

        public string ManufacturerName
        {
            get;
            set;
        }

        public override string ToString()
        {
            return "Wonsor3D SN=" + SN + ",IP=" + IP + ",ModelName=" + ModelName;
        }
    }
}

/*
 * Describes one CodeMeter container found by the reader helper: its mask, serial number, firm and
 * product codes, plus a settable usage period and an official-license flag.
 */
namespace DALMELIO.Service.License.Identify
{
    sealed class WibuLicenseInfo : LicenseInfo
    {
        public uint Mask { get; private set; }
        public uint SerialNumber { get; private set; }
        public uint FirmCode { get; private set; }
        public uint ProductCode { get; private set; }

        public bool IsOfficalLicense { get; set; }

        public uint UsagePeriod { get; set; }

        /// <summary>
        /// The base receives an identifier of mask and serial joined by an underscore (mask 3 and
        /// serial 42 give "3_42"), the serial as text, whether the mask equals 3, and true.
        /// </summary>
        public WibuLicenseInfo(uint mask, uint serialNumber, 
            uint firmCode = 0, uint productCode = 0)
            :base(string.Format("{0}_{1}", mask, serialNumber), serialNumber.ToString(), mask == 0x3, true)
        {
            this.Mask = mask;
            this.SerialNumber = serialNumber;
            this.FirmCode = firmCode;
            this.ProductCode = productCode;
        }
    }
}

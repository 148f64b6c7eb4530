/*
 * Extends LicenseInfo with a mask, a serial number and two optional codes that are fixed at
 * construction, plus an official flag and a usage period that stay settable afterwards.
 */
using VirboxReader;

namespace WibuReader
{
    /// <summary>
    /// Wibu荵倩ｺｺ隶ｸ蜿ｯ菫｡諱ｯ
    /// </summary>
    internal sealed class WibuLicenseInfo : LicenseInfo
    {
        /// <summary>
        /// 隶ｸ蜿ｯ閧牙腰
        /// </summary>
        public uint Mask { get; private set; }
        /// <summary>
        /// 隶ｸ蜿ｯ蠎丞捉
        /// </summary>
        public uint SerialNumber { get; private set; }
        /// <summary>
        /// 襍蝉ｺｧ蜿ｷ
        /// </summary>
        public uint FirmCode { get; private set; }
        /// <summary>
        /// 莠ｧ蜩∫ｼ門捉
        /// </summary>
        public uint ProductCode { get; private set; }
        /// <summary>
        /// 蟾ｲ謗域攝
        /// </summary>
        public bool IsOfficalLicense { get; set; }
        /// <summary>
        /// 謗域攝菴ｿ逕ｨ譌･譛・
        /// </summary>
        public uint UsagePeriod { get; set; }

        /// <summary>
        /// The base class receives the mask and serial joined by an underscore, the serial as text,
        /// and a flag that is true only when mask is 3; for example, mask 3 and serial 1001 give
        /// "3_1001", "1001" and true.
        /// </summary>
        public WibuLicenseInfo(uint mask, uint serialNumber, uint firmCode = 0, uint productCode = 0)
            : base($"{mask}_{serialNumber}", $"{serialNumber}", mask == 3, true)
        {
            Mask = mask;
            SerialNumber = serialNumber;
            FirmCode = firmCode;
            ProductCode = productCode;
        }
    }
}

/*
 * Holds the default connection settings for this PLC family: the BeckhoffCAT3 model, the
 * BeckhoffAds protocol, CDAB data format, port 851 and slot 1.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Beckhoff
{
    /// <summary>
    /// 倍福参数配置类
    /// </summary>
    public class PLCBeckhoffSetting : PLCInputSettingBase
    {
        public PLCBeckhoffSetting()
        {
            Model = PLCModelEnums.BeckhoffCAT3;
            CommunicationProtocol = PLCCommunicationProtocolEnum.BeckhoffAds;
            DataFormat = PLCDataFormatEnum.CDAB;
            NetConfig.Port = 851;
            Slot = 1;
        }

        protected override void OnReset()
        {
            // The base reset runs first, so these defaults override whatever it restores, matching
            // the constructor's values.
            base.OnReset();
            Model = PLCModelEnums.BeckhoffCAT3;
            CommunicationProtocol = PLCCommunicationProtocolEnum.BeckhoffAds;
            DataFormat = PLCDataFormatEnum.CDAB;
            NetConfig.Port = 851;
            Slot = 1;
        }
    }
}

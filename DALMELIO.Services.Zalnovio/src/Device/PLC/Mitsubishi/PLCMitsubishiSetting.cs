/*
 * Supplies Mitsubishi defaults for a PLC input setting, Q61P model and MC binary over TCP, at
 * construction and on reset.
 */
using System.Xml.Serialization;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Mitsubishi
{
    public class PLCMitsubishiSetting : PLCInputSettingBase
    {
        #region 构造函数

        public PLCMitsubishiSetting()
        {
            Model = PLCModelEnums.MitsubishiQ61P;
            CommunicationProtocol = PLCCommunicationProtocolEnum.MelsecMcBinaryTcp;
        }

        #endregion

        #region 方法

        protected override void OnReset()
        {
            // Port, slot and data format keep whatever base.OnReset restores.
            base.OnReset();
            Model = PLCModelEnums.MitsubishiQ61P;
            CommunicationProtocol = PLCCommunicationProtocolEnum.MelsecMcBinaryTcp;
        }

        #endregion
    }
}

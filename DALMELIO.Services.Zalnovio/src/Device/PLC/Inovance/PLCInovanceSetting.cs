/*
 * Supplies Inovance defaults for a PLC input setting: AM400 model, Inovance TCP, CDAB word order,
 * port 502 and slot 1, applied at construction and again on reset.
 */
using System.Xml.Serialization;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Inovance
{
    public class PLCInovanceSetting : PLCInputSettingBase
    {
        #region 构造函数

        public PLCInovanceSetting()
        {
            Model = PLCModelEnums.InovanceAM400;
            CommunicationProtocol = PLCCommunicationProtocolEnum.InovanceTcp;
            DataFormat = PLCDataFormatEnum.CDAB;
            NetConfig.Port = 502;
            Slot = 1;
        }

        #endregion

        #region 方法

        protected override void OnReset()
        {
            // base.OnReset runs first so the Inovance values below overwrite what it restores;
            // keep them equal to the constructor's.
            base.OnReset();
            Model = PLCModelEnums.InovanceAM400;
            CommunicationProtocol = PLCCommunicationProtocolEnum.InovanceTcp;
            DataFormat = PLCDataFormatEnum.CDAB;
            NetConfig.Port = 502;
            Slot = 1;
        }

        #endregion
    }
}

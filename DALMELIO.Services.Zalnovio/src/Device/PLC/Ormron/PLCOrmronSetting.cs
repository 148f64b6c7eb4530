/*
 * Supplies Omron defaults for a PLC input setting: NX1P model, FINS over TCP on port 9600, slot
 * 192, CDAB and string reversal, at construction and on reset.
 */
using System.Xml.Serialization;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Ormron
{
    public class PLCOrmronSetting : PLCInputSettingBase
    {
        #region 构造函数

        public PLCOrmronSetting()
        {
            Model = PLCModelEnums.OrmronNX1P;
            CommunicationProtocol = PLCCommunicationProtocolEnum.OmronFinsTcp;
            NetConfig.Port = 9600;
            // The connector's Config uses Slot only as the HostLink unit number, so in that Config
            // this value does not affect the default FINS TCP client.
            Slot = 192;
            DataFormat = PLCDataFormatEnum.CDAB;
            IsStringSeversal = true;
        }

        #endregion

        #region 方法

        protected override void OnReset()
        {
            base.OnReset();
            Model = PLCModelEnums.OrmronNX1P;
            CommunicationProtocol = PLCCommunicationProtocolEnum.OmronFinsTcp;
            NetConfig.Port = 9600;
            Slot = 192;
            DataFormat = PLCDataFormatEnum.CDAB;
            IsStringSeversal = true;
        }

        #endregion
    }
}

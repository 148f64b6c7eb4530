/*
 * Supplies Keyence defaults for a PLC input setting: KV8000 model, MC binary protocol and port
 * 5000, applied at construction and again on reset.
 */
using System.Xml.Serialization;

namespace DALMELIO.Services.Zalnovio.Device.PLC.Keyence
{
    public class PLCKeyenceSetting : PLCInputSettingBase
    {
        #region 构造函数

        public PLCKeyenceSetting()
        {
            Model = PLCModelEnums.KeyenceKV8000;
            CommunicationProtocol = PLCCommunicationProtocolEnum.KeyenceMcBinary;
            NetConfig.Port = 5000;
        }

        #endregion

        #region 方法

        protected override void OnReset()
        {
            // Data format and slot are not set here, so they keep the values the base provides.
            base.OnReset();
            Model = PLCModelEnums.KeyenceKV8000;
            CommunicationProtocol = PLCCommunicationProtocolEnum.KeyenceMcBinary;
            NetConfig.Port = 5000;
        }

        #endregion
    }
}

/*
 * Builds the HslCommunication Modbus client that matches the configured protocol and applies the
 * station, data format and string-reversal settings to it. The client comes from the Create
 * override, and PLCModBusVistor constructs this connector.
 */
using HslCommunication.Core;
using HslCommunication.ModBus;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC.ModBus
{
    /// <summary>
    /// PLC的ModBus连接器
    /// </summary>
    class PLCModBusConnector : PlcConnetorBase
    {
        #region construction

        public PLCModBusConnector(PLCModelEnums model, PLCCommunicationProtocolEnum protocol)
            : base(model, protocol)
        {
        }
        #endregion construction
        protected override void Config()
        {
            // The base configuration runs first, then the Modbus-specific fields are applied on
            // top of it.
            base.Config();

            if (this.Device is IModbus modbus)
            {
                // Slot serves as the Modbus station number and is narrowed to a byte; the default
                // Slot of 1 gives station 1.
                modbus.Station = ((byte)this.Slot);
                modbus.DataFormat = HslHelper.ToHslDataFormat(this.PlcDataFormat);
                modbus.IsStringReverse = this.IsStringSeversal;
            }
        }

        protected override IReadWriteNet Create(PLCCommunicationProtocolEnum protocol)
        {
            // Registers "100" as the default check-link address for ModBus before the client
            // exists.
            this.SetCheckLinkDefaultPlcAddr("ModBus", "100");
            IReadWriteNet readWriteNet = null;
            // A protocol not listed leaves readWriteNet null, and that null is returned.
            switch (protocol)
            {
                case PLCCommunicationProtocolEnum.ModBusTcp: readWriteNet = new ModbusTcpNet(); break;
                case PLCCommunicationProtocolEnum.ModBusUdp: readWriteNet = new ModbusUdpNet(); break;
                case PLCCommunicationProtocolEnum.ModBusRtuOverTcp: readWriteNet = new ModbusRtuOverTcp(); break;
                case PLCCommunicationProtocolEnum.ModBusRtu: readWriteNet = new ModbusRtu(); break;
                case PLCCommunicationProtocolEnum.ModBusAsciiOverTcp: readWriteNet = new ModbusAsciiOverTcp(); break;
                case PLCCommunicationProtocolEnum.ModBusAscii: readWriteNet = new ModbusAscii(); break;
            }

            if (DALMELIO.Core.Log.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.ZALNOVIO, nameof(PLCModBusConnector), string.Format("Create readWriteNet={0}.", protocol));
            return readWriteNet;
        }
    }
}

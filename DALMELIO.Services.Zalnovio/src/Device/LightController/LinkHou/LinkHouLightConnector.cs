/*
 * Drives LinkHou light controllers over one of four serial command sets. The constructor sizes a
 * per-channel cache from the model, and CreateReadWrite picks the pipe class from Protocol.
 * SetChannelIntensity narrows the value to a byte, forwards it to the pipe and records it.
 * SetChannelsIntensity turns a batch into repeated single-channel calls for the LMD protocol and
 * hands every other protocol to the base batch path.
 */
using System.Collections.Generic;

using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{
    /// <summary>
    /// 连侯光源连接器
    /// </summary>
    internal class LinkHouLightConnector : LightConnectorBase
    {
        /// <summary>
        /// Last value sent per channel, filled with zeros for the channels of the model at
        /// construction.
        /// </summary>
        Dictionary<LightChannelIndexEnum, byte> _cacheValues = new Dictionary<LightChannelIndexEnum, byte>();
        /// <summary>
        /// GetChannelNum decides how many cache entries exist; LH_DCP2460_2 gives two, created for
        /// the enum values cast from 1 and 2.
        /// </summary>
        public LinkHouLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol) : base(model, protocol)
        {
            var chNum = GetChannelNum(model);
            // Counting starts at 1, so the keys are the enum values 1 through chNum rather than
            // 0-based.
            for (int i = 1; i <= chNum; i++)
            {
                _cacheValues[(LightChannelIndexEnum)i] = 0;
            }
        }

        /// <summary>
        /// Unknown models fall back to 4 channels.
        /// </summary>
        private int GetChannelNum(LightModelEnum model)
        {
            switch (model)
            {
                case LightModelEnum.LH_LC_24: return 4;
                case LightModelEnum.LH_DCP2460_2: return 2;
                case LightModelEnum.LH_LMD_8_V2: return 8;
                case LightModelEnum.LH_IDC_4: return 4;
                default:
                    return 4;
            }
        }
        /// <summary>
        /// Unlisted protocols use the base pipe, and SetChannelIntensity then rejects them in its
        /// default case.
        /// </summary>
        protected override IReadWritePipe CreateReadWrite()
        {
            // LHIDCSerialPort maps to LhDcpSerialPipe; only the LMD and DPS pipes are given the
            // model.
            if (Protocol == LightCommunicationProtocolEnum.LHLIDCSerialPort)
            {
                return new LhLidcSerialPipe();
            }
            else if (Protocol == LightCommunicationProtocolEnum.LHIDCSerialPort)
            {
                return new LhDcpSerialPipe();
            }
            else if (Protocol == LightCommunicationProtocolEnum.LHLMDSerialPort)
            {
                return new LhLmdSerialPipe(Model);
            }
            else if (Protocol == LightCommunicationProtocolEnum.LHDPSSerialPort)
            {
                return new LhDpsSerialPipe(Model);
            }
            return base.CreateReadWrite();
        }


        protected override ILightRunResult SetChannelIntensity(LightChannelIndexEnum channel, int channelIntensity)
        {
            // The cast gives null when ReadWrite is not a LinkHouSerialPipe; only the default case
            // below leaves pipe untouched.
            var pipe = ReadWrite as LinkHouSerialPipe;
            ILightRunResult r = null;
            // The intensity is cut to a byte, so 300 becomes 44.
            var tmpValue = (byte)channelIntensity;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Default, "JiaLiLight", $"SetLight channel= {channel},value={tmpValue}.");
            }
            // The four supported protocols make the same call, so the switch only separates
            // supported protocols from the rest.
            switch (Protocol)
            {
                case LightCommunicationProtocolEnum.LHLMDSerialPort:
                    r = pipe.SetLight(channel, tmpValue);
                    break;
                case LightCommunicationProtocolEnum.LHIDCSerialPort:
                    r = pipe.SetLight(channel, tmpValue);
                    break;
                case LightCommunicationProtocolEnum.LHLIDCSerialPort:
                    r = pipe.SetLight(channel, tmpValue);
                    break;
                case LightCommunicationProtocolEnum.LHDPSSerialPort:
                    r = pipe.SetLight(channel, tmpValue);
                    break;
                default:
                    r = new LightRunResult(false, $"Jiali Light support communication protocol:{Protocol}");
                    break;
            }

            // The cache is updated even when sending fails or the protocol is not supported.
            _cacheValues[channel] = tmpValue;
            return r;
        }

        protected override ILightRunResult SetChannelsIntensity(LightChannelIndexEnum[] channels, byte[] channelIntensitys)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(Core.Enums.VPModule.Default, "JiaLiLight", $"SetChannelsIntensity channels number={channels.Length}, set single channel in cycle.");
            }
            // LMD is set one channel at a time with 10 ms between commands; only the last
            // channel's result is returned.
            if (Protocol == LightCommunicationProtocolEnum.LHLMDSerialPort)
            {
                // This initial result is what an empty channels array returns.
                ILightRunResult r = new LightRunResult();
                for (int i = 0; i < channels.Length; i++)
                {
                    // channelIntensitys needs at least as many entries as channels; each byte
                    // widens to int and is narrowed back unchanged.
                    r = SetChannelIntensity(channels[i], channelIntensitys[i]);
                    // The sleep also follows the last channel, so eight channels add at least 80
                    // ms.
                    System.Threading.Thread.Sleep(10);
                }
                return r;
            }
            return base.SetChannelsIntensity(channels, channelIntensitys);
        }
    }
}

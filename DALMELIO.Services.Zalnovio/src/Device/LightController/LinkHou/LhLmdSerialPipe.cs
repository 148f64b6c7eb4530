/*
 * Provides the command set for the LMD controllers as comma-separated ASCII text. Each public
 * operation formats a command with the device id and channel. LinkHouSerialPipe.ExecCommand then
 * adds the terminator, sends the command and checks the reply. _model picks the four- or
 * eight-channel form of the multi-set command, and _deviceId fills the id field of every command
 * built here. A reply that fails the base echo check is matched against known error codes to get a
 * readable message.
 */
using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{
    /// <summary>
    ///     联讯恒的LMD光源控制
    /// </summary>
    internal class LhLmdSerialPipe : LinkHouSerialPipe
    {
        private const string DATA_OFF = "0,";
        private const string DATA_ON = "1,";
        private const string LMD_START_ID = "LMD,RSTAT,";
        private const string LMD_RST_ID = "LMD,RST,";
        private const string LMD_GSTPP_ID = "LMD,GSTPP,";
        private const string LMD_SAC_ID = "LMD,SAC,";
        private const string LMD_BUD232_ID_INDEX = "LMD,BUD232,";
        private const string LMD_HDPRM_ID_INDEX = "LMD,HDPRM,";
        private const string LMD_SLN_ID_CHANNEL = "LMD,SLN,";
        private const string LMD_SPLN_ID_CHANNEL_LIGHT = "LMD,SPLN,";
        private const string LMD_SLF_ID_CHANNEL = "LMD,SLF,";
        private const string LMD_4SLN_ID_CHANNELS = "LMD,4SLN,";
        private const string LMD_4SPLN_ID_LIGHT_LIGHT_LIGHT_LIGHT = "LMD,4SPLN,";
        private const string LMD_8SPLN_ID_LIGHT_LIGHT_LIGHT_LIGHT = "LMD,8SPLN,";
        private const string LMD_4SLF_ID_CHANNELS = "LMD,4SLF,";
        private const string LMD_SSW_ID_CHANNEL_LIGHT = "LMD,SSW,";
        private const string LMD_STR_ID_CHANNEL_TIME = "STR,";
        private const string LMD_TRWHP_ID_CHANNEL = "TRWHP,";
        private const string LMD_TRITP_ID_CHANNEL_TIME = "TRITP,";
        private const string LMD_TWKDN_ID_CHANNEL_LIGHT1_LIGHT2 = "LMD,TWKDN,";
        private const string LMD_STWKDN_ID_CHANNEL_TIME1_TIME2 = "LMD,STWKDN,";
        private const string LMD_TWKN_ID_VALUE = "LMD,TWKN,";
        private const string LMD_TWKF_ID_VALUE = "LMD,TWKF,";
        private const string LMD_GLUM_ID_CHANNEL = "LMD,GLUM,";
        private const string LMD_GTIM_ID_CHANNEL = "LMD,GTIM,";
        private const string LMD_GT_ID = "LMD,GT,";
        private const string LMD_SAVE_ID = "LMD,SAVE,";
        private const string LMD_RSTPT_ID = "LMD,RSTPT,";
        private const string LMD_GVER_ID = "LMD,FVER,";
        private const string LMD_GETALL_ID = "LMD,GETALL,";
        private const string LMD_CMHELP_ID = "LMD,CMHELP,";

        private readonly LightModelEnum _model;
        /// <summary>
        /// This is the device id field, set to "00"; nothing in this class assigns it again.
        /// </summary>
        private string _deviceId = "00";

        public LhLmdSerialPipe(LightModelEnum model)
        {
            this._model = model;
        }

        public override ILightRunResult OpenLight(LightChannelIndexEnum channel)
        {
            // For example, channel 3 gives "LMD,SLN,00,3". It goes out as "LMD,SLN,00,3," plus CR
            // LF once ExecCommand appends the separator.
            var cmd = string.Format("{0}{1},{2}", LMD_SLN_ID_CHANNEL, this._deviceId, (int)channel);
            return this.ExecCommand(cmd);
        }

        public override ILightRunResult CloseLight(LightChannelIndexEnum channel)
        {
            var cmd = string.Format("{0}{1},{2}", LMD_SLF_ID_CHANNEL, this._deviceId, (int)channel);
            return this.ExecCommand(cmd);
        }
        
        public override ILightRunResult ReadLight(LightChannelIndexEnum channel, out byte lightValue)
        {
            var cmd = string.Format("{0}{1},{2}", LMD_GLUM_ID_CHANNEL, this._deviceId, (int)channel);
            var res = this.ExecCommand(cmd);
            // lightValue stays 0 on every failure path.
            lightValue = 0;
            if (!res.IsSuccess)
            {
                return res;
            }

            var receive = res.Result as string;
            var replyFields = receive.Split(',');
            // The brightness is taken from the fifth comma-separated field of the reply. If there
            // are fewer than five fields, or the fifth is empty, the result is a failure whose
            // message holds the command and the reply.
            if (replyFields.Length > 4)
            {
                if (replyFields[4] != ""){
                    // Convert.ToByte parses the field as decimal. Text that is not numeric, or is
                    // outside 0 to 255, throws rather than returning a failure.
                    lightValue = Convert.ToByte(replyFields[4]);
                    return new LightRunResult(true) {Result = lightValue};
                }

                var error = "Command " + cmd + ", rror Receive:" + receive;
                return new LightRunResult(false, error,lightValue);
            }
            else
            {
                var error = "Command " + cmd + ", rror Receive:" + receive;
                return new LightRunResult(false, error,lightValue);
            }

        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            // The value is sent in decimal padded to three digits; for example, channel 2 at 5
            // gives "LMD,SSW,00,2,005".
            var cmd = string.Format("{0}{1},{2},{3}", LMD_SSW_ID_CHANNEL_LIGHT, this._deviceId, (int)channel, value.ToString().PadLeft(3, '0'));
            return this.ExecCommand(cmd);
        }

        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            // Four channels are used with the 4SPLN command, unless the model is LH_LMD_8_V2,
            // which uses 8SPLN and eight channels.
            var channelCount = 4;
            var builder = new System.Text.StringBuilder();
            var command = LMD_4SPLN_ID_LIGHT_LIGHT_LIGHT_LIGHT;
            if (this._model == LightModelEnum.LH_LMD_8_V2)
            {
                command = LMD_8SPLN_ID_LIGHT_LIGHT_LIGHT_LIGHT;
                channelCount = 8;
            }
            builder.Append(command);
            builder.Append(this._deviceId);
            builder.Append(",");

            // Channels 1..channelCount are written in order; a channel not in the list is sent as "000", so
            // it is set to zero rather than left unchanged.
            for (var i = 1; i <= channelCount; i++)
            {
                // The first matching entry wins, so a duplicated channel uses its first value, and
                // channels above channelCount are never sent. On a four-channel model, channels
                // [2,4] with values [100,7] give "LMD,4SPLN,00,000,100,000,007,". Because of the
                // trailing comma, ExecCommand adds only CR LF.
                var index = channels.FindIndex((LightChannelIndexEnum x) => (int)x == i);
                if (index < 0)
                {
                    builder.Append("000,");
                }
                else
                {
                    builder.Append(values[index].ToString().PadLeft(3, '0'));
                    builder.Append(",");
                }
            }
            command = builder.ToString();
            return this.ExecCommand(command);
        }
        protected override (bool, string) CheckReceiveData(string sendCmd, string receiveData)
        {
            // The base check compares the first two fields of the command and the reply. Only when
            // that fails is the whole reply matched against the error codes below.
            var baseResult = base.CheckReceiveData(sendCmd, receiveData);
            if (!baseResult.Item1)
            {
                var errmsg = string.Empty;
                if (!CheckErrorCode(receiveData, ref errmsg))
                {
                    // A known code replaces the base's empty message with its description. Any
                    // other reply falls through to the base failure, which has an empty message.
                    return (false, errmsg);
                }
            }
            return baseResult;
        }

        /// <summary>
        /// Returns false for a recognised error code and sets msg to its description; otherwise it
        /// returns true and leaves msg as the code itself. The match is exact, so the reply must be
        /// the bare code once ExecCommand has stripped the trailing CR LF.
        /// </summary>
        protected static bool CheckErrorCode(string code, ref string msg)
        {
            msg = code;
            switch (code)
            {
                case "Error001":
                    msg = "命令字错误";
                    return false;
                case "Error002":
                    msg = "命令长度错误";
                    return false;
                case "Error003":
                    msg = "通道号无效";
                    return false;
                case "Error006":
                    msg = "RS232、参数组参数设定超出范围（0~7）";
                    return false;
                case "Error007":
                    msg = "光源亮度参数设定超出范围（0~255）";
                    return false;
                case "Error008":
                    msg = "光源打开关闭设定超出范围（0~1）";
                    return false;
                case "Error010":
                    msg = "温度过高";
                    return false;
                case "Error011":
                    msg = "温度值超限";
                    return false;
                default:
                    return true;
            }
        }
    }
}

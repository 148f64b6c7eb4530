/*
 * Drives a LinkHou DPS controller with IDC commands. Single-channel brightness uses SPL.
 * Multi-channel brightness builds one 4SPLN or 8SPLN command that lists a value for every channel
 * of the model. The model given to the constructor decides which bulk command is sent, and every
 * command goes through the inherited ExecCommand for writing and reply matching.
 */
using System.Linq;
using System.Runtime.Remoting.Messaging;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{
    /// <summary>
    /// 联讯恒的Idc光源控制
    /// </summary>
    internal class LhDpsSerialPipe : LinkHouSerialPipe
    {
        private const string IDC_SPL_CHANNEL = "IDC,SPL,";
        private const string IDC_4SPLN_CHANNEL = "IDC,4SPLN,";
        private const string IDC_8SPLN_CHANNEL = "IDC,8SPLN,";
        private const string IDC_GPL_CHANNEL = "IDC,SPL,";
        private const string IDC_SHLM_1 = "IDC,SHLM,1,";
        private const string IDC_SHLM_0 = "IDC,SHLM,0,";
        private const string IDC_GHLM = "IDC,GHLM,";
        private const string IDC_GLE = "IDC,GLE,";
        private const string IDC_CLE = "IDC,CLE,";

        private const string IDC_VER = "IDC,VER,";

        /// <summary>
        /// The model is used only to choose between the 4-channel and 8-channel bulk commands.
        /// </summary>
        private readonly LightModelEnum _model;

        public LhDpsSerialPipe(LightModelEnum model)
        {
            this._model = model;
        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            var cmd = string.Format("{0}{1},{2}", IDC_SPL_CHANNEL, (int)channel, value.ToString().PadLeft(3, '0'));
            return this.ExecCommand(cmd);
        }

        /// <summary>
        /// The 8-channel command is used only for LH_DPS24120_4; unlike the LMD variant, no device
        /// id follows the prefix.
        /// </summary>
        public override ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values)
        {
            var channelCount = 4;
            var builder = new System.Text.StringBuilder();
            var command = IDC_4SPLN_CHANNEL;
            if (_model == LightModelEnum.LH_DPS24120_4)
            {
                command = IDC_8SPLN_CHANNEL;
                channelCount = 8;
            }
            builder.Append(command);

            // Missing channels are sent as "000"; values must be at least as long as channels.
            for (var i = 1; i <= channelCount; i++)
            {
                // Matching is by numeric channel value, so the first of any duplicate channel wins
                // and channels above channelCount are never sent.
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
            // For example, LH_DPS24120_4 with channels {2} and values {50} gives
            // "IDC,8SPLN,000,050,000,000,000,000,000,000,". Since that ends in ",", ExecCommand
            // adds only "\r\n".
            command = builder.ToString();
            return this.ExecCommand(command);
        }
    }
}

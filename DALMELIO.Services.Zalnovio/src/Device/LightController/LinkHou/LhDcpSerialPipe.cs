/*
 * Sends the IDC command set for one LinkHou controller make. Open, close and set-brightness each
 * build a comma-separated command containing the numeric channel, then hand it to the inherited
 * ExecCommand. ExecCommand appends the line ending, writes the command, and matches the reply's
 * first two fields against the command's.
 */
using System.Runtime.Remoting.Messaging;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{
    /// <summary>
    /// 联讯恒的Idc光源控制
    /// </summary>
    internal class LhDcpSerialPipe : LinkHouSerialPipe
    {
        private const string IDC_OPS_CHANNEL = "IDC,OPS,";
        private const string IDC_CLS_CHANNEL = "IDC,CLS,";
        private const string IDC_SPL_CHANNEL = "IDC,SPL,";

        public override ILightRunResult OpenLight(LightChannelIndexEnum channel)
        {
            // This make takes no device id, e.g. "IDC,OPS,1".
            var cmd = string.Format("{0}{1}", IDC_OPS_CHANNEL, (int)channel);
            return this.ExecCommand(cmd);
        }

        public override ILightRunResult CloseLight(LightChannelIndexEnum channel)
        {
            var cmd = string.Format("{0}{1}", IDC_CLS_CHANNEL, (int)channel);
            return this.ExecCommand(cmd);
        }

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            // Brightness is zero-padded to three digits, as in the other LinkHou pipes.
            var cmd = string.Format("{0}{1},{2}", IDC_SPL_CHANNEL, (int)channel, value.ToString().PadLeft(3, '0'));
            return this.ExecCommand(cmd);
        }
    }
}

/*
 * Controls a LinkHou LIDC unit through the inherited ExecCommand. SetLight sends an OSPWM command
 * with the channel and a three-digit value. ReadMode sends GMIV for an index and reads a flag from
 * the comma fields of the reply.
 */
using System;
using System.Runtime.Remoting.Messaging;

using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{
    internal class LhLidcSerialPipe : LinkHouSerialPipe
    {
        private const string IDC_OSPWM = "IDC,OSPWM,";
        private const string IDC_GMIV = "IDC,GMIV,";

        public override ILightRunResult SetLight(LightChannelIndexEnum channel, byte value)
        {
            var cmd = string.Format("{0}{1},{2}", IDC_OSPWM, (int)channel, value.ToString().PadLeft(3, '0'));
            return this.ExecCommand(cmd);
        }

        /// <summary>
        /// True only when the fourth reply field is "1"; failure or a short reply gives false.
        /// </summary>
        public bool ReadMode(int i)
        {
            // For example, index 3 gives "IDC,GMIV,3", sent with ",\r\n" appended.
            var cmd = string.Format("{0}{1}", IDC_GMIV, i);
            var res = this.ExecCommand(cmd);
            if (res.IsSuccess)
            {
                var arr = (res.Result as string).Split(',');
                if (arr.Length > 3)
                {
                    return arr[3] == "1";
                }
            }

            return false;
        }
    }
}

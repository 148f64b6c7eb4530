/*
 * Base pipe for a text protocol in which commands are comma-separated fields ending in CR LF and
 * replies are read until CR LF arrives. ExecCommand normalises the terminator, opens the pipe if
 * needed, sends the command and judges the reply with the virtual CheckReceiveData. By default,
 * the reply's first two fields must echo the command's.
 */
using System;
using System.Linq;

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using System.IO.Ports;
using System.IO;

namespace DALMELIO.Services.Zalnovio.Device.LightController.LinkHou
{
    internal class LinkHouSerialPipe : LightPipe, ILightPipe
    {
        protected const string DATA_Separator = "\r\n";
        protected const byte CR = 13;
        protected const byte LF = 10;

        public LinkHouSerialPipe()
        {
            this.ReceiveTimeout = 40;
            this.SleepTime = 4;
            this.MinCmdIntervalMs = 10;
        }

        protected virtual ILightRunResult ExecCommand(string cmd)
        {
            // Text that already ends in CR LF is sent as it is. Text ending in a comma gets CR LF
            // added, and anything else gets a comma and CR LF.
            var strCmd = cmd;
            if (!strCmd.EndsWith(DATA_Separator))
            {
                if (strCmd.EndsWith(","))
                {
                    strCmd = cmd + DATA_Separator;
                }
                else
                {
                    strCmd = cmd + ",\r\n";
                }
            }

            if (!this.IsOpened())
                this.Open();

            if (InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.V, "LinkHouLight", "ExecCommand strCmd=" + strCmd + ".");
            this.Write(strCmd);
            
            //receive
            var receiveResult = this.SPReceived(true);
            if (receiveResult.Item1 == SpResult.Success)
            {
                var data = receiveResult.Item2;
                // Drops the last two bytes, the CR LF that CheckReceiveDataComplete waits for,
                // before decoding.
                var str = System.Text.Encoding.ASCII.GetString(data, 0, data.Length - 2);
                // The check uses the caller's cmd, not strCmd, so the terminator added above is
                // not part of the comparison.
                var receive = this.CheckReceiveData(cmd, str);
                if (!receive.Item1)
                {
                    // There is one retry on a mismatch. If that read fails, the result still
                    // reports the first reply's text and verdict.
                    receiveResult = this.SPReceived(true);
                    if (receiveResult.Item1 == SpResult.Success)
                    {
                        data = receiveResult.Item2;
                        str = System.Text.Encoding.ASCII.GetString(data, 0, data.Length - 2);

                        receive = this.CheckReceiveData(cmd, str);
                    }
                }

                return new LightRunResult(receive.Item1, "Exec Cmd ='" + cmd + "', ReceiveData='" + str + "',Error:" + receive.Item2);
            }

            return new LightRunResult(false, string.Format("Exec Cmd '{0}'Failed,ReceiveData='{1}'.Ex:{2}", cmd, 
                System.Text.Encoding.ASCII.GetString(receiveResult.Item2), receiveResult.Item1));
        }

        /// <summary>
        /// Returns true only when both arrays are non-null, hold at least len entries, and agree in
        /// their first len entries.
        /// </summary>
        protected static bool Check(string[] array1, string[] array2, int len)
        {
            if (array1 == null || array2 == null)
                return false;
            if (array1.Length < len || array2.Length < len)
                return false;
            for (int i = 0; i < len; i++)
            {
                if (array2[i] != array1[i])
                    return false;
            }
            return true;
        }

        protected virtual (bool, string) CheckReceiveData(string sendCmd, string receiveData)
        {
            var sendFields = sendCmd.Split(',');
            var receiveFields = receiveData.Split(',');
            return (Check(sendFields, receiveFields, 2), string.Empty);
        }

        protected override bool CheckReceiveDataComplete(System.IO.MemoryStream ms)
        {
            var buf = ms.ToArray();
            // More than two bytes are needed, so a bare CR LF on its own does not finish a read.
            if (buf.Length > 2 && buf[buf.Length - 2] == CR && buf[buf.Length - 1] == LF)
            {
                return true;
            }
            return false;
        }
    }
}

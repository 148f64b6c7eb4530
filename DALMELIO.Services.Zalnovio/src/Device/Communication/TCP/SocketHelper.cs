using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Log;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;

namespace DALMELIO.Services.Zalnovio.Device.Communication.TCP
{
    /// <summary>通讯类引用方法助手</summary>
    public static class SocketHelper
    {
        #region KeepAlive
        /// <summary>
        ///This can be used to specify the waiting time (in milliseconds) without any activity until the first keep-alive packet is sent.
        ///This can be used to specify the interval (in milliseconds) between when successive keep-alive packets are sent if no acknowledgement is received.
        /// </summary>
        /// <param name="socket">The socket to enable keep alive settings for.</param>
        /// <param name="keepAliveTimeMilliseconds">The timeout in milliseconds. The default value is 7200000 (2 hours)</param>
        /// <param name="keepAliveIntervalMilliseconds">The interval in milliseconds. The default value is 1000 (1 second)</param>
        public static void EnableKeepAlive(this Socket socket, uint keepAliveTimeMilliseconds, uint keepAliveIntervalMilliseconds)
        {
            // A null socket is ignored without logging.
            if (socket == null)
            {
                return;
            }

            // Failures, such as a disposed socket, are logged and never thrown to the caller.
            try
            {
                uint dummy = 0; // lenght = 4
                // The buffer follows the Windows tcp_keepalive layout of onoff, keepalivetime and
                // keepaliveinterval. For example, 5000 and 1000 put 1 in bytes 0-3, 5000 in bytes
                // 4-7 and 1000 in bytes 8-11, in host byte order.
                byte[] inOptionValues = new byte[Marshal.SizeOf(dummy) * 3]; // size = lenght * 3 = 12

                // 12bytes: | <- 4 bytes -> | <-       4 bytes      -> | <-       4 bytes      -> |
                //         [turn on/off]    [timeout in milliseconds]       [interval in milliseconds]

                // the first 4 bytes is a boolean, 0 means this option is disabled
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);

                // BitConverter.GetBytes : Supports conversions for the following types: Boolean, Char, Double, Int16, Int32, Int64, Single, UInt16, UInt32, and UInt64.
                BitConverter.GetBytes((uint)1).CopyTo(inOptionValues, 0);

                // the second 4 bytes is the timeout in milliseconds, the default value is 7200000 (2 hours). 
                BitConverter.GetBytes(keepAliveTimeMilliseconds).CopyTo(inOptionValues, Marshal.SizeOf(dummy));

                // the third 4 bytes is the interval in milliseconds, the default value is 1000 (1 second)
                BitConverter.GetBytes(keepAliveIntervalMilliseconds).CopyTo(inOptionValues, Marshal.SizeOf(dummy) * 2);

                //enable keep alive
                socket.IOControl(IOControlCode.KeepAliveValues, inOptionValues, null);
            }
            catch (Exception ex)
            {
                // Reading endpoints can throw on a disposed socket, so the logging itself is
                // guarded and its failure is dropped.
                try
                {
                    RunningLog.WriteError(VPModule.Services, "TCP", nameof(SocketHelper), "0x00700023",
                        $" LocalEndPoint='{socket.LocalEndPoint}',RemoteEndPoint:{socket.RemoteEndPoint},Ex:{ex}");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Disables the keep alive.
        /// </summary>
        /// <param name="socket">The socket to disable keep alive settings for.</param>
        public static void DisableKeepAlive(this Socket socket)
        {
            // Only clears the SO_KEEPALIVE flag. The time and interval values set earlier are not
            // touched.
            if (socket == null)
            {
                return;
            }

            try
            {
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, false);
            }
            catch (Exception ex)
            {
                try
                {
                    RunningLog.WriteError(VPModule.Services, "TCP", nameof(SocketHelper), "0x00700024",
                        $" LocalEndPoint='{socket.LocalEndPoint}',RemoteEndPoint:{socket.RemoteEndPoint},Ex:{ex}");
                }
                catch
                {
                }
                
            }
        }

        #endregion
    }
}

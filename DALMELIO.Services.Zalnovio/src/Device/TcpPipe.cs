/*
 * Sends and receives raw bytes or ASCII text over a single TCP client connection. NetInni stores
 * the endpoint, and Open creates or reuses the client and connects with a three-second wait. Write
 * and Read then use the client's stream until Close disposes it. Writes are paced by
 * MinCmdIntervalMs, measured from the last successful send. Write and Read failures are logged and
 * absorbed, while Open and Close log and then rethrow.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device
{
    /// <summary>
    /// TCP连接口
    /// </summary>
    public class TcpPipe : IReadWritePipe
    {
        /// <summary>
        /// Created lazily by Open and reused until Close; stays null before the first Open and after
        /// Close, so Write returns silently and Read fails into its catch then.
        /// </summary>
        TcpClient _tcpClient;
        /// <summary>
        /// Target endpoint; only NetInni sets these, and Open connects to whatever they hold at
        /// that moment.
        /// </summary>
        string _ip;
        int _port;

        /// <summary>
        /// 命令接收响应的超时时间/ms
        /// </summary>
        public int ReceiveTimeout { get; set; } = 3000;

        /// <summary>
        /// 命令发送响应的超时时间
        /// </summary>
        public int SendTimeout { get; set; } = 3000;
        /// <summary>
        /// 最小命令间隔时间ms
        /// </summary>
        public int MinCmdIntervalMs { get; set; }
        /// <summary>
        /// Time of the last successful write. MinValue means nothing has been sent yet, so the
        /// first write is never delayed.
        /// </summary>
        DateTime _lastSendTime = DateTime.MinValue;
        public TcpPipe()
        {

        }
        /// <summary>
        /// 检查链接是否已经打开
        /// </summary>
        /// <returns></returns>
        public bool IsOpened()
        {
            if (this._tcpClient == null)
            {
                return false;
            }

            // Connected reflects the socket as of its last operation, so a peer that has gone away
            // can still read as open until a send or receive fails. Any exception is treated as
            // not open.
            try
            {
                return this._tcpClient.Connected;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Tcp Client初始化
        /// </summary>
        public void NetInni(INetSetting setting)
        {
            // A null setting is rejected before any field changes.
            if (setting == null) { throw new ArgumentNullException(nameof(setting)); }
            NetInni(setting.IP, setting.Port);
        }
        /// <summary>
        /// Tcp Client初始化
        /// </summary>
        public void NetInni(string ip, int port)
        {
            // Only stores the endpoint. An already connected client keeps its current connection
            // until Close and a new Open.
            this._ip = ip;
            this._port = port;
        }
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data"></param>
        public void Write(byte[] data)
        {
            // Returns silently before Open, after Close or when the link is down; nothing is
            // logged or reported to the caller.
            if (this._tcpClient == null) { return; }
            if (!_tcpClient.Connected) { return; }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, nameof(TcpPipe), $"Write data length={data.Length}.");
            }
            try
            {
                // Sleeps first if needed, so consecutive sends are at least MinCmdIntervalMs
                // apart.
                CheckMinCmdInterval();
                NetworkStream ns = this._tcpClient.GetStream();
                ns.Write(data, 0, data.Length);
                ns.Flush();
                // Recorded only after a successful flush, so a failed write does not restart the
                // interval.
                _lastSendTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError( VPModule.Device, "PLC", "TCPPipe", "0x0070001E", $" ip={_ip},Port:{_port}, Byte[] {data.ToHexString()} Error.Ex:{ex}");
            }
        }

        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="data"></param>
        public void Write(string data)
        {
            if (this._tcpClient == null) { return; }
            if (!_tcpClient.Connected) { return; }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, nameof(TcpPipe), $"Write data ={data}.");
            }

            try
            {
                CheckMinCmdInterval();
                // The writer is flushed but not disposed, because disposing it would also close
                // the network stream. ASCII encoding sends any non-ASCII character as '?'.
                StreamWriter sw = new StreamWriter(this._tcpClient.GetStream(), System.Text.Encoding.ASCII);
                sw.Write(data);
                sw.Flush();
                _lastSendTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError( VPModule.Device, "PLC", "TCPPipe", "0x0070001E", $" ip={_ip},Port:{_port}, string '{data}' Error.Ex:{ex}");
            }
        }
        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="len"></param>
        /// <returns></returns>
        public (SpResult, byte[]) Read(int len)
        {
            try
            {
                NetworkStream ns = this._tcpClient.GetStream();
                // The buffer is trimmed to the bytes actually read, so its length is the real count.
                byte[] readData = new byte[len];
                // Blocks until at least one byte arrives, the peer closes or ReceiveTimeout
                // passes; a timeout throws and ends as Error in the catch. Example: len 10 with 4
                // bytes available returns those 4.
                int countRead = ns.Read(readData, 0, len);
                if (countRead < len) { Array.Resize(ref readData, countRead); }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, nameof(TcpPipe), $"Read data len={len}.");
                }
                // Zero bytes means the peer closed the connection; this is reported as Timepout
                // with an empty array.
                if (countRead > 0)
                {
                    return (SpResult.Success, readData);
                }
                return (SpResult.Timepout, Array.Empty<byte>());

            }
            catch (Exception ex)
            {
                RunningLog.WriteError( VPModule.Device, "PLC", "TCPPipe", "0x0070001D", $" ip={_ip},length='{len}' Error.Ex:{ex}");
                return (SpResult.Error, Array.Empty<byte>());
            }
        }

        /// <summary>
        /// 打开Tcp Client
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            try
            {
                // An existing client is reused, so Open on a pipe that is already connected only
                // reapplies the timeouts.
                if (this._tcpClient == null)
                {
                    this._tcpClient = new TcpClient();
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Device, nameof(TcpPipe), $"Open tcp client IP={_ip}, Port={_port}.");
                }
                if (!_tcpClient.Connected)
                {
                    var  ar= _tcpClient.BeginConnect(_ip, _port, null, null);
                    // The three-second wait is fixed and does not depend on ReceiveTimeout or
                    // SendTimeout. If the connect completes in time but fails, Connected stays
                    // false and Open returns false while keeping the client.
                    if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(3)))
                    {
                        // The unfinished connect is abandoned by closing the client, so the next
                        // Open starts with a new one.
                        _tcpClient.Close();
                        _tcpClient = null;
                        return false;
                    }
                }

                if (_tcpClient.Connected)
                {
                    // The timeouts are copied to the socket only here, so changes to the
                    // properties take effect at the next Open call.
                    this._tcpClient.ReceiveTimeout = this.ReceiveTimeout;
                    this._tcpClient.SendTimeout = this.SendTimeout;
                }
                return _tcpClient.Connected;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError( VPModule.Device, "PLC", "TCPPipe", "0x00700010", $" ip={_ip},port='{_port}' Error.Ex:{ex}");
                // Callers get the inner exception when there is one, otherwise the original
                // exception.
                if (ex.InnerException != null) { throw ex.InnerException; }
                throw ex;
            }
            
        }
        /// <summary>
        /// 关闭tcp client
        /// </summary>
        public bool Close()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Device, nameof(TcpPipe), $"Close tcp client IP={_ip}, Port={_port}.");
            }
            try
            {
                // Close disposes the client and drops the reference, so Open afterwards creates a
                // new one.
                this._tcpClient?.Close();
                this._tcpClient = null;
                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError( VPModule.Device, "PLC", "TCPPipe", "0x00700015", $" ip={_ip}, port='{_port}' Error.Ex:{ex}");
                throw ex;
            }
            
        }
        /// <summary>
        /// Blocks the calling thread and runs inside Write's try block; a MinCmdIntervalMs of zero
        /// or less disables pacing.
        /// </summary>
        private void CheckMinCmdInterval()
        {
            if (MinCmdIntervalMs > 0)
            {
                if ((DateTime.Now - _lastSendTime).TotalMilliseconds < MinCmdIntervalMs)
                {
                    // Example: with MinCmdIntervalMs 50 and the last send 20 ms ago, the sleep is
                    // 50 − 20 + 1 = 31 ms. Elapsed time is read again here, so the sleep is based
                    // on this second reading.
                    var sleepMs = (int)(MinCmdIntervalMs - (DateTime.Now - _lastSendTime).TotalMilliseconds) + 1;
                    if (sleepMs > 0)
                    {
                        Thread.Sleep(sleepMs);
                    }
                }
            }
        }
    }
}

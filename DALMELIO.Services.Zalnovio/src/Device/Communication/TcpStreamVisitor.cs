/*
 * Runs the TCP device as a raw byte-stream connection, either a ClientStream or a ServerStream
 * depending on _isClient, and passes received chunks to the owning TcpStream. InnerStart stops and
 * drops any previous connection, builds and wires the new one, and sets the device status to
 * Opened or Error. InnerStop unwires it, stops it with a bounded wait and sets the state to
 * closed. Each received chunk is cached under the sender's remote port and under key 0 in
 * _cacheMessageDataStream, guarded by _lockCacheMessage. OnGetParamValue reads that cache for
 * LastData, and ClearCache empties it.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;


namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class TcpStreamVisitor : TcpVisitorBase
    {
        /// <summary>
        /// Maps a remote port to the last chunk received from it; key 0 always holds the newest
        /// chunk from any peer.
        /// </summary>
        protected System.Collections.Generic.Dictionary<int, byte[]> _cacheMessageDataStream = new();
        public TcpStreamVisitor(TcpStream tcp) : base(tcp)
        {
        }

        protected override void InnerStart()
        {

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, Name, $"Start IsClient={this._isClient} IP={this._IP} Port={this._port} Reconneting={this._isReconnecting}");
            }

            // The old device is detached from the field before it is stopped, so code reading
            // _tcpDevice meanwhile sees null, not a device being stopped.
            ISendReceive tcpBase = this._tcpDevice;
            this._tcpDevice = null;
            if (tcpBase is not null)
            {
                tcpBase.Stop();
            }
            this.ClearClientObjs();

            ISendReceive tcpDevice = null;
            try
            {

                // State stays Initializing until the device has started; on any exception the
                // status becomes Error, the exception is rethrown and _tcpDevice remains null.
                this._connectionState = ConnectionStateEnum.Initializing;
                if (this._isClient)
                {
                    ClientStream tcpClient;

                    // _enLocal selects the constructor that also binds to _localIP and _localPort.
                    if (this._enLocal)
                    {
                        tcpClient = new ClientStream(this._IP, this._port, _localIP, this._localPort);
                    }
                    else
                    {
                        tcpClient = new ClientStream(this._IP, this._port);
                    }

                    if (tcpClient is null)
                    {
                        return;
                    }


                    // Keep-alive is set on the client before Start; in server mode the same values
                    // go into ServerStream properties, which ServerBase applies to the listener
                    // and to each accepted client.
                    tcpClient.EnableKeepAlive(KeepAliveTimeMilliseconds, KeepAliveIntervalMilliseconds);

                    tcpClient.ClientDisconnected += this.Client_ServerDisconnected;
                    tcpDevice = tcpClient;
                }
                else
                {
                    ServerStream tcpServer = new ServerStream();
                    if (tcpServer is null)
                    {
                        return;
                    }
                    tcpServer.Port = this._port;
                    tcpServer.IP = this._IP;
                    tcpServer.KeepAliveIntervalMilliseconds = KeepAliveIntervalMilliseconds;
                    tcpServer.KeepAliveTimeMilliseconds = KeepAliveTimeMilliseconds;
                    tcpServer.ClientAdded += this.Server_ClientAdded;
                    tcpServer.ClientRemoved += this.Server_ClientRemoved;

                    tcpDevice = tcpServer;
                }
                // The stream handler is attached through ISendReceive in both modes, before Start,
                // so the first chunk is not lost.
                tcpDevice.DataReceivedDataStream += this.Client_DataReceivedDataStream;

                //! start the tcp client or server
                tcpDevice.Start();
                this._tcpDevice = tcpDevice;
                this._connectionState = ConnectionStateEnum.Normal;
                //! set the device with connected status
                this._tcp.UpdateStatus(DeviceStatus.Opened);



            }
            catch (Exception e)
            {


                if (this._isReconnecting)
                {
                    this._tcp.UpdateStatus(DeviceStatus.Error);
                }
                else
                {
                    this._tcp.UpdateStatus(DeviceStatus.Error);
                }
                throw e;
            }
        }


        protected override void InnerStop()
        {

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, Name, $"Stop IsClient={this._isClient} IP={this._IP} Port={this._port} Reconneting={this._isReconnecting}");
            }

            // Marks the state Ending and clears the field first, so that nothing reads the device
            // while it is being stopped.
            this._connectionState = ConnectionStateEnum.Ending;
            ISendReceive? tcpBase = this._tcpDevice;
            this._tcpDevice = null;
            if (tcpBase is not null)
            {
                ClientStream? tcpclient = tcpBase as ClientStream;
                ServerStream? tcpServer = tcpBase as ServerStream;

                if (tcpclient is not null)
                {
                    //! client disconnected event.
                    tcpclient.ClientDisconnected -= this.Client_ServerDisconnected;
                }
                else if (tcpServer is not null)
                {
                    //! client added/removed event.
                    tcpServer.ClientAdded -= this.Server_ClientAdded;
                    tcpServer.ClientRemoved -= this.Server_ClientRemoved;
                }

                //! stop the tcp client or server
                Task.Run(() =>
                    {
                        tcpBase?.Stop();
                    }).Wait(1000);

                tcpBase.DataReceivedDataStream -= this.Client_DataReceivedDataStream;
            }

            this.ClearClientObjs();
            this._connectionState = ConnectionStateEnum.closed;
            // After a stop the device reports Error status and the state becomes closed.
            this._tcp.UpdateStatus(DeviceStatus.Error);
        }






        /// <summary>
        /// Only the latest chunk is kept per port; each new one replaces the previous entry for
        /// that port and for key 0. Chunks over 128 bytes reach RaiseDataArrived as a length
        /// summary (200 bytes gives "Received data stream, length=200"). Shorter ones are decoded
        /// as ASCII. The raw bytes are always raised afterwards through
        /// RaiseDataReceivedEventDataStream.
        /// </summary>
        private void Client_DataReceivedDataStream(ClientBase sender, byte[] data)
        {
            int port = sender.RemoteEndPoint.Port;
            lock (this._lockCacheMessage)
            {
                if (!this._cacheMessageDataStream.ContainsKey(port))
                {
                    this._cacheMessageDataStream.Add(port, null);
                }

                if (!this._cacheMessageDataStream.ContainsKey(0))
                {
                    this._cacheMessageDataStream.Add(0, null);
                }
                this._cacheMessageDataStream[0] = data;
                this._cacheMessageDataStream[port] = data;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, Name, $"Tcp DataReceivedStream [{sender?.RemoteEndPoint}] data='{data}'");
            }

            if (data.Length > 128)
            {
                this._tcp.RaiseDataArrived($"Received data stream, length={data.Length}", sender);
            }
            else
            {
                var dataStr = System.Text.Encoding.ASCII.GetString(data);
                this._tcp.RaiseDataArrived(dataStr ?? string.Empty, sender);
            }

            this._tcp.RaiseDataReceivedEventDataStream(data);
        }

        /// <summary>
        /// Parameters handled here set paramValue directly. OpenState and IOStatus return NoCmd
        /// with a null value, and any other name sets the other flag so that base.OnGetParamValue
        /// answers instead.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {

            ParamResultEnum re = ParamResultEnum.OK;
            bool other = false;
            paramValue = null;

            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    paramValue = this._port;
                    break;

                case DeviceParameterEnum.TcpLocalPort:
                    paramValue = this._localPort;
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    paramValue = this._reconnetInterval;
                    break;
                case DeviceParameterEnum.ReConnecTimes:
                    paramValue = this._reconnectTimes;
                    break;
                case DeviceParameterEnum.TcpLocalIP:
                    paramValue = this._localIP;
                    break;
                case DeviceParameterEnum.TcpEnLocal:
                    paramValue = this._enLocal;
                    break;
                case DeviceParameterEnum.TcpIp:
                    paramValue = this._IP;
                    break;
                case DeviceParameterEnum.IsTcpClient:
                    paramValue = this._isClient;
                    break;
                case DeviceParameterEnum.TcpStart:
                    paramValue = this.IsConnected;
                    break;
                case DeviceParameterEnum.ConnectionState:
                    paramValue = _connectionState;
                    break;
                case DeviceParameterEnum.OpenState:
                    re = ParamResultEnum.NoCmd;
                    break;
                case DeviceParameterEnum.LastData:
                    {
                        // LastData expects param to be an int array with the port at index 1; port
                        // 0 returns the newest chunk from any peer, and an uncached port returns
                        // null.
                        int port = ((int[])param)[1];
                        lock (this._lockCacheMessage)
                        {
                            if (this._cacheMessageDataStream.ContainsKey(port))
                            {
                                paramValue = this._cacheMessageDataStream[port];
                            }
                            else
                            {
                                paramValue = null;
                            }
                        }

                    }
                    break;
                case DeviceParameterEnum.LastErrorMessgae:
                    paramValue = this._lastErrorMessage;
                    break;

                case DeviceParameterEnum.IOStatus:
                    re = ParamResultEnum.NoCmd;
                    break;
                case DeviceParameterEnum.TcpClients:
                    lock (this._clientCollectionLocker)
                    {
                        // ToArray copies the list under its lock, so callers get a snapshot that
                        // later connects or disconnects do not change.
                        paramValue = this._clientsInfos.ToArray();
                    }
                    break;
                default:
                    {
                        re = ParamResultEnum.ParamError;
                        other = true;
                    }
                    break;
            }
            if (other)
            {

                re = base.OnGetParamValue(paramName, param, out paramValue);
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, Name, $"Get parameter paramName={paramName}.");
            }
            return re;
        }

        /// <summary>
        /// Port 0 removes every entry, including the per-port ones. Any other cached port has its
        /// entry set to null, while key 0 keeps its chunk. A port that is not cached is left alone.
        /// </summary>
        protected override void ClearCache(int port = 0)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, Name, $"Clear cache pot={port}.");
            }
            lock (this._lockCacheMessage)
            {
                if (port == 0)
                {

                    this._cacheMessageDataStream.Clear();
                    return;
                }
                else if (this._cacheMessageDataStream.ContainsKey(port))
                {
                    this._cacheMessageDataStream[port] = null;
                }
            }
        }
    }
}

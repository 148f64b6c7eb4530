/*
 * Drives one TCP endpoint, as either a client or a listening server, through the device layer's
 * generic get/set parameter calls. Setting TcpStart to true runs InnerStart, which builds a new
 * ClientBase or ServerBase, wires its events and publishes it in _tcpDevice. Received text is
 * cached by remote port and passed on to the owning TcpBase, and the server's connect and
 * disconnect events keep _clientsInfos up to date. A dropped client connection, or a server error
 * passed to Server_ServerOnError, goes to MyStartReconnectThread, which stops the device and may
 * start one retry thread running StartReConnectTcp. A small helper maps line-ending choices to
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// Overrides the three parameter hooks of CommunicationVisitorBase. The receive and client
    /// events run outside the caller's thread, so each shared collection has its own lock object.
    /// </summary>
    public class TcpVisitorBase : CommunicationVisitorBase
    {
        #region Properties/Fields

        /// <summary>
        /// Port bounds serve both as the range reported for TcpPort and TcpLocalPort and as the
        /// check applied when either is set.
        /// </summary>
        protected const int MinPort = 0;
        protected const int MaxPort = 65535;

        public static readonly bool IsLogTCPReceivedData;

        /// <summary>
        /// Loaded once per process by the static constructor. A client gets them through
        /// EnableKeepAlive and a server through its KeepAlive properties.
        /// </summary>
        public static readonly uint KeepAliveTimeMilliseconds;
        public static readonly uint KeepAliveIntervalMilliseconds;

        /// <summary>
        /// Owning device: it receives status updates and data events, and its DisplayName is used
        /// as Name in log lines.
        /// </summary>
        protected readonly TcpBase _tcp;

        /// <summary>
        /// Chooses which device InnerStart builds. Like the other connection settings, it only
        /// changes while not connected.
        /// </summary>
        protected bool _isClient;

        /// <summary>
        /// Used only on the client path: when _enLocal is true, ClientBase is given _localIP and
        /// _localPort as well as the remote address.
        /// </summary>
        protected bool _enLocal;
        protected int _localPort;

        /// <summary>
        /// For a client these are the remote target. For a server they become server.IP and
        /// server.Port, the address it listens on.
        /// </summary>
        protected string _IP = "127.0.0.1";
        protected int _port = 3000;
        protected string _localIP = "127.0.0.1";

        /// <summary>
        /// InnerStart moves this to Connecting and then Connected, and InnerStop moves it to
        /// Disconnecting and then Disconnected. IsConnected reads it to block setting changes while
        /// connected.
        /// </summary>
        protected ConnectionStateEnum _connectionState = ConnectionStateEnum.Disconnected;

        protected readonly object _locker = new object();
        /// <summary>
        /// _clientCollectionLocker guards _clientsInfos and _lockCacheMessage guards _cacheMessage.
        /// </summary>
        protected readonly object _clientCollectionLocker = new object();
        protected readonly object _lockCacheMessage = new object();

        /// <summary>
        /// Keyed by remote port, with key 0 holding the latest message from any sender. For
        /// example, " OK " arriving from port 5001 leaves [5001]="OK" and [0]="OK".
        /// </summary>
        protected Dictionary<int, string> _cacheMessage = new Dictionary<int, string>();
        /// <summary>
        /// Index 0 is always a placeholder entry added by the constructor and kept by
        /// ClearClientObjs, and connected clients start at index 1.
        /// </summary>
        protected List<ClientsInfo> _clientsInfos = new List<ClientsInfo>();

        /// <summary>
        /// _reconnectTimes is the maximum number of attempts per retry thread; a value of 0 or less
        /// means MyStartReconnectThread starts none. _reconnetInterval is the sleep in milliseconds
        /// between attempts.
        /// </summary>
        protected int _reconnectTimes = 10;
        protected int _reconnetInterval = 200;

        /// <summary>
        /// Null while stopped. InnerStart assigns it only after Start returns, and InnerStop clears
        /// it before stopping the device.
        /// </summary>
        protected ISendReceive _tcpDevice;

        protected Thread _reconnectThread;
        protected string _lastErrorMessage;
        /// <summary>
        /// _isReconnecting is true while a retry thread is running and stops a second one from
        /// starting; setting TcpStart to false clears it so the loop exits. _isManualStop is set by
        /// a deliberate stop and blocks automatic reconnects.
        /// </summary>
        protected bool _isReconnecting;
        protected bool _isManualStop;

        /// <summary>
        /// Both are passed to the new device only at start, and their setters refuse changes while
        /// connected, so a new value takes effect on the next start.
        /// </summary>
        protected bool _multiLineData;
        protected string _enterToSeparator = ",";

        protected bool IsConnected => _connectionState == ConnectionStateEnum.Connected;

        public string Name => _tcp.DisplayName;

        #endregion

        #region ctors，cctor

        /// <summary>
        /// Reads the configuration once, falling back to false, 5000 ms and 500 ms when a key is
        /// missing.
        /// </summary>
        static TcpVisitorBase()
        {
            IsLogTCPReceivedData = ResourceManager.GetValue<bool>("FactoryDebug", "IsLogTCPReceivedData", false);
            KeepAliveTimeMilliseconds = ResourceManager.GetValue<uint>("TCP", "KeepAliveTimeMilliseconds", 5000);
            KeepAliveIntervalMilliseconds = ResourceManager.GetValue<uint>("TCP", "KeepAliveIntervalMilliseconds", 500);
        }

        /// <summary>
        /// Adds the placeholder entry up front so index 0 exists before any client connects.
        /// </summary>
        public TcpVisitorBase(TcpBase tcp)
        {
            _tcp = tcp;
            _clientsInfos.Add(new ClientsInfo() { Tag = "All Connections" });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the two ports (0 to 65535) and ReConnectInterval (-1 to int.MaxValue) return a
        /// range with r left as None. The listed state and action parameters return
        /// ParamNotCanReset with a null range, and every other parameter returns ParamNot_Found.
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            ParamResultEnum r = ParamResultEnum.None;
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                case DeviceParameterEnum.TcpLocalPort:
                    parameterRange = new ParameterRange() { Min = MinPort, Max = MaxPort };
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    parameterRange = new ParameterRange() { Min = -1, Max = int.MaxValue };
                    break;
                case DeviceParameterEnum.ConnectionState:
                case DeviceParameterEnum.ClearCache:
                case DeviceParameterEnum.ReadData:
                case DeviceParameterEnum.WriteData:
                case DeviceParameterEnum.TcpStart:
                case DeviceParameterEnum.IsTcpClient:
                case DeviceParameterEnum.TcpIp:
                case DeviceParameterEnum.TcpEnLocal:
                case DeviceParameterEnum.TcpLocalIP:
                case DeviceParameterEnum.TcpClients:
                    r = ParamResultEnum.ParamNotCanReset;
                    break;
                default:
                    r = ParamResultEnum.ParamNot_Found;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, "TcpBase", String.Format("Get parameter {0} range , r={1}.", paramName, r));
            }
            return r;
        }

        /// <summary>
        /// Readable parameters copy the current field into paramValue with r left as None.
        /// ClearCache and WriteData can only be set, so reading them returns ParamNotCanGet.
        /// </summary>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            ParamResultEnum r = ParamResultEnum.None;
            paramValue = null;
            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    paramValue = _port;
                    break;
                case DeviceParameterEnum.TcpLocalPort:
                    paramValue = _localPort;
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    paramValue = _reconnetInterval;
                    break;
                case DeviceParameterEnum.ReConnecTimes:
                    paramValue = _reconnectTimes;
                    break;
                case DeviceParameterEnum.TcpLocalIP:
                    paramValue = _localIP;
                    break;
                case DeviceParameterEnum.TcpEnLocal:
                    paramValue = _enLocal;
                    break;
                case DeviceParameterEnum.TcpIp:
                    paramValue = _IP;
                    break;
                case DeviceParameterEnum.IsTcpClient:
                    paramValue = _isClient;
                    break;
                case DeviceParameterEnum.TcpStart:
                    paramValue = IsConnected;
                    break;
                case DeviceParameterEnum.ConnectionState:
                    paramValue = _connectionState;
                    break;
                case DeviceParameterEnum.ClearCache:
                    r = ParamResultEnum.ParamNotCanGet;
                    break;
                case DeviceParameterEnum.ReadData:
                    {
                        // param must be an int[] of at least two elements, and element 1 is the
                        // cache key. Key 0 gives the latest message from any sender, and a port
                        // with no entry yields an empty string.
                        int[] ps = (int[])param;
                        int port = ps[1];
                        lock (_lockCacheMessage)
                        {
                            if (_cacheMessage.ContainsKey(port))
                            {
                                paramValue = _cacheMessage[port];
                            }
                            else
                            {
                                paramValue = "";
                            }
                        }
                    }
                    break;
                case DeviceParameterEnum.LastErrorMessgae:
                    paramValue = _lastErrorMessage;
                    break;
                case DeviceParameterEnum.WriteData:
                    r = ParamResultEnum.ParamNotCanGet;
                    break;
                case DeviceParameterEnum.TcpClients:
                    lock (_clientCollectionLocker)
                    {
                        // Returns a copy so the caller can enumerate it without holding the lock;
                        // the copy includes the placeholder at index 0.
                        paramValue = _clientsInfos.ToArray();
                    }
                    break;
                case DeviceParameterEnum.MultiLinesData:
                    paramValue = _multiLineData;
                    break;
                case DeviceParameterEnum.EnterToSeparator:
                    paramValue = _enterToSeparator;
                    break;
                default:
                    r = ParamResultEnum.ParamNot_Found;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, "TcpBase", String.Format("Get parameter {0} , r={1}.", paramName, r));
            }
            return r;
        }

        /// <summary>
        /// paramValue is cast straight to the expected type, so a wrong type throws
        /// InvalidCastException, and a null throws for the value types. WriteData is the one case
        /// that checks the type first.
        /// </summary>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            ParamResultEnum r = ParamResultEnum.None;
            switch (paramName)
            {
                case DeviceParameterEnum.TcpPort:
                    // Out-of-range ports give TargetValueInvalid, for example 70000 while
                    // disconnected. While connected nothing is stored and r stays None; the check
                    // after the switch then turns that into HighPriorityModuleIsEnable.
                    int port = (int)paramValue;
                    if (!IsConnected)
                    {
                        if (port >= 0 && port <= MaxPort)
                        {
                            _port = port;
                        }
                        else
                        {
                            r = ParamResultEnum.TargetValueInvalid;
                        }
                    }
                    break;
                case DeviceParameterEnum.TcpLocalPort:
                    port = (int)paramValue;
                    if (!IsConnected)
                    {
                        if (port >= 0 && port <= MaxPort)
                        {
                            _localPort = port;
                        }
                        else
                        {
                            r = ParamResultEnum.TargetValueInvalid;
                        }
                    }
                    break;
                case DeviceParameterEnum.ReConnecTimes:
                    // Accepts -1 and above. Any value of 0 or less means MyStartReconnectThread
                    // never creates a retry thread.
                    int times = (int)paramValue;
                    if (times >= -1 && times <= int.MaxValue)
                    {
                        _reconnectTimes = times;
                    }
                    else
                    {
                        r = ParamResultEnum.TargetValueInvalid;
                    }
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    // Stored without a check. Each retry thread reads it once when it starts, so a
                    // thread already running keeps its old interval.
                    _reconnetInterval = (int)paramValue;
                    break;
                case DeviceParameterEnum.TcpLocalIP:
                    string localip = (string)paramValue;
                    if (!IsConnected)
                    {
                        _localIP = localip;
                    }
                    break;
                case DeviceParameterEnum.TcpEnLocal:
                    bool ipLocalEn = (bool)paramValue;
                    if (!IsConnected)
                    {
                        _enLocal = ipLocalEn;
                    }
                    break;
                case DeviceParameterEnum.TcpIp:
                    string ip = (string)paramValue;
                    if (!IsConnected)
                    {
                        _IP = ip;
                    }
                    break;
                case DeviceParameterEnum.IsTcpClient:
                    bool isClient = (bool)paramValue;
                    if (!IsConnected)
                    {
                        _isClient = isClient;
                    }
                    break;
                case DeviceParameterEnum.TcpStart:
                    // True clears _isManualStop and starts. False clears _isReconnecting so a
                    // running retry loop exits at its next check, and sets _isManualStop so later
                    // drops don't reconnect.
                    bool t = (bool)paramValue;
                    // Cleared before the attempt, so a start or stop that succeeds leaves no
                    // earlier error behind.
                    _lastErrorMessage = String.Empty;
                    try
                    {
                        if (t)
                        {
                            _isManualStop = false;
                            InnerStart();
                        }
                        else
                        {
                            _isReconnecting = false;
                            _isManualStop = true;
                            InnerStop();
                        }
                    }
                    catch (System.Net.Sockets.SocketException e)
                    {
                        RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x0070001B", $" Ip={this._IP} Port={_port} Failed.Ex:{e}");
                        _lastErrorMessage = e.Message;
                        // Maps the socket error onto a result code. ConnectionRefused leaves r as
                        // None, so that failure shows only in _lastErrorMessage and in the state
                        // InnerStart left behind.
                        switch (e.SocketErrorCode)
                        {
                            case System.Net.Sockets.SocketError.AddressAlreadyInUse:
                                r = ParamResultEnum.TargetDeviceBusy;
                                break;
                            case System.Net.Sockets.SocketError.NetworkDown:
                            case System.Net.Sockets.SocketError.NetworkUnreachable:
                            case System.Net.Sockets.SocketError.NetworkReset:
                                r = ParamResultEnum.ConnectionFailed;
                                break;
                            case System.Net.Sockets.SocketError.TimedOut:
                            case System.Net.Sockets.SocketError.HostDown:
                                r = ParamResultEnum.ConnectionTimeout;
                                break;
                            case System.Net.Sockets.SocketError.ConnectionRefused:
                                break;
                            default:
                                r = ParamResultEnum.ExcuateFailed;
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x0070001B", $" Ip={this._IP} Port={_port} Failed.Ex:{e}");
                        _lastErrorMessage = e.Message;
                        r = ParamResultEnum.UnExpectedException;
                    }
                    break;
                case DeviceParameterEnum.ConnectionState:
                case DeviceParameterEnum.ReadData:
                case DeviceParameterEnum.LastErrorMessgae:
                case DeviceParameterEnum.TcpClients:
                    r = ParamResultEnum.ParamNotCanSet;
                    break;
                case DeviceParameterEnum.WriteData:
                    // Data is sent only while connected. Otherwise r stays None, and since
                    // WriteData is allowed while connected, the call returns None with nothing
                    // sent.
                    if (IsConnected)
                    {
                        if (paramValue is WriteDataInfo info)
                        {
                            string targetIp = info.IP;
                            int targetPort = info.Port;
                            int timeout = info.Timeout;
                            // Only string and byte[] payloads are sent; any other Data type does
                            // nothing and returns None.
                            if (info.Data is string s)
                            {
                                // The predicate picks the target clients. With an IP set, both IP
                                // and port must match exactly. With no IP, port 0 matches every
                                // client, even a null one, and any other port matches by remote
                                // port only, so IP "" and Port 5001 reach every client whose
                                // remote port is 5001.
                                _tcpDevice.SendTo(s, timeout, (client) =>
                                {
                                    if (!string.IsNullOrEmpty(targetIp))
                                    {
                                        return client?.RemoteEndPoint != null && client.RemoteEndPoint.Address.ToString() == targetIp && targetPort == client.RemoteEndPoint.Port;
                                    }
                                    if (targetPort == 0)
                                    {
                                        return true;
                                    }
                                    if (client == null)
                                    {
                                        return false;
                                    }
                                    return client.RemoteEndPoint?.Port == targetPort;
                                });
                            }
                            else if (info.Data is byte[] bytes)
                            {
                                // A ValidLength of -1 sends the whole array; otherwise only the
                                // first ValidLength bytes go, so a 10-byte array with ValidLength
                                // 4 sends 4 bytes.
                                _tcpDevice.SendTo(bytes, 0, info.ValidLength != -1 ? info.ValidLength : bytes.Length, timeout, (client) =>
                                {
                                    if (!string.IsNullOrEmpty(targetIp))
                                    {
                                        return client?.RemoteEndPoint != null && client.RemoteEndPoint.Address.ToString() == targetIp && targetPort == client.RemoteEndPoint.Port;
                                    }
                                    if (targetPort == 0)
                                    {
                                        return true;
                                    }
                                    if (client == null)
                                    {
                                        return false;
                                    }
                                    return client.RemoteEndPoint?.Port == targetPort;
                                });
                            }
                        }
                        else
                        {
                            r = ParamResultEnum.TargetValueTypeInvalid;
                        }
                    }
                    break;
                case DeviceParameterEnum.ClearCache:
                    // The value is the cache key, and 0 clears everything. MessageClear is raised
                    // even when the given port had no entry.
                    int index = (int)paramValue;
                    ClearCache(index);
                    Raise(DeviceDataTypeEnum.MessageClear);
                    break;
                case DeviceParameterEnum.MultiLinesData:
                    bool multiLine = (bool)paramValue;
                    if (!IsConnected)
                    {
                        _multiLineData = multiLine;
                    }
                    break;
                case DeviceParameterEnum.EnterToSeparator:
                    string enterSeparator = (string)paramValue;
                    if (!IsConnected)
                    {
                        _enterToSeparator = enterSeparator;
                    }
                    break;

                default:
                    r = ParamResultEnum.ParamNot_Found;
                    break;
            }
            // Only these five parameters can change while connected. Any other set that gets this
            // far with r still None is reported as HighPriorityModuleIsEnable when connected. The
            // connection-settings cases skip their assignment while connected, so the caller gets
            // that code and the value stays unchanged.
            bool faultCountSet = paramName == DeviceParameterEnum.ReConnectInterval
                                            || paramName == DeviceParameterEnum.ReConnecTimes
                                            || paramName == DeviceParameterEnum.WriteData
                                            || paramName == DeviceParameterEnum.TcpStart
                                            || paramName == DeviceParameterEnum.ClearCache;
            if (r == ParamResultEnum.None)
            {
                if (IsConnected && !faultCountSet)
                {
                    r = ParamResultEnum.HighPriorityModuleIsEnable;
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, "TcpBase", String.Format("Set parameter {0} , r={1}.", paramName, r));
            }
            return r;
        }

        /// <summary>
        /// Port 0 removes every key. Any other port blanks its entry but keeps the key, and an
        /// unknown port is ignored.
        /// </summary>
        protected virtual void ClearCache(int port = 0)
        {
            lock (_lockCacheMessage)
            {
                if (port == 0)
                {
                    _cacheMessage.Clear();
                }
                else
                {
                    if (_cacheMessage.ContainsKey(port))
                    {
                        _cacheMessage[port] = "";
                    }
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, "TcpBase", "Clear tcp message cache.");
            }
        }

        /// <summary>
        /// Tears down any previous device, resets the client list, then builds, wires and starts a
        /// new one. If building or starting throws, _tcpDevice stays null, the state stays
        /// Connecting, the status becomes Error and the exception is rethrown to the TcpStart
        /// handler or the retry loop.
        /// </summary>
        protected virtual void InnerStart()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, Name, $"Start IsClient={_isClient} IP={_IP} Port={_port} Reconneting={_isReconnecting}");
            }

            //make sure all object closed.
            var tcpDevice = _tcpDevice;
            // The old reference is dropped before Stop is called. If Stop throws, the exception
            // leaves InnerStart before any new device is built.
            _tcpDevice = null;
            tcpDevice?.Stop();

            ClearClientObjs();
            ISendReceive tcpDev = null;
            try
            {
                _connectionState = ConnectionStateEnum.Connecting;
                if (_isClient)
                {
                    ClientBase client;
                    //client 
                    if (_enLocal)
                    {
                        client = new ClientBase(_IP, _port, _localIP, _localPort);
                    }
                    else
                    {
                        client = new ClientBase(_IP, _port);
                    }
                    if (client == null)
                    {
                        return;
                    }
                    // ClientDisconnected is the client-side trigger for the reconnect path through
                    // Client_ServerDisconnected.
                    client.EnableKeepAlive(KeepAliveTimeMilliseconds, KeepAliveIntervalMilliseconds);
                    client.ClientDisconnected += Client_ServerDisconnected;
                    client.UpdateMultiLineData(_multiLineData);
                    client.UpdateEnterToSeparator(_enterToSeparator);
                    tcpDev = client;
                }
                else
                {
                    ServerBase server = new ServerBase();
                    if (server == null)
                    {
                        return;
                    }
                    server.Port = _port;
                    server.IP = _IP;
                    server.KeepAliveIntervalMilliseconds = KeepAliveIntervalMilliseconds;
                    server.KeepAliveTimeMilliseconds = KeepAliveTimeMilliseconds;
                    // The server's client events keep _clientsInfos in step with the connections
                    // it accepts and drops.
                    server.ClientAdded += Server_ClientAdded;
                    server.ClientRemoved += Server_ClientRemoved;
                    server.UpdateMultiLineData(_multiLineData);
                    server.UpdateEnterToSeparator(_enterToSeparator);
                    tcpDev = server;
                }

                // Both device kinds share this handler. Subscribing before Start means data that
                // arrives as soon as the device starts is still handled.
                tcpDev.DataReceived += Client_DataReceived;
                tcpDev.Start();

                // Published only after Start returns, so IsConnected never reports true for a
                // device that failed to start.
                _tcpDevice = tcpDev;
                _connectionState = ConnectionStateEnum.Connected;
                _tcp.UpdateStatus(DeviceStatus.Opened);
            }
            catch (Exception e)
            {
                if (_isReconnecting)
                {
                    _tcp.UpdateStatus(DeviceStatus.Error);
                }
                else
                {
                    _tcp.UpdateStatus(DeviceStatus.Error);
                }
                throw e;
            }
        }

        /// <summary>
        /// Moves through Disconnecting to Disconnected, detaching the device's events and resetting
        /// the client list, and always leaves the owner's status as Error, even after a deliberate
        /// stop.
        /// </summary>
        protected virtual void InnerStop()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, "TcpBase", $"Stop tcp client IsClient={_isClient} IP={_IP} Port={_port}.");
            }

            _connectionState = ConnectionStateEnum.Disconnecting;
            {
                var tcpDev = _tcpDevice;
                _tcpDevice = null;
                if (tcpDev != null)
                {
                    var client = tcpDev as ClientBase;
                    var server = tcpDev as ServerBase;
                    if (client != null)
                    {
                        client.ClientDisconnected -= Client_ServerDisconnected;
                    }
                    else if (server != null)
                    {
                        server.ClientAdded -= Server_ClientAdded;
                        server.ClientRemoved -= Server_ClientRemoved;
                    }
                    // Stop runs on a worker task and the wait is capped at 1000 ms. A slow Stop
                    // keeps running in the background while the method goes on and removes the
                    // DataReceived handler.
                    Task.Run(() =>
                    {
                        tcpDev?.Stop();
                    }).Wait(1000);
                    tcpDev.DataReceived -= Client_DataReceived;
                }
            }
            ClearClientObjs();
            _connectionState = ConnectionStateEnum.Disconnected;
            // Setting Error here means a retry loop started afterwards sees a status other than
            // Opened and runs at least one attempt.
            _tcp.UpdateStatus(DeviceStatus.Error);
        }

        /// <summary>
        /// Adds an entry for the new client after the placeholder and raises ClientInfo while still
        /// holding the lock, so listeners see the list already changed.
        /// </summary>
        protected void Server_ClientAdded(ClientBase client)
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.PLC, Name, $"New Tcp Connected {client.RemoteEndPoint} ");
            }
            lock (_clientCollectionLocker)
            {
                _clientsInfos.Add(new ClientsInfo(client));
                Raise(DeviceDataTypeEnum.ClientInfo);
            }
        }

        /// <summary>
        /// Logs the server's address and hands off to the same stop-and-reconnect path used when a
        /// client connection drops.
        /// </summary>
        protected void Server_ServerOnError(ServerBase server)
        {
            RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x0070001F", $" IP={server.IP} Port={server.Port}");
            MyStartReconnectThread();
        }

        /// <summary>
        /// The trimmed text goes into the cache and to RaiseDataReceivedEvent, while
        /// RaiseDataArrived gets the raw text and the sender. Null data caches null under both
        /// keys.
        /// </summary>
        protected virtual void Client_DataReceived(ClientBase sender, string data)
        {
            string strData = data?.Trim();
            // The cache is keyed by port alone, so two senders on different hosts that use the
            // same remote port share one entry.
            int port = sender.RemoteEndPoint.Port;
            lock (_lockCacheMessage)
            {
                if (!_cacheMessage.ContainsKey(port))
                {
                    _cacheMessage.Add(port, "");
                }
                if (!_cacheMessage.ContainsKey(0))
                {
                    _cacheMessage.Add(0, "");
                }
                _cacheMessage[0] = strData;
                _cacheMessage[port] = strData;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, Name, $"Tcp DataReceived [{sender?.RemoteEndPoint}] data='{data}'");
            }
            _tcp.RaiseDataArrived(data, sender);
            _tcp.RaiseDataReceivedEvent(strData);
        }

        /// <summary>
        /// Removes the first entry whose IP string and port match the departing client. Entries
        /// with a null ClientIP are never matched, and ClientInfo is raised only when something was
        /// removed.
        /// </summary>
        protected void Server_ClientRemoved(ClientBase client)
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.PLC, Name, $"Tcp DisConnected {client.RemoteEndPoint} ");
            }
            lock (_clientCollectionLocker)
            {
                bool remove = false;
                for (int i = 0; i < _clientsInfos.Count; i++)
                {
                    var c = _clientsInfos[i];
                    if ((c.ClientIP?.Equals(client.RemoteEndPoint.Address.ToString()) ?? false)
                        && c.ClientPort == client.RemoteEndPoint.Port)
                    {
                        _clientsInfos.RemoveAt(i);
                        remove = true;
                        break;
                    }
                }
                if (remove)
                {
                    Raise(DeviceDataTypeEnum.ClientInfo);
                }
            }
        }

        /// <summary>
        /// Trims the list back to its placeholder, first adding one if the list is empty.
        /// ClientInfo is raised only when connected clients were actually removed. It runs on every
        /// start and stop.
        /// </summary>
        protected void ClearClientObjs()
        {
            lock (_clientCollectionLocker)
            {
                if (_clientsInfos.Count <= 0)
                {
                    _clientsInfos.Add(new ClientsInfo() { Tag = "All Connecttions" });
                }
                var changed = _clientsInfos.Count > 1;
                while (_clientsInfos.Count > 1)
                {
                    _clientsInfos.RemoveAt(1);
                }
                if (changed)
                {
                    Raise(DeviceDataTypeEnum.ClientInfo);
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PLC, Name, "Clear client Objs list.");
            }
        }

        /// <summary>
        /// Raised by ClientBase when the remote side drops. It logs the endpoint and starts the
        /// reconnect path.
        /// </summary>
        protected void Client_ServerDisconnected(ClientBase sender)
        {
            RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x00700020", $" IP={sender?.RemoteEndPoint}");
            MyStartReconnectThread();
        }

        /// <summary>
        /// Always stops the device, sets status Error and reports the lost connection. Errors from
        /// InnerStop are logged and swallowed so these updates still happen. A retry thread is then
        /// started only when none is running, no manual stop was made and _reconnectTimes is
        /// positive.
        /// </summary>
        protected void MyStartReconnectThread()
        {
            RunningLog.WriteInfo(VPModule.PLC, Name, $"IP={this._IP} Port={this._port} TCP start re-connect");
            try
            {
                InnerStop();
            }
            catch (Exception e)
            {
                RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x00700021", $" MyStartReconnectThread IP={this._IP} Port={_port} InnerStop Error.Ex:{e}");
            }

            _tcp.UpdateStatus(DeviceStatus.Error);
            //update state
            string msg = $"0x00700030{TranslateHelper.Translate("Camera.LostConnect")}";
            this._lastErrorMessage = msg;
            OnStateChanged(msg, DeviceStateEnum.Error);

            if (this._isReconnecting)
            {
                return;
            }
            if (this._isManualStop)
            {
                return;
            }

            if (this._reconnectTimes > 0)
            {
                this._isReconnecting = true;
                // The thread runs StartReConnectTcp. _isReconnecting is set before the thread is
                // created, so a second drop meanwhile returns early instead of starting another
                // thread.
                Thread t = ThreadManager.Create("ELLEVEL_TCPReconnect", new Func<object, uint>(StartReConnectTcp), null);
                RunningLog.WriteInfo(VPModule.PLC, Name, $"IP={this._IP} Port={this._port} Reconnect Thread Created,ThreadId={t.ManagedThreadId}");
            }
        }

        /// <summary>
        /// Reads the attempt limit and interval once at the start. Each pass exits if reconnecting
        /// was cancelled or a manual stop came in, and otherwise calls InnerStart. A failed pass
        /// counts the attempt, reports it as Initializing, and stops at the limit before sleeping.
        /// With 10 attempts and 200 ms that is at most 10 tries and 9 sleeps.
        /// </summary>
        protected uint StartReConnectTcp(object arg)
        {
            int times = _reconnectTimes;
            int reconnectInterval = _reconnetInterval;
            int curTimes = 0;
            string template = TranslateHelper.Translate("Camera.ReConnecting");

            while (_tcp.Status != DeviceStatus.Opened)
            {
                if (!this._isReconnecting || this._isManualStop)
                {
                    break;
                }
                try
                {
                    InnerStart();

                    this._tcp.UpdateStatus(DeviceStatus.Opened);
                }
                catch (Exception e)
                {
                    RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x00700021", $" Ip={this._IP} Port={_port} Failed.Ex:{e}");
                }

                if (_tcp.Status == DeviceStatus.Opened)
                {
                    //success
                    break;
                }
                curTimes++;
                string msg = $"0x00700014{string.Format(template, curTimes)}";
                RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x00700022", $" Ip={this._IP} Port={_port} Msg={msg}");
                OnStateChanged(msg, DeviceStateEnum.Initializing);
                if (curTimes >= times)
                {
                    break;
                }
                Thread.Sleep(reconnectInterval);
            }
            // Cleared before the final report so a later drop can start a new thread. Leaving the
            // loop without Opened, whether the limit was reached or a stop was requested, reports
            // Error with the attempt count; success reports Idle and clears the last error.
            _isReconnecting = false;
            if (_tcp.Status != DeviceStatus.Opened)
            {
                string tipTemp = TranslateHelper.Translate("Device.ReconnetcFailed");
                var msg = $"0x00700014{string.Format(tipTemp, curTimes)}";
                RunningLog.WriteError(VPModule.PLC, "TCPBase", Name, "0x00700022", $" Ip={this._IP} Port={_port} Msg={msg}");
                this._lastErrorMessage = msg;
                OnStateChanged(msg, DeviceStateEnum.Error);
            }
            else
            {
                string msg = TranslateHelper.Translate("Device.ReconnetcSuccess");
                RunningLog.WriteInfo(VPModule.PLC, Name, $"Reconnect Ip={this._IP} Port={_port} Success. Msg={msg}");
                _lastErrorMessage = String.Empty;
                OnStateChanged(msg, DeviceStateEnum.Idle);
            }
            return 0;
        }

        #endregion
    }

    /// <summary>
    /// The literal End Sting in crossing communicatin device.
    /// </summary>
    public static class GeneralCommunicationEndCharHelper
    {
        /// <summary>
        /// CRLF, CR and LF map to their control characters, while None and any unlisted value give
        /// an empty string.
        /// </summary>
        public static string GetEndString(GeneralCommunicationEndCharEnum endChar)
        {
            string endStr = String.Empty;
            switch (endChar)
            {
                case GeneralCommunicationEndCharEnum.CRLF:
                    endStr = "\r\n";
                    break;
                case GeneralCommunicationEndCharEnum.CR:
                    endStr = "\r";
                    break;
                case GeneralCommunicationEndCharEnum.LF:
                    endStr = "\n";
                    break;
                case GeneralCommunicationEndCharEnum.None:
                    break;
            }
            return endStr;
        }
    }

    /// <summary>
    /// General Tcp / Serial Port Visitor
    /// </summary>
    public abstract class CommunicationVisitor : DeviceVistorBase
    {
        #region ctors，cctor

        /// <summary>
        /// Protected and empty, so only derived classes construct it, and it adds no state of its
        /// own.
        /// </summary>
        protected CommunicationVisitor()
        {
        }

        #endregion Methods
    }
}

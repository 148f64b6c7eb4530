/*
 * Runs a TCP listener on a background thread, wraps each accepted socket in a ClientBase and keeps
 * the live clients in a set. The set itself is the lock object for every add, remove, clear and
 * broadcast. Start creates the listener and the accept thread once. Stop closes the clients first,
 * then clears the run flag and stops the listener, so the blocked accept call throws and the
 * thread exits. Clients report text back through ClientHandler_DataReceived and departure through
 * ClientHandler_ClientDisconnected, which removes them. Encoding, keep-alive, multi-line and
 * separator settings are copied into each client when it is accepted, so changing them affects
 * only later clients.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device.Communication.TCP;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class ServerBase : ISendReceive
    {
        public int Port { get; set; } = default;

        public event ClientAddedHandler ClientAdded;
        public delegate void ClientAddedHandler(ClientBase client);
        public event ClientRemovedHandler ClientRemoved;
        public delegate void ClientRemovedHandler(ClientBase client);
        public event ServerOnErrorHandler ServerOnError;
        public delegate void ServerOnErrorHandler(ServerBase server);
        public event DataReceivedHandler DataReceived;
        public event DataStreamReceivedHandler DataReceivedDataStream;
        public uint KeepAliveTimeMilliseconds { get; set; }
        public uint KeepAliveIntervalMilliseconds { get; set; }
        /// <summary>
        /// Serializes Start and Stop only; the client set is guarded separately by locking
        /// _clients.
        /// </summary>
        protected object _locker = new object();
        protected TcpListener _listener;
        protected Thread _listenerThread;
        /// <summary>
        /// Written by Stop on the caller's thread and read by the accept loop on the listener
        /// thread, hence volatile.
        /// </summary>
        protected volatile bool _needListenrRun;
        protected HashSet<ClientBase> _clients = new HashSet<ClientBase>();
        /// <summary>
        /// This field and _enterToSeparator are passed to each ClientBase when it is accepted;
        /// clients already connected keep their old values.
        /// </summary>
        protected bool _multiLineData = true;
        protected string _enterToSeparator = ",";
        public string IP { get; set; } = "0.0.0.0";
        /// <summary>
        /// UTF-8 without a byte-order mark, assigned to every accepted client.
        /// </summary>
        public Encoding Encoding { get; private set; } = new System.Text.UTF8Encoding(false);
        public ServerBase() { }

        public void Start()
        {
            lock (this._locker)
            {
                // Start does nothing while a listener thread exists; Stop nulls the reference,
                // which allows a later restart.
                if (this._listenerThread is not null)
                {
                    return;
                }

                TcpListener listener = new TcpListener(IPAddress.Parse(this.IP), this.Port);

                //! set socket
                if (this.KeepAliveIntervalMilliseconds > 0 && this.KeepAliveTimeMilliseconds > 0)
                {
                    //! keep alive
                    SocketHelper.EnableKeepAlive(listener.Server, this.KeepAliveTimeMilliseconds, this.KeepAliveIntervalMilliseconds);
                }

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"Start listener");
                }

                // The listener is started and stored before the thread runs, because the accept
                // loop reads _listener straight away.
                listener.Start();
                this._listener = listener;


                // Set before the thread starts, otherwise the while condition in
                // ListenerThreadWorker would be false and the loop would exit at once.
                this._needListenrRun = true;

                Logger.ForceWriteLine($"Create Thread [TcpApiBase-ServerBase] {nameof(this.ListenerThreadWorker)}, {nameof(this.Start)}  >>>> started");
                this._listenerThread = new Thread(this.ListenerThreadWorker) { IsBackground = true, Name = nameof(this.ListenerThreadWorker) };
                this._listenerThread.Start();
                Logger.ForceWriteLine($"Create Thread [TcpApiBase-ServerBase] {nameof(this.ListenerThreadWorker)}, {nameof(this.Start)}  >>>> done");
            }
        }
        /// <summary>
        /// Order matters: clients are stopped while the listener still exists, then the flag is
        /// cleared so that the SocketException from the stopped listener is logged as info, not
        /// raised as ServerOnError.
        /// </summary>
        public void Stop()
        {
            lock (this._locker)
            {
                //! stop all clients
                this.CloseAndRemoveClient();
                //! stop server
                this._needListenrRun = false;
                //! stop listener
                this._listener?.Stop();
                if (this._listenerThread?.IsAlive ?? false)
                {
                    // Waits at most 2 seconds; the thread reference is cleared whether or not the
                    // thread has finished.
                    this._listenerThread.Join(2000);
                }
                this._listenerThread = null;

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"Stop listener");
                }
            }
        }

        /// <summary>
        /// Waits up to 10 seconds for the client-set lock; on timeout it logs an error and sends to
        /// no one. Exceptions from a client are not caught here, so one throwing client ends the
        /// loop, and the finally still releases the lock.
        /// </summary>
        public void Send(string data)
        {
            bool lockedTaken = false;
            try
            {
                Monitor.TryEnter(this._clients, 10000, ref lockedTaken);
                if (lockedTaken)
                {

                    foreach (ClientBase client in this._clients)
                    {
                        client.Send(data);
                    }
                }
                else
                {
                    RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", " ", "0x0070002A", $"IP={IP}:{Port} Since Monitor get lock timeout");
                }
            }
            finally
            {
                if (lockedTaken)
                {
                    Monitor.Exit(this._clients);
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"Send string {data} done.");
            }
        }

        /// <summary>
        /// A null filter returns without sending. The filter runs while the set is locked, so it
        /// must not block or change the client set.
        /// </summary>
        public void SendTo(string data, Func<ClientBase, bool> filter)
        {
            if (filter is null)
            {
                return;
            }
            lock (this._clients)
            {
                foreach (ClientBase client in this._clients)
                {
                    if (filter.Invoke(client))
                    {
                        client.Send(data);
                    }
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"Send string {data} to special client done.");
            }
        }
        /// <summary>
        /// Takes the set lock with no timeout, unlike Send(string).
        /// </summary>
        public void Send(byte[] buffer, int offset, int size)
        {
            lock (this._clients)
            {
                foreach (ClientBase client in this._clients)
                {
                    client.Send(buffer, offset, size);
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"Send data length={buffer.Length} done.");
            }
        }

        public void SendTo(byte[] buffer, int offset, int size, Func<ClientBase, bool> filter)
        {
            if (filter is null)
            {
                return;
            }
            lock (this._clients)
            {
                foreach (ClientBase client in this._clients)
                {
                    if (filter.Invoke(client))
                    {
                        client.Send(buffer, offset, size);
                    }
                }
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"SendTo data length={buffer.Length} done.");
            }
        }



        /// <summary>
        /// The same timeout bounds both the wait for the set lock and each client's send. Values
        /// below -1 become 10000; -1 waits without limit. For example, timeout -5 gives a lock wait
        /// and per-client timeout of 10000 ms. A failing client is logged and the remaining clients
        /// still receive the data.
        /// </summary>
        public void Send(string data, int timeout)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"Tcp IP={IP}:{Port} Send Data={data} timeout={timeout}");
            }

            bool lockedTaken = false;
            if (timeout < -1)
            {
                timeout = 10000;
            }
            try
            {
                Monitor.TryEnter(this._clients, timeout, ref lockedTaken);
                if (lockedTaken)
                {
                    foreach (ClientBase client in this._clients)
                    {
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} Data={data}");
                        }
                        try
                        {

                            client.Send(data, timeout);
                        }
                        catch (Exception ex)
                        {
                            RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", " ", "0x0070002A", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} Data={data} Failed.Ex:{ex}");
                        }
                    }
                }
                else
                {
                    RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", " ", "0x0070002A", $"IP={IP}:{Port} Since Monitor get lock timeout");
                }
            }
            finally
            {
                if (lockedTaken)
                {
                    Monitor.Exit(this._clients);
                }
            }
        }



        /// <summary>
        /// Locks without a timeout; the timeout is only passed on to each client's Send. Per-client
        /// failures are logged and skipped.
        /// </summary>
        public void SendTo(string data, int timeout, Func<ClientBase, bool> filter)
        {
            if (filter is null)
            {
                return;
            }
            lock (this._clients)
            {
                foreach (ClientBase client in this._clients)
                {
                    if (filter.Invoke(client))
                    {

                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} Data={data}");
                        }
                        try
                        {

                            client.Send(data, timeout);
                        }
                        catch (Exception ex)
                        {
                            RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", " ", "0x0070002A", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} Data={data} Timeout={timeout} Failed.Ex:{ex}");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null buffer returns without sending. Each client's exception is logged, so one bad
        /// connection does not stop the broadcast.
        /// </summary>
        public void Send(byte[] buffer, int offset, int size, int timeout)
        {
            if (buffer is null)
            {
                return;
            }
            lock (this._clients)
            {
                foreach (ClientBase client in this._clients)
                {
                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} SendData length={size}");
                    }
                    try
                    {

                        client.Send(buffer, offset, size, timeout);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", " ", "0x0070002A", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} SendData length={size} Timeout={timeout} Failed.Ex:{ex}");
                    }
                }
            }
        }
        /// <summary>
        /// Returns at once if either the buffer or the filter is null; clients the filter rejects
        /// are skipped before any logging or sending.
        /// </summary>
        public void SendTo(byte[] buffer, int offset, int size, int timeout, Func<ClientBase, bool> filter)
        {
            if (buffer is null || filter is null)
            {
                return;
            }
            lock (this._clients)
            {
                foreach (ClientBase client in this._clients)
                {
                    if (!filter.Invoke(client))
                    {
                        continue;
                    }

                    if (InstanceLogBase.IsDebugEnable)
                    {
                        RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} SendData length={size}");
                    }
                    try
                    {

                        client.Send(buffer, offset, size, timeout);
                    }
                    catch (Exception ex)
                    {
                        RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", " ", "0x0070002A", $"IP={IP}:{Port} SendTo {client.RemoteEndPoint} SendData length={size} Timeout={timeout} Failed.Ex:{ex}");
                    }
                }
            }
        }



        /// <summary>
        /// Only stores the flag; it reaches clients accepted after this call.
        /// </summary>
        public void UpdateMultiLineData(bool multiLineData)
        {
            _multiLineData = multiLineData;
        }

        public void UpdateEnterToSeparator(string enterToSeparator)
        {
            _enterToSeparator = enterToSeparator;
        }



        /// <summary>
        /// ClientAdded is raised while the set lock is held, so handlers run under that lock and
        /// block senders until they return.
        /// </summary>
        protected virtual void AddClient(ClientBase handler)
        {
            lock (this._clients)
            {
                this._clients.Add(handler);
                this.ClientAdded?.Invoke(handler);
            }
        }


        /// <summary>
        /// ClientRemoved is raised even when the handler was not in the set, because HashSet.Remove
        /// just returns false. Unsubscribing the handlers stops a removed client from reaching this
        /// server again.
        /// </summary>
        protected virtual void RemoveClient(ClientBase handler)
        {
            lock (this._clients)
            {
                this._clients.Remove(handler);
                this.ClientRemoved?.Invoke(handler);
                handler.ClientDisconnected -= this.ClientHandler_ClientDisconnected;
                handler.DataReceived -= this.ClientHandler_DataReceived;
            }
        }

        /// <summary>
        /// The disconnect handler is detached before client.Stop, so a disconnect callback cannot
        /// call RemoveClient and change the set during this foreach (the lock is reentrant on the
        /// same thread). The set is cleared in one step after the loop.
        /// </summary>
        protected void CloseAndRemoveClient()
        {
            lock (this._clients)
            {
                foreach (ClientBase client in this._clients)
                {
                    client.ClientDisconnected -= this.ClientHandler_ClientDisconnected;
                    client.Stop();
                    this.ClientRemoved?.Invoke(client);
                }
                this._clients.Clear();
            }
        }

        /// <summary>
        /// Each pass blocks in AcceptTcpClient. The client's events and settings are wired before
        /// Start, so early data or a disconnect is not missed. Start, keep-alive and AddClient run
        /// under the set lock, so a disconnect callback from another thread, which also locks the
        /// set in RemoveClient, waits until the client is added.
        /// </summary>
        protected virtual void ListenerThreadWorker()
        {
            while (this._needListenrRun)
            {
                try
                {
                    //! AcceptTcpClient not timeout
                    ClientBase handler = new ClientBase(this._listener.AcceptTcpClient());

                    handler.Encoding = this.Encoding;

                    handler.ClientDisconnected += this.ClientHandler_ClientDisconnected;
                    handler.DataReceived += this.ClientHandler_DataReceived;

                    handler.UpdateMultiLineData(this._multiLineData);
                    handler.UpdateEnterToSeparator(this._enterToSeparator);
                    lock (this._clients)
                    {
                        handler.Start();

                        handler.EnableKeepAlive(this.KeepAliveTimeMilliseconds, this.KeepAliveIntervalMilliseconds);


                        _ = handler.RemoteEndPoint;

                        this.AddClient(handler);
                    }
                }
                catch (SocketException ex)
                {
                    if (this._needListenrRun)
                    {
                        RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", "0x00700027", $"Tcp {IP}:{Port} Serve AcceptTcpClient Fail.Ex:{ex}");

                        this.ServerOnError?.Invoke(this);
                    }
                    else
                    {
                        RunningLog.WriteInfo(VPModule.PlatformServices, "TcpServer", $"Tcp {IP}:{Port} Serve Stopped. SocketException: {ex.Message}");
                    }
                    break;
                }
                catch (Exception ex)
                {
                    if (this._needListenrRun)
                    {
                        RunningLog.WriteError(VPModule.PlatformServices, "TcpServer", "0x00700027", $"Unexpected error in ListenerThreadWorker: {ex}");
                    }
                }
            }
        }

        protected void HandlerServerOnError(ServerBase serverBase)
        {
            if (this.ServerOnError is not null)
            {
                this.ServerOnError.Invoke(serverBase);
            }
        }

        /// <summary>
        /// Logs the text and passes it on with its sending client to DataReceived subscribers.
        /// </summary>
        protected void ClientHandler_DataReceived(ClientBase sender, string data)
        {

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices, "TcpServer", $"Tcp ServerIP={IP}:{Port} RemoteEndPoint={sender.RemoteEndPoint} DataReceived Data={data}");
            }

            this.DataReceived?.Invoke(sender, data);
        }

        /// <summary>
        /// Passes raw byte chunks on to DataReceivedDataStream subscribers; it is virtual so
        /// subclasses can change this relay.
        /// </summary>
        protected virtual void ClientHandler_DataReceivedStream(ClientBase sender, byte[] data)
        {


            if(InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.PlatformServices , "TcpServerStream" ,$"Tcp ServerIP={IP}:{Port} RemoteEndPoint={sender.RemoteEndPoint} DataReceived Data={data}"  ) ;
            }
            
            this.DataReceivedDataStream?.Invoke(sender, data);
        }

        /// <summary>
        /// The endpoint is read before RemoveClient so the log still names the peer.
        /// </summary>
        protected void ClientHandler_ClientDisconnected(ClientBase sender)
        {
            var client = sender.RemoteEndPoint;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.PlatformServices, "TcpServer", $"Tcp ServerIP={IP}:{Port} RemoteEndPoint={client} ClientDisconnected");
            }
            RemoveClient(sender);
        }
    }
}

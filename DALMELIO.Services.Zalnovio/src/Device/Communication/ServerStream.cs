/*
 * Accepts TCP connections and wraps each one in a ClientStream. ListenerThreadWorker loops while
 * _needListenrRun is set. It wires each new client's disconnect and data events to this server,
 * then starts the client, enables keep-alive and adds it to _clients under the _clients lock.
 * RemoveClient removes the data subscription again. Received payloads are forwarded to the base
 * data handler.
 */
using System;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public class ServerStream : ServerBase
    {
        /// <summary>
        /// Removal and unsubscribing run under the _clients lock, the same lock the accept loop
        /// holds while it adds clients.
        /// </summary>
        protected override void RemoveClient(ClientBase handler)
        {

            lock (this._clients)
            {
                base.RemoveClient(handler);
                handler.DataReceivedDataStream -= this.ClientHandler_DataReceivedDataStream;
            }

        }

        protected override void ListenerThreadWorker()
        {

            while (this._needListenrRun)

                try
                {
                    //不停监听传入的连接请求
                    ClientStream handler = new ClientStream(this._listener.AcceptTcpClient())
                    {
                        Encoding = this.Encoding
                    };

                    // The events are attached before Start is called on the new client.
                    handler.ClientDisconnected += this.ClientHandler_ClientDisconnected;
                    handler.DataReceivedDataStream += this.ClientHandler_DataReceivedDataStream;
                    lock (this._clients)
                    {
                        handler.Start();

                        handler.EnableKeepAlive(this.KeepAliveTimeMilliseconds, this.KeepAliveIntervalMilliseconds);

                        var endpoint = handler.RemoteEndPoint;
                        this.AddClient(handler);
                    }
                }
                catch (Exception ex)
                {
                    // If accepting fails while _needListenrRun is still set, the error is reported
                    // and the loop keeps accepting. Once the flag is cleared, any failure ends the
                    // loop.
                    if (this._needListenrRun)
                    {
                        RunningLog.WriteError(VPModule.DEVICE, "Tcp",
                            "TcpStreamServer",
                            "0x00700027",
                            $" TcpStream {this.IP}:{this.Port} Serve  AcceptTcpClient Fail.Ex:{ex}");
                        this.HandlerServerOnError(this);
                        continue;
                    }
                    else
                    {
                        RunningLog.WriteError(VPModule.DEVICE, "Tcp",
                            "TcpStreamServer",
                            "0x00700027",
                            $" TcpStream Tcp {this.IP}:{this.Port} Serve Stop  Listern .Ex:{ex}");
                        break;
                    }
                }

        }

        /// <summary>
        /// Passes each client's payload to the base handler, with that client as sender.
        /// </summary>
        private void ClientHandler_DataReceivedDataStream(ClientBase sender, byte[] data)
        {
            base.ClientHandler_DataReceivedStream(sender, data);
        }
    }
}

/*
 * Wraps one TCP connection, either dialled or already accepted, and turns the text that arrives on
 * it into DataReceived events. Start opens a StreamReader and a StreamWriter over the socket
 * stream and launches a background reader thread. That thread loops ReadData, which appends
 * decoded chars to mBuffer and calls TrySubmitData. TrySubmitData either cuts out CR/LF-terminated
 * lines and STX…ETX frames, or flushes everything pending once the link goes quiet or too much
 * piles up. Sends from any thread are serialised on mHandleLocker, which the reader thread never
 * takes. When the reader loop ends for any reason, the socket is closed and ClientDisconnected
 * fires.
 */
using DALMELIO.Models.Base.Specific.Log;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Services.Zalnovio.Device.Communication.TCP;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// TCP客户端
    /// </summary>
    public class ClientBase : ISendReceive
    {
        #region Events

        public delegate void ClientDisconnectedHandler(ClientBase sender);

        /// <summary>
        /// Raised on the reader thread when its loop ends, including after Stop. The timed Send
        /// overloads also raise it when they find the socket disconnected, so subscribers may see
        /// it more than once.
        /// </summary>
        public event ClientDisconnectedHandler ClientDisconnected;
        /// <summary>
        /// Raised on the reader thread from TrySubmitData with each extracted line, frame or
        /// flushed block. If a handler throws, SafeTrySubmitData discards the whole buffer.
        /// </summary>
        public event DataReceivedHandler DataReceived;
        /// <summary>
        /// Raised only through ClientHandler_DataReceivedStream.
        /// </summary>
        public event DataStreamReceivedHandler DataReceivedDataStream;

        #endregion

        #region Protected Fields 
        /// <summary>
        /// A non-null value means Start has run. Stop clearing it is one of the two conditions that
        /// end the reader loop.
        /// </summary>
        protected volatile System.Threading.Thread mReaderThread;
        protected volatile bool mNeedReaderRun;
        /// <summary>
        /// In milliseconds. It is the initial socket ReceiveTimeout and also the quiet period after
        /// the last read, after which TrySubmitData flushes the whole buffer.
        /// </summary>
        protected const int CONST_RECEIVE_TIMEOUT = 20;
        /// <summary>
        /// Time of the last read that returned data; it keeps its default value until then.
        /// </summary>
        protected DateTime mLastReadTime=default;
        /// <summary>
        /// Index in mBuffer of a '\r' seen but not yet resolved, or -1. FindLine uses it to end a
        /// line at a bare CR.
        /// </summary>
        protected int mCrPos = -1;
        /// <summary>
        /// Count of valid chars in mBuffer; pending data lives in [0, mBufferEndPtr).
        /// </summary>
        protected volatile int mBufferEndPtr;
        /// <summary>
        /// Next index TrySubmitData will examine. It persists across reads so already-scanned chars
        /// are not rechecked until the buffer is compacted.
        /// </summary>
        protected int mCurrentScanPtr;
        /// <summary>
        /// Serialises Start, Stop and every Send; the reader thread never takes it.
        /// </summary>
        protected object mHandleLocker = new object();

        protected StreamReader mReader;
        protected StreamWriter mWriter;
        /// <summary>
        /// Accumulates decoded chars between submissions. ReadData grows it when a read would not
        /// fit.
        /// </summary>
        protected char[] mBuffer = new char[40 * 1024];
        /// <summary>
        /// Scratch target for a single StreamReader.Read; its length caps how many chars one read
        /// returns.
        /// </summary>
        protected char[] mTempBuffer = new char[40 * 1024];

        /// <summary>
        /// When true, TrySubmitData skips line and frame scanning and only flushes whole blocks,
        /// joining their lines with _enterToSeparator.
        /// </summary>
        protected bool _multiLineData = false;
        protected string _enterToSeparator = ",";
        /// <summary>
        /// Index in mBuffer of a pending STX char, or -1.
        /// </summary>
        protected int mStxPos = -1;

        #endregion

        #region Protected Properties

        /// <summary>
        /// Start reads this when it creates the reader and writer, so changing it after Start does
        /// not affect the open connection.
        /// </summary>
        public Encoding Encoding { get; set; } = new UTF8Encoding(false);

        public TcpClient Handler { get; private set; }

        public System.Net.IPEndPoint RemoteEndPoint { get; private set; }

        #endregion

        #region Constructor

        public ClientBase(TcpClient handler)
        {
            handler.NoDelay = true;//禁用nagle算法实现实时通信
            handler.SendBufferSize=1048576;
            // Makes the first reads return after 20 ms; ReadData later switches this between 50
            // and 0.
            handler.ReceiveTimeout = CONST_RECEIVE_TIMEOUT;
            Handler = handler;
            RemoteEndPoint = Handler.Client.RemoteEndPoint as System.Net.IPEndPoint;
        }

        public ClientBase(string ip, int port)
        {
            var tcpClient = new TcpClient();
            try
            {
                tcpClient.NoDelay = true;
                tcpClient.SendBufferSize=1048576;
                tcpClient.ReceiveTimeout = CONST_RECEIVE_TIMEOUT;
                var timeOut = TimeSpan.FromSeconds(3);
                // BeginConnect plus a bounded wait gives the connect attempt a 3 s limit. On
                // expiry the client is closed and the thrown exception is caught, logged and
                // rethrown by the catch block below.
                var autoEvent = tcpClient.BeginConnect(ip, port, null, null);
                if (!autoEvent.AsyncWaitHandle.WaitOne((int)timeOut.TotalMilliseconds))
                {
                    tcpClient.Close();
                    throw new Exception("连接客户端超时");
                }

                // EndConnect throws here if the attempt finished with an error, and the catch
                // block logs it.
                tcpClient.EndConnect(autoEvent);
                Handler = tcpClient;
                RemoteEndPoint = Handler.Client.RemoteEndPoint as System.Net.IPEndPoint;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.CORE, "TcpClient",
                    "0x00700018", $"IP={ip}:{port} connect failed.Ex:{ex}");
                // The client is closed before rethrowing; on the timeout path it was already
                // closed once.
                tcpClient?.Close();
                throw ex;
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"ClientBase create IP={ip},Port={port}.");
            }
        }

        public ClientBase(string remoteIp, int remotePort,string localIp,int localPort)
        {
            // Binds to the given local address and port before connecting. Unlike the dialling
            // constructor, it connects without its own time limit and leaves NoDelay and
            // ReceiveTimeout at their defaults.
            var tcpClient = new TcpClient(new IPEndPoint(IPAddress.Parse(localIp), localPort));
            tcpClient.SendBufferSize=1048576;
            tcpClient.Connect(remoteIp, remotePort);
            Handler = tcpClient;
            RemoteEndPoint = Handler.Client.RemoteEndPoint as System.Net.IPEndPoint;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"ClientBase create remoteIp={remoteIp},remotePort={remotePort},localIp={localIp},localPort={localPort}.");
            }
        }
        #endregion

        #region Public Methods

        public void Start()
        {
            lock (mHandleLocker)
            {
                // A second Start does nothing while a reader thread reference exists.
                if (mReaderThread != null) return;
                var stream = Handler.GetStream();
                // A write that stalls for 10 s throws out of Send.
                stream.WriteTimeout = 10 * 1000;
                // Reader and writer share the one network stream and both use Encoding as it is
                // now. The writer buffers up to 204800 chars, but each string Send flushes.
                mReader = new StreamReader(stream, Encoding);
                mWriter = new StreamWriter(stream, Encoding,204800);

                Logger.ForceWriteLine("Create Thread [TcpApiBase-ClientBase] {0}, {1}  >>>> started", "ReaderThreadWorker", "Start");
                // The flag is set before the thread starts so the loop condition holds on its
                // first check.
                mNeedReaderRun = true;
                mReaderThread = new Thread(ReaderThreadWorker) { IsBackground = true, Name = "ReaderThreadWorker" };
                mReaderThread.Start();
                Logger.ForceWriteLine("Create Thread [TcpApiBase-ClientBase] {0}, {1}  >>>> started", "ReaderThreadWorker", "Start");
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CORE, "TcpClient", "Start data read thread.");
                }
            }
        }


        public void Stop()
        {
            lock (mHandleLocker)
            {
                // Clearing the flag and the thread reference ends the reader loop at its next
                // check. Closing the socket makes a blocked read return or throw, so the reader
                // thread exits, closes the client and raises ClientDisconnected. Stop does not
                // wait for that to happen.
                mNeedReaderRun = false;
                mReaderThread = null;
                mWriter = null;
                mReader = null;
                Handler?.Close();
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CORE, "TcpClient", "Stop data read thread.");
                }
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public void Send(string data)
        {
            if (data == null) return;

            bool isLock = false;
            try
            {
                // Waits up to 10 s for the lock; if it is not obtained, nothing is sent and the
                // finally block logs the failure. If the socket is no longer connected, the data
                // is dropped without an error.
                Monitor.TryEnter(mHandleLocker, 10*1000,ref isLock);
                if (isLock&&Handler.Connected)
                {
                    mWriter.Write(data);
                    mWriter.Flush();
                }
            }
            finally
            {
                if (isLock)
                {
                    Monitor.Exit(mHandleLocker);
                }
                else
                {
                    RunningLog.WriteError(VPModule.CORE, "TcpClient", $"0x0070002A",$"Tcp {Handler?.Client?.RemoteEndPoint} " +
                                                      $"Send Failed Since Monitor get lock timeout");
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"Send data {data} done.");
                }
            }
        }

        public void SendTo(string data, Func<ClientBase, bool> filter)
        {
            // Forwards to Send on this connection.
            Send(data);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public void Send(byte[] buffer, int offset, int size)
        {
            if (buffer == null) return;          
            lock (mHandleLocker)
            {
                // Writes the bytes straight to the network stream, bypassing mWriter. Each string
                // Send flushes before releasing the same lock, so the bytes follow earlier text in
                // order. This overload waits for the lock without a limit.
                Handler.GetStream().Write(buffer, offset, size);
            }

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"Send data length={buffer.Length} done.");
            }
        }

        public void SendTo(byte[] buffer, int offset, int size, Func<ClientBase, bool> filter)
        {
            Send(buffer, offset, size);
        }
        public void EnableKeepAlive(uint keepAliveTimeMilliseconds, uint keepAliveIntervalMilliseconds)
        {
            var socket = this.Handler?.Client;
            if (socket == null) return;
            // Keep-alive is turned on only if both values are positive; a zero in either turns it
            // off. Without a socket the call does nothing.
            if (keepAliveIntervalMilliseconds > 0 && keepAliveTimeMilliseconds > 0)
                SocketHelper.EnableKeepAlive(socket, keepAliveTimeMilliseconds, keepAliveIntervalMilliseconds);
            else
                SocketHelper.DisableKeepAlive(socket);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public void Send(string data, int timeout)
        {
            if (data == null) return;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"RemoteEndPoint={RemoteEndPoint} SendData={data} Timeout={timeout}");
            }

            bool gotLock = false;
            // The same timeout bounds both the lock wait and the socket send. -1 passes through as
            // an unlimited lock wait, and any lower value becomes 10 000 ms. Example: -5 waits up
            // to 10 s for the lock and sets SendTimeout to 10 000.
            if (timeout < -1)
                timeout = 10 * 1000;//-1=infinite wait
            try
            {
                Monitor.TryEnter(mHandleLocker, timeout, ref gotLock);

                if (gotLock)
                {
                    if (Handler.Connected)
                    {
                        // SendTimeout keeps this value for later sends until another timed send
                        // changes it.
                        Handler.SendTimeout = timeout;
                        mWriter.Write(data);
                        mWriter.Flush();
                    }
                    else
                    {
                        var errorDescription = $"Tcp alread disconnected,RemoteEndPoint={RemoteEndPoint}";
                        RunningLog.WriteError(VPModule.CORE, "TcpClient", $"0x0070002A", errorDescription??"");
                        // Raised on the caller's thread while the lock is still held.
                        ClientDisconnected?.Invoke(this);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(mHandleLocker);
                }
                else
                {
                    var errorDescription = $"Tcp Send Failed Since Monitor get lock timeout,RemoteEndPoint={RemoteEndPoint} ";
                    RunningLog.WriteError(VPModule.CORE, "TcpClient", $"0x0070002A", errorDescription??"");
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"Send data  {data} done.");
                }
            }
        }

        public void SendTo(string data, int timeout, Func<ClientBase, bool> filter)
        {
            Send(data, timeout);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public virtual void Send(byte[] buffer, int offset, int size, int timeout)
        {
            if (buffer == null) return;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"RemoteEndPoint={RemoteEndPoint} SendData length={size} Timeout={timeout}");
            }

            bool gotLock = false;
            // Same timeout handling as the string overload. The bytes go straight to the network
            // stream without passing through mWriter.
            if (timeout < -1)
                timeout = 10 * 1000;//-1=infinite wait
            try
            {
                Monitor.TryEnter(mHandleLocker, timeout, ref gotLock);

                if (gotLock)
                {
                    if (Handler.Connected)
                    {
                        Handler.SendTimeout = timeout;
                        Handler.GetStream().Write(buffer, offset, size);
                    }
                    else
                    {

                        var errorDescription = $"Tcp alread disconnected,RemoteEndPoint={RemoteEndPoint}";
                        RunningLog.WriteError(VPModule.CORE, "TcpClient", $"0x0070002A", errorDescription ?? "");
                        ClientDisconnected?.Invoke(this);
                    }
                }
            }
            finally
            {
                if (gotLock)
                {
                    Monitor.Exit(mHandleLocker);
                }
                else
                {
                    var errorDescription = $"Tcp Send Failed Since Monitor get lock timeout,RemoteEndPoint={RemoteEndPoint} ";
                    RunningLog.WriteError(VPModule.CORE, "TcpClient", $"0x0070002A", errorDescription ?? "");
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"Send data length= {buffer.Length} done.");
                }
            }
        }

        public void SendTo(byte[] buffer, int offset, int size, int timeout, Func<ClientBase, bool> filter)
        {
            Send(buffer, offset, size, timeout);
        }


        public void UpdateMultiLineData(bool multiLineData)
        {
            // TrySubmitData reads this on the reader thread, so the new mode applies from its next
            // call.
            this._multiLineData = multiLineData;
        }

        public void UpdateEnterToSeparator(string enterToSeparator)
        {
            // Used only in multi-line mode, as the replacement for each line break.
            this._enterToSeparator = enterToSeparator;
        }

        #endregion

        #region Protected Methods
        protected void ReaderThreadWorker()
        {
            try
            {
                // Runs until Stop clears the flag or thread reference, or until ReadData throws. A
                // peer close arrives as ClientDisconnectedException from ReadData.
                while (mNeedReaderRun&&mReaderThread!=null)
                {
                    ReadData();
                }
            }
            catch (ClientDisconnectedException)
            {
                RunningLog.WriteError(VPModule.CORE, "TcpClient", 
                    $"0x0070002B", $"Tcp {RemoteEndPoint} ClientDisconnected");
            }
            catch (Exception ex)
            {            
                RunningLog.WriteError(VPModule.CORE, "TcpClient", $"0x0070002B",
                    $"Tcp {RemoteEndPoint} receive data failed.Ex:{ex}");
            }
            finally
            {
                // Whatever ended the loop, the socket is closed and ClientDisconnected is raised
                // on this thread.
                Handler?.Close();
                ClientDisconnected?.Invoke(this);
            }
        }


        protected int SafeRead()
        {
            try
            {
                // -1 means no data this time (reader not started or already cleared, or a receive
                // timeout). 0 means the peer closed the stream. ReadData treats the two
                // differently.
                if (mReader == null)
                    return -1;
                int readSize = mReader.Read(mTempBuffer, 0, mTempBuffer.Length);

                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"SafeRead data length= {readSize} done.");
                }
                return readSize;
            }
            catch (IOException ex)
            {
                if ((ex.InnerException is SocketException))
                {
                    // A receive timeout is normal here because ReceiveTimeout is kept short. It is
                    // reported as -1 so the reader loop keeps running. Mono reports the timeout as
                    // WouldBlock.
                    var socketError = ((SocketException)ex.InnerException).SocketErrorCode;
                    if (socketError == SocketError.TimedOut || socketError == SocketError.WouldBlock)
                    {
                        //超时错误忽略
                        return -1;
                    }
                }
                // Any other I/O failure propagates and ends the reader loop.
                throw ex;
            }
        }

        protected bool SafeTrySubmitData()
        {
            try
            {
                return TrySubmitData();
            }
            catch (Exception ex)
            {
                // An exception from parsing or from a DataReceived subscriber is logged and all
                // buffered chars are discarded, so the reader loop continues with an empty buffer.
                RunningLog.WriteError(VPModule.CORE, "TcpClient", $"0x00700028",
                    $"Tcp {RemoteEndPoint} read buffer Failex.Ex:{ex}");
                ResetBuffer();
                return false;
            }
        }

        public virtual void ReadData()
        {
            var readSize = SafeRead();
            // Zero chars means end of stream from the peer; the exception ends the reader loop.
            if (readSize == 0)
            {
                throw new ClientDisconnectedException();
            }

            // Grows by at least 1024 chars, or to exactly what is needed. Example: Length 40960,
            // mBufferEndPtr 40000 and readSize 2000 give Math.Max(41984, 42000) = 42000. A -1 from
            // SafeRead passes both this check and the copy loop untouched.
            if ((mBuffer.Length - mBufferEndPtr) < readSize)
            {
                Array.Resize<char>(ref mBuffer, Math.Max(mBuffer.Length + 1024, mBufferEndPtr + readSize));
            }
            for (var i = 0; i < readSize; i++)
            {
                mBuffer[mBufferEndPtr++] = mTempBuffer[i];
            }

            // Only real data restarts the quiet period. Timeouts leave mLastReadTime as is, so
            // TrySubmitData sees the gap grow.
            if (readSize > 0)
            {
                mLastReadTime = DateTime.Now;
            }

            // Data still left in the buffer after submitting leaves a 50 ms receive timeout, so
            // SafeRead wakes up and TrySubmitData can flush the partial buffer once
            // CONST_RECEIVE_TIMEOUT ms have passed since the last read. Once the buffer is
            // submitted or empty, the timeout goes back to 0, which makes reads block until data
            // arrives.
            SafeTrySubmitData();
            if (mBufferEndPtr != 0) Handler.ReceiveTimeout = 50;
            else Handler.ReceiveTimeout = 0;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClient", $"Read data to buffer length= {readSize} done.");
            }
        }

        protected void ResetBuffer()
        {
            // Only the indices are reset; old chars stay in mBuffer and later reads overwrite
            // them.
            mBufferEndPtr = 0;
            mCurrentScanPtr = 0;
            mCrPos = -1;
            mStxPos = -1;
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClient", "ResetBuffer.");
            }
        }


        protected bool TrySubmitData()
        {
            // Returns true only when at least one string was handed to DataReceived.
            if (mBufferEndPtr == 0) return false;

            string result = null;
            var now = DateTime.Now;
            // Flush mode applies after CONST_RECEIVE_TIMEOUT ms without new data, or with more
            // than 80*1024 chars buffered. Everything pending is then emitted as one string,
            // whatever terminators it holds.
            if (mLastReadTime.AddMilliseconds(CONST_RECEIVE_TIMEOUT) < now
                || mBufferEndPtr > 80 * 1024)
            {
                result = new string(mBuffer, 0, mBufferEndPtr);
                if (this._multiLineData && !string.IsNullOrEmpty(result))
                {
                    // A trailing CRLF is stripped first, then each remaining CRLF, CR or LF
                    // becomes _enterToSeparator. Example with the default ",": "A\r\nB\r\n"
                    // becomes "A\r\nB" and then "A,B".
                    result = Regex.Replace(result, @"\r\n$", @"", RegexOptions.Multiline);
                    result = Regex.Replace(result, @"\r\n|\r|\n", this._enterToSeparator);
                }
                DataReceived?.Invoke(this, result);
                ResetBuffer();
            }
            else
            {
                // Between flushes, multi-line mode holds data back, while single-line mode emits
                // complete lines and STX/ETX frames as soon as they arrive.
                if (!(_multiLineData))
                {
                    var dataReceived = false;
                    // prevScan marks where the frame being built starts. It restarts at 0 because
                    // anything consumed in an earlier call was compacted away.
                    var prevScan = 0;

                    while (mCurrentScanPtr < mBufferEndPtr)
                    {
                        // FindSTXandETX is consulted only when FindLine reports nothing at this
                        // index.
                        if ((FindLine(mBuffer, prevScan, ref mCurrentScanPtr, out var begin, out var length))
                            || (FindSTXandETX(mBuffer, prevScan, mCurrentScanPtr, out begin, out length)))
                        {
                            result = new string(mBuffer, begin, length);
                            DataReceived?.Invoke(this, result);
                            dataReceived = true;
                            // The next frame starts after the char that ended this one. FindLine
                            // may have moved mCurrentScanPtr back by one, so the char after a bare
                            // CR is scanned again.
                            prevScan = mCurrentScanPtr + 1;
                        }
                        mCurrentScanPtr++;
                    }
                    if (dataReceived)
                    {
                        // move the remaining data to the buffer start
                        var i = prevScan;
                        var j = 0;
                        while (i < mBufferEndPtr)
                        {
                            mBuffer[j] = mBuffer[i];
                            i++;
                            j++;
                        }

                        mCurrentScanPtr = 0;
                        mCrPos = -1;
                        mStxPos = -1;
                        mBufferEndPtr -= prevScan;
                    }
                }
            }
            return result != null;
        }

        protected bool FindLine(char[] buffer, int start, ref int current, out int begin, out int length)
        {
            begin = start;
            length = -1;
            
            // A LF ends the line and is included in it, along with any CR before it. Example:
            // "ab\r\n" at index 3 with start 0 gives length 4.
            if (buffer[current] == '\n')
            {
                mCrPos = -1;
                length = current - start + 1;
                return true;
            }
            else
            {
                // A pending CR followed by anything but LF ends the line at the CR. Example: for
                // "ab\rc", at 'c' (index 3) current becomes 2 and length 3, giving "ab\r", and 'c'
                // is scanned again.
                if (mCrPos >= start && buffer[mCrPos] == '\r')//Previous position is valid, and is '\r'
                {
                    mCrPos = -1;

                    //Here must minus 1, so '\r' will detect as next line beginning symbol.
                    //Assume this case: '\r' in stream, but '\n' comes later, if this '\r' not counted in next line,
                    //then '\n' will be identified as a single line, but in fact it should follow '\r'.
                    current = current - 1;

                    length = current - start + 1;
                    return true;
                }
                // The CR is remembered so the next char can tell CRLF from a bare CR. A CR that is
                // the last buffered char stays pending until the next read or the quiet-period
                // flush.
                if (buffer[current] == '\r')
                {
                    mCrPos = current;
                    return false;
                }
            }
            return false;
        }

        protected bool FindSTXandETX(char[] buffer, int start, int current, out int begin, out int length)
        {
            // A later STX replaces an earlier pending one, so only the last STX before an ETX
            // opens the frame.
            begin = -1;
            length = -1;
            // Both Start and End chars should be in buffer
            if (buffer[current] == (char)0x02)
            {
                // STX found
                mStxPos = current;
                return false;
            }
            if (buffer[current] == (char)0x03)
            {
                // ETX found
                // Is correct STX in buffer?
                if (mStxPos >= start && buffer[mStxPos] == (char)0x02)
                {
                    begin = mStxPos + 1;             // Start is the next char after STX
                    length = (current - mStxPos) - 1; // Length without STX and ETX
                    mStxPos = -1;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Logs, then re-raises to DataReceivedDataStream subscribers; derived classes can override
        /// it to intercept.
        /// </summary>
        protected virtual void ClientHandler_DataReceivedStream(ClientBase sender, byte[] data)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClientStream", $"Tcp Client RemoteEndPoint={sender.RemoteEndPoint} DataReceived Data={data}");
            }
            DataReceivedDataStream?.Invoke(sender, data);
        }

        /// <summary>
        /// Logs, then re-raises to ClientDisconnected subscribers with the original sender.
        /// </summary>
        protected virtual void ClientHandler_ClientDisconnected(ClientBase sender)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.CORE, "TcpClientStream", $"Tcp Client disconnect RemoteEndPoint={sender.RemoteEndPoint}");
            }
            ClientDisconnected?.Invoke(sender);
        }

        /// <summary>
        /// Thrown by ReadData when a read returns 0, and caught by ReaderThreadWorker so it logs a
        /// disconnect rather than a receive failure.
        /// </summary>
        protected class ClientDisconnectedException : Exception
        {
            public ClientDisconnectedException() : base()
            { }
        }

        #endregion

    }
}

/*
 * Sends and receives length-framed messages over one TCP connection. Send wraps each payload as
 * four 165 bytes, a four-byte length, the payload and four 230 bytes, and writes the whole frame
 * while holding mHandleLocker. ReadData builds one frame's payload in mMemoryStream from several
 * socket reads. FrameReadLength sizes each read so it stops at the end of the frame. The payload
 * then goes to ClientHandler_DataReceivedStream. If the first chunk of a call does not start with
 * the header, that chunk is passed on whole. mMemoryStream and mBufferStreamEndPtr are reset at
 * the end of every ReadData call, so nothing carries over between calls.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;
using LogBase = DALMELIO.Core.Log;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// Send, ReadData, FrameReadLength and the two flag finders all share one frame layout, so a
    /// change to the markers or the length field must be made in all of them.
    /// </summary>
    public class ClientStream : ClientBase, IDisposable
    {
        /// <summary>
        /// This is the starting capacity of _sendData. Send grows the array when a frame does not
        /// fit, and it never shrinks it.
        /// </summary>
        private static readonly int SendStreamBufferSize;
        /// <summary>
        /// Frame buffer reused by every Send. It is only written while mHandleLocker is held.
        /// </summary>
        private byte[] _sendData;
        /// <summary>
        /// Send replaces this with the BitConverter result on every call, so the constructors'
        /// allocation only gives it a starting value.
        /// </summary>
        private byte[] _dataLengthByte;

        /// <summary>
        /// Counts the payload bytes added to mMemoryStream in the current ReadData call.
        /// FrameReadLength subtracts it to find how much of the frame is left, and ReadData treats
        /// zero as "nothing was gathered".
        /// </summary>
        private int mBufferStreamEndPtr = 0;
        /// <summary>
        /// Holds each socket read and also the eight-byte peek in FrameReadLength. Its length caps
        /// every read.
        /// </summary>
        private byte[] mTempBufferStream;
        /// <summary>
        /// Holds one frame's payload. ReadData's finally block clears it.
        /// </summary>
        private readonly MemoryStream mMemoryStream = new MemoryStream();

        /// <summary>
        /// Size of mTempBufferStream.
        /// </summary>
        private static readonly int ReadStreamBufferSize;
        private static readonly int ReadDataBufferSize;

        /// <summary>
        /// The buffer sizes come from the TCP section of ResourceManager, each defaulting to
        /// 10485760 bytes (10 MiB). They are read once and shared by all instances.
        /// </summary>
        static ClientStream()
        {
            SendStreamBufferSize = ResourceManager.GetValue("TCP", "SendStreamBufferSize", 10485760);
            ReadStreamBufferSize = ResourceManager.GetValue("TCP", "ReadStreamBufferSize", 10485760);
            ReadDataBufferSize = ResourceManager.GetValue("TCP", "ReadDataBufferSize", 10485760);
        }

        /// <summary>
        /// Every constructor allocates the same buffers; only the base connection setup differs.
        /// </summary>
        public ClientStream(TcpClient handler) : base(handler)
        {
            mTempBufferStream = new byte[ReadStreamBufferSize];

            _sendData = new byte[SendStreamBufferSize];
            _dataLengthByte = new byte[4];
        }

        public ClientStream(string ip, int port) : base(ip, port)
        {
            mTempBufferStream = new byte[ReadStreamBufferSize];

            _sendData = new byte[SendStreamBufferSize];
            _dataLengthByte = new byte[4];
        }

        public ClientStream(string remoteIp, int remotePort, string localIp, int localPort) :
            base(remoteIp, remotePort, localIp, localPort)
        {
            mTempBufferStream = new byte[ReadStreamBufferSize];

            _sendData = new byte[SendStreamBufferSize];
            _dataLengthByte = new byte[4];
        }

        /// <summary>
        /// Frames size bytes of buffer starting at offset and writes the frame in one Write call.
        /// For size 100 the frame is 112 bytes: header at 0-3, length at 4-7, payload at 8-107 and
        /// end marker at 108-111. timeout limits both the wait for mHandleLocker and the socket
        /// send.
        /// </summary>
        public override void Send(byte[] buffer, int offset, int size, int timeout)
        {
            // A null buffer or a size of zero sends nothing, not even an empty frame.
            if (buffer == null || size == 0) return;


            if (LogBase.InstanceLogBase.IsDebugEnable)
                RunningLog.WriteDebug(VPModule.DEVICE, "TcpStreamClient",
                    $"RemoteEndPoint={RemoteEndPoint} SendData length={size} Timeout={timeout}");

            var isLocked = false;

            // Values below -1 become 10000 ms. -1 is kept, and Monitor.TryEnter treats it as an
            // unbounded wait.
            if (timeout < -1) timeout = 10000;

            try
            {
                // isLocked is passed by ref so the finally block knows whether it must release the
                // lock.
                System.Threading.Monitor.TryEnter(mHandleLocker, timeout, ref isLocked);
                if (isLocked)
                {
                    if (Handler.Connected)
                    {


                        // BitConverter writes the length in the machine's byte order. The reader
                        // side rebuilds it with FromByteToInt least significant byte first, so the
                        // two agree on little-endian hosts.
                        _dataLengthByte = BitConverter.GetBytes(size);
                        if (_dataLengthByte.Length > 4)
                        {
                            RunningLog.WriteError(VPModule.DEVICE, "Tcp",
                                "TcpStreamClient", "0x00700026",
                                $" TcpStream send data is too large={size}");
                            return;
                        }

                        // Frame length is the payload plus 4 header bytes, 4 end-marker bytes and
                        // 4 length bytes; for example, 100 becomes 112.
                        var llenght = size + 4 + 4 + _dataLengthByte.Length;
                        if (this._sendData.Length < llenght)
                        {
                            Array.Resize(ref _sendData, llenght);
                        }
                        // The payload starts at index 8, after the header and length field.
                        // dataEndIndex is where the end marker begins.
                        var dataStartIndex = 4 + _dataLengthByte.Length;
                        var dataEndIndex = size + dataStartIndex;
                        Array.Copy(buffer, offset, _sendData, dataStartIndex, size);
                        _sendData[0] = 165;
                        _sendData[1] = 165;
                        _sendData[2] = 165;
                        _sendData[3] = 165;
                        for (int i = 0; i < _dataLengthByte.Length; i++)
                        {
                            _sendData[i + 4] = _dataLengthByte[i];
                        }
                        _sendData[dataEndIndex] = 230;
                        _sendData[dataEndIndex + 1] = 230;
                        _sendData[dataEndIndex + 2] = 230;
                        _sendData[dataEndIndex + 3] = 230;

                        // SendTimeout is set from this call's timeout before the blocking write.
                        this.Handler.SendTimeout = timeout;
                        this.Handler.GetStream().Write(_sendData, 0, llenght);
                    }
                    else
                    {
                        var w = $"TcpStream alread disconnected,RemoteEndPoint={RemoteEndPoint}";
                        RunningLog.WriteError(VPModule.DEVICE, "Tcp",
                            "TcpStreamClient", "0x00700026",
                            w);
                        // A send on a closed connection writes nothing. It is logged and turned
                        // into a disconnect notification.
                        ClientHandler_ClientDisconnected(this);
                    }
                }
            }
            finally
            {
                // This also runs after the early return, so the lock is released on every path
                // that took it. When the lock was not taken, the failure is only logged, and the
                // caller sees no error.
                if (isLocked)
                {
                    Monitor.Exit(mHandleLocker);
                }
                else
                {
                    var w =
                        $"Tcp Send Failed Since Monitor get lock timeout,RemoteEndPoint={RemoteEndPoint} ";
                    RunningLog.WriteError(VPModule.DEVICE, "Tcp",
                        "TcpStreamClient", "0x00700026",
                        w);
                }
            }
        }

        /// <summary>
        /// Reads one frame's payload, or one raw chunk when the data does not start with a header,
        /// and raises ClientHandler_DataReceivedStream with it. Read errors are logged and
        /// absorbed; only ClientDisconnectedException leaves the method.
        /// </summary>
        public override void ReadData()
        {
            if (this.Handler != null)
            {
                var ns = this.Handler.GetStream();
                if (ns.CanRead)
                {
                    // NetworkStream.ReadTimeout sets the socket's receive timeout, so each call
                    // starts with 1 s for both the reads and the peek in FrameReadLength.
                    ns.ReadTimeout = 1000;
                    try
                    {
                        var numberOfBytesRead = 0;
                        // 读取1次网口缓冲区的数据
                        int readCount = 0;

                        // Index of the length field, four bytes after the header.
                        int startPos = -1;
                        // Payload length taken from the frame's length field once the header has
                        // been seen.
                        var datalength = 0;
                        // Set when the first chunk has no header. That chunk is then kept whole
                        // and reading stops.
                        bool finded = false;
                        // Once true, FrameReadLength counts the frame's remaining bytes instead of
                        // peeking.
                        bool dataHeadfinded = false;
                        // Each Read can return part of a frame, but never more than the frame: a
                        // read stops at the end of the frame that it belongs to, so the next frame
                        // stays in the socket for the next call. This loop puts the payload of one
                        // frame together in mMemoryStream.
                        while ((numberOfBytesRead = ns.Read(mTempBufferStream, 0, FrameReadLength(dataHeadfinded, datalength))) > 0)
                        {
                            // pkgHeadIndex is 0 when this chunk starts with the header and -1
                            // otherwise; the other values describe only this chunk.
                            bool findStartFlag = false;
                            int validDataLength = 0;
                            int pkgEndIndex = -1;
                            int pkgHeadIndex = -1;
                            readCount += 1;
                            if (!dataHeadfinded)
                            {
                                pkgHeadIndex = FindPackageHeadFlag(mTempBufferStream, numberOfBytesRead);
                                if (pkgHeadIndex != -1)
                                {
                                    startPos = pkgHeadIndex + 4;
                                    findStartFlag = true;
                                    dataHeadfinded = true;
                                    // Bytes 4-7 of the chunk are the payload length, least
                                    // significant byte first; for example, 64 0 0 0 gives 64.
                                    datalength = FromByteToInt(mTempBufferStream[startPos], mTempBufferStream[startPos + 1], mTempBufferStream[startPos + 2], mTempBufferStream[startPos + 3]);
                                }
                                else
                                {
                                    finded = true;
                                }
                            }
                            else
                            {
                                // A later chunk that starts with the header again drops the
                                // payload gathered so far, and the frame starts over from this
                                // chunk.
                                pkgHeadIndex = FindPackageHeadFlag(mTempBufferStream, numberOfBytesRead);
                                if (pkgHeadIndex != -1)
                                {
                                    mMemoryStream.SetLength(0);
                                    mBufferStreamEndPtr = 0;
                                    startPos = pkgHeadIndex + 4;
                                    findStartFlag = true;
                                    dataHeadfinded = true;
                                    datalength = FromByteToInt(mTempBufferStream[startPos], mTempBufferStream[startPos + 1], mTempBufferStream[startPos + 2], mTempBufferStream[startPos + 3]);
                                }
                            }
                           
                            if (!finded)
                            {
                                // The whole frame is inside this chunk when the chunk holds the
                                // 8 byte prefix, the payload and the end marker. Otherwise the
                                // payload carries on into later reads.
                                if (findStartFlag && datalength + 12 <= numberOfBytesRead)
                                {
                                    // FrameReadLength capped this read at datalength + 12, so here
                                    // the chunk is exactly one frame and its last four bytes
                                    // should be the end marker.
                                    pkgEndIndex = FindPackageEndFlag(mTempBufferStream, numberOfBytesRead);
                                    if (pkgEndIndex != -1)
                                    {
                                        mBufferStreamEndPtr += datalength;
                                        // Copies only the payload and skips the 8-byte prefix; for
                                        // datalength 100 this copies bytes 8-107.
                                        mMemoryStream.Write(mTempBufferStream, pkgHeadIndex + 8, datalength);
                                        break;
                                    }
                                    else
                                    {
                                        RunningLog.WriteError(VPModule.DEVICE, "Tcp",
                                            "TcpStreamClient", "0x00700028",
                                            $"TcpStream {RemoteEndPoint} read buffer Failed with Data Package End flag missing.");
                                        // With no end marker, the whole chunk, including header
                                        // and length, is kept as the payload.
                                        mBufferStreamEndPtr += numberOfBytesRead;
                                        mMemoryStream.Write(mTempBufferStream, 0, numberOfBytesRead);
                                        break;
                                    }
                                }
                                else
                                {
                                    if (findStartFlag)
                                    {
                                        // First chunk of a frame longer than the chunk: for a
                                        // 112-byte frame read as 50 bytes, 42 payload bytes are
                                        // kept.
                                        validDataLength = numberOfBytesRead - pkgHeadIndex - 8;
                                        mBufferStreamEndPtr += validDataLength;
                                        mMemoryStream.Write(mTempBufferStream, pkgHeadIndex + 8, validDataLength);

                                    }
                                    else
                                    {
                                        // FrameReadLength limits a continuation chunk to the
                                        // frame's remaining bytes, so an end marker at its tail
                                        // means this is the frame's last chunk.
                                        pkgEndIndex = FindPackageEndFlag(mTempBufferStream, numberOfBytesRead);
                                        if (pkgEndIndex != -1)
                                        {
                                            // pkgEndIndex is the chunk's last index, so this is
                                            // the chunk length minus the 4 marker bytes. The
                                            // 62-byte final chunk of a 100-byte payload adds the
                                            // missing 58.
                                            validDataLength = (pkgEndIndex - 4 + 1);
                                            mBufferStreamEndPtr += validDataLength;
                                            mMemoryStream.Write(mTempBufferStream, 0, validDataLength);
                                            break;
                                        }
                                        else
                                        {
                                            // No end marker yet, so the whole chunk is payload and
                                            // the loop reads again.
                                            mBufferStreamEndPtr += numberOfBytesRead;
                                            mMemoryStream.Write(mTempBufferStream, 0, numberOfBytesRead);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Data that did not start with a header is delivered as this
                                // single chunk. FrameReadLength let it fill the whole buffer.
                                mBufferStreamEndPtr += numberOfBytesRead;
                                mMemoryStream.Write(mTempBufferStream, 0, numberOfBytesRead);
                                break;
                            }
                        }

                        // A first read of 0 bytes means the remote side closed the connection, as
                        // in the base ReadData; the reader loop then ends and reports it.
                        if (readCount == 0)
                        {
                            throw new ClientDisconnectedException();
                        }

                        if (LogBase.InstanceLogBase.IsDebugEnable)
                            RunningLog.WriteDebug(VPModule.DEVICE, "TcpStreamClient",
                               $"Read data done length={mMemoryStream.Length}.");

                        // When no payload was gathered, a receive timeout of 0 means waiting
                        // without limit for the next data instead of spinning. After real data it
                        // goes back to 1 s.
                        if (mBufferStreamEndPtr == 0)//如果0， RemoteCallback会立刻二次触发接收数据，但这个时候没有数据，消耗资源，因此二次接收数据的超时时间设置为无限等待下次数据来临时
                        {
                            this.Handler.ReceiveTimeout = 0;
                        }
                        else
                        {
                            this.Handler.ReceiveTimeout = 1000;
                            if (mMemoryStream.Length > 0)
                            {
                                var data = mMemoryStream.ToArray();
                                ClientHandler_DataReceivedStream(this, data);
                            }
                        }
                    }
                    catch (Exception ex) when (!(ex is ClientDisconnectedException))
                    {
                        // Any other failure, including a read timeout from NetworkStream, is
                        // logged here. The base buffer is reset, and the finally block drops the
                        // partial payload.
                        RunningLog.WriteError(VPModule.DEVICE, "Tcp",
                            "TcpStreamClient", "0x00700028",
                            $"TcpStream {RemoteEndPoint} read buffer Failex.Ex:{ex}");
                        this.ResetBuffer();
                        this.Handler.ReceiveTimeout = 0;
                    }
                    finally
                    {
                        // Runs on every exit, so every call starts from an empty stream, whether
                        // it delivered data, failed or threw ClientDisconnectedException.
                        mMemoryStream.SetLength(0);
                        mBufferStreamEndPtr = 0;
                    }
                }
            }
        }

        /// <summary>
        /// How many bytes the next read may take: all that the buffer holds, but no more than the
        /// rest of the frame being read. Before a frame's first read, its header and length are
        /// peeked at without taking them; data that does not start with a header is read as
        /// before.
        /// </summary>
        private int FrameReadLength(bool dataHeadfinded, int datalength)
        {
            long rest;
            if (dataHeadfinded)
            {
                // Remaining bytes of the current frame are the missing payload plus the 4-byte end
                // marker; datalength 100 with 42 bytes gathered gives 62.
                rest = (long)datalength + 4 - mBufferStreamEndPtr;
            }
            else if (this.Handler.Client.Receive(mTempBufferStream, 0, 8, SocketFlags.Peek) == 8 && FindPackageHeadFlag(mTempBufferStream, 8) != -1)
            {
                // The peek leaves the bytes in the socket, so the frame's first read can ask for
                // exactly length + 12 bytes, for example 112 for a 100-byte payload.
                rest = (long)FromByteToInt(mTempBufferStream[4], mTempBufferStream[5], mTempBufferStream[6], mTempBufferStream[7]) + 12;
            }
            else
            {
                // Fewer than 8 bytes were waiting, or no header was found, so the read may fill
                // the whole buffer.
                rest = mTempBufferStream.Length;
            }
            // The result is clamped to 1..buffer length. A frame larger than the buffer is read in
            // several chunks, and a zero or negative remainder still asks for one byte rather than
            // zero.
            return (int)Math.Max(1, Math.Min(rest, mTempBufferStream.Length));
        }

        /// <summary>
        /// Only positions 0-3 of array are checked for four 165 bytes, returning 0 or -1, so a
        /// header is recognised only at the start of a chunk.
        /// </summary>
        private int FindPackageHeadFlag(byte[] array, int length)
        {
            if (array[0] == 165 && array[1] == 165 && array[2] == 165 && array[3] == 165)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// Checks the last four of the first length bytes for 230 and returns the index of the
        /// final byte; length 112 gives 111. length must be at least 4.
        /// </summary>
        private int FindPackageEndFlag(byte[] array, int length)
        {
            if (array[length - 1] == 230 && array[length - 2] == 230 && array[length - 3] == 230 && array[length - 4] == 230)
            {
                return length - 1;
            }
            return -1;
        }

        /// <summary>
        /// Combines the four bytes into a signed int, least significant first. A top byte of 128 or
        /// more gives a negative value.
        /// </summary>
        private int FromByteToInt(byte L1, byte L2, byte R2, byte R1)
        {
            return L1 | (L2 << 8) | (R2 << 16) | (R1 << 24);
        }

        /// <summary>
        /// Closes mMemoryStream and drops the read buffer. ReadData uses both, so it must not run
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            mMemoryStream.Close();

            mTempBufferStream = null;
        }
    }
}

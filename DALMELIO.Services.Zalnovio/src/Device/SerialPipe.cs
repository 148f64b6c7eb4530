/*
 * Talks to a device over a serial port: it configures a SerialPort, writes bytes or text with an
 * optional minimum gap between sends, and gathers the reply by polling BytesToRead. SerialPortInni
 * sets the port parameters before the first Write, which opens the port if it is closed.
 * SPReceived collects bytes until the line goes quiet after enough data, the reply times out, an
 * error occurs or CheckReceiveDataComplete reports a complete reply; subclasses override that hook
 * and AtLeastReceiveLength to fit their frames. The outcome is an SpResult, which GetMsg turns
 * into text.
 */
using System;
using System.IO;
using System.IO.Ports;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device
{
    public class SerialPipe : IReadWritePipe
    {
        private SerialPort _serialPort = null;
        /// <summary>
        /// Milliseconds SPReceived sleeps between polls, from its second pass on.
        /// </summary>
        private int _sleepTime = 20;
        /// <summary>
        /// SPReceived treats silence as the end of a reply only once at least this many bytes are
        /// collected.
        /// </summary>
        protected int AtLeastReceiveLength = 1;
        /// <summary>
        /// 发送数据以后等待数据返回的最大时间，如果在这个时间段内没有收到数据则收数据失败
        /// </summary>
        public int ReceiveTimeout { get; set; } = 5000;

        /// <summary>
        /// 串口发送数据的超时时间
        /// </summary>
        public int WriteTimeout { get; set; } = 100;

        /// <summary>
        /// SerialPort.ReceiveTimeout属性无效，要确保接收数据的完整性
        /// 策略：指定多少个无数据接收以后就认为数据全部收到了
        /// </summary>
        public int ReceiveEmptyDataCount { get; set; } = 1;

        /// <summary>
        /// Starting at MinValue means the first send never waits for the minimum interval.
        /// </summary>
        private DateTime _lastSendTime = DateTime.MinValue;
        /// <summary>
        /// Read buffer shared by all passes of SPReceived; each Read takes at most its length, 1024
        /// bytes.
        /// </summary>
        protected byte[] _buffer = new byte[1024];

        public SerialPipe()
        {
            this._serialPort = new SerialPort();
            // Copied once here; changing WriteTimeout later does not reach the port.
            this._serialPort.WriteTimeout = this.WriteTimeout;
        }

        public bool IsOpened()
        {
            return this._serialPort.IsOpen;
        }

        /// <summary>
        /// 数据接收等待时间间隔
        /// 说明：在Read方法一定周期读取串口数据时，较长时间的等待可以减少CPU的时间片浪费。所以设置了该属性控制等待时间。
        /// 发送数据以后会接着调用SPReceived方法接收数据，在该方法第一次循环的时候不会延时，一直等到第二次循环的时候才会延时
        /// </summary>
        public int SleepTime
        {
            get { return _sleepTime; }
            set { _sleepTime = value; }
        }

        /// <summary>
        /// 最小命令间隔：单位毫秒
        /// 说明：少种极端情况下，一些串口设备不能流畅处理PC串口发送的数据，需要在发送指令之前加延时。那么久通过该参数进行设置，0表示无延时，单位毫秒
        /// </summary>
        public int MinCmdIntervalMs
        {
            get; set;
        } = 0;

        public void SerialPortInni(ISerialSetting setting)
        {
            if (setting == null)
                throw new ArgumentNullException(nameof(setting));

            this.SerialPortInni(setting.PortName, setting.BaudRate, setting.DataBits, setting.StopBits, setting.Parity);
        }

        public void SerialPortInni(string portName, int baudRate = 19200, int dataBits = 8, StopBits stopBits = StopBits.One, Parity parity = Parity.None)
        {
            // Once the port is open the new parameters are ignored; the port must be closed first
            // to change them.
            if (_serialPort.IsOpen)
            {
                return;
            }

            _serialPort.PortName = portName;
            _serialPort.BaudRate = baudRate;
            _serialPort.DataBits = dataBits;
            _serialPort.StopBits = stopBits;
            _serialPort.Parity = parity;
        }

        public SerialPort GetPipe() { return this._serialPort; }

        public void Write(byte[] data)
        {
            if (!_serialPort.IsOpen)
            {
                // Opens on demand; Open rethrows on failure, so the write then fails with that
                // exception.
                Open();
            }

            CheckMinCmdInterval();

            this._serialPort.Write(data, 0, data.Length);
            // Recorded after the write so CheckMinCmdInterval measures from the end of the last
            // send.
            this._lastSendTime = DateTime.Now;
        }

        public void Write(string data)
        {
            if (!_serialPort.IsOpen)
            {
                Open();
            }

            CheckMinCmdInterval();

            _serialPort.Write(data);
            this._lastSendTime = DateTime.Now;
        }

        /// <summary>
        /// Sleeps the rest of the minimum gap plus 1 ms. Example: MinCmdIntervalMs 50 and the last
        /// send 20.4 ms ago gives (int)29.6 + 1 = 30 ms; a value of 0 disables the wait.
        /// </summary>
        private void CheckMinCmdInterval()
        {
            if (MinCmdIntervalMs > 0)
            {
                double timeIntervalMs = (DateTime.Now - this._lastSendTime).TotalMilliseconds;
                if (timeIntervalMs < MinCmdIntervalMs)
                {
                    int interval = (int)(MinCmdIntervalMs - timeIntervalMs) + 1;
                    if (interval > 0)
                        System.Threading.Thread.Sleep(interval);
                }
            }
        }

        public bool Open()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Plc, nameof(SerialPipe), "Open serial client.");
            }

            try
            {
                if (!_serialPort.IsOpen)
                {
                    _serialPort.Open();
                }

                return true;
            }
            catch (Exception ex)
            {
                // The error is logged and then thrown again, so callers of Open, including Write,
                // see the exception.
                RunningLog.WriteError(VPModule.Plc, "PLC", nameof(SerialPort), "0x00700010", string.Format(" Ex:{0}", ex));

                throw ex;
            }
        }

        public bool Close()
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.Plc, nameof(SerialPipe), "Close serial client.");
            }

            try
            {
                _serialPort.Close();

                return true;
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.Plc, "PLC", nameof(SerialPort), "0x00700015", string.Format(" Ex:{0}", ex));

                throw ex;
            }
        }

        protected virtual (SpResult, byte[]) SPReceived(bool awaitData)
        {
            // The buffer is cleared before each receive, and the memory stream collects the bytes
            // of this reply only.
            Array.Clear(_buffer, 0, this._buffer.Length);
            using (MemoryStream temp = new MemoryStream())
            {
                DateTime dtStart = DateTime.Now;
                int timesReceiveNoData = 0;
                int times = 0;

                while (true)
                {
                    try
                    {
                        SerialPort tempSp = _serialPort;
                        if (tempSp == null || !tempSp.IsOpen)
                        {
                            // A closed or missing port ends the receive at once with Error and no
                            // data.
                            return (SpResult.Error, Array.Empty<byte>());
                        }

                        ++times; //用于标识执行次数
                        // The first pass polls without sleeping; later passes sleep SleepTime, and
                        // a negative value skips the sleep.
                        if (times > 1)
                        {
                            if (_sleepTime >= 0)
                                System.Threading.Thread.Sleep(_sleepTime);
                        }

                        int byteCount = tempSp.BytesToRead;

                        if (byteCount < 1)
                        {
                            // An empty first poll retries immediately; since it counted as a pass,
                            // the next poll sleeps first.
                            if (times == 1)
                                continue;

                            // Measured from the start of the call and checked only on an empty
                            // poll, so it bounds the wait for data rather than the whole reply: a
                            // device still sending after 5000 ms is not cut off.
                            if ((DateTime.Now - dtStart).TotalMilliseconds > this.ReceiveTimeout)
                                return (SpResult.Timepout, Array.Empty<byte>());

                            if (temp.Length >= AtLeastReceiveLength) //如果至少接收一个完整包，那么只要没有数据了，我们就认为全部收到了
                            {
                                // Example: with SleepTime 20 and ReceiveEmptyDataCount 1, one
                                // empty poll about 20 ms after the last bytes ends the read; with
                                // 3, about 60 ms of silence are needed.
                                ++timesReceiveNoData;
                                if (timesReceiveNoData >= this.ReceiveEmptyDataCount)
                                {
                                        if (byteCount > temp.Length)
                                            continue;
                                        else
                                            break;
                                }
                                continue;
                            }
                            else
                            {
                                // Too few bytes so far: with awaitData the loop keeps polling
                                // until the timeout; without it the receive ends as Success with
                                // whatever was collected, possibly nothing.
                                if (awaitData)
                                    continue;
                                else
                                    break;
                            }
                        }
                        // Any new data resets the silence count, so only consecutive empty polls
                        // end a reply.
                        timesReceiveNoData = 0; //收到数据，清空为无数据接收次数

                        // At most one buffer's worth is read per pass; anything left is read on
                        // the next pass.
                        int realCount = tempSp.Read(_buffer, 0, Math.Min(byteCount, this._buffer.Length));
                        if (realCount > 0)
                            temp.Write(_buffer, 0, realCount);

                        // Lets a subclass end as soon as a full frame is in the stream, without
                        // waiting for silence.
                        if (CheckReceiveDataComplete(temp))
                            break;
                    }
                    catch (Exception ex)
                    {
                        // Unlike Open and Close, a failure here is logged and reported as Error
                        // with empty data instead of being thrown.
                        RunningLog.WriteError(VPModule.Plc, "PLC", nameof(SerialPort), "0x0070001D", string.Format(" Ex:{0}", ex));

                        return (SpResult.Error, Array.Empty<byte>());
                    }
                }


                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.Plc, nameof(SerialPipe), $"SPReceived data length={temp.Position}.");
                }

                return (SpResult.Success, temp.ToArray());
            }
        }

        /// <summary>
        /// 检查接收的返回数据是否完整，如果完整则不需要进一步接收了
        /// 主要是在valid=false情况下，SPReceived可以尽快返回该其它方法返回数据
        /// 直接判断返回错误，加快SPReceived接收完整数据的速度
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        protected virtual bool CheckReceiveDataComplete(MemoryStream ms)
        {
            // By default a reply is never complete early, so only silence, timeout or an error
            // ends SPReceived.
            return false;
        }

        public static string GetMsg(SpResult result)
        {
            switch (result)
            {
                case SpResult.Success:
                    return "OK";
                case SpResult.Error:
                    return "Com Receive Data Error";
                case SpResult.Timepout:
                    return "Com Receive Data Timeout";
                // Values without a text of their own are shown by their enum name.
                default:
                    return result.ToString();
            }
        }
    }
}

/*
 * Drives one serial port for its device: settings are stored while the port is closed, and a
 * connect request opens a SerialPort built from them. Received bytes become ASCII lines that are
 * pushed to the owning device. OnSetParamValue with SerialPortStart true calls InnerStart, which
 * first runs InnerStop, then builds and opens a new port and attaches OnSerialPortDataReceived.
 * Each receive event reads all pending bytes and raises DataArrived with the raw text. It then
 * joins that text with the cached partial line, splits it on CR or LF, and raises DataReceived for
 * each complete non-empty line with a running index, keeping the last line for ReadData. _lock is
 * shared by writes, the receive handler, the stop path and ReadData reads.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// 串口访问者类
    /// 实现串口通信的底层操作，包括打开/关闭串口、发送和接收数据
    /// 继承自CommunicationVisitor
    /// </summary>
    public class SerialPortVisitor : CommunicationVisitor
    {
        /// <summary>
        /// 是否记录串口接收数据日志
        /// </summary>
        private static readonly bool IsLogSerialPortReceivedData =
            ResourceManager.GetValue<bool>("FactoryDebug", nameof(IsLogSerialPortReceivedData), false);

        /// <summary>
        /// .NET SerialPort 对象
        /// </summary>
        private SerialPort _serialPort;
        /// <summary>
        /// 串口名称 (如 COM1, COM2)
        /// </summary>
        private string _portName;
        /// <summary>
        /// 波特率 (bps)
        /// </summary>
        private int _baudRate;
        /// <summary>
        /// 数据位数 (通常为 7 或 8)
        /// </summary>
        private int _dataBits;
        /// <summary>
        /// 校验位 (None, Odd, Even, Mark, Space)
        /// </summary>
        private Parity _parity;
        /// <summary>
        /// 停止位 (None, One, Two, OnePointFive)
        /// </summary>
        private StopBits _stopBits;
        /// <summary>
        /// 数据终端就绪 (Data Terminal Ready) 标志
        /// </summary>
        private bool _dtr;
        /// <summary>
        /// 连接状态枚举
        /// </summary>
        private ConnectionStateEnum _connectionState;

        /// <summary>
        /// 串口设备的显示名称
        /// </summary>
        public string Name
        {
            get
            {
                // Every log call in this class passes Name, so it reads through the device
                // reference set once in the constructor.
                return _serialPortDevice.DisplayName;
            }
        }

        /// <summary>
        /// 串口设备对象引用
        /// </summary>
        private readonly SerialPortDevice _serialPortDevice;

        /// <summary>
        /// 是否已连接 (只读属性)
        /// </summary>
        protected bool IsConnected
        {
            get
            {
                // Only Connected counts; during Connecting or Closing this is false, so the
                // setters in OnSetParamValue still accept changes in those states.
                return _connectionState == ConnectionStateEnum.Connected;
            }
        }

        /// <summary>
        /// 最后的错误消息
        /// </summary>
        private string _lastErrorMsg = string.Empty;
        /// <summary>
        /// 同步锁对象
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// 消息缓存 (用于处理不完整的数据)
        /// </summary>
        private string _cacheMessage = string.Empty;
        /// <summary>
        /// 最近读取到的数据 (用于 Pull 模式)
        /// </summary>
        private string _readData = string.Empty;
        /// <summary>
        /// 接收数据序号
        /// </summary>
        private int _index = 1;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortDevice">串口设备对象</param>
        public SerialPortVisitor(SerialPortDevice serialPortDevice) : base()
        {
            // The device reference is the target of both DataArrived and DataReceived raises in
            // the receive handler.
            _serialPortDevice = serialPortDevice;
        }

        /// <summary>
        /// 获取参数范围（串口版本）
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="parameterRange">输出参数：参数范围</param>
        /// <returns>操作结果</returns>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            // Success is the default; only the fall-through cases below change it.
            ParamResultEnum resultEnum = ParamResultEnum.Success;
            parameterRange = null;
            switch (paramName)
            {
                case DeviceParameterEnum.SerialDataBits:
                    // Data bits are reported as the range 0 to 8.
                    parameterRange = new ParameterRange { Min = 0, Max = 8 };
                    break;
                case DeviceParameterEnum.SerialBaudRate:
                    // Baud rate is reported as any non-negative int.
                    parameterRange = new ParameterRange { Min = 0, Max = int.MaxValue };
                    break;
                case DeviceParameterEnum.SerialPortName:
                case DeviceParameterEnum.SerialParity:
                case DeviceParameterEnum.SerialStopBits:
                    // Port name, parity and stop bits are enumerated or textual, so they have no
                    // numeric range.
                    resultEnum = ParamResultEnum.NoRangeParam;
                    break;
                default:
                    // Every other parameter, including SerialDTR, is InvalidParam here.
                    resultEnum = ParamResultEnum.InvalidParam;
                    break;
            }
            return resultEnum;
        }

        /// <summary>
        /// 获取参数值（串口版本）
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="param">参数</param>
        /// <param name="paramValue">输出参数：参数值</param>
        /// <returns>操作结果</returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            // The value stays null whenever the result is not Success.
            ParamResultEnum resultEnum = ParamResultEnum.Success;
            paramValue = null;
            switch (paramName)
            {
                case DeviceParameterEnum.SerialPortName:
                    paramValue = _portName;
                    break;
                case DeviceParameterEnum.SerialBaudRate:
                    paramValue = _baudRate;
                    break;
                case DeviceParameterEnum.SerialDataBits:
                    paramValue = _dataBits;
                    break;
                case DeviceParameterEnum.SerialParity:
                    paramValue = _parity;
                    break;
                case DeviceParameterEnum.SerialStopBits:
                    paramValue = _stopBits;
                    break;
                case DeviceParameterEnum.SerialDTR:
                    paramValue = _dtr;
                    break;
                case DeviceParameterEnum.SerialPortStart:
                    paramValue = IsConnected;
                    break;
                case DeviceParameterEnum.ReadData:
                    // ReadData needs an open port; while closed it reports NotOpened instead of
                    // the last line.
                    if (IsConnected)
                    {
                        // The receive handler assigns _readData under the same lock, so this read
                        // sees a whole assignment.
                        lock (_lock)
                        {
                            paramValue = _readData;
                        }
                    }
                    else
                    {
                        resultEnum = ParamResultEnum.NotOpened;
                    }
                    break;
                case DeviceParameterEnum.LastErrorMessgae:
                    paramValue = _lastErrorMsg;
                    break;
                case DeviceParameterEnum.WriteData:
                    // WriteData can only be set, so a get reports OnlyWriteParam.
                    resultEnum = ParamResultEnum.OnlyWriteParam;
                    break;
                default:
                    resultEnum = ParamResultEnum.InvalidParam;
                    break;
            }
            return resultEnum;
        }

        /// <summary>
        /// 设置参数值（串口版本）
        /// </summary>
        /// <param name="paramName">参数名称</param>
        /// <param name="param">参数</param>
        /// <param name="paramValue">参数值</param>
        /// <returns>操作结果</returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, object param, object paramValue)
        {
            ParamResultEnum resultEnum = ParamResultEnum.Success;
            bool isSuccess;
            switch (paramName)
            {
                case DeviceParameterEnum.SerialPortName:
                    // While connected the new value is dropped, and the check after the switch
                    // turns the Success into CommunicationError.
                    if (!IsConnected)
                    {
                        _portName = (string)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialBaudRate:
                    if (!IsConnected)
                    {
                        // Unboxing needs a boxed int exactly; a boxed long or a string throws
                        // InvalidCastException.
                        _baudRate = (int)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialDataBits:
                    if (!IsConnected)
                    {
                        _dataBits = (int)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialParity:
                    if (!IsConnected)
                    {
                        _parity = (Parity)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialStopBits:
                    if (!IsConnected)
                    {
                        _stopBits = (StopBits)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialDTR:
                    if (!IsConnected)
                    {
                        _dtr = (bool)paramValue;
                    }
                    break;
                case DeviceParameterEnum.SerialPortStart:
                    // True always reopens, because InnerStart closes any current port first; false
                    // closes.
                    if (((bool)paramValue))
                    {
                        // On failure the exception message is kept in _lastErrorMsg and can be
                        // read through LastErrorMessgae.
                        resultEnum = InnerStart() ? ParamResultEnum.Success : ParamResultEnum.DevicePortNotOpen;
                    }
                    else
                    {
                        // Stopping has no failure path, so the result stays Success.
                        InnerStop();
                    }
                    break;
                case DeviceParameterEnum.ReadData:
                case DeviceParameterEnum.LastErrorMessgae:
                    resultEnum = ParamResultEnum.OnlyReadParam;
                    break;
                case DeviceParameterEnum.WriteData:
                    if (IsConnected)
                    {
                        // A string is sent as text through SerialPort.Write(string), which encodes
                        // it with the port's Encoding.
                        string sendStr = (paramValue as string);
                        if (sendStr != null)
                        {
                            Write(sendStr);
                        }
                        else
                        {
                            // A byte array is sent raw in full; a value of any other type is not
                            // sent and the result stays Success.
                            byte[] sendBytes = paramValue as byte[];
                            if (sendBytes != null)
                            {
                                Write(sendBytes, 0, sendBytes.Length);
                            }
                        }
                    }
                    else
                    {
                        resultEnum = ParamResultEnum.NotOpened;
                    }
                    break;
                case DeviceParameterEnum.ClearCache:
                    // The count is unboxed here, but ClearCache does not use it.
                    int clearCount = (int)paramValue;
                    ClearCache(clearCount);
                    // Listeners get a Reset notification with no payload after both buffers are
                    // emptied.
                    base.Raise(DeviceDataTypeEnum.Reset,null);
                    break;
                default:
                    resultEnum = ParamResultEnum.InvalidParam;
                    break;
            }
            // isSuccess marks the sets that take effect while the port is open: a write, the
            // connect switch and a cache clear. Any other parameter that succeeds while the port
            // is open was ignored, so it is reported as CommunicationError.
            isSuccess = paramName == DeviceParameterEnum.WriteData
                || paramName == DeviceParameterEnum.SerialPortStart
                || paramName == DeviceParameterEnum.ClearCache;
            // Example: setting BaudRate to 9600 while connected leaves _baudRate unchanged and
            // returns CommunicationError; the same call while closed stores 9600 and returns
            // Success.
            if (resultEnum == ParamResultEnum.Success && IsConnected && !isSuccess)
            {
                resultEnum = ParamResultEnum.CommunicationError;
            }
            return resultEnum;
        }

        /// <summary>
        /// 发送字符串数据
        /// </summary>
        /// <param name="strValue">要发送的字符串</param>
        private void Write(string strValue)
        {
            // The debug log is written before the lock is taken, so logging does not hold up the
            // receive handler.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.VisionDevice, Name, $"ProtName={_portName} WriteData={strValue}");
            }
            // The lock serializes writes with the receive handler and with InnerStop, which
            // replaces _serialPort.
            lock (_lock)
            {
                _serialPort.Write(strValue);
            }
        }

        /// <summary>
        /// 发送字节数据
        /// </summary>
        /// <param name="buffer">发送缓冲区</param>
        /// <param name="offset">偏移量</param>
        /// <param name="count">长度</param>
        private void Write(byte[] buffer, int offset, int count)
        {
            if (InstanceLogBase.IsDebugEnable)
            {
                // Bytes are logged as hex separated by spaces.
                RunningLog.WriteDebug(VPModule.VisionDevice, Name, $"ProtName={_portName} WriteData={buffer.ToHexString(" ")}");
            }
            lock (_lock)
            {
                _serialPort.Write(buffer, offset, count);
            }
        }

        /// <summary>
        /// 内部启动方法
        /// 打开串口并注册数据接收事件
        /// </summary>
        /// <returns>是否打开成功</returns>
        private bool InnerStart()
        {
            // Closing first means a second start detaches and closes the previous port before a
            // new one is built; with no port it only logs and sets the state.
            InnerStop();
            // IsConnected stays false until Open succeeds.
            _connectionState = ConnectionStateEnum.Connecting;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.VisionDevice, Name, $"SerialPort Starting Open PortName={_portName} BaudRate={_baudRate},DataBits={_dataBits},StopBits={_stopBits}");
            }
            try
            {
                // A new SerialPort is built on each start from the fields that OnSetParamValue
                // stored while the port was closed.
                _serialPort = new SerialPort();
                _serialPort.BaudRate = _baudRate;
                _serialPort.DataBits = _dataBits;
                _serialPort.StopBits = _stopBits;
                _serialPort.Parity = _parity;
                _serialPort.PortName = _portName;
                _serialPort.DtrEnable = _dtr;
                // Open, or any of the property setters above, can throw, for example on an unknown
                // or busy port or on data bits outside what SerialPort allows; the catch below
                // handles all of these.
                _serialPort.Open();
                // The handler is attached only after a successful Open, so no receive event is
                // tied to a port that failed to open.
                _serialPort.DataReceived += OnSerialPortDataReceived;
                _connectionState = ConnectionStateEnum.Connected;
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.VisionDevice, Name, $"SerialPort Starting Opened PortName={_portName} BaudRate={_baudRate},DataBits={_dataBits},StopBits={_stopBits}");
                }
                return true;
            }
            catch (Exception ex)
            {
                // The unopened port object stays in _serialPort until the next InnerStop, which
                // detaches and drops it.
                _connectionState = ConnectionStateEnum.Disconnected;
                _lastErrorMsg = ex.Message;
                RunningLog.WriteError(VPModule.VisionDevice, "SerialPort", Name, "0x0070001B", $" Ex:{ex}");
                return false;
            }
        }

        /// <summary>
        /// 串口数据接收事件处理函数
        /// </summary>
        private void OnSerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // The serial event arrives on a pool thread. The lock keeps the cache, _readData and
            // _index consistent with writes and with reads of ReceiveData, and with a stop: an
            // event that gets the lock after the port was closed or replaced finds no open port
            // and returns.
            lock (_lock)
            {
                // An event that gets the lock after a stop, or after a restart replaced the port,
                // finds no open port and returns.
                if (_serialPort == null || !_serialPort.IsOpen)
                {
                    return;
                }
                string data;
                // Only the bytes pending at this moment are read; a later chunk arrives in a later
                // event.
                byte[] readBuffer = new byte[_serialPort.BytesToRead];
                _serialPort.Read(readBuffer, 0, readBuffer.Length);
                // ASCII decoding turns bytes above 0x7F into '?', and trailing NUL characters are
                // trimmed.
                data = Encoding.ASCII.GetString(readBuffer).TrimEnd('\0');
                if (IsLogSerialPortReceivedData)
                {
                    RunningLog.WriteInfo(VPModule.VisionDevice, Name, "SerialPort ReceiveData [" + _portName + "] Data=" + data);
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.VisionDevice, Name, $"ReceiveData:{data}");
                }
                // DataArrived gets each raw chunk before line assembly, so its listeners see text
                // split wherever the driver split it.
                _serialPortDevice?.RaiseDataArrived(new DataArrivedEventArgs(data));
                // The partial line left by the previous event is prepended so that a line split
                // across events is rebuilt.
                data = _cacheMessage + data;
                if (data.Contains('\r') || data.Contains('\n'))
                {
                    // CR and CRLF both become LF: "\r\n" turns into "\n\n", and the next Replace
                    // collapses that to "\n".
                    data = data.Replace("\r", "\n");
                    data = data.Replace("\n\n", "\n");
                    // Example: cache "AB" and chunk "C\r\nDE" give "ABC\nDE", which splits into
                    // ["ABC","DE"]; the text does not end in '\n', so "DE" is cached and only
                    // "ABC" is raised.
                    string[] readStrs = data.Split('\n');
                    int length = readStrs.Length;
                    // The text is non-empty here because it contains a line break, so indexing its
                    // last character is valid.
                    if (data[data.Length - 1] == '\n')
                    {
                        _cacheMessage = string.Empty;
                    }
                    else
                    {
                        // The last piece has no line end yet, so it is kept for the next event and
                        // not raised.
                        _cacheMessage = readStrs[readStrs.Length - 1];
                        length--;
                    }
                    for (int i = 0; i < length; i++)
                    {
                        string str = readStrs[i];
                        // Empty pieces, which blank lines produce, are skipped and raise nothing.
                        if (!string.IsNullOrEmpty(str) && str != "\n")
                        {
                            // ReadData returns only the most recent complete line; earlier lines
                            // from the same chunk are overwritten.
                            _readData = str;
                            // The index is incremented before each raise, so with its start value
                            // of 1 the first line gets index 2; after int.MaxValue it wraps to 1
                            // instead of overflowing.
                            if (_index == int.MaxValue)
                            {
                                _index = 1;
                            }
                            else
                            {
                                _index++;
                            }
                            // Handlers run while _lock is held, so writes from other threads wait
                            // until they return.
                            _serialPortDevice.RaiseDataReceivedEvent(new DataReceivedEventArgs((object)str, _index));
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.VisionDevice, Name, $"RaiseDataReceivedEvent:{str},Index={_index}");
                            }
                        }
                    }
                }
                else
                {
                    // With no line end yet, the whole joined text waits in the cache for the next
                    // chunk.
                    _cacheMessage = data;
                    if (_cacheMessage.Length >= 4096)
                    {
                        // At 4096 or more characters without a line break, the cached text is
                        // logged as an error and then discarded.
                        RunningLog.WriteError(VPModule.VisionDevice, "SerialPort", Name, "0x0070001C", $" Cache 4096 byyte is full, clear data:{_cacheMessage}");
                        _cacheMessage = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 内部停止方法
        /// 关闭串口连接并释放资源
        /// </summary>
        private void InnerStop()
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.VisionDevice, Name, "Starting Closed");
            }
            // IsConnected is already false in the Closing state, so setters accept new values
            // while the port shuts down.
            _connectionState = ConnectionStateEnum.Closing;
            // The port is closed and dropped under the receive handler's lock, so a receive that
            // is under way finishes first. The handler is detached before Close, so no new
            // DataReceived is raised for this port.
            lock (_lock)
            {
                // The port can be null if no start has been made yet or a stop has already run.
                if (_serialPort != null)
                {
                    _serialPort.DataReceived -= OnSerialPortDataReceived;
                    if (_serialPort.IsOpen)
                    {
                        _serialPort.Close();
                    }
                }
                // The field is cleared even when no port existed, so the receive guard and the
                // next start both see no port.
                _serialPort = null;
            }
            // Disconnected is set after the lock is released, whether or not a port existed.
            _connectionState = ConnectionStateEnum.Disconnected;
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.VisionDevice, Name, "Closed");
            }
        }

        /// <summary>
        /// 清空缓存
        /// </summary>
        /// <param name="port">端口号（串口模式下无效）</param>
        private void ClearCache(int port = 0)
        {
            // The port argument is not used; both buffers are reset, so ReadData returns an empty
            // string until the next complete line arrives.
            _cacheMessage = string.Empty;
            _readData = string.Empty;
        }
    }
}

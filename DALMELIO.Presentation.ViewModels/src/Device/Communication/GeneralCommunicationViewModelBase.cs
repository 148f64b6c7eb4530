/*
 * Backs a general device communication panel. It sends typed text or hex to the device, either
 * once or repeatedly on a dispatcher timer, and shows sent and received data in a capped text log.
 * Device DataArrived and DataSended events format each entry and add it to a locked StringBuilder.
 * A second timer drains that buffer into DataMessage, so the UI is updated at most about once per
 * update interval rather than once per message. Send and receive counters use Interlocked. Both
 * device event handlers are detached in OnClean.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Utilities;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Device.Communication;

namespace DALMELIO.Presentation.ViewModels.Device.Communication;

public class GeneralCommunicationViewModelBase : CommunicationViewModelBase
{
    #region Field

    /// <summary>
    /// Upper bound on the number of log entries kept in DataMessage; the static constructor can
    /// replace the default of 50 from configuration. A value of -1 means no cap, and 0 is treated
    /// as 1.
    /// </summary>
    protected static readonly int _MaxNumOfMessagesShowOnUI = 50;

    /// <summary>
    /// Every chunk shown in DataMessage, kept so the log can be rebuilt from the newest entries
    /// once the cap is exceeded.
    /// </summary>
    private readonly List<string> _messages = new();

    /// <summary>
    /// Drives loop sending; it is one-shot in practice, because the tick handler stops it before
    /// each send and restarts it afterwards.
    /// </summary>
    private IDispatcherTimer _timer;
    private int _interval = 1000;
    private readonly int _minInterval = 100;
    private readonly int _maxInterval = 10000;
    private bool _isLoopSend;
    private bool _hexSend;
    private bool _sendAutoClear;
    private string _sendMessage;
    private int _sendCount;
    private bool _isDisplayAsHex;
    private bool _isDisplayReceiveTime;
    private int _receiveCount;
    private string _dataMessage = string.Empty;
    private bool _isSendMessageInputEnabled = true;
    private bool _isAutoNewline = true;


    /// <summary>
    /// Pending log text, written from device event handlers and drained by OnUpdateDataMessage;
    /// every access goes through _updateDataMsgLock.
    /// </summary>
    private StringBuilder _updateDataMsgSB;
    private IDispatcherTimer _updateDataMsgTimer;
    private int _updateDataMsgInterval = 1000;
    private object _updateDataMsgLock = new object();

    #endregion


    #region Property

    public string SendMessage
    {
        get
        {
            return _sendMessage;
        }
        set
        {
            _sendMessage = value;
            // Clearing the text, manually or by auto-clear, unlocks the input box that loop
            // sending locks.
            if (string.IsNullOrEmpty(_sendMessage))
            {
                IsSendMessageInputEnabled = true;
            }

            SendMessageCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged();
        }
    }

    public bool IsLoopSend
    {
        get
        {
            return _isLoopSend;
        }
        set
        {
            if (_isLoopSend != value)
            {
                _isLoopSend = value;
                // Turning loop mode off stops any pending timed send at once; turning it on only
                // arms the mode, and the timer starts on the next Send command.
                if (!value)
                {
                    _timer.Stop();
                }

                IsSendMessageInputEnabled = true;
                RaisePropertyChanged();
            }
        }
    }

    public bool IsHexSend
    {
        get
        {
            return _hexSend;
        }

        set
        {
            if (_hexSend != value)
            {
                _hexSend = value;
                // Switching mode converts the current text in place. For example, "AB" becomes its
                // UTF-8 hex digits, and switching back decodes them again.
                if (value)
                {
                    SendMessage = ToHexString(_sendMessage);
                }
                else
                {
                    SendMessage = HexStringToString(_sendMessage);
                }
                RaisePropertyChanged();
            }
        }
    }

    public bool IsSendAutoClear
    {
        get { return _sendAutoClear; }
        set
        {
            _sendAutoClear = value;
            RaisePropertyChanged();
        }
    }
    #endregion


    public int Interval
    {
        get { return _interval; }
        set
        {
            if (_interval != value)
            {
                // Clamps to the range 100 to 10000 ms, so 50 becomes 100 and 20000 becomes 10000.
                // The timer is restarted only while loop mode is on, so the new period takes
                // effect immediately.
                int interval = value;
                if (interval < _minInterval)
                {
                    interval = _minInterval;
                }
                else if (interval > _maxInterval)
                {
                    interval = _maxInterval;
                }

                _interval = interval;
                _timer.Stop();
                if (interval > 0)
                {
                    _timer.Interval = TimeSpan.FromMilliseconds(interval);
                }

                if (IsLoopSend)
                {
                    _timer.Start();
                }

                RaisePropertyChanged();
            }
        }
    }

    public string DataMessage
    {
        get { return _dataMessage; }
        set
        {
            _dataMessage = value;
            RaisePropertyChanged();
        }
    }

    public int SendCount
    {
        get { return _sendCount; }
        set
        {
            _sendCount = value;
            RaisePropertyChanged();
        }
    }

    public int ReceiveCount
    {
        get { return _receiveCount; }
        set
        {
            _receiveCount = value;
            RaisePropertyChanged();
        }
    }


    public bool IsAutoNewLine
    {
        get { return _isAutoNewline; }
        set
        {
            _isAutoNewline = value;
            RaisePropertyChanged();
        }
    }

    public bool IsDisplayReceiveTime
    {
        get { return _isDisplayReceiveTime; }
        set
        {
            _isDisplayReceiveTime = value;
            RaisePropertyChanged();
        }
    }
    public bool IsDisplayAsHex
    {
        get { return _isDisplayAsHex; }
        set
        {
            _isDisplayAsHex = value;
            RaisePropertyChanged();
        }
    }

    public bool IsSendMessageInputEnabled
    {
        get { return _isSendMessageInputEnabled; }
        set
        {
            if (_isSendMessageInputEnabled != value)
            {
                _isSendMessageInputEnabled = value;
                RaisePropertyChanged();
            }
        }
    }

    public ButtonCommand ClearReceiveDataCommand { get; }

    public ButtonCommand SaveReceiveDataCommand { get; }

    public ButtonCommand ClearSendMessageCommand { get; }

    public ButtonCommand SendMessageCommand { get; }

    public ButtonCommand ResetCountCommand { get; }

    public EnumChoiceHeaderViewModel EndChar { get; }

    #region Ctor

    static GeneralCommunicationViewModelBase()
    {
        // Configuration override of the log cap, read once per process before any instance exists.
        _MaxNumOfMessagesShowOnUI = ResourceManager.GetValue("Communication", "MaxNumOfMessagesShowOnUI", 50);
    }

    public GeneralCommunicationViewModelBase(IDevice deviceEntity)
        : base(deviceEntity)
    {
        SendMessageCommand = new ButtonCommand("SendMessage", OnSendCommandExecuted, null,
            OnCanSendMessageExecuted)
        {
            Description = "Device.Communication.SendMessage"
        };
        ResetCountCommand = new ButtonCommand("ResetCount",
            OnResetCountCommandExecuted, null)
        {
            Description = "Device.Communication.ResetCount"
        };
        ClearReceiveDataCommand = new ButtonCommand("ClearReceive",
            OnClearReceiveDataCommandEXecuted, null)
        {
            Description = "Device.Communication.ClearReceiveData"
        };
        SaveReceiveDataCommand = new ButtonCommand("SaveReceiveData",
            OnSaveReceiveDataCommandEXecuted, null)
        {
            Description = "Device.Communication.SaveReceiveData"
        };
        ClearSendMessageCommand = new ButtonCommand("ClearSendMessage",
            OnClearSendMessageCommandExecuted, null)
        {
            Description = "Device.Communication.ClearSendData"
        };
        EndChar = new EnumChoiceHeaderViewModel("Device.Communication.EndString", typeof(GeneralCommunicationEndCharEnum), GeneralCommunicationEndCharEnum.None);
        // Both timers are created on the main dispatcher, so their ticks run on the UI thread.
        _timer = ServiceManager.MainDispatcher.CreateTimer(TimeSpan.FromMilliseconds(_interval));
        _timer.Tick += _timer_Tick;

        // These subscriptions are removed in OnClean; the view model must be cleaned to release
        // the device's reference to it.
        Device.DataArrived += OnCommunication_DataArrived;
        Device.DataSended += OnCommunication_DataSended;

        DebugVm.IsVisible = false;

        // Floored at 1000 ms, so a smaller configured value still gives one UI refresh per second.
        _updateDataMsgInterval = Math.Max(ResourceManager.GetValue("Communication", "MessageUpdateInterval", 1000), 1000);
        _updateDataMsgSB = new StringBuilder();
        _updateDataMsgTimer = ServiceManager.MainDispatcher.CreateTimer(TimeSpan.FromMilliseconds(_updateDataMsgInterval));
        _updateDataMsgTimer.Tick += OnUpdateDataMessage;
    }
    #endregion

    /// <summary>
    /// Stopping before SendData keeps a slow send from overlapping the next tick. On failure the
    /// error is logged and loop mode is switched off, which ends the loop. Otherwise the timer
    /// restarts only while looping and the message is non-empty.
    /// </summary>
    private void _timer_Tick(object sender, EventArgs e)
    {
        _timer.Stop();
        try
        {
            SendData();
        }
        catch (Exception ex)
        {
            RunningLog.WriteError(VPModule.Communication, "Communication", "0x00450057", "Data send failed with ex: " + ex.Message + ".");
            IsLoopSend = false;
        }
        if (IsLoopSend && !string.IsNullOrEmpty(_sendMessage))
        {
            _timer.Start();
        }
    }

    protected virtual void OnClearSendMessageCommandExecuted(object obj)
    {
        SendMessage = string.Empty;
    }

    protected virtual void OnSaveReceiveDataCommandEXecuted(object obj)
    {
        var filter = "Txt files (*.txt)|*.txt";
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "Receive.txt");
        // Suggests Receive.txt on the desktop and writes the whole visible log only when the
        // dialog returns true.
        if (DialogUtilities.SaveFile(ref path, filter) == true)
        {
            using var sw = File.CreateText(path);
            sw.Write(DataMessage);
        }
    }

    protected virtual void OnClearReceiveDataCommandEXecuted(object obj)
    {
        // Both the text and the entry list are cleared, so the next trim does not bring back old
        // entries.
        DataMessage = string.Empty;

        _messages.Clear();
    }

    protected virtual void OnResetCountCommandExecuted(object obj)
    {
        ResetSendCount();
        ResetReceiveCount();
    }

    protected void ResetReceiveCount()
    {
        // Interlocked keeps the counters consistent when device events update them concurrently
        // with a reset. The backing field is changed directly, so the notification is raised by
        // hand.
        Interlocked.Exchange(ref _receiveCount, 0);
        RaiseReceiveCount();
    }

    protected void IncreaseReceiveCount()
    {
        Interlocked.Increment(ref _receiveCount);
        RaiseReceiveCount();
    }

    protected void RaiseReceiveCount()
    {
        RaisePropertyChanged(nameof(ReceiveCount));
    }

    protected void ResetSendCount()
    {
        Interlocked.Exchange(ref _sendCount, 0);
        RaiseSendCount();
    }

    protected void IncreaseSendCount()
    {
        Interlocked.Increment(ref _sendCount);
        RaiseSendCount();
    }

    protected void RaiseSendCount()
    {
        RaisePropertyChanged(nameof(SendCount));
    }

    protected virtual void OnSendCommandExecuted(object obj)
    {
        // Loop mode locks the input and turns off auto-clear. Auto-clear would empty the message
        // after the first send, and the tick handler stops looping on an empty message.
        if (IsLoopSend)
        {
            IsSendMessageInputEnabled = false;
            IsSendAutoClear = false;
            _timer.Start();
        }

        try
        {
            // In loop mode the first message goes out immediately, and the timer sends the next
            // one after Interval. An exception here is caught; later sends from the timer are
            // caught in the tick handler, which logs them and ends the loop.
            SendData();
        }
        catch (Exception ex)
        {
            RunningLog.WriteError(VPModule.Communication, "Communication", "0x00450057", "Data send failed with ex: " + ex.Message + ".");
            var msgbox = ServiceManager.Instance.GetService<DALMELIO.Infrastructure.MessageService.IMessageBoxService>();
            if (msgbox != null)
            {
                // One specific parse-failure message text is replaced by a translated resource
                // message; any other exception text is shown as is.
                msgbox.ShowMessageBox("Error", ex.Message == "未能找到任何可识别的数字。" ? TranslateHelper.Translate("0x004F004C") : ex.Message, MessageBoxButtonEnum.OK);
            }
        }
    }

    protected virtual bool OnCanSendMessageExecuted(object arg)
    {
        return true;
    }

    protected override void DoMount()
    {
        base.DoMount();
        IsSendMessageInputEnabled = true;
    }

    /// <summary>
    /// Receive count rises once per DataArrived event, regardless of how many bytes the event
    /// carries.
    /// </summary>
    private void OnCommunication_DataArrived(object sender, DataArrivedEventArgs e)
    {
        var msg = GetFormatMessage(e);
        UpdateDataMessage(msg);
        IncreaseReceiveCount();
    }

    protected override void DoUnmount()
    {
        base.DoUnmount();
        // Only the timer is stopped; IsLoopSend keeps its value while unmounted.
        _timer.Stop();
    }

    public override void UpdateControlState()
    {
        SendMessageCommand.RaiseCanExecuteChanged();
        base.UpdateControlState();
    }

    /// <summary>
    /// Builds "[time]data": the brackets stay empty when timestamps are off. For example, received
    /// "OK" with time and hex off and auto newline on gives "[]OK" followed by a newline.
    /// </summary>
    protected virtual string GetFormatMessage(DataArrivedEventArgs e)
    {
        var sb = new StringBuilder();
        sb.Append("[");
        if (IsDisplayReceiveTime)
        {
            sb.Append(e.DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
        }
        sb.Append("]");
        string data = e.Data;
        if (IsDisplayAsHex)
        {
            sb.Append(data.ToHexString());
        }
        else
        {
            sb.Append(data);
        }
        if (IsAutoNewLine)
        {
            sb.AppendLine();
        }
        return sb.ToString();
    }

    /// <summary>
    /// Sent entries are tagged "[&lt;timestamp&gt;  Send]" or "[Send]" and always end with a
    /// newline, unlike received entries, which depend on IsAutoNewLine.
    /// </summary>
    protected void AddSendDataToDataMessage(string msg)
    {
        var sb = new StringBuilder();
        sb.Append("[");
        if (IsDisplayReceiveTime)
        {
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            sb.Append("  ");
        }
        sb.Append("Send]");
        if (IsDisplayAsHex)
        {
            sb.AppendLine(msg.ToHexString());
        }
        else
        {
            sb.AppendLine(msg);
        }
        UpdateDataMessage(sb.ToString());
    }

    /// <summary>
    /// Byte payloads are always shown as hex, whatever IsDisplayAsHex says.
    /// </summary>
    protected void AddSendDataToDataMessage(byte[] msg)
    {
        var sb = new StringBuilder();
        sb.Append("[");
        if (IsDisplayReceiveTime)
        {
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            sb.Append("  ");
        }
        sb.Append("Send]");
        sb.AppendLine(StringExtension.ToHexString(msg));
        UpdateDataMessage(sb.ToString());
    }

    /// <summary>
    /// Runs on each tick of the update timer. It takes and clears the pending buffer and stops the
    /// timer under the lock, so text added afterwards restarts the timer for the next batch.
    /// </summary>
    private void OnUpdateDataMessage(object sender, EventArgs e)
    {
        string msg = string.Empty;
        lock (_updateDataMsgLock)
        {
            msg = _updateDataMsgSB.ToString();
            _updateDataMsgSB.Clear();
            _updateDataMsgTimer.Stop();
        }
        if (ServiceManager.MainDispatcher.CheckAccess())
        {
            UpdateDataMessageOnUI(msg);
        }
        else
        {
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Normal, UpdateDataMessage, msg);
        }
    }


    /// <summary>
    /// Appends under the lock and starts the update timer. Each chunk gets an extra "\n", and many
    /// chunks collapse into one UI update per interval.
    /// </summary>
    protected void UpdateDataMessage(string msg)
    {
        lock (_updateDataMsgLock)
        {
            _updateDataMsgTimer.Start();
            _updateDataMsgSB.Append(msg).Append("\n");
        }
    }

    /// <summary>
    /// Appends cheaply until the entry count reaches max + 10, then trims to the newest max entries
    /// and rebuilds the text. With max 50, entries 1 to 59 are appended; the 60th triggers a trim
    /// back to 50. This spreads the rebuild cost over ten messages.
    /// </summary>
    private void UpdateDataMessageOnUI(string msg)
    {
        int max = _MaxNumOfMessagesShowOnUI;
        if (max == 0)
        {
            max = 1;
        }
        _messages.Add(msg);
        if (max == -1 || _messages.Count < max + 10)
        {
            DataMessage = _dataMessage + " " + msg;
        }
        else
        {
            _messages.RemoveRange(0, _messages.Count - max);
            var sb = new StringBuilder();
            foreach (string s in _messages)
            {
                sb.Append(s);
            }
            DataMessage = sb.ToString();
        }
    }

    protected string ToHexString(string data)
    {
        if (string.IsNullOrEmpty(data))
        {
            return string.Empty;
        }
        else
            return data.ToHexString(Encoding.UTF8);
    }

    /// <summary>
    /// Keeps only ASCII letters and digits, then drops g–z and G–Z so that only hex digits remain.
    /// For example, "4A 4b-zz" becomes "4A4b" before UTF-8 decoding.
    /// </summary>
    protected string HexStringToString(string data)
    {
        string regex = "[A-Za-z0-9]";
        string filteredStr = string.Empty;

        foreach (Match m in System.Text.RegularExpressions.Regex.Matches(data, regex))
        {
            filteredStr = string.Format("{0}{1}", filteredStr, m);
        }
        filteredStr = Regex.Replace(filteredStr, ("[ghijklmnopqrstuvwxyzGHIJKLMNOPQRSTUVWXYZ]"), string.Empty, RegexOptions.Compiled);

        return filteredStr.HexStringToString(Encoding.UTF8);
    }
    #region Send

    /// <summary>
    /// Send data to device
    /// </summary>
    protected virtual void SendData()
    {
        // An empty message sends nothing and, in loop mode, makes the tick handler stop looping.
        if (string.IsNullOrEmpty(_sendMessage))
        {
            return;
        }
        string msg = SendMessage;
        string endStr = GetEndString();
        int writePort = GetWriteDataPort();
        // In hex mode the end string is appended as ASCII bytes after the parsed bytes; in text
        // mode it is concatenated to the string. The counters and log are updated later by the
        // DataSended event, not here.
        if (IsHexSend)
        {
            var byteMsg = msg.HexStringToByte();
            if (!string.IsNullOrEmpty(endStr))
            {
                var endByte = Encoding.ASCII.GetBytes(endStr);
                var newbyteMsg = new byte[byteMsg.Length + endByte.Length];
                byteMsg.CopyTo(newbyteMsg, 0);
                endByte.CopyTo(newbyteMsg, byteMsg.Length);
                byteMsg = newbyteMsg;
            }
            Device.WriteData(byteMsg, writePort);
        }
        else
        {
            msg += endStr;
            Device.WriteData(msg, writePort);
        }
        if (IsSendAutoClear)
        {
            SendMessage = string.Empty;
        }
    }

    /// <summary>
    /// Port index passed to WriteData; 0 unless a subclass overrides it.
    /// </summary>
    protected virtual int GetWriteDataPort()
    {
        return 0;
    }

    protected string GetEndString()
    {
        return GeneralCommunicationEndCharHelper.GetEndString((GeneralCommunicationEndCharEnum)EndChar.SelectedItem.Value);
    }

    private void OnCommunication_DataSended(object sender, DataSendedEventArgs e)
    {
        AddSendDataToDataMessage(e);
    }

    /// <summary>
    /// Only successful sends whose data is a string or byte array are logged and counted; other
    /// payload types are ignored.
    /// </summary>
    private void AddSendDataToDataMessage(DataSendedEventArgs e)
    {
        if (e.IsSuccess)
        {
            if (e.Data is string str)
            {
                AddSendDataToDataMessage(str);
                IncreaseSendCount();
            }
            else
            {
                if (e.Data is byte[] vs)
                {
                    AddSendDataToDataMessage(vs);
                    IncreaseSendCount();
                }
            }
        }
    }
    #endregion

    protected override void OnDeviceVistorDataCallback(DeviceDataMessage e)
    {
        base.OnDeviceVistorDataCallback(e);
    }

    protected override void OnClean()
    {
        base.OnClean();

        Device.DataArrived -= OnCommunication_DataArrived;
        Device.DataSended -= OnCommunication_DataSended;
    }
}

/*
 * Routes lighting commands to a serial or TCP pipe and watches TCP links for loss. The constructor
 * builds the pipe with CreateReadWrite and creates an idle timer. Connect pushes the current
 * settings into the pipe through Config and opens it; for a TCP pipe that answers a ping, it also
 * starts the timer as a watchdog. Each tick either pings to renew _lastHealthTime or, after
 * LightConnectCheckTimeout without success, disconnects, drops the matching LampHelper entries and
 * raises ConnectionLostEvent. SendCmd can check the link first, then runs OnSendCmd under _locker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using System.Threading;
using System.Net.NetworkInformation;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public abstract class LightConnectorBase : DeviceConnectorBase, ILightConnector
    {
        /// <summary>
        /// Serializes OnSendCmd so two commands never interleave on the pipe; the link check in
        /// SendCmd runs outside this lock.
        /// </summary>
        private readonly object _locker = new object();
        private IReadWritePipe _readWrite;
        private Timer _timer;

        /// <summary>
        /// Set while SendCmd handles a lost link. While it is true, a timer tick only refreshes
        /// _lastHealthTime, and Connect does not start the timer.
        /// </summary>
        public bool _controlReConnect;
        /// <summary>
        /// Starts at MaxValue so that DateTime.Now minus it is negative, which keeps the timeout
        /// check from firing before Connect stamps a real time.
        /// </summary>
        public DateTime _lastHealthTime = DateTime.MaxValue;
        /// <summary>
        /// Shared by the timer checks and SendCmd, each sending with a 500 ms timeout; Connect uses
        /// its own Ping.
        /// </summary>
        public Ping _ping;
        public LightModelEnum Model { get; }

        public LightCommunicationProtocolEnum Protocol { get; }
        protected IReadWritePipe ReadWrite => _readWrite;

        /// <summary>
        /// Milliseconds without a successful ping before the watchdog declares the link lost. It is
        /// fixed at 5000 by the constructor but can be set afterwards.
        /// </summary>
        public int LightConnectCheckTimeout { get; set; }

        /// <summary>
        /// Timer period, read from the "Light" resources with a default of 2000. Example: the link
        /// is healthy at t=0, the ticks at 2000 and 4000 fail, and the tick at 6000 sees 6000 &gt;
        /// 5000 and disconnects.
        /// </summary>
        public int LightConnectCheckInterval { get; set; }

        /// <summary>
        /// When true, SendCmd stops the timer and pings a TCP controller before every command.
        /// </summary>
        public bool LightReConnectCheckWhenWrite { get; set; }

        public event EventHandler<EventArgs> ConnectionLostEvent;

        /// <summary>
        /// Raised on the caller's thread from inside SendCmd. ConnectionLostEvent is raised from
        /// the timer callback instead.
        /// </summary>
        public event EventHandler<EventArgs> ConnectionLostEventSync;

        public LightConnectorBase(LightModelEnum model, LightCommunicationProtocolEnum protocol)
        {
            this.Model = model;
            this.Protocol = protocol;
            // CreateReadWrite is virtual and called from this constructor, so an override runs
            // before the derived constructor body and must not depend on fields set there.
            this._readWrite = this.CreateReadWrite();
            this.LightConnectCheckTimeout = 5000;
            this.LightConnectCheckInterval = ResourceManager.GetValue("Light", "LightConnectCheckInterval", 2000);
            this.LightReConnectCheckWhenWrite = ResourceManager.GetValue("Light", "LightReConnectCheckWhenWrite", false);
            this._ping = new Ping();
            // Infinite due time and period keep the timer idle until Connect starts it.
            this._timer = new Timer(OnTimerCallBack, null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        protected virtual IReadWritePipe CreateReadWrite()
        {
            // Serial protocols get a SerialPipe and anything else yields null here. With no pipe,
            // Connect returns false unless an override supplies one.
            if (LightHelper.IsSerialPortProtocol(this.Protocol))
            {
                return new SerialPipe();
            }
            return null;
        }

        protected virtual void Config()
        {
            // Copies port and address settings from the connector into the pipe; Connect calls
            // this every time, so changed settings apply on each reconnect.
            if (this._readWrite is SerialPipe sp)
            {
                sp.SerialPortInni(this.PortName, this.BaudRate, this.DataBits, this.StopBits, this.Parity);
            }
            else if (this._readWrite is TcpPipe tp)
            {
                tp.NetInni(this.Ip, this.Port);
            }
        }

        public override bool Connect()
        {
            if (this._readWrite != null)
            {
                this.Config();
            }

            if (this._readWrite is SerialPipe sp)
            {
                return sp.Open();
            }
            else if (this._readWrite is TcpPipe tp)
            {
                // A 500 ms ping gates the TCP open, so an unreachable host returns false without
                // calling tp.Open.
                Ping ping = new Ping();
                if (ping.Send(this.Ip, 500).Status == IPStatus.Success)
                {
                    bool isConnected = tp.Open();

                    // The watchdog starts only after a successful open and not while SendCmd is
                    // recovering. The interval serves as both the first delay and the period.
                    if (isConnected && !_controlReConnect)
                    {
                        _timer.Change(this.LightConnectCheckInterval, this.LightConnectCheckInterval);
                        // Stamps the health time so the first timeout is measured from this
                        // connect rather than from MaxValue.
                        _lastHealthTime = DateTime.Now;
                    }
                    return isConnected;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public override void DisConnect()
        {
            // Closes the pipe and stops the watchdog; the pipe and timer objects stay alive for a
            // later Connect.
            this._readWrite?.Close();
            this._timer?.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        protected void Write(string cmd)
        {
            // With no pipe, the command is skipped without any error.
            this._readWrite?.Write(cmd);
        }

        protected void Write(byte[] cmd)
        {
            this._readWrite?.Write(cmd);
        }
        protected virtual ILightRunResult SetChannelIntensity(LightChannelIndexEnum channel, int channelIntensity)
        {
            if (this._readWrite is ILightPipe lp)
            {
                // The intensity is narrowed to a byte, so callers should keep it within 0–255.
                return lp.SetLight(channel, (byte)channelIntensity);
            }
            else
            {
                return new LightRunResult(false, "Light controller is not implement interface ILightPipe");
            }
        }

        protected virtual ILightRunResult SetChannelsIntensity(LightChannelIndexEnum[] channels, byte[] channelIntensitys)
        {
            // Channels and intensities are parallel arrays, and channelIntensitys must be at least
            // as long as channels. Every channel is attempted even after an earlier one fails.
            List<ILightRunResult> reList = new List<ILightRunResult>();
            int i = 0;
            for (i = 0; i < channels.Length; i++)
            {
                reList.Add(this.SetChannelIntensity(channels[i], channelIntensitys[i]));
            }
            // An empty channel array passes TrueForAll and reports success.
            if (reList.TrueForAll(x => x.IsSuccess))
            {
                return new LightRunResult(true);
            }
            StringBuilder sb = new StringBuilder();

            for (i = 0; i < reList.Count; i++)
            {
                if (!reList[i].IsSuccess)
                {
                    // Each failure adds text such as "Channel 2 set intensity=80
                    // Failed,Msg:<error>;", so the message lists every failed channel in order.
                    sb.Append(string.Format("Channel {0} set intensity={1} Failed,Msg:{2};", (int)channels[i], channelIntensitys[i], reList[i].ErrorMsg));
                }
            }
            return new LightRunResult(false, sb.ToString());
        }

        public ILightRunResult SendCmd(LightCommandInfo cmdInfo)
        {
            if (this.LightReConnectCheckWhenWrite)
            {
                _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                // Only a TCP pipe is checked; other pipes go straight to sending.
                if (_readWrite is TcpPipe tp)
                {
                    bool isLinkOk = this.CheckLinkState();
                    if (!isLinkOk)
                    {
                        // Raised before the handlers run, so a timer tick during recovery cannot
                        // declare loss a second time, and a Connect made by those handlers does
                        // not start the timer.
                        _controlReConnect = true;
                        OnConnectionLostSync();
                        // This second ping only chooses the error text; in both branches the
                        // command is not sent and the flag is cleared.
                        if (_ping.Send(this.Ip, 500).Status != IPStatus.Success)
                        {
                            _controlReConnect = false;
                            return new LightRunResult(false, "Light tcp write failed due to lost connection,reconnect failed.");
                        }
                        else
                        {
                            _controlReConnect = false;
                            return new LightRunResult(false, "Light tcp write failed due to lost connection.");
                        }
                    }
                }
            }
            lock (_locker)
            {
                return OnSendCmd(cmdInfo);
            }
        }

        protected virtual ILightRunResult OnSendCmd(LightCommandInfo cmdInfo)
        {
            // The base handles only SetChannelIntensity; SetSpMode and every other command get an
            // unsupported result unless an override handles them first.
            switch (cmdInfo.Cmd)
            {
                case LightCommandEnum.SetChannelIntensity:
                    if (cmdInfo is MultiLightCommandInfo cmd)
                    {
                        // A MultiLightCommandInfo must carry a byte[] Value; any other type makes
                        // this cast throw InvalidCastException.
                        return this.SetChannelsIntensity(cmd.ChannelIndexs, (byte[])cmd.Value);
                    }
                    else
                    {
                        // Convert.ToInt32 accepts boxed numbers or numeric strings, and
                        // ChannelIndex selects the channel.
                        return this.SetChannelIntensity(cmdInfo.ChannelIndex, Convert.ToInt32(cmdInfo.Value));
                    }
                case LightCommandEnum.SetSpMode:
                default:
                    return new LightRunResult(false, string.Format("Not support Light Cmd {0}", cmdInfo.Cmd));
            }
        }

        void OnTimerCallBack(object state)
        {
            if (!_controlReConnect)
            {
                // Elapsed time since the last successful ping is compared with the timeout; before
                // Connect sets the stamp, MaxValue keeps the difference negative.
                if ((DateTime.Now - _lastHealthTime).TotalMilliseconds > this.LightConnectCheckTimeout)
                {
                    _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
                    DisConnect();
                    // Removes every registered lamp matching this model, protocol, IP and port
                    // before listeners hear about the loss.
                    var lamps = LightControllerBase.LampHelper.FindOpenedLamp(this.Model, this.Protocol, this.Ip, this.Port);
                    foreach (var lamp in lamps)
                    {
                        LightControllerBase.LampHelper._lampInfos.Remove(lamp);
                    }
                    // Raised last, after the pipe is closed and the lamps are removed, on the
                    // timer's thread-pool thread.
                    OnConnectionLost();
                }
                else
                {
                    this.CheckLinkState();
                }
            }
            else
            {
                // While SendCmd is recovering, each tick pushes the deadline forward so that a
                // tick right after the flag clears does not time out at once.
                _lastHealthTime = DateTime.Now;
            }
        }

        protected virtual void OnConnectionLost()
        {
            this.ConnectionLostEvent?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnConnectionLostSync()
        {
            this.ConnectionLostEventSync?.Invoke(this, EventArgs.Empty);
        }

        public virtual bool CheckLinkState()
        {
            // A success renews the health time; a failure leaves it alone, so the elapsed time
            // grows toward the timeout.
            if (this._ping.Send(this.Ip, 500).Status == IPStatus.Success)
            {
                this._lastHealthTime = DateTime.Now;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Holds one light command: the command kind, an untyped Value, and a single ChannelIndex. The
    /// parameterless constructor leaves Cmd at the enum's default.
    /// </summary>
    public class LightCommandInfo
    {
        public LightCommandEnum Cmd { get; set; }

        public object Value { get; set; }

        public LightChannelIndexEnum ChannelIndex { get; set; }

        public LightCommandInfo()
        {
        }

        public LightCommandInfo(LightCommandEnum cmd, object value)
        {
            this.Cmd = cmd;
            this.Value = value;
        }

        public override string ToString()
        {
            string value = string.Empty;
            if (this.Value != null)
            {
                value = this.Value.ToString();
            }
            else
            {
                value = "<Null>";
            }
            // Example output: "(Cmd:SetChannelIntensity,Ch:<channel>,Value:80)", with "<Null>" in
            // place of a null Value.
            return string.Format("(Cmd:{0},Ch:{1},Value:{2})", this.Cmd, this.ChannelIndex, value);
        }
    }

    /// <summary>
    /// Targets several channels: ChannelIndexs pairs by position with a byte[] Value, and OnSendCmd
    /// ignores the inherited ChannelIndex for this type.
    /// </summary>
    public class MultiLightCommandInfo : LightCommandInfo
    {
        public LightChannelIndexEnum[] ChannelIndexs { get; set; }

        public override string ToString()
        {
            string chs = string.Empty;
            if (this.ChannelIndexs != null)
            {
                chs = "Chs:(" + string.Join(", ", this.ChannelIndexs) + ") ";
            }
            string vs = string.Empty;
            if (this.Value != null)
            {
                vs = "Values:(" + PLC.DataHelper.FormatToString(this.Value, ",") + ")";
            }
            string value = chs + vs;
            // When both ChannelIndexs and Value are null, "<Null>" is shown instead of empty text.
            if (string.IsNullOrEmpty(value))
            {
                value = "<Null>";
            }
            return string.Format("(Cmd:{0},{1})", this.Cmd, value);
        }

    }

}

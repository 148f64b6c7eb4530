/*
 * Signal atom that fires when a device reports received data. Validate resolves the device from
 * the setting, and it must run before DoStart, which subscribes to the device's data event; DoStop
 * unsubscribes. Each incoming byte array from a TCP data stream device is written to two outputs
 * and then Trigger is called. Depending on the setting, this happens for any data or only when the
 * buffer starts with an ASCII header. In the header case the header bytes are stripped from
 * DataArray. UserTrigger clears both outputs through the main dispatcher.
 */
using System;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomDataStreamReceived : SignalAtomBase
    {
        /// <summary>
        /// Typed view of Setting, assigned together with it in CreateSetting so the handlers can
        /// read the trigger mode and header without casting.
        /// </summary>
        private AtomDataStreamReceivedSetting _setting;
        /// <summary>
        /// Assigned only in Validate, so it stays null, and DoStart subscribes to nothing, until a
        /// validation has run.
        /// </summary>
        private IDeviceDataReceivedEvent _device;

        protected const string SegDataArray = "DataArray";
        protected const string SegDataArrayDisplayName = "Data Array";
        private const string SegReceiveDataArray = "ReceiveDataArray";
        private const string SegReceiveDataArrayDisplayName = "Receive Data Array";

        protected override void CreateSetting()
        {
            _setting = new AtomDataStreamReceivedSetting();
            Setting = _setting;
        }

        protected override void SetDefaultOutputItems()
        {
            // DataArray carries the payload, with the header removed in MatchHeader mode.
            // ReceiveDataArray always carries the full received buffer.
            AddOutputItem(SegDataArray, true, typeof(byte[]), SegDataArrayDisplayName);
            AddOutputItem(SegReceiveDataArray, true, typeof(byte[]), SegReceiveDataArrayDisplayName);
            base.SetDefaultOutputItems();
        }

        public override void UserTrigger()
        {
            // The outputs are cleared through the main dispatcher and only then does
            // base.UserTrigger run.
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                if (_device != null)
                {
                    if (_device is ITcpDataStream)
                    {
                        // Only TCP data stream devices get their outputs reset, and they are set
                        // to empty arrays rather than null.
                        this.OutputItems.SetValueByName(SegDataArray, new byte[0]);
                        this.OutputItems.SetValueByName(SegReceiveDataArray, new byte[0]);
                    }
                }
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.Procedure, DisplayName, "UserTrigger");
                }
            });
            base.UserTrigger();
        }

        public override void Trigger()
        {
            base.Trigger();
        }

        /// <summary>
        /// Scratch buffer for the payload after the header. It is resized only when the payload
        /// length changes, and a clone is published so the output never shares this array.
        /// </summary>
        private byte[] _dataArray = new byte[1];
        private void OnDataReceivedEvent(object sender, DataReceivedEventArgs e)
        {
            // Holding _triggerLock makes overlapping data events set the outputs and call Trigger
            // one at a time.
            lock (_triggerLock)
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(Core.Enums.VPModule.Procedure, DisplayName, $"DataReceived Command={e.Command},Data={e.Data},Index={e.Index},DataType={e.DataType}");
                }
                // Events carrying any other data type are ignored.
                if (e.DataType == ReceiveDataTypeEnum.DataArray)
                {
                    byte[] buff = (byte[])e.Data;
                    var device = _device as ICommunication;
                    if (_device is ITcpDataStream)
                    {
                        switch (_setting.TriggerTypeTcpStream)
                        {
                            // Any data: the same raw buffer goes to both outputs with no
                            // filtering.
                            case TriggerTypeTcpStream.AnyData:
                                this.OutputItems.SetValueByName(SegReceiveDataArray, buff);
                                this.OutputItems.SetValueByName(SegDataArray, buff);
                                Trigger();
                                if (InstanceLogBase.IsDebugEnable)
                                {
                                    RunningLog.WriteDebug(Core.Enums.VPModule.Procedure, DisplayName, $"DataReceivedEvent triggered by DeviceID={device.Id} DeviceName={device.DisplayName} any data.");
                                }
                                return;
                            case TriggerTypeTcpStream.MatchHeader:
                                // An empty header behaves like AnyData, so every buffer triggers.
                                if (_setting.MatchHeaderStr.Length == 0)
                                {
                                    this.OutputItems.SetValueByName(SegReceiveDataArray, buff);
                                    this.OutputItems.SetValueByName(SegDataArray, buff);
                                    Trigger();
                                    if (InstanceLogBase.IsDebugEnable)
                                    {
                                        RunningLog.WriteDebug(Core.Enums.VPModule.Procedure, DisplayName, $"DataReceivedEvent triggered by DeviceID={device.Id} DeviceName={device.DisplayName} any data due to header is empty.");
                                    }
                                    return;
                                }
                                // Example: header "AB" becomes {0x41,0x42}. A buffer
                                // {0x41,0x42,0x07,0x08} matches, len is 2, and DataArray gets
                                // {0x07,0x08}.
                                byte[] header = Encoding.ASCII.GetBytes(_setting.MatchHeaderStr);
                                // A buffer shorter than the header fails here, and the comparison
                                // loop is skipped.
                                bool result = buff.Length >= header.Length;
                                for (int i = 0; result && i < header.Length; i++)
                                {
                                    if (header[i] != buff[i])
                                    {
                                        result = false;
                                        break;
                                    }
                                }
                                if (result == true)
                                {
                                    // len is 0 when the buffer equals the header exactly, and
                                    // DataArray is then published as an empty array.
                                    int len = buff.Length - header.Length;
                                    if (_dataArray.Length != len)
                                    {
                                        Array.Resize(ref _dataArray, len);
                                    }
                                    Array.Copy(buff, header.Length, _dataArray, 0, len);
                                    this.OutputItems.SetValueByName(SegReceiveDataArray, buff);
                                    this.OutputItems.SetValueByName(SegDataArray, (byte[])_dataArray.Clone());

                                    Trigger();
                                    if (InstanceLogBase.IsDebugEnable)
                                    {
                                        RunningLog.WriteDebug(Core.Enums.VPModule.Procedure, DisplayName, $"DataReceivedEvent triggered by DeviceID={device.Id} DeviceName={device.DisplayName} match header.");
                                    }
                                }
                                // When the header does not match, the outputs keep their previous
                                // values and nothing is triggered.
                                break;
                            default:
                                break;
                        }

                    }

                }
            }
        }

        protected override bool DoStart()
        {
            if (_device != null)
            {
                // Subscribing here means events are only handled between DoStart and DoStop.
                _device.DataReceivedEvent += OnDataReceivedEvent;
            }
            return base.DoStart();
        }

        protected override bool DoStop()
        {
            if (_device != null)
            {
                // Removing the handler stops a stopped atom from writing outputs or triggering on
                // later data.
                _device.DataReceivedEvent -= OnDataReceivedEvent;
            }
            return base.DoStop();
        }

        public override IAtom Clone()
        {
            AtomDataStreamReceived atom = new AtomDataStreamReceived();
            this.DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            bool ret = base.Validate();
            // The device is looked up again on every validation, so a changed DeviceID takes
            // effect here. A device that does not raise data events counts the same as no device.
            _device = _setting.Device as IDeviceDataReceivedEvent;
            if (_device == null)
            {
                string strMessage = string.Format(TranslateHelper.Translate("ErrorList.Build.NoDevice"), DisplayName);
                AppendBuildMessage("0x0046000D", strMessage, InfoType.Error);
                ret = false;
            }
            return ret;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The output type is fixed after loading because the device ID is only known once the
            // setting has been read.
            UpdateReceiveDataType();
        }

        public void UpdateDevice(string id)
        {
            _setting.DeviceID = id;
            // Changing the device immediately refreshes the ReceiveDataArray output type; _device
            // itself is only refreshed at the next Validate.
            UpdateReceiveDataType();
        }

        private void UpdateReceiveDataType()
        {
            // Only TCP data stream devices adjust the output, and a missing ReceiveDataArray
            // output is tolerated by the null-conditional call.
            if (_setting.Device is ITcpDataStream)
            {
                var receivedOutput = this.OutputItems.GetItemByName(SegReceiveDataArray);
                receivedOutput?.ChangeType(typeof(byte[]));
            }
        }
    }
}

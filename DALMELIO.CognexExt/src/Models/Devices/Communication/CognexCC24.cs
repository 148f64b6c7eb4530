/*
 * Wraps a CC24Device communication card as a device that works in one of two modes, chosen by the
 * protocol in CognexCC24Setting when OnInitialize runs: industrial-Ethernet messaging (EtherNet/IP
 * or Profinet) or discrete IO lines. The outgoing Notify and ReadUserData calls first try to
 * reconnect when the status is not Opened. They then call the card, copy the outcome into named
 * BitDataStatusGroup bits and end with one running-log line. Incoming card events are logged and
 * published as DataReceivedEvent under names found in AllCommands. They also set the same bit
 * groups and fill the wait handles that WaitJobId, WaitSoftEventID and WaitReadUserData block on.
 * In discrete IO mode, state-change events are compared with per-line dictionaries seeded at
 * initialization, and only lines that changed raise BitValueChanged.
 */
using System.ComponentModel;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Services.Zalnovio.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core.Times;
using DALMELIO.CognexExt.Models.Atoms;
using Cognex.VisionPro.Comm;
using DeviceBase = DALMELIO.Services.Zalnovio.Device.DeviceBase;

namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    public class CognexCC24 : DeviceBase, ICognexCC24, IIO
    {
        /// <summary>
        /// Created lazily by OnInitialize and disposed and set back to null by OnUnInitialize, so
        /// each new initialization after an uninitialize starts with a fresh card object; the
        /// null-forgiving uses elsewhere rely on initialization having run.
        /// </summary>
        private CC24Device? _cc24Device;
        /// <summary>
        /// Assigned only by CreateSetting; Inputs and Outputs dereference it with the
        /// null-forgiving operator, so they must not be read before the base class has created the
        /// setting.
        /// </summary>
        private CognexCC24Setting? _setting;
        /// <summary>
        /// Substituted by the Wait methods for any timeout below -1; -1 itself passes through
        /// unchanged.
        /// </summary>
        private const int DefaultTimeout = 5000;
        public event EventHandler<DeviceRunningLogEventArgs>? DeviceRunningLog;
        public event EventHandler<DataReceivedEventArgs>? DataReceivedEvent;
        public event EventHandler<IOBitValueChangedEventArgs>? BitValueChanged;
        public event EventHandler<IOBitDisplayNameChangedEventArgs>? BitDisplayNameChanged;
        /// <summary>
        /// These six PC-side groups are views into _pcGroups, assigned by index in InitGroup. The
        /// Notify methods and the card's error events flip their bits, so a display bound to them
        /// shows the last state this class sent or saw.
        /// </summary>
        public BitDataStatusGroup PCSystemStatus { get; private set; }
        public BitDataStatusGroup PCCurrentJobID { get; private set; }
        public BitDataStatusGroup PCEngine0 { get; private set; }
        public BitDataStatusGroup PCEngine1 { get; private set; }
        public BitDataStatusGroup PCEngine2 { get; private set; }
        public BitDataStatusGroup PCEngine3 { get; private set; }
        /// <summary>
        /// The seven PLC-side groups are views into _plcGroups. They are set by the incoming card
        /// events (trigger, job change, soft event, user data, offline request) rather than by
        /// calls from this side.
        /// </summary>
        public BitDataStatusGroup PlcSystemControl { get; private set; }
        public BitDataStatusGroup PlcJobLoadID { get; private set; }
        public BitDataStatusGroup PlcSoftwareEvent { get; private set; }
        public BitDataStatusGroup PlcEngine0 { get; private set; }
        public BitDataStatusGroup PlcEngine1 { get; private set; }
        public BitDataStatusGroup PlcEngine2 { get; private set; }
        public BitDataStatusGroup PlcEngine3 { get; private set; }

        /// <summary>
        /// Each instance gets its own copy of the static AllCommands list, so adding or removing
        /// entries here does not change other instances or the shared list. The event names used in
        /// DataReceivedEvent ("Trigger0", "JobID3", and so on) follow the patterns in that list.
        /// </summary>
        public IList<string> Commands { get; } = new List<string>(AllCommands);
        #region User Data

        /// <summary>
        /// Each handle is filled by a card event handler through SetData and drained by the
        /// matching Wait method, which calls Reset after a successful GetData so the next wait
        /// needs a new event.
        /// </summary>
        private readonly AWaitDataHandle<int> _aWaitJobId = new AWaitDataHandle<int>();
        private readonly AWaitDataHandle<int> _aWaitSoftEventId = new AWaitDataHandle<int>();
        /// <summary>
        /// Holds the channel index of the most recent NewUserData event, not the data itself;
        /// WaitReadUserData reads the memory only after the index matches the requested camera.
        /// </summary>
        private readonly AWaitDataHandle<int> _aWaitNewUserData = new AWaitDataHandle<int>();

        /// <summary>
        /// Filled once by InitGroup and searched by name ("Engine0".."Engine3") in the Notify
        /// methods and event handlers; only those four engine names exist, so a camera index
        /// outside 0..3 finds no group.
        /// </summary>
        private readonly List<BitDataStatusGroup> _pcGroups = new List<BitDataStatusGroup>();
        private readonly List<BitDataStatusGroup> _plcGroups = new List<BitDataStatusGroup>();

        /// <summary>
        /// Keyed by line index and seeded with false for every input and output line in the
        /// discrete IO branch of OnInitialize. The state-change handlers compare against these
        /// entries, so each index reported by the card must have been seeded.
        /// </summary>
        private Dictionary<int, bool> _inputStates = new Dictionary<int, bool>();
        private Dictionary<int, bool> _outputStates = new Dictionary<int, bool>();

        #endregion

        public CognexCC24() : base("CognexCC24")
        {
            // Groups must exist before any event or Notify call can reach the indexers, so they
            // are built in the constructor rather than at initialization.
            InitGroup();
        }

        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CommunicationCognexCC24;
        public override DeviceGroupEnum DeviceGroup => DeviceGroupEnum.Device;
        public override FeatureCodeType FeatureCode => FeatureCodeType.CognexCC24;

        public Type ReceiveDataType => typeof(string);

        /// <summary>
        /// Reflects the line lists that OnInitialize resizes through UpdateInputsOutputs in
        /// discrete IO mode.
        /// </summary>
        public ICollection<IOInfo> Inputs => _setting!.Inputs;

        public ICollection<IOInfo> Outputs => _setting!.Outputs;
        #region Ethernet

        /// <summary>
        /// Indicate that the acquisition has completed, either successfully or to report a failure
        /// </summary>
        /// <param name="camIndex"></param>
        /// <param name="acqID"></param>
        public void NotifyAcquisitionComplete(int camIndex, int acqID)
        {
            // Each Notify method follows the same pattern: reconnect if needed, recheck Status,
            // call the card inside try/catch, and always emit exactly one running-log line
            // whatever the outcome.
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            var info = $"Send NotifyAcqComplete CameraIndex={camIndex},AcqId={acqID}";
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    // The card call happens before the bit update. For a camIndex outside 0..3,
                    // Find returns null, the indexer access throws and the catch logs an error,
                    // even though the notification has already been sent.
                    _cc24Device!.NotifyAcquisitionComplete(camIndex, acqID);

                    var engine = _pcGroups.Find(x => x.Name == $"Engine{camIndex}");
                    // Clearing Trigger Ready here pairs with NotifyAcquisitionReady setting it, so
                    // the bit shows whether the camera may be triggered again.
                    engine[$"Trigger Ready Camera {camIndex}"].Status = false;
                    info += " Success.";
                }
                catch (Exception ex)
                {
                    // The error log receives the full exception text including the stack, while
                    // the running log below only gets ex.Message.
                    var errorInfo = $"{DisplayName} {info} Error.Ex:{ex}";
                    info += " Error.Ex:" + ex.Message;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
        }

        /// <summary>
        /// Acknowledge that the cc24 is ready to receive the next camera trigger
        /// </summary>
        /// <param name="camIndex"></param>
        public void NotifyAcquisitionReady(int camIndex)
        {
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            var info = $"Send NotifyAcquisitionReady CameraIndex={camIndex}";
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    _cc24Device!.NotifyAcquisitionReady(camIndex);

                    var engine = _pcGroups.Find(x => x.Name == $"Engine{camIndex}");
                    // Set only after the card call returns, so a failed call leaves the bit at its
                    // previous value.
                    engine[$"Trigger Ready Camera {camIndex}"].Status = true;
                    info += " Success.";
                }
                catch (Exception ex)
                {
                    var errorInfo = $"{DisplayName} {info} Error.Ex:{ex}";
                    info += " Error.Ex:" + ex.Message;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
        }

        /// <summary>
        /// Indicate on EtherNet/IP that the inspection has been completed 
        /// </summary>
        /// <param name="camIndex"></param>
        /// <param name="acqID"></param>
        /// <param name="inspectionPassed"></param>
        /// <param name="result"></param>
        /// <param name="dataType"></param>
        /// <param name="resultDataOffset">start address if  use cc24 UserData memery</param>
        /// <param name="dataLength"></param>
        /// <param name="resultCode"></param>
        public void NotifyInspectionComplete(int camIndex, int acqID, bool inspectionPassed, string result, string dataType, int resultDataOffset, int dataLength, int resultCode)
        {
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            // The setting's Code picks the text encoding, which is used only for character data in
            // ConvertToBytes.
            var setting = Setting as CognexCC24Setting;
            int offset = resultDataOffset;
            var info = $"Send InspectionComplete,CameraIndex={camIndex},AcqId={acqID},Type={dataType},Result={result},ResultCode={resultCode},DataOffset={resultDataOffset}";
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    var encoding = PLCHelper.GetEncoding(setting!.Code);
                    byte[] data;
                    // ConvertToBytes turns result into big-endian bytes according to dataType. A
                    // parse problem reported through parseResult is only appended to the log, and
                    // the bytes converted so far are still sent. A value that fails Convert throws
                    // instead, and nothing is sent.
                    data = ConvertToBytes(result, dataType, encoding, out var parseResult);
                    if (!string.IsNullOrEmpty(parseResult))
                    {
                        info += " ParseError:" + parseResult + ".";
                    }
                    // The bytes go to the card together with offset, which gives their start
                    // position in the card's user-data memory.
                    _cc24Device!.NotifyInspectionComplete(camIndex, acqID, inspectionPassed, data, offset, resultCode);
                    info += " Success";
                }
                catch (Exception ex)
                {
                    var errorInfo = $"{DisplayName} {info} Error.Ex:{ex}";
                    info += " Error.Ex:" + ex.Message;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
        }

        /// <summary>
        /// Indicates the current job ID to the PLC
        /// </summary>
        /// <param name="jodId"></param>
        public void NotifyJobState(int jodId)
        {
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            var info = "Send NotifyJobState";
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    // The card takes an array of job IDs, so the single ID is wrapped in a
                    // one-element array.
                    _cc24Device!.NotifyJobState(new[] { jodId });
                    info += $" Success.JobID={jodId}";
                }
                catch (Exception ex)
                {
                    var errorInfo = $"{DisplayName} {info} JobID={jodId}. Error.Ex:{ex}";
                    info += $" Error.JobID={jodId}.Ex:" + ex.Message;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
        }

        /// <summary>
        /// Indicates to the PLC that the cc24 is in the Online/Running state
        /// </summary>
        public void NotifyRunning()
        {
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            var info = "Send NotifyRunning";
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    _cc24Device!.NotifyRunning();
                    // The Online bit follows the last successful NotifyRunning or NotifyStopped
                    // call.
                    this.PCSystemStatus["Online"].Status = true;
                    info += " Success";
                }
                catch (Exception ex)
                {
                    var errorInfo = $"{DisplayName} {info} Error.Ex:{ex}";
                    info += " Error.Ex:" + ex.Message;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
        }

        /// <summary>
        /// Indicates to the PLC that the cc24 is in the Offline/Stopped state
        /// </summary>
        public void NotifyStopped()
        {
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            var info = "Send NotifyStopped";
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    _cc24Device!.NotifyStopped();
                    this.PCSystemStatus["Online"].Status = false;
                    info += " Success";
                }
                catch (Exception ex)
                {
                    // Unlike the other Notify methods, this one puts the full exception text into
                    // the running log as well as the error log.
                    info += $" Error.Ex:{ex}";
                    string errorInfo = DisplayName + " " + info;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
        }

        /// <summary>
        /// Reports the readiness and/or busy state of the cc24
        /// </summary>
        /// <param name="systemReady"></param>
        /// <param name="systemBusy"></param>
        public void NotifySystemStatus(bool systemReady, bool systemBusy)
        {
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            var info = $"Send NotifySystemStatus SystemReady={systemReady},SystemBusy={systemBusy}";
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    // The status bits are written before the card call, so they change even when
                    // the call then throws.
                    this.PCSystemStatus["System Busy"].Status = systemBusy;
                    this.PCSystemStatus["System Ready"].Status = systemReady;
                    _cc24Device!.NotifySystemStatus(systemReady, systemBusy);
                    info += " Success";
                }
                catch (Exception ex)
                {
                    var errorInfo = $"{DisplayName} {info} Error.Ex:{ex}";
                    info += " Error.Ex:" + ex.Message;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
        }

        /// <summary>
        /// Read data from the cc24’s user memory
        /// </summary>
        /// <param name="dataOffset"></param>
        /// <param name="dataSize"></param>
        /// <returns></returns>
        public byte[] ReadUserData(int dataOffset, int dataSize)
        {
            if (Status != DeviceStatus.Opened)
            {
                EnsureDeviceConnected();
            }
            var setting = Setting;
            var info = $"ReadUserData DataOffset={dataOffset},DataSize={dataSize}";
            // Returns an empty array, never null, when the device is not opened or the read
            // throws, so callers have to check the length.
            var data = Array.Empty<byte>();
            if (Status == DeviceStatus.Opened)
            {
                try
                {
                    data = _cc24Device!.ReadUserData(dataOffset, dataSize);
                    info += " Success";
                }
                catch (Exception ex)
                {
                    var errorInfo = $"{DisplayName} {info} Error.Ex:{ex}";
                    info += " Error.Ex:" + ex.Message;
                    WriteErrorLog(errorInfo);
                }

            }
            else
            {
                info += " Failed.Since Device Not Opened";
            }
            OnDeviceRunningLog(info);
            return data;
        }

        /// <summary>
        /// Wait received Job ID by NotifyJobChanged Event
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public IOperationResult<int> WaitJobId(int timeout)
        {
            // Any value below -1 falls back to DefaultTimeout; -1 and 0 are passed straight to
            // GetData.
            if (timeout < -1)
            {
                timeout = DefaultTimeout;
            }
            // After a successful wait the handle is reset, so a second call without a new
            // JobChangeRequested event waits again instead of returning the same ID.
            if (_aWaitJobId.GetData(timeout, out var jobId))
            {
                _aWaitJobId.Reset();
                return OperationResult.CreateSuccessResult(jobId);
            }
            return new OperationResult<int>("Timeout");
        }

        /// <summary>
        /// Wait Soft Event ID by the NotifySoftEvent Event
        /// </summary>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public IOperationResult<int> WaitSoftEventID(int timeout)
        {
            if (timeout < -1)
            {
                timeout = DefaultTimeout;
            }
            // Same consume-then-reset pattern as WaitJobId, fed by Cc24_TriggerSoftEvent.
            if (_aWaitSoftEventId.GetData(timeout, out var softEventID))
            {
                _aWaitSoftEventId.Reset();
                return OperationResult.CreateSuccessResult(softEventID);
            }
            return new OperationResult<int>("Timeout");
        }

        /// <summary>
        /// Read data from the cc24’s user memory
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="dataOffset"></param>
        /// <param name="dataSize"></param>
        /// <returns></returns>
        public IOperationResult<string> ReadUserData(string dataType, int dataOffset, int dataSize)
        {
            // Unlike the byte-array overload, this one neither checks Status nor reconnects. If
            // the card object is null, the resulting exception is caught below and returned as a
            // failed result.
            var setting = Setting as CognexCC24Setting;
            var encoding = PLCHelper.GetEncoding(setting!.Code);
            int offset = dataOffset;
            var info = $"ReadUserData DataType={dataType},DataOffset={dataOffset},DataSize={dataSize}";
            var errorMsg = string.Empty;
            var data = string.Empty;
            try
            {
                // GetNumBits supplies the per-element byte count: dataSize * length bytes are
                // read, and newDataSize is the whole-element count. The loops below use fixed
                // strides of 4, 2 or 1 bytes per case.
                var length = CognexCommCardNotifyHelper.GetNumBits(dataType);
                var buffer = _cc24Device!.ReadUserData(offset, dataSize * length).ToArray();
                // The card returns elements big-endian. Reversing the whole buffer makes each
                // element little-endian for BitConverter on a little-endian host but also reverses
                // their order, which the loops undo by reading from the last element back. Example
                // for QD_Int with two elements: raw 00 00 00 01 00 00 00 02 becomes 02 00 00 00 01
                // 00 00 00; i=2 reads offset 4 and gets 1, i=1 reads offset 0 and gets 2, which
                // gives "1,2".
                Array.Reverse(buffer, 0, buffer.Length);
                var newDataSize = buffer.Length / length;
                switch (dataType)
                {
                    case "QD_Int":
                        // Each case builds a comma-separated list, and the trailing comma is
                        // trimmed after the switch; a dataType that matches no case leaves data
                        // empty and still returns success.
                        for (int i = newDataSize; i >= 1; i--)
                        {
                            data += BitConverter.ToInt32(buffer, (i - 1) * 4) + ",";
                        }
                        break;
                    case "QD_UInt":
                        {
                            for (int i = newDataSize; i >= 1; i--)
                            {
                                data += BitConverter.ToUInt32(buffer, (i - 1) * 4) + ",";
                            }
                            break;
                        }
                    case "QD_Float":
                        {
                            for (int i = newDataSize; i >= 1; i--)
                            {
                                data += BitConverter.ToSingle(buffer, (i - 1) * 4) + ",";
                            }
                            break;
                        }
                    case "QW_Short":
                        {
                            for (int i = newDataSize; i >= 1; i--)
                            {
                                data += BitConverter.ToInt16(buffer, (i - 1) * 2) + ",";
                            }
                            break;
                        }
                    case "QW_UShort":
                        {
                            for (int i = newDataSize; i >= 1; i--)
                            {
                                data += BitConverter.ToUInt16(buffer, (i - 1) * 2) + ",";
                            }
                            break;
                        }
                    case "QB_Byte":
                        {
                            for (int i = newDataSize; i >= 1; i--)
                            {
                                data += buffer[i - 1] + ",";
                            }
                            break;
                        }
                    case "QB_SByte":
                        {
                            for (int i = newDataSize; i >= 1; i--)
                            {
                                // unchecked keeps the raw bit pattern, so byte 0xFF is shown as
                                // -1.
                                data += unchecked((sbyte)buffer[i - 1]) + ",";
                            }
                            break;
                        }
                    case "QB_Char":
                        {
                            // Characters are decoded as one string, so the earlier reversal is
                            // undone here to restore the original byte order before decoding.
                            Array.Reverse(buffer, 0, buffer.Length);
                            data = encoding.GetString(buffer);
                            break;
                        }
                }
                if (!string.IsNullOrEmpty(data))
                {
                    data = data.TrimEnd(',');
                }
                info += " Success. ReadData=(" + data + ")";
            }
            catch (Exception ex)
            {
                var errorInfo = $"{DisplayName} {info} Error.Ex:{ex}";
                info += " Error.Ex:" + ex.Message;
                errorMsg = info;
                WriteErrorLog(errorInfo);
            }
            // An empty errorMsg means the try block completed. Both paths log the same info text,
            // but only the failure path returns it as the error message.
            if (string.IsNullOrEmpty(errorMsg))
            {
                OnDeviceRunningLog(info);
                return OperationResult.CreateSuccessResult(data);
            }
            OnDeviceRunningLog(info);
            return new OperationResult<string>(errorMsg);
        }
        /// <summary>
        /// Waits until NewUserData is reported for camIndex, then reads and decodes the user memory
        /// through ReadUserData.
        /// </summary>
        public IOperationResult<string> WaitReadUserData(int camIndex, string dataType, int dataOffset, int dataSize, int timeout)
        {
            if (timeout < -1)
            {
                timeout = DefaultTimeout;
            }
            // The loop keeps going while timer.TotalMilliSeconds is below timeout, and never stops
            // on time when timeout is -1 or 0; it then ends only when GetData fails or the right
            // channel arrives.
            var timer = CpuClock.Now;
            while (timer.TotalMilliSeconds < timeout || timeout == -1 || timeout == 0)
            {
                // Each wait is given the full timeout, not the time remaining. Example with
                // camIndex 1 and timeout 1000: a channel-0 event arriving first is consumed and
                // discarded by Reset, and the loop waits again for up to another 1000 ms for
                // channel 1.
                if (!_aWaitNewUserData.GetData(timeout, out var index))
                {
                    break;
                }
                // Reset runs for every received index, including ones for other cameras, so a
                // NewUserData meant for another caller is consumed here.
                _aWaitNewUserData.Reset();
                if (index == camIndex)
                {
                    return ReadUserData(dataType, dataOffset, dataSize);
                }
                else if (timer.TotalMilliSeconds > timeout && timeout != -1)
                {
                    break;
                }
            }
            return new OperationResult<string>("Timeout");
        }
        #endregion
        #region 初始化数据项
        /// <summary>
        /// The property assignments depend on the order in which the Init methods add groups: PC is
        /// System Status, Current Job ID, then Engine0..3 at positions 2..5; PLC is System Control,
        /// Job Load ID, Software Event, then Engine0..3 at positions 3..6. Reordering those methods
        /// silently rebinds the properties.
        /// </summary>
        private void InitGroup()
        {
            var pcGroups = InitPCBitDataStatusGroups();
            var plcGroups = InitPlcBitDataStatusGroups();
            _pcGroups.AddRange(pcGroups);
            _plcGroups.AddRange(plcGroups);
            PCSystemStatus = pcGroups[0];
            PCCurrentJobID = pcGroups[1];
            PCEngine0 = pcGroups[2];
            PCEngine1 = pcGroups[3];
            PCEngine2 = pcGroups[4];
            PCEngine3 = pcGroups[5];

            PlcSystemControl = plcGroups[0];
            PlcJobLoadID = plcGroups[1];
            PlcSoftwareEvent = plcGroups[2];
            PlcEngine0 = plcGroups[3];
            PlcEngine1 = plcGroups[4];
            PlcEngine2 = plcGroups[5];
            PlcEngine3 = plcGroups[6];
        }

        private static List<BitDataStatusGroup> InitPCBitDataStatusGroups()
        {
            var pcGroups = new List<BitDataStatusGroup>() { };
            var systemStatusGroup = new BitDataStatusGroup("System Status", "System Status (0.0-1.8)");
            systemStatusGroup.AddRange(new BitDataStatusItem("System Ready"),
                new BitDataStatusItem("System Busy"),
                new BitDataStatusItem("Offline Reason 4", false, false),
                new BitDataStatusItem("Offline Reason 5", false, false),
                new BitDataStatusItem("Offline Reason 6", false, false),
                new BitDataStatusItem("Online"));
            pcGroups.Add(systemStatusGroup);

            var jobIdGroup = new BitDataStatusGroup("Current Job ID", "Current Job ID");
            // Sixteen job-ID bits, named "Current Job ID 0" to "Current Job ID 15".
            for (int i = 0; i < 16; i++)
            {
                jobIdGroup.Add(new BitDataStatusItem($"Current Job ID {i}", i));
            }
            pcGroups.Add(jobIdGroup);

            var engineCount = 4;
            for (var i = 0; i < engineCount; i++)
            {
                // The label shows an eight-unit span per engine: i=0 gives "Engine0 (16.0-23.7)"
                // and i=3 gives "Engine3 (40.0-47.7)".
                var start = 16 + i * 8;
                var end = 23 + i * 8;
                // Item names embed the engine index, so lookups elsewhere must use the same index
                // in both the group name and the item name, for example "Engine2" with "Trigger
                // Ready Camera 2".
                var engineGroup = new BitDataStatusGroup($"Engine{i}", $"Engine{i} ({start}.0-{end}.7)", i);
                engineGroup.AddRange(new BitDataStatusItem($"Trigger Ready Camera {i}"),
                    new BitDataStatusItem($"Trigger Ack Camera {i}", false, false),
                    new BitDataStatusItem($"Acq Error {i}", false, false),
                    new BitDataStatusItem($"Exposure Complete {i}", false, false),
                    new BitDataStatusItem($"Inspection Complete {i}", false, false),
                    new BitDataStatusItem($"Results Valid {i}", false, false),
                    new BitDataStatusItem($"Inspection Passed {i}", false, false),
                    new BitDataStatusItem($"Result Buffer Overrun {i}", false, false),
                    new BitDataStatusItem($"Set UserData Ack {i}", false, false));
                pcGroups.Add(engineGroup);
            }

            return pcGroups;
        }

        private static List<BitDataStatusGroup> InitPlcBitDataStatusGroups()
        {
            var plcGroups = new List<BitDataStatusGroup>() { };
            var systemControlGroup = new BitDataStatusGroup("System Control", "System Control (0.0-0.7)");
            systemControlGroup.AddRange(new BitDataStatusItem("Trigger Enable", false),
                new BitDataStatusItem("Buffer Results Enable", false),
                new BitDataStatusItem("Initiate Job Load", false),
                new BitDataStatusItem("Clear Error"),
                new BitDataStatusItem("Set Offline"));
            plcGroups.Add(systemControlGroup);
            //Plc
            var plcJobIdGroup = new BitDataStatusGroup("Job Load ID", "Job Load ID (2.0-3.7)");
            for (int i = 0; i < 16; i++)
            {
                // Cc24_JobChangeRequested selects one of these sixteen bits by the job ID it
                // receives.
                plcJobIdGroup.Add(new BitDataStatusItem($"Job Load ID {i}", i));
            }
            plcGroups.Add(plcJobIdGroup);

            var plcEvents = new BitDataStatusGroup("Software Event", "Software Event (4.0-7.7)");
            for (int i = 0; i < 16; i++)
            {
                // Only Software Event 0..15 exist here, and Cc24_TriggerSoftEvent and
                // Cc24_TriggerSoftEventOff index this group by the event ID they receive.
                plcEvents.Add(new BitDataStatusItem($"Software Event {i}", i));
            }
            plcGroups.Add(plcEvents);

            var engineCount = 4;
            for (var i = 0; i < engineCount; i++)
            {
                // Start and end are the same, so each PLC engine spans a single unit: i=1 gives
                // "Engine1 (17.0-17.7)".
                var start = 16 + i;
                var end = 16 + i;
                var engineGroup = new BitDataStatusGroup($"Engine{i}", $"Engine{i} ({start}.0-{end}.7)", i);
                engineGroup.AddRange(new BitDataStatusItem($"Trigger Camera {i}"),
                    new BitDataStatusItem($"Inspection Results Ack {i}", false, false),
                    new BitDataStatusItem($"Clear Exposure Complete {i}", false, false),
                    new BitDataStatusItem($"Set UserData {i}"));
                plcGroups.Add(engineGroup);
            }

            return plcGroups;
        }
        #endregion


        protected override IDeviceInputSetting CreateSetting()
        {
            // The created setting is kept in _setting as well as returned to the base class, which
            // lets Inputs and Outputs reach the concrete type without a cast.
            _setting = new CognexCC24Setting();
            return _setting;
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            // Uses a visitor type that is named as empty, so this device offers no custom visitor
            // behaviour.
            return new EmptyDeviceVistor();
        }


        /// <summary>
        /// Already opened devices go straight to the base implementation. Otherwise the card object
        /// is created if missing and the protocol decides the branch. An unknown protocol returns
        /// Failed without setting LastErrorMessage.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            if (Status != DeviceStatus.Opened)
            {
                var setting = Setting as CognexCC24Setting;
                if (_cc24Device == null)
                {
                    _cc24Device = new CC24Device();
                }
                if (setting!.Protocol == CognexCC24ProtocolEnum.EthernetIp || setting!.Protocol == CognexCC24ProtocolEnum.Profinet)
                {
                    // A failed card init keeps the device closed and reports the card's error text
                    // through LastErrorMessage.
                    var (success, err) = _cc24Device!.InitCommCardForProfinetOrEntherNet();
                    if (!success)
                    {
                        LastErrorMessage = err;
                        return DeviceResultEnum.Failed;
                    }
                    else
                    {
                        _cc24Device.InitFFP(setting!.Protocol);
                        // Handlers are attached before Start so that events raised once the card
                        // starts running reach this class.
                        AddEventListen();
                        _cc24Device.Start();
                        // The card's actual host name, IP address and subnet are copied back into
                        // the setting after start, so the setting shows what the card reports.
                        setting!.HostName = _cc24Device!.HostName;
                        setting!.IP = _cc24Device!.IPAddress;
                        setting!.SubNet = _cc24Device!.Subnet;
                        LastErrorMessage = string.Empty;
                        Status = DeviceStatus.Opened;
                        return DeviceResultEnum.Success;
                    }
                }
                else if (setting!.Protocol == CognexCC24ProtocolEnum.DiscreteIO)
                {
                    // The dictionaries are cleared first so that a line count smaller than in a
                    // previous session leaves no stale keys.
                    _inputStates.Clear();
                    _outputStates.Clear();
                    var (success, err) = _cc24Device!.InitCommCardForDiscreteIO(setting!.PulseTime);
                    if (!success)
                    {
                        LastErrorMessage = err;
                        return DeviceResultEnum.Failed;
                    }
                    else
                    {
                        // The setting's input and output lists are resized to the card's line
                        // counts, and the state dictionaries get one false entry per line,
                        // matching the keys the change handlers read.
                        setting.UpdateInputsOutputs(_cc24Device.InputNumLines, _cc24Device.OutputNumLines);
                        for (int i = 0; i < _cc24Device.InputNumLines; i++)
                        {
                            _inputStates[i] = false;
                        }
                        for (int i = 0; i < _cc24Device.OutputNumLines; i++)
                        {
                            _outputStates[i] = false;
                        }
                        AddEventListen();
                        // Called after the handlers are attached, so any state change it causes is
                        // compared against the freshly seeded dictionaries.
                        _cc24Device.ReadState();
                        LastErrorMessage = string.Empty;
                        Status = DeviceStatus.Opened;
                        return DeviceResultEnum.Success;
                    }
                }
                else
                {
                    return DeviceResultEnum.Failed;
                }
            }
            else
            {
                return base.OnInitialize();
            }
        }

        /// <summary>
        /// Handlers are removed while _cc24Device is still set, because RemoveEventListen returns
        /// early when it is null; the device is then disposed and dropped so the next OnInitialize
        /// builds a new one.
        /// </summary>
        protected override DeviceResultEnum OnUnInitialize()
        {
            RemoveEventListen();
            _cc24Device?.Dispose();
            _cc24Device = null;
            _inputStates.Clear();
            _outputStates.Clear();
            return base.OnUnInitialize();
        }

        private void AddEventListen()
        {
            if (_cc24Device == null)
            {
                return;
            }
            var setting = Setting as CognexCC24Setting;
            // The Ethernet protocols subscribe to the message events and discrete IO subscribes
            // only to the two state-change events; RemoveEventListen detaches the same sets.
            if (setting!.Protocol == CognexCC24ProtocolEnum.EthernetIp || setting!.Protocol == CognexCC24ProtocolEnum.Profinet)
            {
                _cc24Device.ClearError += Cc24_ClearError;
                _cc24Device.JobChangeRequested += Cc24_JobChangeRequested;
                _cc24Device.NewUserData += Cc24_NewUserData;
                _cc24Device.OfflineRequested += Cc24_OfflineRequested;
                _cc24Device.ProtocolStatusChanged += Cc24_ProtocolStatusChanged;
                _cc24Device.TriggerAcquisition += Cc24_TriggerAcquisition;
                _cc24Device.TriggerAcquisitionDisabledError += Cc24_TriggerAcquisitionDisabledError;
                _cc24Device.TriggerAcquisitionNotReadyError += Cc24_TriggerAcquisitionNotReadyError;
                _cc24Device.TriggerAcquisitionStop += Cc24_TriggerAcquisitionStop;
                _cc24Device.TriggerSoftEvent += Cc24_TriggerSoftEvent;
                _cc24Device.TriggerSoftEventOff += Cc24_TriggerSoftEventOff;
            }
            else if (setting!.Protocol == CognexCC24ProtocolEnum.DiscreteIO)
            {
                _cc24Device.InputStateChanged += Cc24_InputStateChanged;
                _cc24Device.OutputStateChanged += Cc24_OutputStateChanged;
            }
        }
        private void WriteErrorLog(string message)
        {
            var log = $"{message}";
            // Every error from this class is written under the Device module with the fixed "CC24"
            // source, the display name and the same code string.
            RunningLog.WriteError(VPModule.Device, "CC24", DisplayName, "0x00700038", log);
        }
        #region Ethernet Event
        private void Cc24_TriggerSoftEventOff(object? sender, NdmTriggerSoftEventOffEventArgs e)
        {
            var info = $"Receive TriggerSoftEventOff,MessageId={e.MessageID},SoftEventID={e.SoftEventID}";
            OnDeviceRunningLog(info);
            {
                // Clears the bit that Cc24_TriggerSoftEvent set for the same event ID.
                PlcSoftwareEvent[$"Software Event {e.SoftEventID}"].Status = false;
            }
        }

        private void Cc24_TriggerSoftEvent(object? sender, NdmTriggerSoftEventEventArgs e)
        {
            var info = $"Receive TriggerSoftEvent,MessageId={e.MessageID},SoftEventID={e.SoftEventID},ResponseCode={e.ResponseCode}";
            OnDeviceRunningLog(info);

            // The ID is stored for WaitSoftEventID before DataReceivedEvent is raised, so a caller
            // waiting on either path sees the same event.
            _aWaitSoftEventId.SetData(e.SoftEventID);
            // The name "SoftEvent{id}" lines up with the SoftEvent entries in AllCommands; the ID
            // is also sent as the string value.
            DataReceivedEventArgs args = new DataReceivedEventArgs($"SoftEvent{e.SoftEventID}", e.SoftEventID.ToString(), 0, ReceiveDataTypeEnum.String);
            OnDataReceivedEvent(args);
            PlcSoftwareEvent[$"Software Event {e.SoftEventID}"].Status = true;
        }

        private void Cc24_TriggerAcquisitionStop(object? sender, NdmTriggerAcquisitionStopEventArgs e)
        {
            var info = $"Receive TriggerAcquisitionStop,MessageId={e.MessageID},CameraIndex={e.CameraIndex}";
            OnDeviceRunningLog(info);
            {
                // Clears the Trigger Camera bit on all four PLC engines, not just e.CameraIndex.
                PlcEngine0[$"Trigger Camera 0"].Status = false;
                PlcEngine1[$"Trigger Camera 1"].Status = false;
                PlcEngine2[$"Trigger Camera 2"].Status = false;
                PlcEngine3[$"Trigger Camera 3"].Status = false;
            }
        }

        private void Cc24_TriggerAcquisitionNotReadyError(object? sender, NdmTriggerAcquisitionNotReadyErrorEventArgs e)
        {
            var info = $"Receive TriggerAcquisitionNotReadyError,MessageId={e.MessageID},CameraIndex={e.CameraIndex}";
            OnDeviceRunningLog(info);
            {
                // Marks an acquisition error on the PC engine for the reported camera;
                // Cc24_ClearError resets it.
                var engine = _pcGroups.Find(x => x.Name == $"Engine{e.CameraIndex}");
                engine[$"Acq Error {e.CameraIndex}"].Status = true;
            }
        }

        private void Cc24_TriggerAcquisitionDisabledError(object? sender, NdmTriggerAcquisitionDisabledErrorEventArgs e)
        {
            var info = $"Receive TriggerAcquisitionDisabledError,MessageId={e.MessageID},CameraIndex={e.CameraIndex}";
            OnDeviceRunningLog(info);
            {
                var engine = _pcGroups.Find(x => x.Name == $"Engine{e.CameraIndex}");
                engine[$"Acq Error {e.CameraIndex}"].Status = true;
            }
        }

        private void Cc24_TriggerAcquisition(object? sender, NdmTriggerAcquisitionEventArgs e)
        {
            var info = $"Receive TriggerAcquisition,MessageId={e.MessageID},CameraIndex={e.CameraIndex},ResponseCode={e.ResponseCode}";
            OnDeviceRunningLog(info);
            // The event name "Trigger{index}" matches the Trigger entries in AllCommands, and the
            // camera index is also sent as the value.
            DataReceivedEventArgs args = new DataReceivedEventArgs($"Trigger{e.CameraIndex}", e.CameraIndex.ToString(), 0, ReceiveDataTypeEnum.String);
            OnDataReceivedEvent(args);
            var plcEngine = _plcGroups.Find(x => x.Name == $"Engine{e.CameraIndex}");
            plcEngine[$"Trigger Camera {e.CameraIndex}"].Status = true;
        }

        private void Cc24_ProtocolStatusChanged(object? sender, NdmProtocolStatusChangedEventArgs e)
        {
            var info = $"Receive ProtocolStatusChanged,MessageId={e.MessageID},RemoteAddress={e.RemoteAddress},ProtocolStatus={e.ProtocolStatus}";
            // Only logged; no bit or wait handle changes.
            OnDeviceRunningLog(info);
        }

        private void Cc24_OfflineRequested(object? sender, NdmOfflineRequestedEventArgs e)
        {
            var info = $"Receive OfflineRequested,MessageId={e.MessageID},ReturnToPreviousState={e.ReturnToPreviousState}";
            OnDeviceRunningLog(info);
            // The bit is true only when the request's ReturnToPreviousState equals Yes, and false
            // for any other value.
            PlcSystemControl["Set Offline"].Status = e.ReturnToPreviousState == CogNdmOfflineRequestedConstants.Yes;
        }

        private void Cc24_NewUserData(object? sender, NdmNewUserDataEventArgs e)
        {
            var info = $"Receive NewUserData,MessageId={e.MessageID},ChannelIndex={e.ChannelIndex}";
            OnDeviceRunningLog(info);
            // Only the channel index is stored; WaitReadUserData compares it with its camIndex
            // before reading memory.
            _aWaitNewUserData.SetData(e.ChannelIndex);
            DataReceivedEventArgs args = new DataReceivedEventArgs($"UserData{e.ChannelIndex}", e.ChannelIndex.ToString(), 0, ReceiveDataTypeEnum.String);
            OnDataReceivedEvent(args);
            var engine = _plcGroups.Find(x => x.Name == $"Engine{e.ChannelIndex}");
            engine[$"Set UserData {e.ChannelIndex}"].Status = true;
        }

        private void Cc24_JobChangeRequested(object? sender, NdmJobChangeRequestedEventArgs e)
        {
            var jobId = e.JobID;
            var jobSlot = e.JobSlot;
            var info = $"Receive JobChangeRequested,MessageId={e.MessageID},JobId={jobId},JobSlot={jobSlot}";
            OnDeviceRunningLog(info);
            _aWaitJobId.SetData(jobId);
            DataReceivedEventArgs args = new DataReceivedEventArgs($"JobID{jobId}", jobId.ToString(), 0, ReceiveDataTypeEnum.String);
            OnDataReceivedEvent(args);
            // All sixteen bits are cleared first so that exactly one Job Load ID bit, the one for
            // the new job, is set afterwards.
            foreach (var item in PlcJobLoadID.BitItems)
            {
                item.Status = false;
            }
            PlcJobLoadID[$"Job Load ID {jobId}"].Status = true;
        }

        private void Cc24_ClearError(object? sender, NdmClearErrorEventArgs e)
        {
            var info = $"Receive ClearError,MessageId={e.MessageID}";
            OnDeviceRunningLog(info);
            // Clears the Acq Error bits on all four PC engines regardless of which camera reported
            // the error.
            PCEngine0[$"Acq Error 0"].Status = false;
            PCEngine1[$"Acq Error 1"].Status = false;
            PCEngine2[$"Acq Error 2"].Status = false;
            PCEngine3[$"Acq Error 3"].Status = false;
        }
        #endregion


        private void RemoveEventListen()
        {
            if (_cc24Device == null)
            {
                return;
            }
            var setting = Setting as CognexCC24Setting;
            // Any protocol other than the two Ethernet ones detaches the discrete IO handlers.
            if (setting!.Protocol == CognexCC24ProtocolEnum.EthernetIp || setting!.Protocol == CognexCC24ProtocolEnum.Profinet)
            {
                _cc24Device.ClearError -= Cc24_ClearError;
                _cc24Device.JobChangeRequested -= Cc24_JobChangeRequested;
                _cc24Device.NewUserData -= Cc24_NewUserData;
                _cc24Device.OfflineRequested -= Cc24_OfflineRequested;
                _cc24Device.ProtocolStatusChanged -= Cc24_ProtocolStatusChanged;
                _cc24Device.TriggerAcquisition -= Cc24_TriggerAcquisition;
                _cc24Device.TriggerAcquisitionDisabledError -= Cc24_TriggerAcquisitionDisabledError;
                _cc24Device.TriggerAcquisitionNotReadyError -= Cc24_TriggerAcquisitionNotReadyError;
                _cc24Device.TriggerAcquisitionStop -= Cc24_TriggerAcquisitionStop;
                _cc24Device.TriggerSoftEvent -= Cc24_TriggerSoftEvent;
                _cc24Device.TriggerSoftEventOff -= Cc24_TriggerSoftEventOff;
            }
            else
            {
                _cc24Device.InputStateChanged -= Cc24_InputStateChanged;
                _cc24Device.OutputStateChanged -= Cc24_OutputStateChanged;
            }
        }
        protected virtual void OnDeviceRunningLog(string message)
        {
            // The delegate is copied to a local first so that a handler removed concurrently
            // cannot turn it null between the check and the use.
            var handler = DeviceRunningLog;
            if (handler != null)
            {
                DeviceRunningLogEventArgs e = new DeviceRunningLogEventArgs(message);
                // Each subscriber is started separately with BeginInvoke, so the caller, often a
                // card event thread, does not wait for handlers, and one subscriber's exception
                // does not stop the others from being called.
                foreach (EventHandler<DeviceRunningLogEventArgs> d in handler.GetInvocationList())
                {
                    d.BeginInvoke(this, e, null, null);
                }
            }
        }
        protected virtual void OnDataReceivedEvent(DataReceivedEventArgs e)
        {
            EventHandler<DataReceivedEventArgs>? handler = this.DataReceivedEvent;
            if (handler != null)
            {
                foreach (EventHandler<DataReceivedEventArgs> d in handler.GetInvocationList())
                {
                    d.BeginInvoke(this, e, null, null);
                }
            }
        }
        #region Discrete IO
        /// <summary>
        /// Converts a text value into the big-endian bytes sent with NotifyInspectionComplete.
        /// Numeric types take one value, or a typed list when the input contains ';'. "IB_Char"
        /// becomes a length-prefixed string, "Clear" becomes zero bytes, and any other type becomes
        /// one zero byte.
        /// </summary>
        private byte[] ConvertToBytes(string input, string dataType, System.Text.Encoding encoding, out string errorMsg)
        {
            errorMsg = string.Empty;
            // Only the presence of ';' selects the list format, so a single typed item needs a
            // trailing separator, for example "INT:5;". Without it the whole text goes to Convert
            // and throws.
            var multiType = input.Contains(";");
            byte[]? data = null;
            switch (dataType)
            {
                case "ID_Int":
                    if (multiType)
                    {
                        data = ConvertToBytes(input, out errorMsg);
                    }
                    else
                    {
                        data = TransInt32ToBytes(Convert.ToInt32(input));
                    }
                    break;
                case "ID_UInt":
                    if (multiType)
                    {
                        data = ConvertToBytes(input, out errorMsg);
                    }
                    else
                    {
                        data = TransUInt32ToBytes(Convert.ToUInt32(input));
                    }
                    break;
                case "ID_Float":
                    if (multiType)
                    {
                        data = ConvertToBytes(input, out errorMsg);
                    }
                    else
                    {
                        data = TransFloatToBytes(Convert.ToSingle(input));
                    }
                    break;
                case "IW_Short":
                    if (multiType)
                    {
                        data = ConvertToBytes(input, out errorMsg);
                    }
                    else
                    {
                        data = TransInt16ToBytes(Convert.ToInt16(input));
                    }
                    break;
                case "IW_UShort":
                    if (multiType)
                    {
                        data = ConvertToBytes(input, out errorMsg);
                    }
                    else
                    {
                        data = TransUInt16ToBytes(Convert.ToUInt16(input));
                    }
                    break;
                case "IB_Byte":
                case "IB_SByte":
                    if (multiType)
                    {
                        data = ConvertToBytes(input, out errorMsg);
                    }
                    else
                    {
                        // SByte values are read as signed and kept as their two's-complement byte,
                        // so "-1" becomes 0xFF.
                        var val = dataType == "IB_SByte" ? unchecked((byte)Convert.ToSByte(input)) : Convert.ToByte(input);
                        data = new[] { val };
                    }
                    break;
                case "IB_Char":
                    // Layout: first byte is the character count, second byte is the encoded byte
                    // count, then the encoded bytes. For "AB" in a one-byte-per-character encoding
                    // this gives 02 02 41 42. Both counts are cast to byte, so lengths above 255
                    // wrap.
                    var tmp2 = encoding.GetBytes(input);
                    data = new byte[tmp2.Length + 2];
                    data[0] = (byte)input.Length;
                    data[1] = (byte)tmp2.Length;
                    tmp2.CopyTo(data, 2);
                    break;
                case "Clear":
                    // The input is a byte count, so "8" yields eight zero bytes.
                    data = new byte[Convert.ToInt32(input)];
                    break;
                default:
                    data = new byte[1];
                    break;
            }
            return data;
        }
        /// <summary>
        /// Parses "type:value" items separated by ';' and concatenates their big-endian bytes, so
        /// "INT:1;SHORT:2" gives 00 00 00 01 00 02. Empty items are skipped, and items without
        /// exactly one ':' or with an unknown type are added to errorMsg and contribute no bytes. A
        /// value that Convert cannot parse throws.
        /// </summary>
        private byte[] ConvertToBytes(string input, out string errorMsg)
        {
            errorMsg = string.Empty;
            var strArray = input.Split(';');
            var list = new List<byte>();
            foreach (var item in strArray)
            {
                if (string.IsNullOrEmpty(item))
                {
                    continue;
                }
                string[] typeAndValue = item.Split(':');
                if (typeAndValue!.Length == 2)
                {
                    string type = typeAndValue![0];
                    string valueText = typeAndValue[1];
                    byte[]? data = null;
                    // The type name is matched case-insensitively, so "int:5" and "INT:5" are the
                    // same. SBYTE takes -128..127 and sends its two's-complement byte.
                    switch (type.ToUpper())
                    {
                        case "INT":
                            data = TransInt32ToBytes(Convert.ToInt32(valueText));
                            break;
                        case "UINT":
                            data = TransUInt32ToBytes(Convert.ToUInt32(valueText));
                            break;
                        case "FLOAT":
                            data = TransFloatToBytes(Convert.ToSingle(valueText));
                            break;
                        case "SHORT":
                            data = TransInt16ToBytes(Convert.ToInt16(valueText));
                            break;
                        case "USHORT":
                            data = TransUInt16ToBytes(Convert.ToUInt16(valueText));
                            break;
                        case "BYTE":
                            data = new[] { Convert.ToByte(valueText) };
                            break;
                        case "SBYTE":
                            data = new[] { unchecked((byte)Convert.ToSByte(valueText)) };
                            break;
                        default:
                            errorMsg += "Not Support Convert Type:" + type + ",Value:" + valueText + ";";
                            break;
                    }
                    if (data != null)
                    {
                        list.AddRange(data);
                    }
                }
                else
                {
                    errorMsg += "Error Format item=" + item + ";";
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// BitConverter gives host byte order, which is little-endian on common hardware; reversing
        /// yields big-endian, for example 1 becomes 00 00 00 01. The other Trans helpers do the
        /// same for their types.
        /// </summary>
        private static byte[] TransUInt32ToBytes(uint val)
        {
            var tmp = BitConverter.GetBytes(val);
            Array.Reverse(tmp);
            return tmp;
        }

        private static byte[] TransInt32ToBytes(int val)
        {
            var tmp = BitConverter.GetBytes(val);
            Array.Reverse(tmp);
            return tmp;
        }
        private static byte[] TransFloatToBytes(float val)
        {
            var tmp = BitConverter.GetBytes(val);
            Array.Reverse(tmp);
            return tmp;
        }
        private static byte[] TransInt16ToBytes(short val)
        {
            var tmp = BitConverter.GetBytes(val);
            Array.Reverse(tmp);
            return tmp;
        }

        private static byte[] TransUInt16ToBytes(ushort val)
        {
            var tmp = BitConverter.GetBytes(val);
            Array.Reverse(tmp);
            return tmp;
        }

        private void Cc24_OutputStateChanged(object? sender, PrioStateChangedEventArgs e)
        {
            // Locking the dictionary keeps two overlapping state events from interleaving their
            // compare-and-update on the same lines.
            lock (_outputStates)
            {
                for (var i = 0; i < e.IOState.Count; i++)
                {
                    // Only lines whose value differs from the stored one are updated and reported,
                    // so repeated identical states raise nothing. Each index up to e.IOState.Count
                    // - 1 must already exist as a key from OnInitialize.
                    if (_outputStates[i] != e.IOState[i])
                    {
                        _outputStates[i] = e.IOState[i];
                        // true marks the change as an output line; the input handler below passes
                        // false.
                        RaiseBitValueChanged(i, _outputStates[i], true);
                    }
                }
            }
        }

        private void Cc24_InputStateChanged(object? sender, PrioStateChangedEventArgs e)
        {
            lock (_inputStates)
            {
                for (var i = 0; i < e.IOState.Count; i++)
                {
                    if (_inputStates[i] != e.IOState[i])
                    {
                        _inputStates[i] = e.IOState[i];
                        RaiseBitValueChanged(i, _inputStates[i], false);
                    }
                }
            }
        }

        public void RaiseBitValueChanged(int bitIndex, bool bitValue, bool isOutput = false)
        {
            OnBitValueChanged(new IOBitValueChangedEventArgs(bitIndex, bitValue, isOutput));
        }

        public void RaiseBitDisplayNameChanged(int bitIndex, string displayName, bool isOutput = false)
        {
            OnBitDisplayNameChanged(new IOBitDisplayNameChangedEventArgs(bitIndex, displayName, isOutput));
        }

        protected virtual void OnBitValueChanged(IOBitValueChangedEventArgs e)
        {
            var handler = BitValueChanged;
            if (handler != null)
            {
                foreach (EventHandler<IOBitValueChangedEventArgs> d in handler.GetInvocationList())
                {
                    d.BeginInvoke(this, e, null, null);
                }
            }
        }

        protected virtual void OnBitDisplayNameChanged(IOBitDisplayNameChangedEventArgs e)
        {
            // Unlike the other raisers, this one calls subscribers synchronously on the caller's
            // thread.
            BitDisplayNameChanged?.Invoke(this, e);
        }

        public bool ReadIO(IOInfo io)
        {
            var info = $"ReadIO " + io.GetDescription();

            var result = false;
            // Tries to connect on every call, whatever the current status, and returns false when
            // the device is still not opened.
            EnsureDeviceConnected();
            if (Status == DeviceStatus.Opened)
            {
                // Reads a single line selected by the IO's BitIndex.
                result = _cc24Device!.ReadState(io.BitIndex);
                info += $" Success. Value={result}";
            }
            else
            {
                info += $" Failed. Since device not Connected";
                result = false;
            }
            return result;
        }

        public bool WriteIO(IOInfo io, bool value)
        {
            var info = $"WriteIO {io.GetDescription()},Value={value}";
            var result = false;

            EnsureDeviceConnected();
            if (Status == DeviceStatus.Opened)
            {
                // After the write, BitValueChanged is raised directly as an output change, without
                // waiting for the card's OutputStateChanged event. If that event later reports the
                // same value, the dictionary may still differ and raise it again.
                _cc24Device!.SetOutput(value, false, io.BitIndex);
                RaiseBitValueChanged(io.BitIndex, value, true);
                info += " Success.";
                result = true;
            }
            else
            {
                info += $" Failed. Since device not Connected";
                result = false;
            }
            OnDeviceRunningLog(info);
            return result;
        }

        /// <summary>
        /// True when condition occurs, ignoring case, anywhere in the IO's display name or in its
        /// bit index as text; condition "1" matches bit 1, bit 10 and any name containing "1". An
        /// empty condition or a null IO gives false.
        /// </summary>
        public bool Math(string condition, IOInfo info)
        {
            if (string.IsNullOrEmpty(condition) || info == null)
            {
                return false;
            }
            var info1 = info.DisplayName;
            var info3 = info.BitIndex.ToString();
            if (info1 == null && info3 == null)
            {
                return false;
            }
            var result1 = info1 == null ? false : info1.IndexOf(condition, StringComparison.OrdinalIgnoreCase) >= 0;
            var result3 = info3 == null ? false : info3.IndexOf(condition, StringComparison.OrdinalIgnoreCase) >= 0;
            return result1 || result3;
        }
        #endregion

        /// <summary>
        /// The command names users can pick: "*", inputs 0..7, and user data, triggers, soft events
        /// and job IDs in the same name forms that the event handlers use for DataReceivedEvent.
        /// </summary>
        public static readonly IList<string> AllCommands = new List<string>()
        {
            "*",
            "Input0", "Input1", "Input2", "Input3", "Input4", "Input5", "Input6", "Input7",
            "UserData0", "UserData1", "UserData2", "UserData3",
            "Trigger0", "Trigger1", "Trigger2", "Trigger3",
            "SoftEvent0", "SoftEvent1", "SoftEvent2", "SoftEvent3", "SoftEvent4", "SoftEvent5", "SoftEvent6", "SoftEvent7",
            "SoftEvent8", "SoftEvent9", "SoftEvent10", "SoftEvent11", "SoftEvent12", "SoftEvent13", "SoftEvent14", "SoftEvent15",
            "SoftEvent16", "SoftEvent17", "SoftEvent18", "SoftEvent19", "SoftEvent20", "SoftEvent21", "SoftEvent22", "SoftEvent23",
            "SoftEvent24", "SoftEvent25", "SoftEvent26", "SoftEvent27", "SoftEvent28", "SoftEvent29", "SoftEvent30", "SoftEvent31",
            "JobID0", "JobID1", "JobID2", "JobID3", "JobID4", "JobID5", "JobID6", "JobID7",
            "JobID8", "JobID9", "JobID10", "JobID11", "JobID12", "JobID13", "JobID14", "JobID15"
        };
    }
}

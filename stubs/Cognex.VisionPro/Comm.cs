// Stand-in for the outside vision library (Cognex.VisionPro.Comm): the communication cards, their
// Ethernet port, the factory-protocol network data model (NDM) and the precision discrete IO, written
// from their callers. There is no card: the card list is always empty, so nothing here reaches a
// device; the objects only hold the values written to them.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace Cognex.VisionPro.Comm
{
    public enum CogFfpProtocolConstants
    {
        EthernetIp,
        Profinet
    }

    public enum CogFfpProtocolStatusConstants
    {
        Disconnected,
        Connected
    }

    public enum CogNdmSoftEventResponseCodeConstants
    {
        NoError,
        Error
    }

    public enum CogNdmTriggerAcquisitionResponseCodeConstants
    {
        NoError,
        Error
    }

    public enum CogNdmStoppedCodeConstants
    {
        NoError
    }

    public enum CogNdmOfflineRequestedConstants
    {
        No,
        Yes
    }

    public enum CogPrioBankConstants
    {
        HardInput,
        HardOutput,
        DSOutput
    }

    public enum CogPrioLineTransitionConstants
    {
        LowToHigh,
        HighToLow,
        HighOrLow
    }

    public enum CogPrioOutputLineValueConstants
    {
        Low,
        High
    }

    public enum CogPrioDelayTypeConstants
    {
        None,
        Time
    }

    /// <summary>The communication cards in this computer: there are none.</summary>
    public class CogCommCards
    {
        private readonly List<CogCommCard> _cards = new List<CogCommCard>();

        public int Count => _cards.Count;

        public CogCommCard this[int index] => _cards[index];
    }

    /// <summary>One communication card; never created, as no card is found.</summary>
    public class CogCommCard
    {
        internal CogCommCard()
        {
        }

        public CogFfpAccess FfpAccess { get; internal set; }
        public CogEthernetPortAccess EthernetPortAccess { get; internal set; }
        public CogDiscreteIOAccess DiscreteIOAccess { get; internal set; }
    }

    /// <summary>The card's factory-protocol access: one active network data model.</summary>
    public class CogFfpAccess
    {
        private CogNdm _active;

        public CogNdm GetActiveNetworkDataModel() => _active;

        public CogNdm CreateNetworkDataModel(CogFfpProtocolConstants protocol)
        {
            _active = protocol == CogFfpProtocolConstants.Profinet ? (CogNdm)new CogNdmProfinet() : new CogNdmEip();
            return _active;
        }
    }

    /// <summary>The card's Ethernet ports, by index.</summary>
    public class CogEthernetPortAccess
    {
        private readonly Dictionary<int, CogEthernetPort> _ports = new Dictionary<int, CogEthernetPort>();

        public CogEthernetPort GetActiveEthernetPort(int index) => _ports.TryGetValue(index, out var port) ? port : null;

        public CogEthernetPort CreateEthernetPort(int index) => _ports[index] = new CogEthernetPort();
    }

    /// <summary>The card's discrete IO.</summary>
    public class CogDiscreteIOAccess
    {
        public CogPrio CreatePrecisionIO() => new CogPrio();
    }

    /// <summary>Address settings of an Ethernet port.</summary>
    public class CogEthernetPortSettings
    {
        public IPAddress IPAddress { get; set; } = IPAddress.Any;
        public IPAddress SubnetMask { get; set; } = IPAddress.Any;
        public string HostName { get; set; } = "";
        public bool DHCPEnable { get; set; }
    }

    /// <summary>An Ethernet port: holds its settings and whether its interface is up.</summary>
    public class CogEthernetPort
    {
        private CogEthernetPortSettings _settings = new CogEthernetPortSettings();

        public bool IsInterfaceUp { get; private set; }

        public CogEthernetPortSettings ReadSettings() => Copy(_settings);

        public void WriteSettings(CogEthernetPortSettings settings) => _settings = Copy(settings);

        public Task BringInterfaceDownAsync() => Task.Run(() => IsInterfaceUp = false);

        public Task BringInterfaceUpAsync() => Task.Run(() => IsInterfaceUp = true);

        private static CogEthernetPortSettings Copy(CogEthernetPortSettings s) => new CogEthernetPortSettings
        {
            IPAddress = s.IPAddress,
            SubnetMask = s.SubnetMask,
            HostName = s.HostName,
            DHCPEnable = s.DHCPEnable
        };
    }

    public class CogNdmEventArgs : EventArgs
    {
        public CogNdmEventArgs(long messageID)
        {
            MessageID = messageID;
        }

        public long MessageID { get; }
    }

    public class CogNdmClearErrorEventArgs : CogNdmEventArgs
    {
        public CogNdmClearErrorEventArgs(long messageID) : base(messageID) { }
    }

    public class CogNdmJobChangeRequestedEventArgs : CogNdmEventArgs
    {
        public CogNdmJobChangeRequestedEventArgs(int jobSlot, int jobID, long messageID) : base(messageID)
        {
            JobSlot = jobSlot;
            JobID = jobID;
        }

        public int JobSlot { get; }
        public int JobID { get; }
    }

    public class CogNdmNewUserDataEventArgs : CogNdmEventArgs
    {
        public CogNdmNewUserDataEventArgs(int channelIndex, long messageID) : base(messageID)
        {
            ChannelIndex = channelIndex;
        }

        public int ChannelIndex { get; }
    }

    public class CogNdmOfflineRequestedEventArgs : CogNdmEventArgs
    {
        public CogNdmOfflineRequestedEventArgs(CogNdmOfflineRequestedConstants returnToPreviousState, long messageID) : base(messageID)
        {
            ReturnToPreviousState = returnToPreviousState;
        }

        public CogNdmOfflineRequestedConstants ReturnToPreviousState { get; }
    }

    public class CogNdmProtocolStatusChangedEventArgs : CogNdmEventArgs
    {
        public CogNdmProtocolStatusChangedEventArgs(string remoteAddress, CogFfpProtocolStatusConstants protocolStatus, long messageID) : base(messageID)
        {
            RemoteAddress = remoteAddress;
            ProtocolStatus = protocolStatus;
        }

        public string RemoteAddress { get; }
        public CogFfpProtocolStatusConstants ProtocolStatus { get; }
    }

    public class CogNdmCameraEventArgs : CogNdmEventArgs
    {
        public CogNdmCameraEventArgs(int cameraIndex, long messageID) : base(messageID)
        {
            CameraIndex = cameraIndex;
        }

        public int CameraIndex { get; }
    }

    public class CogNdmTriggerAcquisitionEventArgs : CogNdmCameraEventArgs
    {
        public CogNdmTriggerAcquisitionEventArgs(int cameraIndex, long messageID) : base(cameraIndex, messageID) { }

        /// <summary>Answer to the trigger, set by the handler.</summary>
        public CogNdmTriggerAcquisitionResponseCodeConstants ResponseCode { get; set; }
    }

    public class CogNdmTriggerAcquisitionDisabledErrorEventArgs : CogNdmCameraEventArgs
    {
        public CogNdmTriggerAcquisitionDisabledErrorEventArgs(int cameraIndex, long messageID) : base(cameraIndex, messageID) { }
    }

    public class CogNdmTriggerAcquisitionNotReadyErrorEventArgs : CogNdmCameraEventArgs
    {
        public CogNdmTriggerAcquisitionNotReadyErrorEventArgs(int cameraIndex, long messageID) : base(cameraIndex, messageID) { }
    }

    public class CogNdmTriggerAcquisitionStopEventArgs : CogNdmCameraEventArgs
    {
        public CogNdmTriggerAcquisitionStopEventArgs(int cameraIndex, long messageID) : base(cameraIndex, messageID) { }
    }

    public class CogNdmTriggerSoftEventEventArgs : CogNdmEventArgs
    {
        public CogNdmTriggerSoftEventEventArgs(int softEventID, long messageID) : base(messageID)
        {
            SoftEventID = softEventID;
        }

        public int SoftEventID { get; }

        /// <summary>Answer to the soft event, set by the handler.</summary>
        public CogNdmSoftEventResponseCodeConstants ResponseCode { get; set; }
    }

    public class CogNdmTriggerSoftEventOffEventArgs : CogNdmEventArgs
    {
        public CogNdmTriggerSoftEventOffEventArgs(int softEventID, long messageID) : base(messageID)
        {
            SoftEventID = softEventID;
        }

        public int SoftEventID { get; }
    }

    /// <summary>An acquisition (by id, on a camera) that an inspection used.</summary>
    public class CogNdmUsedAcquisitionID
    {
        public CogNdmUsedAcquisitionID(int acquisitionID, int cameraIndex)
        {
            AcquisitionID = acquisitionID;
            CameraIndex = cameraIndex;
        }

        public int AcquisitionID { get; }
        public int CameraIndex { get; }
    }

    public class CogNdmUsedAcquisitionIDCollection : List<CogNdmUsedAcquisitionID>
    {
    }

    /// <summary>The result of an inspection that the PLC is told of.</summary>
    public class CogNdmInspectionResult
    {
        public CogNdmInspectionResult(int inspectionIndex, CogNdmUsedAcquisitionIDCollection usedAcquisitionIDs, bool inspectionPassed,
            int resultCode, byte[] resultData, int resultDataOffset)
        {
            InspectionIndex = inspectionIndex;
            UsedAcquisitionIDs = usedAcquisitionIDs;
            InspectionPassed = inspectionPassed;
            ResultCode = resultCode;
            ResultData = resultData;
            ResultDataOffset = resultDataOffset;
        }

        public int InspectionIndex { get; }
        public CogNdmUsedAcquisitionIDCollection UsedAcquisitionIDs { get; }
        public bool InspectionPassed { get; }
        public int ResultCode { get; }
        public byte[] ResultData { get; }
        public int ResultDataOffset { get; }
    }

    /// <summary>
    /// The network data model shared with the PLC. With no card no model is ever started, so the
    /// PLC raises none of the events; the notifications are kept as the last state told and the
    /// user data is all zero.
    /// </summary>
    public abstract class CogNdm
    {
        private readonly byte[] _userData = new byte[256];

        public event EventHandler<CogNdmClearErrorEventArgs> ClearError;
        public event EventHandler<CogNdmJobChangeRequestedEventArgs> JobChangeRequested;
        public event EventHandler<CogNdmNewUserDataEventArgs> NewUserData;
        public event EventHandler<CogNdmOfflineRequestedEventArgs> OfflineRequested;
        public event EventHandler<CogNdmProtocolStatusChangedEventArgs> ProtocolStatusChanged;
        public event EventHandler<CogNdmTriggerAcquisitionEventArgs> TriggerAcquisition;
        public event EventHandler<CogNdmTriggerAcquisitionDisabledErrorEventArgs> TriggerAcquisitionDisabledError;
        public event EventHandler<CogNdmTriggerAcquisitionNotReadyErrorEventArgs> TriggerAcquisitionNotReadyError;
        public event EventHandler<CogNdmTriggerAcquisitionStopEventArgs> TriggerAcquisitionStop;
        public event EventHandler<CogNdmTriggerSoftEventEventArgs> TriggerSoftEvent;
        public event EventHandler<CogNdmTriggerSoftEventOffEventArgs> TriggerSoftEventOff;

        public bool Running { get; private set; }
        public bool SystemReady { get; private set; }
        public bool SystemBusy { get; private set; }
        public int LastError { get; private set; }
        public int[] LoadedJobIDs { get; private set; } = new int[0];
        public CogNdmInspectionResult LastInspectionResult { get; private set; }

        public void Start() => Running = true;

        public void Stop() => Running = false;

        public void NotifyRunning() => Running = true;

        public void NotifyStopped(CogNdmStoppedCodeConstants code) => Running = false;

        public void NotifyJobState(params int[] jobIDs) => LoadedJobIDs = jobIDs ?? new int[0];

        public void NotifyError(int errorCode) => LastError = errorCode;

        public void NotifySystemStatus(bool systemReady, bool systemBusy)
        {
            SystemReady = systemReady;
            SystemBusy = systemBusy;
        }

        public void NotifyAcquisitionReady(int cameraIndex) { }

        public void NotifyAcquisitionDisabled(int cameraIndex) { }

        public void NotifyAcquisitionStarted(int cameraIndex, int acquisitionID) { }

        public void NotifyAcquisitionMovePart(int cameraIndex, int acquisitionID) { }

        public void NotifyAcquisitionError(int cameraIndex) { }

        public void NotifyAcquisitionComplete(int cameraIndex, int acquisitionID) { }

        public void NotifyInspectionComplete(CogNdmInspectionResult result) => LastInspectionResult = result;

        public void NotifyAsyncSoftEventComplete(long messageID, int softEventNumber) { }

        /// <summary>Reads size bytes of the user data from offset.</summary>
        public byte[] ReadUserData(int offset, int size)
        {
            var data = new byte[size];
            Array.Copy(_userData, offset, data, 0, size);
            return data;
        }
    }

    public class CogNdmProfinet : CogNdm
    {
    }

    public class CogNdmEip : CogNdm
    {
    }

    /// <summary>The line levels of the IO banks at one moment.</summary>
    public class CogPrioState
    {
        private readonly Dictionary<(CogPrioBankConstants, int), bool> _levels;

        internal CogPrioState(Dictionary<(CogPrioBankConstants, int), bool> levels)
        {
            _levels = new Dictionary<(CogPrioBankConstants, int), bool>(levels);
        }

        public bool this[CogPrioBankConstants bank, int line] => _levels.TryGetValue((bank, line), out var high) && high;
    }

    public class CogPrioEventArgs : EventArgs
    {
        public CogPrioEventArgs(CogPrioState state)
        {
            State = state;
        }

        public CogPrioState State { get; }
    }

    public delegate void CogPrioEventHandler(object sender, CogPrioEventArgs e);

    /// <summary>An input line whose transition causes an event.</summary>
    public class CogPrioEventCauseLine
    {
        public CogPrioBankConstants LineBank { get; set; }
        public int LineNumber { get; set; }
        public CogPrioLineTransitionConstants LineTransition { get; set; }
    }

    public class CogPrioEventCauseLineCollection : List<CogPrioEventCauseLine>
    {
    }

    /// <summary>An output line an event sets (as a pulse when PulseDuration is given).</summary>
    public class CogPrioEventResponseLine
    {
        public CogPrioBankConstants OutputLineBank { get; set; }
        public int OutputLineNumber { get; set; }
        public CogPrioOutputLineValueConstants OutputLineValue { get; set; }
        public double PulseDuration { get; set; }
        public CogPrioDelayTypeConstants DelayType { get; set; }
        public double DelayValue { get; set; }
    }

    public class CogPrioEventResponseLineCollection : List<CogPrioEventResponseLine>
    {
    }

    /// <summary>A named event: its causes, its responses and the host's notification.</summary>
    public class CogPrioEvent
    {
        internal CogPrio Owner;

        public string Name { get; set; }
        public CogPrioEventCauseLineCollection CausesLine { get; set; } = new CogPrioEventCauseLineCollection();
        public CogPrioEventResponseLineCollection ResponsesLine { get; set; } = new CogPrioEventResponseLineCollection();

        public event CogPrioEventHandler HostNotification;

        /// <summary>Runs the event now: sets its response lines and notifies the host.</summary>
        public void Schedule()
        {
            if (Owner == null) throw new InvalidOperationException("The event belongs to no precision IO.");
            foreach (var line in ResponsesLine)
                Owner.SetOutput(line.OutputLineBank, line.OutputLineNumber, line.OutputLineValue);
            HostNotification?.Invoke(this, new CogPrioEventArgs(Owner.ReadState()));
        }
    }

    public class CogPrioEventCollection : List<CogPrioEvent>
    {
        public CogPrioEvent this[string name] => Find(e => e.Name == name);
    }

    /// <summary>Precision discrete IO of a card: line levels by bank and the events set on it.</summary>
    public class CogPrio
    {
        private readonly Dictionary<(CogPrioBankConstants, int), bool> _levels = new Dictionary<(CogPrioBankConstants, int), bool>();
        private CogPrioEventCollection _events = new CogPrioEventCollection();

        internal CogPrio()
        {
        }

        public CogPrioEventCollection Events
        {
            get { return _events; }
            set
            {
                _events = value ?? new CogPrioEventCollection();
                foreach (var e in _events) e.Owner = this;
            }
        }

        public bool EventsEnabled { get; private set; }

        /// <summary>True when every event names lines that exist.</summary>
        public bool Valid => ValidationErrorMsg.Length == 0;

        public string[] ValidationErrorMsg
        {
            get
            {
                var errors = new List<string>();
                foreach (var e in _events)
                {
                    foreach (var c in e.CausesLine)
                        if (c.LineNumber < 0 || c.LineNumber >= GetNumLines(c.LineBank)) errors.Add($"{e.Name}: no line {c.LineNumber} in {c.LineBank}");
                    foreach (var r in e.ResponsesLine)
                        if (r.OutputLineNumber < 0 || r.OutputLineNumber >= GetNumLines(r.OutputLineBank)) errors.Add($"{e.Name}: no line {r.OutputLineNumber} in {r.OutputLineBank}");
                }
                return errors.ToArray();
            }
        }

        public int GetNumLines(CogPrioBankConstants bank) => 8;

        public void EnableEvents() => EventsEnabled = true;

        public void DisableEvents() => EventsEnabled = false;

        public CogPrioState ReadState() => new CogPrioState(_levels);

        public void SetOutput(CogPrioBankConstants bank, int line, CogPrioOutputLineValueConstants value)
        {
            if (line < 0 || line >= GetNumLines(bank)) throw new ArgumentOutOfRangeException(nameof(line));
            _levels[(bank, line)] = value == CogPrioOutputLineValueConstants.High;
        }
    }
}

namespace Cognex.VisionPro.Comm.Interface { internal static class NamespaceMarker { } }

/*
 * Defines the event argument types for Ndm events. Each one derives from NdmEventArgsBase, which
 * carries the message id, and adds its own values, such as a camera, channel, job or soft event
 * index and a response or status code. Every value is set once in the constructor and exposed
 * through a get-only property. PrioStateChangedEventArgs stands apart, deriving straight from
 * EventArgs with no message id.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    public class NdmEventArgsBase : EventArgs
    {
        /// <summary>
        /// Every derived constructor takes the message id as its last argument and passes it up to
        /// set this.
        /// </summary>
        public Int64 MessageId { get; }

        public NdmEventArgsBase(Int64 messageId)
        {
            MessageId = messageId;
        }
    }

    /// <summary>
    /// Adds nothing to the base; the message id is its only data.
    /// </summary>
    public class NdmClearErrorEventArgs : NdmEventArgsBase
    {
        public NdmClearErrorEventArgs(Int64 messageId) : base(messageId)
        {
        }
    }

    public class NdmJobChangeRequestedEventArgs : NdmEventArgsBase
    {
        public Int32 JobSlot { get; }

        public Int32 JobID { get; }

        /// <summary>
        /// The slot comes before the job id, and since both are Int32, swapping them at a call site
        /// still compiles.
        /// </summary>
        public NdmJobChangeRequestedEventArgs(Int32 jobSlot, Int32 jobID, Int64 messageId) : base(messageId)
        {
            JobSlot = jobSlot;
            JobID = jobID;
        }
    }

    public class NdmTriggerAcquisitionEventArgs : NdmEventArgsBase
    {
        public Int32 CameraIndex { get; }

        public NdmTriggerAcquisitionResponseCodeConstants ResponseCode { get; }

        /// <summary>
        /// Unlike the stop and error variants for a camera, this one also carries a response code.
        /// </summary>
        public NdmTriggerAcquisitionEventArgs(Int32 camIndex, NdmTriggerAcquisitionResponseCodeConstants responseCode, Int64 messageId) : base(messageId)
        {
            CameraIndex = camIndex;
            ResponseCode = responseCode;
        }
    }

    public class NdmTriggerAcquisitionStopEventArgs : NdmEventArgsBase
    {
        public Int32 CameraIndex { get; }

        public NdmTriggerAcquisitionStopEventArgs(Int32 camIndex, Int64 messageId) : base(messageId)
        {
            CameraIndex = camIndex;
        }
    }

    public class NdmNewUserDataEventArgs : NdmEventArgsBase
    {
        public Int32 ChannelIndex { get; }

        public NdmNewUserDataEventArgs(Int32 channelIndex, Int64 messageId) : base(messageId)
        {
            ChannelIndex = channelIndex;
        }
    }

    public class NdmOfflineRequestedEventArgs : NdmEventArgsBase
    {
        public Boolean ReturnToPreviousState { get; }

        public NdmOfflineRequestedEventArgs(Boolean returnToPreviousState, Int64 messageId) : base(messageId)
        {
            ReturnToPreviousState = returnToPreviousState;
        }
    }

    public class NdmProtocolStatusChangedEventArgs : NdmEventArgsBase
    {
        public IPAddress RemoteAddress { get; }

        public NdmConnectionStatusConstants ProtocolStatus { get; }

        /// <summary>
        /// The status argument becomes ProtocolStatus, and the address is stored exactly as passed,
        /// null included.
        /// </summary>
        public NdmProtocolStatusChangedEventArgs(IPAddress remoteAddress, NdmConnectionStatusConstants status, Int64 messageId) : base(messageId)
        {
            RemoteAddress = remoteAddress;
            ProtocolStatus = status;
        }
    }

    /// <summary>
    /// Has the same shape as the not-ready error and stop args, a camera index plus message id, so
    /// only the type tells them apart.
    /// </summary>
    public class NdmTriggerAcquisitionDisabledErrorEventArgs : NdmEventArgsBase
    {
        public Int32 CameraIndex { get; }

        public NdmTriggerAcquisitionDisabledErrorEventArgs(Int32 camIndex, Int64 messageId) : base(messageId)
        {
            CameraIndex = camIndex;
        }
    }

    public class NdmTriggerAcquisitionNotReadyErrorEventArgs : NdmEventArgsBase
    {
        public Int32 CameraIndex { get; }

        public NdmTriggerAcquisitionNotReadyErrorEventArgs(Int32 camIndex, Int64 messageId) : base(messageId)
        {
            CameraIndex = camIndex;
        }
    }

    public class NdmTriggerSoftEventEventArgs : NdmEventArgsBase
    {
        public Int32 SoftEventID { get; }

        public NdmSoftEventResponseCodeConstants ResponseCode { get; }

        /// <summary>
        /// Only this soft event type carries a response code; the off variant carries just the id.
        /// </summary>
        public NdmTriggerSoftEventEventArgs(Int32 softEventID, NdmSoftEventResponseCodeConstants responseCode, Int64 messageId) : base(messageId)
        {
            SoftEventID = softEventID;
            ResponseCode = responseCode;
        }
    }

    public class NdmTriggerSoftEventOffEventArgs : NdmEventArgsBase
    {
        public Int32 SoftEventID { get; }

        public NdmTriggerSoftEventOffEventArgs(Int32 softEventID, Int64 messageId) : base(messageId)
        {
            SoftEventID = softEventID;
        }
    }

    public class PrioStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the dictionary passed in rather than a copy, so changes the raiser makes to it
        /// later are visible to handlers.
        /// </summary>
        public IDictionary<Int32, Boolean> States { get; }

        public PrioStateChangedEventArgs(IDictionary<Int32, Boolean> states)
        {
            States = states;
        }
    }
}

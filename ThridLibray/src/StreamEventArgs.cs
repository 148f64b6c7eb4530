using System;

namespace ThridLibray
{
    /// <summary>
    /// A stream event of the camera (a lost frame or packet, an image error) as Device raises it in
    /// StreamArgEvent.
    /// </summary>
    public class StreamEventArgs : EventArgs, IStreamEventArgs
    {
        internal StreamEventArgs(ulong blockID, uint channel, ulong timestamp, int status)
        {
            this.m_ulBlockId = blockID;
            this.m_nChannel = channel;
            this.m_ulTimestamp = timestamp;
            this.m_eStatus = (StreamEventStatus)status;
        }

        public virtual ulong BlockID
        {
            get { return this.m_ulBlockId; }
        }

        public virtual uint Channel
        {
            get { return this.m_nChannel; }
        }

        public virtual ulong Timestamp
        {
            get { return this.m_ulTimestamp; }
        }

        public virtual StreamEventStatus StreamEventStatus
        {
            get { return this.m_eStatus; }
        }

        private ulong m_ulBlockId;

        private uint m_nChannel;

        private ulong m_ulTimestamp;

        private StreamEventStatus m_eStatus;
    }
}

/*
 * Camera connection and stream event kinds.
 */
namespace DVPCameraType
{
    /// <summary>
    /// Members count up from 0 to 11 in order, so inserting or reordering one changes every later
    /// value.
    /// </summary>
    public enum dvpEvent
    {
        EVENT_UNKNOW,
        EVENT_CONNECTED,
        EVENT_DISCONNECTED,
        EVENT_STREAM_STARTRD,
        EVENT_STREAM_STOPPED,
        EVENT_FRAME_LOST,
        EVENT_FRAME_TIMEOUT,
        EVENT_LOST_CONNECTION,
        EVENT_RECONNECTED,
        EVENT_FRAME_START,
        EVENT_FRAME_END,
        EVENT_TRIGGER_LAUNCH,
    }
}

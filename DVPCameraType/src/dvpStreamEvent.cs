namespace DVPCameraType
{
    /// <summary>
    /// Stream event a callback is registered for.
    /// </summary>
    public enum dvpStreamEvent
    {
        STREAM_EVENT_FRAME_THREAD,
    }
}

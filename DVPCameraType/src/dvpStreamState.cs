namespace DVPCameraType
{
    /// <summary>
    /// State of the image stream.
    /// </summary>
    public enum dvpStreamState
    {
        STATE_STOPED,
        STATE_STARTED,
    }
}

namespace DVPCameraType
{
    /// <summary>
    /// Source of the trigger signal.
    /// </summary>
    public enum dvpTriggerSource
    {
        TRIGGER_SOFTWARE,
        TRIGGER_LINE1,
    }
}

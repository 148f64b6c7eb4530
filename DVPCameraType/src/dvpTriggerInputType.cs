namespace DVPCameraType
{
    /// <summary>
    /// Edge of the trigger input signal.
    /// </summary>
    public enum dvpTriggerInputType
    {
        TRIGGER_INPUT_RISE,
        TRIGGER_INPUT_FALL,
    }
}

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Source of a camera trigger: software or one of the hardware lines.
    /// </summary>
    public enum CameraTriggerSourceEnum
    {
        None = 0,
        Software,
        Line0,
        Line1,
        Line2,
        Line3,
        Line4,
        Hardware,
        FrequencyConverter,
        Auto,
        CustomMode,
        TriggerByFrameTransfer,
        Unknown,
        Soft,
        TriggerBySoftware = Software,
        ExternalTrigger = Hardware,
    }
}

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Signal edge that fires a hardware trigger.
    /// </summary>
    public enum CameraTriggerActivationEnum
    {
        RisingEdge = 0,
        FallingEdge,
    }
}

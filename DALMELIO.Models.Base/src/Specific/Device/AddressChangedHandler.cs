namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Handles IPLC.AddressChanged; id is the ID of the PLC address that changed.
    /// </summary>
    public delegate void AddressChangedHandler(IDevice device, string id);
}

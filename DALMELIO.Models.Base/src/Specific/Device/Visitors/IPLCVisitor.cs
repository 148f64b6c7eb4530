namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// Marks the visitor of a PLC; reads and writes go through its parameter methods.
    /// </summary>
    public interface IPLCVisitor : IDeviceVisitor
    {
    }
}

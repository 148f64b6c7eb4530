namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    /// <summary>
    /// Marks the visitor of a communication device (TCP, serial port).
    /// </summary>
    public interface ICommunicationVisitor : IDeviceVisitor
    {
    }
}

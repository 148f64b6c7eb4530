/*
 * An abstract device visitor that adds ICommunicationVisitor to the base visitor without new
 * members.
 */
namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    public abstract class CommunicationVisitorBase:DeviceVistorBase, ICommunicationVisitor
    {
    }
}

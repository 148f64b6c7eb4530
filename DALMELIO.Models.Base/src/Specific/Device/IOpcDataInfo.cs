/*
 * PLC data entry used with OPC that also records whether it is subscribed.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IOpcDataInfo : IPlcDataInfo, ISerialize
    {
        bool IsSubscribed { get; set; }
    }
}

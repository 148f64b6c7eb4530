/*
 * Item of a PLC structure, placed by an index and a bit index.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IPlcStructItemInfo : IPlcDataInfo, ISerialize
    {
        int Index { get; set; }
        int BitIndex { get; set; }
    }
}

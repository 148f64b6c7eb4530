/*
 * A PLC address entry that is always read-write. Empty returns a new entry on each call, with both
 * ID and Address set to "-1".
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public class PLCInfo : PlcDataAddressInfoBase
    {
        public PLCInfo() :
            base(PlcDataReadWriteModeEnum.ReadWrite)
        {
        }
        public static IPlcDataInfo Empty()
        {
            return new PLCInfo
            {
                ID = "-1",
                Address = "-1"
            };
        }
    }
}

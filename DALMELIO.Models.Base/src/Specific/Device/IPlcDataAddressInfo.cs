/*
 * PLC data info that adds a data area name and a read/write mode.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IPlcDataAddressInfo : IPlcDataInfo, ISerialize
    {
        /// <summary>
        /// 使用地址偏移+触发器地址读取数据，或写入DB块的数据区域名称.
        /// </summary>
        string DataArea { get; set; }
        PlcDataReadWriteModeEnum Mode { get; }
    }
}

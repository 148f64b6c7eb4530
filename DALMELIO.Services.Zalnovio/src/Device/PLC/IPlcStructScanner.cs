using System.Collections.Generic;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// Synchronous read and write of structured PLC items described by IPlcStructItemInfo.
    /// </summary>
    public interface IPlcStructScanner
    {
        /// <summary>
        /// 同步单项读PLC
        /// </summary>
        /// <param name="plcStructItem"></param>
        /// <returns></returns>
        object PushRead(IPlcStructItemInfo plcStructItem);

        /// <summary>
        /// 同步单项写PLC
        /// </summary>
        /// <param name="plcStructItem"></param>
        /// <param name="value"></param>
        bool PushWrite(IPlcStructItemInfo plcStructItem, object value);

        /// <summary>
        /// 同步批量写PLC
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        bool Write(IDictionary<IPlcStructItemInfo, object> values);
    }
}

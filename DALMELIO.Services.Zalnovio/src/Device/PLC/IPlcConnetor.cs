using System;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// Connector for a single PLC; the same instance serves single reads and writes, batch
    /// operations, and link monitoring.
    /// </summary>
    public interface IPlcConnetor : IDeviceConnector
    {
        /// <summary>
        /// Slot
        /// </summary>
        int Slot { get; set; }

        /// <summary>
        /// Data format applied when converting between raw PLC bytes and typed values.
        /// </summary>
        PLCDataFormatEnum PlcDataFormat { get; set; }

        /// <summary>
        /// Flag controlling string byte order when reading or writing string data.
        /// </summary>
        bool IsStringSeversal { get; set; }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="area"></param>
        /// <param name="address"></param>
        /// <param name="len"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        IPLCRunResult Read(PLCDataTypeEnum dataType, string area, string address, ushort len, PLCCodeEnum code = PLCCodeEnum.WO);

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="area"></param>
        /// <param name="address"></param>
        /// <param name="len"></param>
        /// <param name="data"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        IPLCRunResult Write(PLCDataTypeEnum dataType, string area, string address, ushort len, Object data, PLCCodeEnum code = PLCCodeEnum.WO);

        /// <summary>
        /// 多点通讯写
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        IPLCRunResult Write(PLCInfo[] infos, Object[] values);

        /// <summary>
        /// 多点通讯读
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        IPLCRunResult Read(PLCInfo[] infos);

        /// <summary>
        /// 得到结构化数据解析器
        /// </summary>
        /// <returns></returns>
        IPlcStructDataResolver GetStructDataResolver();

        /// <summary>
        /// Sets the area and address that are polled to check whether the link is still up.
        /// </summary>
        void SetCheckLinkDefaultPlcAddr(string dataArea, string addr);

        /// <summary>
        /// Raised when the connection to the PLC is lost.
        /// </summary>
        event System.EventHandler<EventArgs> ConnectionLostEvent;
    }
}

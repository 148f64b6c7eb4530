/*
 * Describes one PLC value: id, name, CLR type, length, PLC data type, address and notes.
 * CheckDataValid tests an object against that type, and RaiseCallbackEvent fires CallbackEvent for
 * listeners.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IPlcDataInfo : ISerialize
    {
        event EventHandler<PlcCallbackValueEventArgs> CallbackEvent;

        string ID { get; set; }
        string Name { get; set; }
        Type Type { get; }
        ushort Length { get; set; }
        PLCDataTypeEnum DataType { get; set; }
        string Address { get; set; }
        string Notes { get; set; }

        /// <summary>
        /// 检查数据的类型与IPLCDataInfo定义的类型是否一致。
        /// </summary>
        bool CheckDataValid(object data);

        void RaiseCallbackEvent(PlcCallbackValueEventArgs e);
    }
}

/*
 * Event data for received data, with an index, data type, optional command and direction, all
 * fixed at construction. The constructors chain, each adding one field to the one it calls.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class DataReceivedEventArgs : EventArgs
    {
        public int Index { get; }
        public object Data { get; }
        public ReceiveDataTypeEnum DataType { get; }
        public string Command { get; }
        
        /// <summary>
        /// Command stays null and Direction stays at its enum default unless one of the longer
        /// overloads is used.
        /// </summary>
        public DataReceivedEventArgs(object data, int index = 0, ReceiveDataTypeEnum dataType = ReceiveDataTypeEnum.String)
        {
            Data = data;
            Index = index;
            DataType = dataType;
        }
        public DataReceivedEventArgs(string command, object data, int index = 0, ReceiveDataTypeEnum dataType = ReceiveDataTypeEnum.String)
            :this(data,index,dataType)
        {
            Command = command;
        }

        public DataDirectionEnum Direction { get; }

        /// <summary>
        /// Used for data a device sends out, e.g. the status of a 3D camera.
        /// </summary>
        public DataReceivedEventArgs(string command, object data, DataDirectionEnum direction, ReceiveDataTypeEnum dataType)
            : this(command, data, 0, dataType)
        {
            // This overload always uses index 0.
            Direction = direction;
        }
    }
}

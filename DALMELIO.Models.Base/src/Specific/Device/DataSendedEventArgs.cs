/*
 * Event data for a send attempt, holding the data that was sent and whether sending succeeded.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class DataSendedEventArgs : EventArgs
    {
        public object Data { get; }
        public bool IsSuccess { get; private set; }
        /// <summary>
        /// The string, byte[] and object overloads all store into the same object-typed Data. Which
        /// one runs depends on the argument's compile-time type.
        /// </summary>
        public DataSendedEventArgs(string data, bool isSuccess)
        {
            Data = data;
            IsSuccess = isSuccess;
        }

        public DataSendedEventArgs(byte[] data, bool isSuccess)
        {
            Data = data;
            IsSuccess = isSuccess;
        }

        public DataSendedEventArgs(object data, bool isSuccess)
        {
            Data = data;
            IsSuccess = isSuccess;
        }
    }
}

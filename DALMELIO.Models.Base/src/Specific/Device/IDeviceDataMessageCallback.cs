/*
 * Pairs a DataCallback event with a Raise method that takes a data type and an optional value
 * defaulting to null.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IDeviceDataMessageCallback
    {
        event EventHandler<DeviceDataMessage> DataCallback;
        void Raise(DeviceDataTypeEnum dataType, object value = null);
    }
}

/*
 * Event data for a device state change, pairing a message with the new state, both fixed at
 * construction.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device.Visitors
{
    public class DeviceStateEventArgs : EventArgs
    {
        public string Message { get; }
        public DeviceStateEnum State { get; }

        public DeviceStateEventArgs(string message, DeviceStateEnum state)
        {
            Message = message;
            State = state;
        }
    }
}

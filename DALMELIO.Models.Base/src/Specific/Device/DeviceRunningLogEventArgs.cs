/*
 * Event data for a device log message, stamped with the local time at which the event object is
 * created.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class DeviceRunningLogEventArgs : EventArgs
    {
        public DeviceRunningLogEventArgs(string msg)
        {
            this.Msg = msg;
            this.DateTime = DateTime.Now;
        }


        public string Msg { get;  }

        public DateTime DateTime { get; }
    }
}

/*
 * Event data for incoming text; the timestamp is the local time at which the object is
 * constructed.
 */
using System;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class DataArrivedEventArgs : EventArgs
    {
        public string Data { get; }
        public DateTime DateTime { get; }

        public DataArrivedEventArgs(string data)
        {
            Data = data;
            DateTime = DateTime.Now;
        }
    }
}

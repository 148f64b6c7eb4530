/*
 * Event data for a subscription push: the OPC data item that was pushed and its received value,
 * both fixed at construction.
 */
using System;
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class SubscriptionPushedEventArgs : EventArgs
    {
        public SubscriptionPushedEventArgs(IOpcDataInfo plcInfo, object value)
        {
            PlcInfo = plcInfo;
            Value = value;
        }

        public IOpcDataInfo PlcInfo { get; }

        public object Value { get; }
    }
}

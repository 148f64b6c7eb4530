/*
 * Exposes a device's command list, a data-received event and the Type of the data it receives.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IDeviceDataReceivedEvent
    {
        IList<string> Commands { get; }

        event EventHandler<DataReceivedEventArgs> DataReceivedEvent;

        Type ReceiveDataType { get; }
    }
}

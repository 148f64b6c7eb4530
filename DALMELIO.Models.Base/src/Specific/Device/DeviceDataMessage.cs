/*
 * Event data pairing a device visitor with a data type tag and an optional payload; all three are
 * set once in the constructor and are read-only afterwards.
 */
using System;
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class DeviceDataMessage:EventArgs
    {
        public IDeviceVisitor Visitor { get;}

        public DeviceDataTypeEnum DataType { get;  }

        public object Value { get;  }

        /// <summary>
        /// value defaults to null, so a message that only signals a data type needs no payload.
        /// </summary>
        public DeviceDataMessage(IDeviceVisitor visitor, DeviceDataTypeEnum dataType, object value=null)
        {
            Visitor = visitor;
            DataType = dataType;
            Value = value;
        }
    }
}

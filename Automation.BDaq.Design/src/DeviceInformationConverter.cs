/*
 * Expandable type converter for a device-information property: it accepts any source type and,
 * when converting, ignores the incoming value and returns the owning DaqCtrlBase's currently
 * selected device.
 */
using System;
using System.ComponentModel;

namespace Automation.BDaq.Design
{
    class DeviceInformationConverter : ExpandableObjectConverter
    {
        public DeviceInformationConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            return ((DaqCtrlBase)context.Instance).SelectedDevice;
        }
    }
}

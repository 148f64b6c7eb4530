/*
 * Converts PulseWidth values to and from text in the property grid as the high and low periods
 * joined by a comma, while still expanding into sub-properties. Both directions use the invariant
 * culture, so the decimal separator is always a period. For example, HiPeriod 0.5 and LoPeriod 1.5
 * display as "0.5 , 1.5", and that text parses back because Double.Parse accepts the surrounding
 * spaces.
 */
using System;
using System.ComponentModel;

namespace Automation.BDaq.Design
{
    class PulseWidthConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                string s = (string)value;
                // Text with fewer than two comma-separated parts throws; parts after the second
                // are ignored. Parsing uses the invariant culture, not the culture argument.
                string[] v = s.Split(new char[] { ',' });
                return new PulseWidth(Double.Parse(v[0], System.Globalization.CultureInfo.InvariantCulture),Double.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture));
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // The value is cast to PulseWidth without a check. Destination types other than
                // string go to the base converter.
                return ((PulseWidth)value).HiPeriod.ToString(System.Globalization.CultureInfo.InvariantCulture) + " , " + ((PulseWidth)value).LoPeriod.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

/*
 * Joins two bound values into one text of the form "first-second" for a multi-binding, and only
 * converts one way.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ImitateImage
{
    public class SequenceToStringConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string newValue = "";
            // With a one-element array, reading values[1] throws after newValue already holds the
            // first value, so the first value is returned. A null array gives "". A null first
            // value gives "". A null second value gives just the first, e.g. 5 and null → "5".
            try
            {
                if (values[0] != null)
                {
                    newValue = values[0].ToString();
                    if (values[1] != null)
                    {
                        newValue = newValue + "-" + values[1].ToString();
                    }

                }
            }
            catch
            {

            }

            return newValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Nothing is produced for the binding sources.
            return null;
        }
    }

}

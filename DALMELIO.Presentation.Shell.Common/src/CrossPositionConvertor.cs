/*
 * Turns a bound width and height into one coordinate picked by the converter parameter. "HX2"
 * gives the full width, any parameter containing "HY" gives half the height, "VY2" gives the full
 * height, and any containing "VX" gives half the width. Any other string gives 0, and so does any
 * failure, such as values that are not doubles.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace DALMELIO.Presentation.Shell.Common
{
    public class CrossPositionConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double width = (double)values[0];
                double height = (double)values[1];
                string param = parameter as string;
                double result = 0;

                // The exact tests and Contains tests run in this order, so "HY2" lands in the "HY"
                // branch as half the height. A null parameter fails the first test and then throws
                // at Contains, which makes the catch return 0.
                if (param == "HX2")
                {
                    result = width;
                }
                else if (param.Contains("HY"))
                {
                    result = height / 2;
                }
                else if (param == "VY2")
                {
                    result = height;
                }
                else if (param.Contains("VX"))
                {
                    result = width / 2;
                }

                return result;
            }
            catch
            {
                return 0;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Splits a dotted IP string into separate octet bindings and rebuilds it on the way back. The
 * converter parameter picks the 1-based octet. Convert caches all four parts in instance fields,
 * and ConvertBack replaces one cached part and joins the four again. ConvertBack therefore relies
 * on earlier Convert calls on the same instance having filled the other parts.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ImitateImage
{
    public class StringToIPAddress : IValueConverter
    {
        string mIP = "127.0.0.1";
        /// <summary>
        /// Cached octet texts, shared by every binding that uses this instance.
        /// </summary>
        string mByte1, mByte2, mByte3, mByte4;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null)
                {
                    mIP = value.ToString();
                    string[] str = value.ToString().Split('.');
                    mByte1 = value.ToString().Split('.')[0];
                    mByte2 = value.ToString().Split('.')[1];
                    mByte3 = value.ToString().Split('.')[2];
                    mByte4 = value.ToString().Split('.')[3];
                    int Index = System.Convert.ToInt32(parameter.ToString()) - 1;
                    return value.ToString().Split('.')[Index];
                }
                else
                    return "0";


            }
            catch (Exception)
            {
                return "0";
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                int Index = System.Convert.ToInt32(parameter.ToString());
                switch (Index)
                {
                    case 1:
                        mByte1 = value.ToString();
                        break;
                    case 2:
                        mByte2 = value.ToString();
                        break;
                    case 3:
                        mByte3 = value.ToString();
                        break;
                    case 4:
                        mByte4 = value.ToString();
                        break;
                }

                return mByte1 + "." + mByte2 + "." + mByte3 + "." + mByte4;
            }
            else
                return "0.0.0.0";

        }
    }
}

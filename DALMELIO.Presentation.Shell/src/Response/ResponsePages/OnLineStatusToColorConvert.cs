/*
 * Binding converter that turns an OnLineStatus into a brush, with one colour for Online and
 * another for Offline.
 */
using DALMELIO.Models.Base.Specific.GlobalSignal;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.UserControls.Response.ResponsePages
{
    public  class OnLineStatusToColorConvert : IValueConverter
    {
        /// <summary>
        /// These are public instance fields, so each converter instance can have its brushes
        /// replaced.
        /// </summary>
        public SolidColorBrush OnlineColor = new SolidColorBrush(Colors.SpringGreen);

        public SolidColorBrush OfflineColor = new SolidColorBrush(Colors.OrangeRed);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is OnLineStatus)
            {
                OnLineStatus status = (OnLineStatus) value;
                if (status == OnLineStatus.Online)
                    return OnlineColor;
                if (status == OnLineStatus.Offline)
                    return OfflineColor;
            }

            // Null, any value that is not an OnLineStatus, and any status other than Online or
            // Offline all fall back to the online colour.
            return OnlineColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This converter is one-way only, so the source is never updated.
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}

/*
 * Decides whether a data item row is enabled from three bound values: a read-only flag, a
 * DataItemEditMode and an enable flag. The shared Instance serves bindings one-way, since
 * ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.Shell.UserControls
{
    internal class DataItemRowIsEnabledMultiConvertorEx : IMultiValueConverter
    {
        private static DataItemRowIsEnabledMultiConvertorEx instance = new DataItemRowIsEnabledMultiConvertorEx();
        public static DataItemRowIsEnabledMultiConvertorEx Instance
        {
            get { return instance; }
        }

        #region IMultiValueConverter Members

        /// <summary>
        /// Same as DataItemRowIsEnabledMultiConvertor, with values[2] as an extra enable flag.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any unset or null input returns Binding.DoNothing, which keeps the target's current
            // value instead of forcing a default.
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1]) || DependencyProperty.UnsetValue.Equals(values[2])
                || values[0] == null || values[1] == null || values[2] == null)
            {
                return Binding.DoNothing;
            }

            // An input of the wrong type makes its cast throw, and the catch turns that into
            // DoNothing as well.
            try
            {
                bool isReadOnly = (bool)values[0];

                DataItemEditMode editMode = (DataItemEditMode)values[1];

                bool isEnable = (bool)values[2];

                // The read-only rule comes first. Otherwise the row follows the enable flag.
                if (isReadOnly == true && editMode != DataItemEditMode.Write)
                    return false;

                // ANDing with true yields isEnable itself. For example, read-only true, Write and
                // enable false gives false; read-only false and enable true gives true.
                return isEnable & true;
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

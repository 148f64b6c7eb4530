/*
 * Decides whether a data item row is enabled from two bound values: a read-only flag followed by a
 * DataItemEditMode. The shared Instance lets every binding reuse one converter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.Shell.UserControls
{
    internal class DataItemRowIsEnabledMultiConvertor : IMultiValueConverter
    {
        private static DataItemRowIsEnabledMultiConvertor instance = new DataItemRowIsEnabledMultiConvertor();
        public static DataItemRowIsEnabledMultiConvertor Instance
        {
            get { return instance; }
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If either value is unset or null, the target is left unchanged rather than forced
            // into a state.
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1]) || values[0] == null || values[1] == null)
            {
                return Binding.DoNothing;
            }

            try
            {
                bool isReadOnly = (bool)values[0];

                DataItemEditMode editMode = (DataItemEditMode)values[1];

                // A row is disabled only when it is read-only and its mode is not Write. For
                // example, read-only with Write stays enabled, and a row that is not read-only is
                // always enabled.
                if (isReadOnly == true && editMode != DataItemEditMode.Write)
                    return false;
                return true;
            }
            catch
            {
                // A value of the wrong type makes one of the casts throw, and the target then
                // keeps its current value.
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

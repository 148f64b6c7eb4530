/*
 * Computes a data item row's visibility from a read-only flag followed by a DataItemEditMode. It
 * hides rows where its enabled counterpart disables them, and the shared Instance serves every
 * binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.Shell.UserControls
{
    internal class DataItemRowVisibilityMultiConvertor : IMultiValueConverter
    {
        private static DataItemRowVisibilityMultiConvertor instance = new DataItemRowVisibilityMultiConvertor();
        public static DataItemRowVisibilityMultiConvertor Instance
        {
            get { return instance; }
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[0]))
            {
                return Binding.DoNothing;
            }

            try
            {
                bool isReadOnly = (bool)values[0];

                DataItemEditMode editMode = (DataItemEditMode)values[1];

                // Only a read-only row with mode None is collapsed. A read-only row with any other
                // mode stays visible, although the enabled converter may still disable it.
                if (isReadOnly == true && editMode == DataItemEditMode.None)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
            catch
            {
                // A null or wrongly typed value makes a cast throw, and the binding then keeps its
                // current value.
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

/*
 * Four one-way WPF value converters used by diagram atom visuals. The first inverts a bool into a
 * Visibility. The other three read a boxed AtomStatus and turn it into a visibility, a fixed
 * string constant or a theme brush. ConvertBack in all four returns Binding.DoNothing, so none of
 * them writes back to the source. The status converters cast the value directly, so callers must
 * pass either null or an AtomStatus.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// Inverts: true gives Collapsed and false gives Visible; any non-bool value gives Collapsed.
    /// </summary>
    public class BoolToVisiblityConvertInvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool execution)
            {
                if (execution)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Binding.DoNothing leaves the bound source untouched, so a two-way binding through this
        /// converter cannot push a value back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    public class AtomStatusToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only null and Normal hide the element. Executing, Failed, Successful and Invalid all
            // make it visible.
            return value == null || (AtomStatus)value == AtomStatus.Normal ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }


    public class AtomStatusToStringConverter : IValueConverter
    {
        /// <summary>
        /// Each status returns its own fixed string constant. The text is passed through unchanged
        /// and is not built from the status value.
        /// </summary>
        private const string StrExecuting = "\uF5B0";
        private const string StrFailed = "\xE814";
        private const string StrSuccessful = "\xEC61";
        private const string StrInvalid = "\xECCC";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // On null, Binding.DoNothing keeps whatever value the target already shows instead of
            // clearing it.
            if (value == null)
            {
                return Binding.DoNothing;
            }

            switch ((AtomStatus)value)
            {
                case AtomStatus.Executing:
                    return StrExecuting;
                case AtomStatus.Failed:
                    return StrFailed;
                case AtomStatus.Successful:
                    return StrSuccessful;
                case AtomStatus.Invalid:
                    return StrInvalid;
                default:
                    // Normal, and any status without a case above, also returns DoNothing, so the
                    // target keeps its previous text rather than becoming empty.
                    return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    public class AtomStatusToColorConverter : IValueConverter
    {
        /// <summary>
        /// The brushes are resolved once, when the converter is constructed, and reused for every
        /// conversion.
        /// </summary>
        private readonly SolidColorBrush _atomStatusAttentionBrush;
        private readonly SolidColorBrush _atomStatusCriticalBrush;
        private readonly SolidColorBrush _atomStatusSuccessBrush;
        private readonly SolidColorBrush _atomStatusInvalidBrush;

        public AtomStatusToColorConverter()
        {
            // FindResource throws if the key is missing, so the application resources must already
            // be loaded when this converter is created. The `as` cast yields null if the resource
            // is not a SolidColorBrush.
            _atomStatusAttentionBrush = Application.Current.FindResource("AtomStatusAttentionBrush") as SolidColorBrush;
            _atomStatusCriticalBrush = Application.Current.FindResource("AtomStatusCriticalBrush") as SolidColorBrush;
            _atomStatusSuccessBrush = Application.Current.FindResource("AtomStatusSuccessBrush") as SolidColorBrush;
            _atomStatusInvalidBrush = Application.Current.FindResource("AtomStatusInvalidBrush") as SolidColorBrush;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            // Failed and Invalid both return the critical brush. Executing returns the attention
            // brush, and Normal falls to the default branch.
            switch ((AtomStatus)value)
            {
                case AtomStatus.Executing:
                    return _atomStatusAttentionBrush;
                case AtomStatus.Failed:
                    return _atomStatusCriticalBrush;
                case AtomStatus.Successful:
                    return _atomStatusSuccessBrush;
                case AtomStatus.Invalid:
                    return _atomStatusCriticalBrush;
                default:
                    return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}

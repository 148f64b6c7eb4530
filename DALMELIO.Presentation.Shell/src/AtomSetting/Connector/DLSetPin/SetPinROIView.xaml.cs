/*
 * Holds a view for setting pin regions over a zoomable image, and a converter that hides region
 * details when nothing is bound. The converter turns an unset or null value into Collapsed and
 * anything else into Visible. Two menu handlers set the zoom control's view: one fits the content
 * to the control, the other returns to unit zoom with no panning.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DALMELIO.Presentation.Shell.Common.Record;
using DALMELIO.Core.Geometry;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Presentation.ViewModels.Record;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Core.Image;
using Telerik.Windows.Controls;
using DALMELIO.Presentation.Controls.CustomControls;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    public class ROIInfoVisibilityConvertor : IValueConverter
    {
        /// <summary>
        /// A public static field, not a property, so bindings share this one instance.
        /// </summary>
        public static ROIInfoVisibilityConvertor Instance = new ROIInfoVisibilityConvertor();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Visibility.Collapsed;
            }
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Does nothing in reverse, so two-way bindings never write back.
            return Binding.DoNothing;
        }
    }
    /// <summary>
    /// SetPinROIView.xaml 的交互逻辑
    /// </summary>
    public partial class SetPinROIView : UserControl
    {
        public SetPinROIView()
        {
            InitializeComponent();
        }

        private void menuFit_Click(object sender, RoutedEventArgs e)
        {
            zoomControl.ZoomToFill();
        }

        /// <summary>
        /// Zoom 1 with both translations at 0 shows the image at its native size from the top-left
        /// corner, undoing any earlier pan.
        /// </summary>
        private void menuOriginSize_Click(object sender, RoutedEventArgs e)
        {
            zoomControl.Zoom = 1;
            zoomControl.TranslateX = 0;
            zoomControl.TranslateY = 0;
        }
    }
}

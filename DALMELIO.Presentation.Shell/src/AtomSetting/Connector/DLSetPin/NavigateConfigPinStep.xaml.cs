/*
 * Code-behind and helpers for the config-pin step. The view starts a grid edit on left mouse-up
 * and opens visible combo boxes as soon as they load. Two converters map pin results to brushes
 * and pin label modes to check states. A selector picks the config-pin setting template based on
 * whether an algorithm service is available. Both converters keep no state and expose one shared
 * static Instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{

    public partial class NavigateConfigPinStep : UserControl
    {
        public NavigateConfigPinStep()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Beginning the edit on mouse-up lets a single click put the grid's current cell into edit
        /// mode.
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            (sender as DataGrid)?.BeginEdit();
        }

        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var cmb = sender as ComboBox;
            // A visible combo box shows its list as soon as it loads; a hidden one stays closed.
            if (cmb.Visibility == Visibility.Visible) cmb.IsDropDownOpen = true;
        }
    }
    class PinStatusToBrushConvertor : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset or null value leaves the target unchanged instead of reaching the enum cast
            // below.
            if (System.Windows.DependencyProperty.UnsetValue.Equals(value)|| value==null)
                return Binding.DoNothing;
            switch ((PinResult)value)
            {
                case PinResult.Ignored:return Brushes.Orange;
                case PinResult.Pass: return Brushes.Green;
                case PinResult.Fail: return Brushes.Red;
                // Any PinResult other than Ignored, Pass and Fail is drawn gray.
                default: return Brushes.Gray;
            }
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way, so a change made in the target is never written back.
            return Binding.DoNothing;
        }

        public static PinStatusToBrushConvertor Instance { get; } = new PinStatusToBrushConvertor();
    }
    class PinLabelModeToIsCheckedConvertor : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (System.Windows.DependencyProperty.UnsetValue.Equals(value) || value == null)
                return Binding.DoNothing;
            // The comparison ignores case. For example, value PinLabelMode.HeadTail with parameter
            // "headtail" gives true, so each box, bound with its own parameter, is checked only
            // for its own mode.
            return value.ToString().ToLower() == parameter.ToString().ToLower();
        }
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (System.Windows.DependencyProperty.UnsetValue.Equals(value) || value == null)
                return Binding.DoNothing;
            bool checkStatus = (bool)value;
            string paraStr = (parameter as string).ToLower();
            // Only a box that becomes checked writes a mode back. A box that becomes unchecked, or
            // a parameter naming no mode, returns DoNothing, so it cannot overwrite the mode just
            // set by the newly checked box.
            if (checkStatus)
            {
                if (paraStr == PinLabelMode.None.ToString().ToLower()) return PinLabelMode.None;
                else if (paraStr == PinLabelMode.HeadTail.ToString().ToLower()) return PinLabelMode.HeadTail;
                else if (paraStr == PinLabelMode.All.ToString().ToLower()) return PinLabelMode.All;

            }
            return Binding.DoNothing;
        }

        public static PinLabelModeToIsCheckedConvertor Instance { get; } = new PinLabelModeToIsCheckedConvertor();
    }

    public class ConfigPinSettingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The item is never inspected. The result depends only on the container and on whether the
        /// service manager returns an IVPAlgorithmService.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    //获取算法服务
                    if (Core.ServiceManager.Instance.GetService<Core.IVPAlgorithmService>() == null)
                    
                        return frameworkElement.TryFindResource("AtomDLSetPin.ConfigPinStep.DLSetting.Empty.DataTemplate") as DataTemplate;
                    
                    else
                        return frameworkElement.TryFindResource("AtomDLSetPin.VPConfigPinStep.Setting.DataTemplate") as DataTemplate;
                }

                // A container that is not a FrameworkElement gets no template.
                return null;
        }
    }
}

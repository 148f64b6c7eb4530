/*
 * Declares the bindable inputs of the hand-eye record view: the navigation step it belongs to, the
 * record view model it shows, and whether its combo box is visible. All three are dependency
 * properties, so the hosting XAML can bind to them. The constructor only loads the XAML.
 */
using System.Windows;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.UserControls.Calibration.HandEye
{
    /// <summary>
    /// RecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordControl
    {
        /// <summary>
        /// This property and RecordVM are registered without metadata, so both start as null until
        /// a binding or a setter supplies a value.
        /// </summary>
        public static readonly DependencyProperty StepViewModelProperty =
            DependencyProperty.Register(nameof(StepViewModel), typeof(NavigateItemViewModel), typeof(RecordControl));

        public NavigateItemViewModel StepViewModel
        {
            get => (NavigateItemViewModel)GetValue(StepViewModelProperty);
            set => SetValue(StepViewModelProperty, value);
        }

        /// <summary>
        /// The default is Collapsed, so the combo box stays hidden unless a host sets this
        /// property.
        /// </summary>
        public static readonly DependencyProperty ComboBoxVisibilityProperty =
            DependencyProperty.Register(nameof(ComboBoxVisibility), typeof(Visibility), typeof(RecordControl), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ComboBoxVisibility
        {
            get => (Visibility)GetValue(ComboBoxVisibilityProperty);
            set => SetValue(ComboBoxVisibilityProperty, value);
        }

        public static readonly DependencyProperty RecordVMProperty =
            DependencyProperty.Register(nameof(RecordVM), typeof(VPRecordViewModel), typeof(RecordControl));

        public VPRecordViewModel RecordVM
        {
            get => (VPRecordViewModel)GetValue(RecordVMProperty);
            set => SetValue(RecordVMProperty, value);
        }

        public RecordControl()
        {
            InitializeComponent();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

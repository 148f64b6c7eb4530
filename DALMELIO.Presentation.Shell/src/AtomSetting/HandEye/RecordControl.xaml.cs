/*
 * Code-behind of a record user control that exposes three dependency properties for its XAML and
 * hosts to bind: a navigation step view model, a combo box visibility and a VPRecordViewModel.
 * Apart from registering these, the class only initializes its component, and its Loaded and
 * Unloaded handlers have empty bodies.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    /// <summary>
    /// RecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordControl : UserControl
    {
        /// <summary>
        /// Defaults to null until a host or binding supplies the step.
        /// </summary>
        public static readonly DependencyProperty StepViewModelProperty =
            DependencyProperty.Register("StepViewModel", typeof(NavigateItemViewModel), typeof(RecordControl), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to Collapsed until a host sets it.
        /// </summary>
        public static readonly DependencyProperty ComboBoxVisibilityProperty =
            DependencyProperty.Register("ComboBoxVisibility", typeof(Visibility), typeof(RecordControl), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// These CLR wrappers only call GetValue and SetValue. Bindings and styles set the value
        /// through the dependency property directly, so logic added to these setters would not run
        /// for bound updates.
        /// </summary>
        public NavigateItemViewModel StepViewModel
        {
            get { return (NavigateItemViewModel)GetValue(StepViewModelProperty); }
            set { SetValue(StepViewModelProperty, value); }
        }

        public Visibility ComboBoxVisibility
        {
            get { return (Visibility)GetValue(ComboBoxVisibilityProperty); }
            set { SetValue(ComboBoxVisibilityProperty, value); }
        }


        /// <summary>
        /// Registered with a null default, like StepViewModel, and read or written through the
        /// RecordVM wrapper below.
        /// </summary>
        public static readonly DependencyProperty RecordVMProperty =
            DependencyProperty.Register("RecordVM", typeof(VPRecordViewModel), typeof(RecordControl), new PropertyMetadata(null));
        public VPRecordViewModel RecordVM
        {
            get { return (VPRecordViewModel)GetValue(RecordVMProperty); }
            set { SetValue(RecordVMProperty, value); }
        }

        public RecordControl()
        {
            this.InitializeComponent();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

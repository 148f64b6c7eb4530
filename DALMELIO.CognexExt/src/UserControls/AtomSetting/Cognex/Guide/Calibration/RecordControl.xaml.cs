/*
 * A calibration view control that exposes four bindable dependency properties. Changes to Image
 * and Record are not rendered by the control instance itself. Instead they go to the shared static
 * display RecordDisplayHost.InstanceUsedByAtomCalibration, so every RecordControl drives that one
 * display and the most recent change wins. StepViewModel defaults to null and ComboBoxVisibility
 * to Collapsed; both are plain bindable values with no callbacks.
 */
using System.Drawing;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Dimensioning;
using DALMELIO.Core.Enums;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.Core.Utilities;
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Core.Threads;
using DALMELIO.CognexExt.Models.Atoms;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Guide.Calibration
{
    /// <summary>
    /// RecordControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordControl : UserControl
    {
        public static readonly DependencyProperty StepViewModelProperty;
        public static readonly DependencyProperty ComboBoxVisibilityProperty;
        public static readonly DependencyProperty ImageProperty;
        public static readonly DependencyProperty RecordProperty;

        /// <summary>
        /// Registration runs once per type, before any instance exists, so the property fields are
        /// set before XAML or bindings touch them.
        /// </summary>
        static RecordControl()
        {
            StepViewModelProperty = DependencyProperty.Register("StepViewModel", typeof(NavigateItemViewModel), typeof(RecordControl), new PropertyMetadata(null));
            ComboBoxVisibilityProperty = DependencyProperty.Register("ComboBoxVisibility", typeof(Visibility), typeof(RecordControl), new PropertyMetadata(Visibility.Collapsed));
            // WPF invokes ImageChanged only when the effective value changes. Assigning the same
            // ICogImage again does not push it to the display a second time.
            ImageProperty = DependencyProperty.Register("Image", typeof(ICogImage), typeof(RecordControl), new PropertyMetadata(null, new PropertyChangedCallback(RecordControl.ImageChanged)));
            RecordProperty = DependencyProperty.Register("Record", typeof(ICogRecord), typeof(RecordControl), new PropertyMetadata(null, new PropertyChangedCallback(RecordControl.RecordChanged)));
        }

        public RecordControl()
        {
            this.InitializeComponent();
        }

        private static void ImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The sender d is ignored, and the new value goes to the shared host; a value that is
            // not an ICogImage (including null) arrives as null.
            RecordDisplayHost.InstanceUsedByAtomCalibration.SetImage(e.NewValue as ICogImage, null, null);
        }

        private static void RecordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same forwarding as ImageChanged, but as a record on the shared calibration display
            // host.
            RecordDisplayHost.InstanceUsedByAtomCalibration.SetRecord(e.NewValue as ICogRecord, null, null);
        }

        /// <summary>
        /// Bindings and XAML set this value through SetValue directly and skip this wrapper. Any
        /// extra logic placed in the accessor would not run for bound updates.
        /// </summary>
        public NavigateItemViewModel StepViewModel
        {
            get
            {
                return (NavigateItemViewModel)this.GetValue(RecordControl.StepViewModelProperty);
            }
            set
            {
                this.SetValue(RecordControl.StepViewModelProperty, value);
            }
        }

        public Visibility ComboBoxVisibility
        {
            get
            {
                return (Visibility)this.GetValue(RecordControl.ComboBoxVisibilityProperty);
            }
            set
            {
                this.SetValue(RecordControl.ComboBoxVisibilityProperty, value);
            }
        }

        public ICogImage Image
        {
            get
            {
                return (ICogImage)this.GetValue(RecordControl.ImageProperty);
            }
            set
            {
                this.SetValue(RecordControl.ImageProperty, value);
            }
        }

        public ICogRecord Record
        {
            get
            {
                return (ICogRecord)this.GetValue(RecordControl.RecordProperty);
            }
            set
            {
                this.SetValue(RecordControl.RecordProperty, value);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}

/*
 * Exposes five ICommand slots as dependency properties so a hosting view can bind ROI add and
 * clear commands into this toolbox. Each CLR property only forwards to GetValue and SetValue on
 * its registered property, and values set through bindings or XAML go straight to the dependency
 * property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.Presentation.Shell.UserControls.MPA
{
    /// <summary>
    /// Interaction logic for MPAImageToolboxView.xaml
    /// </summary>
    public partial class MPAImageToolboxView : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the value is null until something sets or binds it. The
        /// name given by nameof must match the wrapper property for XAML and bindings to resolve
        /// it.
        /// </summary>
        public static readonly DependencyProperty AddLocateROICommandProperty =
            DependencyProperty.Register(nameof(AddLocateROICommand), typeof(ICommand), typeof(MPAImageToolboxView));

        public static readonly DependencyProperty AddSimilarityROICommandProperty =
            DependencyProperty.Register(nameof(AddSimilarityROICommand), typeof(ICommand), typeof(MPAImageToolboxView));

        public static readonly DependencyProperty AddGrayScaleROICommandProperty =
            DependencyProperty.Register(nameof(AddGrayScaleROICommand), typeof(ICommand), typeof(MPAImageToolboxView));

        public static readonly DependencyProperty AddSharpnessROICommandProperty =
           DependencyProperty.Register(nameof(AddSharpnessROICommand), typeof(ICommand), typeof(MPAImageToolboxView));

        public static readonly DependencyProperty ClearROICommandProperty =
           DependencyProperty.Register(nameof(ClearROICommand), typeof(ICommand), typeof(MPAImageToolboxView));

        public MPAImageToolboxView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings and XAML call SetValue directly, so any logic added to this getter or
        /// setter would be skipped for bound values.
        /// </summary>
        public ICommand AddLocateROICommand
        {
            get => (ICommand)this.GetValue(AddLocateROICommandProperty);
            set => this.SetValue(AddLocateROICommandProperty, value);
        }

        public ICommand AddSimilarityROICommand
        {
            get => (ICommand)this.GetValue(AddSimilarityROICommandProperty);
            set => this.SetValue(AddSimilarityROICommandProperty, value);
        }

        public ICommand AddGrayScaleROICommand
        {
            get => (ICommand)this.GetValue(AddGrayScaleROICommandProperty);
            set => this.SetValue(AddGrayScaleROICommandProperty, value);
        }

        public ICommand AddSharpnessROICommand
        {
            get => (ICommand)this.GetValue(AddSharpnessROICommandProperty);
            set => this.SetValue(AddSharpnessROICommandProperty, value);
        }

        public ICommand ClearROICommand
        {
            get => (ICommand)this.GetValue(ClearROICommandProperty);
            set => this.SetValue(ClearROICommandProperty, value);
        }
    }
}

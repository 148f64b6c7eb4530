/*
 * Gives a XAML user control eleven bindable command slots: input, output, import, export, start,
 * stop, opening the settings window, redo, undo, locking and unlocking a module. All are typed as
 * ButtonCommand and default to null. Each slot is a dependency property paired with a CLR wrapper,
 * so a parent view can bind its commands onto the control. Apart from running InitializeComponent,
 * the class holds no logic; it only stores whatever commands are supplied and never invokes them.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// Interaction logic for AtomGroupDiagramDesigner.xaml
    /// </summary>
    public partial class AtomGroupDiagramDesigner
    {
        public AtomGroupDiagramDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The registered name must match the CLR property name below, or XAML bindings to
        /// "InputCommand" will not resolve. The owner type ties the property to this control, and
        /// the metadata makes null the default until something is bound.
        /// </summary>
        public static readonly DependencyProperty InputCommandProperty = DependencyProperty.Register("InputCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue, because bindings and XAML set the
        /// dependency property directly and never run extra code placed here.
        /// </summary>
        public ButtonCommand InputCommand
        {
            get => (ButtonCommand)GetValue(InputCommandProperty);
            set => SetValue(InputCommandProperty, value);
        }

        public static readonly DependencyProperty OutputCommandProperty = DependencyProperty.Register("OutputCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand OutputCommand
        {
            get => (ButtonCommand)GetValue(OutputCommandProperty);
            set => SetValue(OutputCommandProperty, value);
        }

        public static readonly DependencyProperty ImportCommandProperty = DependencyProperty.Register("ImportCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand ImportCommand
        {
            get => (ButtonCommand)GetValue(ImportCommandProperty);
            set => SetValue(ImportCommandProperty, value);
        }

        public static readonly DependencyProperty ExportCommandProperty = DependencyProperty.Register("ExportCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand ExportCommand
        {
            get => (ButtonCommand)GetValue(ExportCommandProperty);
            set => SetValue(ExportCommandProperty, value);
        }

        public static readonly DependencyProperty StartCommandProperty = DependencyProperty.Register("StartCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand StartCommand
        {
            get => (ButtonCommand)GetValue(StartCommandProperty);
            set => SetValue(StartCommandProperty, value);
        }

        /// <summary>
        /// Start and stop are stored separately. Nothing in this class keeps them mutually
        /// exclusive or checks that both are set.
        /// </summary>
        public static readonly DependencyProperty StopCommandProperty = DependencyProperty.Register("StopCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand StopCommand
        {
            get => (ButtonCommand)GetValue(StopCommandProperty);
            set => SetValue(StopCommandProperty, value);
        }

        public static readonly DependencyProperty OpenSettingWindowCommandProperty = DependencyProperty.Register("OpenSettingWindowCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand OpenSettingWindowCommand
        {
            get => (ButtonCommand)GetValue(OpenSettingWindowCommandProperty);
            set => SetValue(OpenSettingWindowCommandProperty, value);
        }

        /// <summary>
        /// Redo and undo follow the same registration pattern as the other commands. Each new
        /// command needs both the static field and a matching wrapper.
        /// </summary>
        public static readonly DependencyProperty RedoCommandProperty = DependencyProperty.Register("RedoCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand RedoCommand
        {
            get => (ButtonCommand)GetValue(RedoCommandProperty);
            set => SetValue(RedoCommandProperty, value);
        }

        public static readonly DependencyProperty UndoCommandProperty = DependencyProperty.Register("UndoCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand UndoCommand
        {
            get => (ButtonCommand)GetValue(UndoCommandProperty);
            set => SetValue(UndoCommandProperty, value);
        }

        /// <summary>
        /// Locking and unlocking are separate bindable commands rather than one toggle.
        /// </summary>
        public static readonly DependencyProperty LockModuleCommandProperty = DependencyProperty.Register("LockModuleCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand LockModuleCommand
        {
            get => (ButtonCommand)GetValue(LockModuleCommandProperty);
            set => SetValue(LockModuleCommandProperty, value);
        }

        public static readonly DependencyProperty UnlockModuleCommandProperty = DependencyProperty.Register("UnlockModuleCommand", typeof(ButtonCommand), typeof(AtomGroupDiagramDesigner), new PropertyMetadata(null));

        public ButtonCommand UnlockModuleCommand
        {
            get => (ButtonCommand)GetValue(UnlockModuleCommandProperty);
            set => SetValue(UnlockModuleCommandProperty, value);
        }
    }
}

/*
 * Passes drag events from its Thumb elements to commands on a bound ThumbViewModel, and exposes a
 * line thickness for the frame. Each handler wraps the thumb, the event args and the thumb's Tag
 * into a CommandParameterArgs, so the view model can tell which handle moved.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Windows.Infrastructure.Behaviors;

namespace DALMELIO.Presentation.Shell.UserControls
{

    public partial class ResizeDecorator : UserControl
    {
        public ResizeDecorator()
        {
            InitializeComponent();
        }

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // The thumb is taken from OriginalSource, and its Tag is passed along so the command
            // can tell which handle was dragged.
            var thumb = (FrameworkElement)e.OriginalSource;
            // With no view model bound, the null-conditional skips the command and the drag has no
            // effect.
            ThumbViewModel?.DragDeltaCommand.Execute(new CommandParameterArgs(thumb, e, thumb.Tag));
        }

        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var thumb = (FrameworkElement)e.OriginalSource;
            ThumbViewModel?.DragCompletedCommand.Execute(new CommandParameterArgs(thumb, e, thumb.Tag));
        }

        /// <summary>
        /// View model for the resize handles, null by default.
        /// </summary>
        public ThumbViewModel ThumbViewModel
        {
            get { return (ThumbViewModel)GetValue(ThumbViewModelProperty); }
            set { SetValue(ThumbViewModelProperty, value); }
        }

        public static readonly DependencyProperty ThumbViewModelProperty =
            DependencyProperty.Register("ThumbViewModel", typeof(ThumbViewModel), typeof(ResizeDecorator), new PropertyMetadata(null));



        /// <summary>
        /// Stroke thickness of the frame lines, 1 by default.
        /// </summary>
        public double LineStrokeThickness
        {
            get { return (double)GetValue(LineStrokeThicknessProperty); }
            set { SetValue(LineStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// The default is written as 1.0d because WPF requires the default value to match the
        /// double property type.
        /// </summary>
        public static readonly DependencyProperty LineStrokeThicknessProperty =
            DependencyProperty.Register("LineStrokeThickness", typeof(double), typeof(ResizeDecorator), new PropertyMetadata(1.0d));

    }
}

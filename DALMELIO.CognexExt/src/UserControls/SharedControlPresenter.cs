using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DALMELIO.CognexExt.UserControls
{
    /// <summary>
    /// Shows one of the plugin's shared controls (a RecordDisplayHost or ToolBlockEditorContainer
    /// instance, which every view of a kind draws on) while this view is loaded, and lets it go when
    /// the view goes, so the next view can show it: a WPF element has one parent at a time.
    /// LoadedCommand, when given, is run each time the control is shown.
    /// </summary>
    public class SharedControlPresenter : ContentControl
    {
        public static readonly DependencyProperty SharedControlProperty = DependencyProperty.Register(
            nameof(SharedControl), typeof(FrameworkElement), typeof(SharedControlPresenter), new PropertyMetadata(null, OnSharedControlChanged));

        public static readonly DependencyProperty LoadedCommandProperty = DependencyProperty.Register(
            nameof(LoadedCommand), typeof(ICommand), typeof(SharedControlPresenter), new PropertyMetadata(null));

        public SharedControlPresenter()
        {
            Loaded += (sender, e) => Show();
            Unloaded += (sender, e) => Content = null;
        }

        public FrameworkElement SharedControl
        {
            get { return (FrameworkElement)GetValue(SharedControlProperty); }
            set { SetValue(SharedControlProperty, value); }
        }

        public ICommand LoadedCommand
        {
            get { return (ICommand)GetValue(LoadedCommandProperty); }
            set { SetValue(LoadedCommandProperty, value); }
        }

        private static void OnSharedControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var presenter = (SharedControlPresenter)d;
            if (presenter.IsLoaded)
            {
                presenter.Show();
            }
        }

        private void Show()
        {
            Content = SharedControl;
            if (SharedControl != null)
            {
                LoadedCommand?.Execute(null);
            }
        }
    }
}

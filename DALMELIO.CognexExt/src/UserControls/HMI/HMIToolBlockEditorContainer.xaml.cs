using System;
using System.Windows;
using DALMELIO.Presentation.Controls.Primitives;

namespace DALMELIO.CognexExt.UserControls.HMI
{
    /// <summary>
    /// The operator screen's tool-block editor window: it shows the shared HMI editor
    /// (ToolBlockEditorContainer.InstanceUsedByHMI), which it holds while it is open.
    /// </summary>
    public partial class HMIToolBlockEditorContainer : UiServiceAwareWindow
    {
        public HMIToolBlockEditorContainer()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            EditorHost.Content = ToolBlockEditorContainer.InstanceUsedByHMI;
        }

        // The editor is shared, so it is let go for the next window that shows it.
        private void Window_Closed(object sender, EventArgs e)
        {
            EditorHost.Content = null;
        }
    }
}

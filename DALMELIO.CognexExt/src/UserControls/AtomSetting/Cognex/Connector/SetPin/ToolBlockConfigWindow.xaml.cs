using System;
using System.Windows;
using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Edits a pin's tool block in the shared tool-block editor of the set-pin screens
    /// (ToolBlockEditorContainer.InstanceUsedByAtomSetPin), which it holds while it is open.
    /// </summary>
    public partial class ToolBlockConfigWindow : Window
    {
        public ToolBlockConfigWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            EditorHost.Content = ToolBlockEditorContainer.InstanceUsedByAtomSetPin;
        }

        // The editor is shared, so it is let go for the next window that shows it.
        private void Window_Closed(object sender, EventArgs e)
        {
            EditorHost.Content = null;
        }
    }
}

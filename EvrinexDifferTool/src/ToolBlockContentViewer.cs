/*
 * A window that shows two tool block views side by side. ViewToolBlocks returns a pair whose Item1
 * goes into the left grid and Item2 into the right, and the author view model is the data context
 * of the author mask control.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.Models.EvrinexCompare;

namespace EvrinexDifferTool
{
    /// <summary>
    /// Interaction logic for ToolBlockContentViewer.xaml
    /// </summary>
    public partial class ToolBlockContentViewer : Window
    {
        public AuthorViewModel AuthorVM { get; set; }

        public ToolBlockContentViewer(EvrinexCompareToolExternal tool, AuthorViewModel authorVM)
        {
            InitializeComponent();
            this.AuthorVM = authorVM;
            AuthorMaskControl.DataContext = this.AuthorVM;
            var toolBlocks = tool.ViewToolBlocks();
            this.LeftToolBlockGrid.Children.Add(toolBlocks.Item1);
            this.RightToolBlockGrid.Children.Add(toolBlocks.Item2);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing both grids on closing detaches the tool block controls from this window.
            LeftToolBlockGrid.Children.Clear();
            RightToolBlockGrid.Children.Clear();

        }
    }
}

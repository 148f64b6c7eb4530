/*
 * Code-behind for the result image view; opening the combo box drop-down runs the view model's
 * command.
 */
using System;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.HMI.Tools;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Result.Image
{
    /// <summary>
    /// HMIResultImage.xaml 的交互逻辑
    /// </summary>
    public partial class HMIResultImage : UserControl
    {
        public HMIResultImage()
        {
            this.InitializeComponent();
        }

        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            (DataContext as HMIImageViewModel)?.DropDownOpenedCommand.Execute(null);
        }
    }
}

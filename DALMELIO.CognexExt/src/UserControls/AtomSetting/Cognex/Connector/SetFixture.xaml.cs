/*
 * Code-behind for the fixture-setting view: clicking its checkbox shows an OK/Cancel warning
 * through the shared message box service, and Cancel reverts the checkbox.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector
{
    /// <summary>
    /// SetFixture.xaml 的交互逻辑
    /// </summary>
    public partial class SetFixture : UserControl
    {
        public SetFixture()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(Translate("Warning"), Translate("ReEditIsNeededAfterSwitchNeedCalib"), MessageBoxButtonEnum.OK_CANCEL, true, null) == MessageBoxResultExtend.Cancel)
            {
                CheckBox checkBox = sender as CheckBox;
                // WPF has already toggled IsChecked when Click is raised, so inverting it here
                // restores the state the user had before clicking.
                checkBox.IsChecked = !(sender as CheckBox).IsChecked;
            }
        }

        private string Translate(string key)
        {
            // Keys are scoped to this view: "Warning" is looked up as "Atom.SetFixture.Warning".
            return TranslateHelper.Translate("Atom.SetFixture." + key, true, false);
        }
    }
}

/*
 * Code-behind for the glue view: clicking its checkbox shows an OK/Cancel warning through the
 * shared message box service, and Cancel reverts the checkbox.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Glue
{
    /// <summary>
    /// Glue.xaml 的交互逻辑
    /// </summary>
    public partial class Glue : UserControl
    {
        public Glue()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(Translate("Warning"),Translate("ReEditIsNeededAfterSwitchNeedCalib"),MessageBoxButtonEnum.OK_CANCEL, true, null) == MessageBoxResultExtend.Cancel)
            {
                CheckBox checkBox = sender as CheckBox;
                // IsChecked has already flipped by the time Click fires, so inverting it undoes
                // the user's toggle.
                checkBox.IsChecked = !(sender as CheckBox).IsChecked;
            }
        }

        private string Translate(string key)
        {
            // Keys are scoped under "Atom.GlueGuide.", so "Warning" resolves as
            // "Atom.GlueGuide.Warning".
            return TranslateHelper.Translate("Atom.GlueGuide." + key, true, false);
        }

    }
}

using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Interaction logic for NavigateCalibrationStep.xaml
    /// </summary>
    public partial class NavigateCalibrationStep : UserControl
    {
        public NavigateCalibrationStep()
        {
            InitializeComponent();
        }

        /// <summary>Show warning to re-edit pins when user switch checking calibration option
        /// Solve issue: Calib -> Not calib -> Switch to another atom -> Re-Edit -> error pin location view
        /// --> because conveyor pins aren't re-calibrated
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Asked after the click has already flipped the box; answering No puts the old state
            // back.
            var res = ServiceManager.Instance.GetService<IMessageBoxService>().
                ShowMessageBox(Translate("Warning"), Translate("ReEditIsNeededAfterSwitchNeedCalib"),
                    MessageBoxButtonEnum.YesNo, true);
            // Without re-editing, pins set up under one calibration setting show in the wrong
            // place after switching atoms.
            if (res == MessageBoxResultExtend.No)
            {
                var checkbox = sender as CheckBox;
                checkbox.IsChecked = !(sender as CheckBox).IsChecked;
            }
        }

        private string Translate(string key)
        {
            // Keys are looked up under the "Atom.SetPin." prefix, e.g. "Warning" becomes
            // "Atom.SetPin.Warning".
            return TranslateHelper.Translate("Atom.SetPin." + key, true);
        }
    }
}

/*
 * On load, runs the set-pin atom's PMAlign match against the calibrated image and shows an error
 * message box when the match reports failure.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Algorithm.UserControls.Connector.DLSetPin
{
    /// <summary>
    /// DLSetPinFixtureSetting.xaml 的互動邏輯
    /// </summary>
    public partial class DLSetPinFixtureSetting : UserControl
    {
        public DLSetPinFixtureSetting()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is NavigatePMAlignStepViewModel vm)
            {
                var atom = vm.Atom as AtomDLSetPin;

                // Matching runs again each time the control loads, on whatever image the atom's
                // calibration executor holds at that moment.
                atom.PMAlignExecutor.Match(atom.CalibrationExecutor.CalibratedImage);
                bool? matchResult = atom.PMAlignExecutor.RunResult;

                // RunResult is nullable, and only an explicit false shows the error, so a null
                // result passes without a message.
                if (matchResult == false)
                {
                    ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("Error", "Atom.DLSetPin.PMAlignStep.RunError", MessageBoxButtonEnum.Ok);
                }
            }
        }

    }
}

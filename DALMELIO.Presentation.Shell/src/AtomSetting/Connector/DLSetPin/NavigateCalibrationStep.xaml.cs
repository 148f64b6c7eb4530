/*
 * Picks the calibration step's setting template from the atom's service mode. It also hosts the
 * calibration step view, whose check box click shows a translated OK/Cancel warning through the
 * message box service.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{

    /// <summary>
    /// Only DLCalibrationExecutorViewModelBase items inside a FrameworkElement get a template.
    /// DALMELIO mode selects the VP setting template and any other mode the Cog one.
    /// </summary>
    public class CalibrationSettingTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var executorViewModel = item as DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin.DLCalibrationExecutorViewModelBase;
            if (executorViewModel != null)
            {
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    var atom = executorViewModel.Atom;

                    if ((atom.Setting as AtomDLSetPinSetting).ServiceMode == DLSetPinServiceMode.DALMELIO)
                    {
                        return frameworkElement.TryFindResource("AtomDLSetPin.VPCalibrationStep.Setting.DataTemplate") as DataTemplate;
                    }
                    return frameworkElement.TryFindResource("AtomDLSetPin.CogCalibrationStep.Setting.DataTemplate") as DataTemplate;
                }

                return null ;
            }
            else return null;
        }
    }

    public partial class NavigateCalibrationStep : UserControl
    {

        public NavigateCalibrationStep()
        {
            InitializeComponent();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {

            // Both the title and the message come from Translate, so their keys resolve under the
            // Atom.SetPin prefix.
            if (ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(Translate("Warning"), Translate("ReEditIsNeededAfterSwitchNeedCalib"), MessageBoxButtonEnum.OKCancel, true, null) == MessageBoxResultExtend.OK)
                (sender as CheckBox).IsChecked = !(sender as CheckBox).IsChecked;
        }
        private string Translate(string key)
        {
            // For example, the key "Warning" is looked up as "Atom.SetPin.Warning".
            return TranslateHelper.Translate($"Atom.SetPin.{key}", true, false);
        }
    }
}

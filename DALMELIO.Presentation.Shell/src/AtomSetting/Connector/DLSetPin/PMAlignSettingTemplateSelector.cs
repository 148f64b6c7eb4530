/*
 * Chooses the data template for the PMAlign step's settings area. Non-step items and containers
 * that are not FrameworkElement get no template. For a step, the Atom's setting is read as
 * AtomDLSetPinSetting and its ServiceMode picks one of two resource keys.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    public class PMAlignSettingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Picks the PMAlign settings template from the step's service mode: DALMELIO mode gets the
        /// DALMELIO template, every other mode gets the Cog one.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            NavigatePMAlignStepViewModel pmAlignStep = item as NavigatePMAlignStepViewModel;
            if (pmAlignStep == null)
            {
                return null;
            }

            FrameworkElement element = container as FrameworkElement;
            if (element == null)
            {
                return null;
            }

            if ((pmAlignStep.Atom.Setting as AtomDLSetPinSetting).ServiceMode == DLSetPinServiceMode.DALMELIO)
            {
                // TryFindResource searches upward from the container into application resources
                // and returns null for a missing key, which the as-cast passes on as no template.
                return element.TryFindResource("AtomDLSetPin.VPPMAlignStep.Setting.DataTemplate") as DataTemplate;
            }
            else
            {
                return element.TryFindResource("AtomDLSetPin.CogPMAlignStep.Setting.DataTemplate") as DataTemplate;
            }
        }
    }
}

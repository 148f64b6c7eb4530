/*
 * Chooses interaction templates for the set-pin navigation steps by the type of the step's view
 * model. SetPinInteractionTemplateSelector returns templates stored in its own properties. For
 * calibration and PMAlign steps it instead looks up a VP or Cog resource, chosen by the atom's
 * service mode, and uses the properties only when that lookup cannot be made.
 * ConfigPinDLInteractionTemplateSelector picks the config-pin interaction template, or an empty
 * one when the service manager returns no IVPAlgorithmService.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    public class InteractionSelect
    {
        public static UserControl InstanceUsedByAtomSetPin { get; }

    }
    /// <summary>
    /// The template properties are set by whoever declares the selector. A step whose matching
    /// property was never set gets null.
    /// </summary>
    class SetPinInteractionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InputImage { get; set; }

        public DataTemplate Calibration { get; set; }

        public DataTemplate Fixture { get; set; }

        public DataTemplate ConfigRow { get; set; }

        public DataTemplate ConfigPin { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is NavigateInputImageStepViewModel) return InputImage;
            else if (item is NavigateCalibrationStepViewModel)
            {
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    // If the step's atom is not an AtomDLSetPin, the resource lookup is skipped
                    // and the Calibration property is returned.
                    var atom = (item as NavigateCalibrationStepViewModel).Atom as AtomDLSetPin;
                    if (atom != null)
                    {
                        // Any service mode other than DALMELIO gets the Cog template. The setting is
                        // cast without a null check, so the atom's Setting is expected to be an
                        // AtomDLSetPinSetting.
                        if ((atom.Setting as AtomDLSetPinSetting).ServiceMode ==
                            DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin.DLSetPinServiceMode.DALMELIO)
                        {
                            return frameworkElement.TryFindResource("AtomDLSetPin.VPCalibrationStep.Interaction.DataTemplate") as DataTemplate;
                        }
                        return frameworkElement.TryFindResource("AtomDLSetPin.CogCalibrationStep.Interaction.DataTemplate") as DataTemplate;
                    }
                }

                return Calibration;
            }
                
            else if (item is NavigatePMAlignStepViewModel)
            {
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    // This follows the same rule as the calibration step: DALMELIO mode gets the
                    // VP template and any other mode the Cog one.
                    var atom = (item as NavigatePMAlignStepViewModel).Atom as AtomDLSetPin;
                    if (atom != null)
                    {
                        if ((atom.Setting as AtomDLSetPinSetting).ServiceMode ==
                            DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin.DLSetPinServiceMode.DALMELIO)
                        {
                            return frameworkElement.TryFindResource("AtomDLSetPin.VPPMAlignStep.Interaction.DataTemplate") as DataTemplate;
                        }
                        return frameworkElement.TryFindResource("AtomDLSetPin.CogPMAlignStep.Interaction.DataTemplate") as DataTemplate;
                    }
                }

                // Reached when the container is not a FrameworkElement or the atom is not an
                // AtomDLSetPin.
                return Fixture;
            }

            else if (item is NavigateConfigRowStepViewModel) return ConfigRow;
            else if (item is NavigateConfigPinStepViewModel) return ConfigPin;
            else return null;
        }

    }

    public class ConfigPinDLInteractionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only config-pin steps can get a template here. Any other item, or a container that
            // is not a FrameworkElement, yields null.
            if (item is NavigateConfigPinStepViewModel)
            {
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    //获取算法服务
                    if (Core.ServiceManager.Instance.GetService<Core.IVPAlgorithmService>() == null)
                    {
                        // With no algorithm service available, the empty placeholder template is
                        // shown instead of the interactive one.
                        return frameworkElement.TryFindResource("AtomDLSetPin.ConfigPinStep.DLInteraction.Empty.DataTemplate") as DataTemplate;

                    }
                    else
                        return frameworkElement.TryFindResource("AtomDLSetPin.ConfigPinStep.Interaction.DataTemplate") as DataTemplate;
                }

                return null;
            }
            else return null;
        }
    }
}

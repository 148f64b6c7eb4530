/*
 * Maps each of the five set-pin navigation step view models to the template held in its matching
 * property, giving one view per step kind. The types are tested in order, and an unknown item, or
 * a step whose property is unset, gets null.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    class SetPinStepTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InputImageStep { get; set; }
        public DataTemplate CalibrationStep { get; set; }
        public DataTemplate FixtureStep { get; set; }
        public DataTemplate ConfigRowStep { get; set; }
        public DataTemplate ConfigPinStep { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is NavigateInputImageStepViewModel) return InputImageStep;
            else if (item is NavigateCalibrationStepViewModel) return CalibrationStep;
            else if (item is NavigatePMAlignStepViewModel) return FixtureStep;
            else if (item is NavigateConfigRowStepViewModel) return ConfigRowStep;
            else if (item is NavigateConfigPinStepViewModel) return ConfigPinStep;
            else return null;
        }

    }
}

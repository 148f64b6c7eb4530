/*
 * Picks the interaction-panel template for the current set-pin step view model. The row and pin
 * configuration steps share the ConfigPin template, and any other item gets null.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    internal class SetPinInteractionTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InputImage { get; set; }
        public DataTemplate Calibration { get; set; }
        public DataTemplate Fixture { get; set; }
        public DataTemplate ConfigPin { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is NavigateInputImageStepViewModel) return InputImage;
            if (item is NavigateCalibrationStepViewModel) return Calibration;
            if (item is NavigateFixtureStepViewModel) return Fixture;
            // Both configuration steps map to one template, so they show the same interaction
            // panel.
            if (item is NavigateConfigRowStepViewModel || item is NavigateConfigPinStepViewModel) return ConfigPin;
            return null;
        }
    }
}

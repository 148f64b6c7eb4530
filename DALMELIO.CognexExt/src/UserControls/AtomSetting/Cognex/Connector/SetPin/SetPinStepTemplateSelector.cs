/*
 * Picks the step template for each of the five set-pin step view model types by testing the item's
 * type. An item of any other type gets null.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    internal class SetPinStepTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InputImageStep { get; set; }
        public DataTemplate CalibrationStep { get; set; }
        public DataTemplate FixtureStep { get; set; }
        public DataTemplate ConfigRowStep { get; set; }
        public DataTemplate ConfigPinStep { get; set; }

        /// <summary>
        /// Types are tested in order, so an item that is an instance of more than one listed type
        /// gets the first matching template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is NavigateInputImageStepViewModel) return InputImageStep;
            if (item is NavigateCalibrationStepViewModel) return CalibrationStep;
            if (item is NavigateFixtureStepViewModel) return FixtureStep;
            if (item is NavigateConfigRowStepViewModel) return ConfigRowStep;
            if (item is NavigateConfigPinStepViewModel) return ConfigPinStep;
            return null;
        }
    }
}

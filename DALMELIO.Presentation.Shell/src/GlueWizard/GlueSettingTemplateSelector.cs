/*
 * Chooses the DataTemplate for each glue-wizard step by testing the item's view-model type against
 * a fixed chain of type checks. Each template is a property assigned from markup. An item whose
 * type matches none of the checks keeps whatever the base DataTemplateSelector returns.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.GlueWizard;

namespace DALMELIO.Presentation.Shell.UserControls.GlueWizard
{
    /// <summary>
    /// Setting Template
    /// </summary>
    public class GlueSettingTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// These templates are set from markup; a property left unassigned is null, so an item of
        /// the matching type then gets no template from this selector.
        /// </summary>
        public DataTemplate SelectProjectSetting { get; set; }
        public DataTemplate DeviceDescriptionSetting { get; set; }
        public DataTemplate DeviceLayoutSimulationSetting { get; set; }
        public DataTemplate CaptureInstructionSetting { get; set; }
        public DataTemplate CalibrationAndVisionTaskSetting { get; set; }
        public DataTemplate NeedleConfigSetting { get; set; }
        public DataTemplate CalibrationAndNeedleTaskSetting { get; set; }
        public DataTemplate CommunicationManagerSetting {get;set;}
        public DataTemplate CaptureManagerSetting { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The base result is only the fallback for an item of a type not listed below.
            DataTemplate selectedTemplate = base.SelectTemplate(item, container);

            // The checks run in order and the first match wins, so if one listed view model
            // derived from another listed one, the earlier check would claim it.
            if (item is SelectProjectViewModel)
            {
                selectedTemplate = SelectProjectSetting;
            }
            else if(item is DeviceDescriptionViewModel)
            {
                selectedTemplate = DeviceDescriptionSetting;
            }
            else if(item is DeviceLayoutSimulationViewModel)
            {
                selectedTemplate = DeviceLayoutSimulationSetting;
            }
            else if (item is CaptureInstructionViewModel)
            {
                selectedTemplate = CaptureInstructionSetting;
            }
            else if (item is CalibrationAndVisionTaskViewModel)
            {
                selectedTemplate = CalibrationAndVisionTaskSetting;
            }
            else if (item is NeedleConfigViewModel)
            {
                selectedTemplate = NeedleConfigSetting;
            }
            else if (item is CalibrationAndNeedleTaskViewModel)
            {
                selectedTemplate = CalibrationAndNeedleTaskSetting;
            }
            else if(item is CommunicationManagerViewModel)
            {
                selectedTemplate = CommunicationManagerSetting;
            }
            else if (item is CaptureManagerViewModel)
            {
                selectedTemplate = CaptureManagerSetting;
            }
            return selectedTemplate;
        }
    }
}

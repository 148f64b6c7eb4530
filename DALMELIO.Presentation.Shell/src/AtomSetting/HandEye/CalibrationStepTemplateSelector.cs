/*
 * Maps each calibration wizard step view model to the data template that draws it, with one
 * settable template property per step kind. Checks run in a fixed order and the first type match
 * wins, so a view model deriving from two listed types gets the earlier one's template. Only the
 * checkerboard step looks inside the item: it picks between two templates by the vision library
 * mode of its calibration manager.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    class CalibrationStepTemplateSelector : DataTemplateSelector
    {
		public DataTemplate StartStep { get; set; }
		public DataTemplate CameraModeStep { get; set; }
		public DataTemplate MotionDeviceModeStep { get; set; }
		public DataTemplate CameraAssemblyModeStep { get; set; }
		public DataTemplate IsManualStep { get; set; }
		public DataTemplate CalibTargetModeStep { get; set; }
		public DataTemplate CommandSourceModeStep { get; set; }
		public DataTemplate GeneralConfigStep { get; set; }
		public DataTemplate CommandStep { get; set; }
		public DataTemplate VPCheckerboardStep { get; set; }
		public DataTemplate CogCheckerboardStep { get; set; }
		public DataTemplate TemplateStep { get; set; }
		public DataTemplate ExecutingStep { get; set; }
		public DataTemplate ResultStep { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
			if(item is NavigateStartStepViewModel)
            {
				return StartStep;
            }

			if(item is NavigateCameraModeStepViewModel)
            {
				return CameraModeStep;
            }

			if (item is NavigateMotionDeviceModeStepViewModel)
			{
				return MotionDeviceModeStep;
			}

			if (item is NavigateCameraAssemblyModeStepViewModel)
			{
				return CameraAssemblyModeStep;
			}

			if (item is NavigateIsManualStepViewModel)
			{
				return IsManualStep;
			}

			if (item is NavigateCalibTargetModeStepViewModel)
            {
				return CalibTargetModeStep;
            }

			if(item is NavigateCommandSourceModeStepViewModel)
            {
				return CommandSourceModeStep;
            }

			if(item is NavigateGeneralConfigStepViewModel)
            {
				return GeneralConfigStep;
            }

			if(item is NavigateCommandStepViewModel)
            {
				return CommandStep;
            }

			// VisionPro mode selects the VisionPro checkerboard template; every other mode falls
			// to the Cog checkerboard template.
			if(item is NavigateCheckerboardStepViewModel navCheckerbordStep)
            {
				if(navCheckerbordStep.CalibManager.VisionLibMode == Core.HandEye.VisionLibMode.VisionPro)
                {
					return VPCheckerboardStep;
                }
                else
                {
					return CogCheckerboardStep;
                }
            }

			if(item is NavigateFeatureStepViewModel)
            {
				return TemplateStep;
            }

			if(item is NavigateExecutingStepViewModel)
            {
				return ExecutingStep;
            }

			if(item is NavigateResultStepViewModel)
            {
				return ResultStep;
            }

			// A null item fails every is-check, so it ends here along with any unlisted step type
			// and returns no template.
			return null;
		}

	}
}

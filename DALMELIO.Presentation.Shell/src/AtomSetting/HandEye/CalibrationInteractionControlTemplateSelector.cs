/*
 * Chooses a record template for calibration navigation steps. Configuration and checkerboard steps
 * get the single-record template, executing and result steps get the multi-record one, any other
 * item gets the None template, and a null item gets no template.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    public class CalibrationInteractionControlTemplateSelector : DataTemplateSelector
    {
        public DataTemplate VPRecord { get; set; }
        public DataTemplate MultiVPRecord { get; set; }
		public DataTemplate None { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
			if(item == null)
            {
				return null;
            }

			// IsAssignableFrom also matches subclasses of these step types.
			if (typeof(NavigateGeneralConfigStepViewModel).IsAssignableFrom(item.GetType())||
				typeof(NavigateCheckerboardStepViewModel).IsAssignableFrom(item.GetType()))
			{
				return VPRecord;
			}

			if(typeof(NavigateExecutingStepViewModel).IsAssignableFrom(item.GetType())||
				typeof(NavigateResultStepViewModel).IsAssignableFrom(item.GetType()))
			{
				return MultiVPRecord;
			}

			return None;
		}
    }
}

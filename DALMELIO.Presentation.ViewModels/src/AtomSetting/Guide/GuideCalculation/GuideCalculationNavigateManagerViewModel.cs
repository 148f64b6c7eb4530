/*
 * Navigate bar for the guide-calculation wizard. It copies every change of the current page index
 * into the setting. AtomGuideCalculationViewModel reads that index back on initialization to
 * reopen the same page, and it fills the page list itself.
 */
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    public class GuideCalculationNavigateManagerViewModel : NavigateBarViewModel<StepViewModel>
    {
        AtomGuideCalculationSetting _setting;

        public GuideCalculationNavigateManagerViewModel(string name, AtomGuideCalculationSetting setting) : base(name)
        {
            _setting = setting;

            // Direct switching lets the user jump to any page, not just move step by step.
            StepSwitchMode = StepSwitchMode.Direct;
        }

        /// <summary>
        /// Left empty because the owning view model adds and removes pages through
        /// UpdateStepViewModels.
        /// </summary>
        protected override void InitializeItems()
        {}

        protected override void OnCurrentIndexChanged()
        {
            base.OnCurrentIndexChanged();

            // Runs after the base handling so the index that is stored is the one now in effect.
            _setting.CurrentIndex = CurrentIndex;
        }
    }
}

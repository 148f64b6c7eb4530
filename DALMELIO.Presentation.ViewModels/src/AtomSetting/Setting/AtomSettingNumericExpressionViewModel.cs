/*
 * Builds a calculator view model over the numeric expression step's calculator setting when
 * constructed, exposes it for binding, and cleans it when the settings view is cleaned.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Calculator;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Setting;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Setting
{
    public class AtomSettingNumericExpressionViewModel : AtomSettingViewModelBase
    {
        private AtomNumericExpression _atom;

        public CalculatorSettingViewModel CalculatorSettingViewModel { get; private set; }

        public AtomSettingNumericExpressionViewModel(Models.Base.Specific.Procedure.IAtom atom) : base(atom)
        {
            _atom = atom as AtomNumericExpression;
            // The atom must be an AtomNumericExpression: otherwise the cast above yields null and
            // reading CalculatorSetting here throws.
            CalculatorSettingViewModel = new CalculatorSettingViewModel(_atom.CalculatorSetting);
        }

        /// <summary>
        /// The calculator view model is cleaned before the base, matching the reverse of
        /// construction order.
        /// </summary>
        protected override void OnClean()
        {
            if (CalculatorSettingViewModel != null)
            {
                CalculatorSettingViewModel.Clean();
            }
            base.OnClean();
        }

    }
}

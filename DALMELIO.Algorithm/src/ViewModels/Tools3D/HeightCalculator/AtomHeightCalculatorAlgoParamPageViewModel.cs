/*
 * Builds the parameter page for a height-calculator atom: five editors each read and write one
 * field of the atom's setting through getter and setter lambdas. The setters of paired editors
 * also move the partner's limits, so the two tail percentages are capped to sum to at most 99.9
 * and the height minimum is capped by the maximum. The two height editors are shown only while the
 * height filter is enabled. UpdateVisible applies this once at construction and again whenever the
 * check box changes.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Algorithm.Models.Tools3D.HeightCalculator;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.HeightCalculator
{
    public class AtomHeightCalculatorAlgoParamPageViewModel: AtomAlgoSettingPageViewModel
    {

        public AtomHeightCalculator MyAtom { get; private set; }
        public AtomSettingHeightCalculator MySetting { get; private set; }
        public NumbericInputTextBoxHeaderViewModel<double> LowTailPercentVM { get; set; }
        public NumbericInputTextBoxHeaderViewModel<double> HighTailPercentVM { get; set; }
        public NumbericInputTextBoxHeaderViewModel<double> HeightMinVM { get; set; }
        public NumbericInputTextBoxHeaderViewModel<double> HeightMaxVM { get; set; }
        public CheckBoxHeaderViewModel EnableHeightFilterVM { get; set; }


        public AtomHeightCalculatorAlgoParamPageViewModel(IAtom atom) :base()
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter";
            // The atom must be an AtomHeightCalculator; with any other type the cast gives null
            // and reading Setting on the next line throws.
            MyAtom = atom as AtomHeightCalculator;
            MySetting = MyAtom.Setting as AtomSettingHeightCalculator;

            LowTailPercentVM = new NumbericInputTextBoxHeaderViewModel<double>("Atom.HeightCalculator.LowTailPercent",
                x =>
                {
                    MySetting.LowTailPercent = x;
                    // Each tail shrinks the room left for the other, e.g. a low tail of 5 sets the
                    // high tail's maximum to 94.9.
                    HighTailPercentVM.MaxValue = 99.9 - MySetting.LowTailPercent;
                },
                () => MySetting.LowTailPercent)
            { NumberOfDigits = 2, MinValue = 0, MaxValue = 99.9 - MySetting.HighTailPercent, Increasement = 1};

            HighTailPercentVM = new NumbericInputTextBoxHeaderViewModel<double>("Atom.HeightCalculator.HighTailPercent",
                x =>
                {
                    MySetting.HighTailPercent = x;
                    LowTailPercentVM.MaxValue = 99.9 - MySetting.HighTailPercent;
                },
                () => MySetting.HighTailPercent)
            { NumberOfDigits = 2, MinValue = 0, MaxValue = 99.9 - MySetting.LowTailPercent, Increasement = 1 };

            HeightMinVM = new NumbericInputTextBoxHeaderViewModel<double>("Atom.HeightCalculator.HeightMin",
                x =>
                {
                    MySetting.HeightMin = x;
                    // Raising the minimum lifts the maximum editor's lower bound, e.g. HeightMin
                    // 10 keeps HeightMax from being set below 10.
                    HeightMaxVM.MinValue = x;
                },
                () => MySetting.HeightMin)
            { NumberOfDigits = 3, MinValue = -65535, MaxValue = MySetting.HeightMax, Increasement = 1 };

            HeightMaxVM = new NumbericInputTextBoxHeaderViewModel<double>("Atom.HeightCalculator.HeightMax",
                x =>
                {
                    MySetting.HeightMax = x;
                    HeightMinVM.MaxValue = x;
                },
                () => MySetting.HeightMax)
            { NumberOfDigits = 3, MinValue = MySetting.HeightMin, MaxValue = 65535, Increasement = 1 };

            EnableHeightFilterVM = new CheckBoxHeaderViewModel("Atom.HeightCalculator.EnableHeightFilter",
                x => 
                {
                    MySetting.EnableHeightFilter = x;
                    // Re-evaluated on each toggle so the min/max editors appear or disappear with
                    // the filter.
                    UpdateVisible();
                },
                () => MySetting.EnableHeightFilter);

            Items.Add(LowTailPercentVM);
            Items.Add(HighTailPercentVM);
            // The check box is placed just before the two height editors it shows or hides.
            Items.Add(EnableHeightFilterVM);
            Items.Add(HeightMinVM);
            Items.Add(HeightMaxVM);

            // Needed at construction because the check box setter only runs on a user change, not
            // for the saved value.
            UpdateVisible();
        }

        private void UpdateVisible()
        {
            HeightMaxVM.IsVisible = MySetting.EnableHeightFilter;
            HeightMinVM.IsVisible = MySetting.EnableHeightFilter;
        }
    }
}

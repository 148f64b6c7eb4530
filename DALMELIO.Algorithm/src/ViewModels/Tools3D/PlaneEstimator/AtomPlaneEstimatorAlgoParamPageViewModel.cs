/*
 * Builds the plane estimator's algorithm-parameter page from a fit-method choice and two numeric
 * inputs. Each input is bound through setter and getter lambdas directly to the atom's
 * AtomSettingPlaneEstimator. Choosing a fit method writes the setting and then works out again
 * which numeric input is visible, so only the parameter that method uses is shown. Both numeric
 * view models must exist before the visibility call at the end of the constructor, because that
 * call dereferences them.
 */
namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    using PellaZa;
    using System.Windows;
    using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
    using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Presentation.ViewModels.Record;


    public class AtomPlaneEstimatorAlgoParamPageViewModel : AtomAlgoSettingPageViewModel
    {

        public AtomPlaneEstimator MyAtom { get; private set; }

        public AtomSettingPlaneEstimator MySetting { get; private set; }
        public AtomAlgoSettingViewModelBase MySettingVM { get; private set; }

        public AtomPlaneEstimatorAlgoParamPageViewModel(IAtom atom, AtomAlgoSettingViewModelBase settingVM, VPRecordViewModel recordVM)
        {
            Description = "Atom.Algorithm2D.AlgorithmParameter"; ;
            // atom must be an AtomPlaneEstimator; otherwise as yields null and reading Setting on
            // the next line throws a NullReferenceException.
            MyAtom = atom as AtomPlaneEstimator;

            MySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
            MySettingVM = settingVM;

            // Accepts 0.001 to 65535 with three decimals; the hidden initial state is overwritten
            // by OnAlgorithmMethoudChanged at the end of the constructor.
            RmsThresholdVM = new NumbericInputTextBoxHeaderViewModel<double>(
                "Atom.Tools3D.PlaneEstimator.AlgoParamPageViewModel.RmsThresholdVM"
                , (x) => { MySetting.RmsThreshold = x; }
                , () => { return MySetting.RmsThreshold; })
            {
                IsVisible = false,
                NumberOfDigits = 3,
                MinValue = 0.001,
                MaxValue = 65535,
                Increasement = 1.0
            };

            // Accepts 0 to 100 with three decimals; it stays hidden unless a trimming method is
            // selected.
            OutlierRatioVM = new NumbericInputTextBoxHeaderViewModel<double>(
                "Atom.Tools3D.PlaneEstimator.AlgoParamPageViewModel.OutlierRatioVM"
                , (x) => { MySetting.OutlierRatio = x; }
                , () => { return MySetting.OutlierRatio; })
            {
                IsVisible = false,
                NumberOfDigits = 3,
                MinValue = 0,
                MaxValue = 100,
                Increasement = 1.0
            };

            FitMethodVM = new EnumSettableChoiceHeaderViewModel(
                 "Atom.Tools3D.PlaneEstimator.AlgoParamPageViewModel.FitMethodVM",
                 typeof(Ellevel3D_Enum_FitPlane_FitMethod),
                  (x) => { MySetting.AlgorithmMethoud = (Ellevel3D_Enum_FitPlane_FitMethod)x; OnAlgorithmMethoudChanged(); },
                  () => { return MySetting.AlgorithmMethoud; });
            this.Items.Add(FitMethodVM);
            this.Items.Add(RmsThresholdVM);
            this.Items.Add(OutlierRatioVM);
            // Applies visibility for the method already stored in the setting. For example, a
            // saved TrimRMSByDistance shows the outlier ratio and hides the RMS threshold.
            OnAlgorithmMethoudChanged();
        }
        public EnumSettableChoiceHeaderViewModel FitMethodVM { get; set; }

        public NumbericInputTextBoxHeaderViewModel<double> RmsThresholdVM { get; set; }
        public NumbericInputTextBoxHeaderViewModel<double> OutlierRatioVM { get; set; }


        /// <summary>
        /// Visibility comes from the stored setting, not from the chosen value. OptimizeRMS shows
        /// only the RMS threshold, TrimRMSByDistance or TrimRMSByZeroPlane show only the outlier
        /// ratio, and any other method hides both.
        /// </summary>
        private void OnAlgorithmMethoudChanged()
        {
            RmsThresholdVM.IsVisible = MySetting.AlgorithmMethoud == Ellevel3D_Enum_FitPlane_FitMethod.OptimizeRMS;
            OutlierRatioVM.IsVisible = MySetting.AlgorithmMethoud == Ellevel3D_Enum_FitPlane_FitMethod.TrimRMSByDistance || MySetting.AlgorithmMethoud == Ellevel3D_Enum_FitPlane_FitMethod.TrimRMSByZeroPlane;

        }

    }
}

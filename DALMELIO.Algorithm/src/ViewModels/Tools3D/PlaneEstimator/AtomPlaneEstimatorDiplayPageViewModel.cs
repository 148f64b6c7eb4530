/*
 * Builds the plane estimator's display page with a single checkbox that reads and writes the
 * setting's DispInputROIParam flag through getter and setter lambdas, so toggling it changes the
 * setting at once.
 */
namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    using System.Windows;
    using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
    using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Presentation.ViewModels.Record;


    public class AtomPlaneEstimatorDiplayPageViewModel : AtomAlgoSettingPageViewModel
    {
        public AtomPlaneEstimator MyAtom { get; private set; }

        public AtomSettingPlaneEstimator MySetting { get; private set; }
        public AtomAlgoSettingViewModelBase MySettingVM { get; private set; }

        public AtomPlaneEstimatorDiplayPageViewModel(IAtom atom, AtomAlgoSettingViewModelBase settingVM, VPRecordViewModel recordVM)
        {
            Description = "Atom.Algorithm2D.ResultShow"; ;
            // atom must be an AtomPlaneEstimator, since Setting is read from the cast result
            // without a null check.
            MyAtom = atom as AtomPlaneEstimator;

            MySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
            MySettingVM = settingVM;

            // The header key passed here and the Description key set below are two different
            // resource keys.
            DispInputROIParamVM = new CheckBoxWithContentHeaderViewModel(
            "Atom.Tools3D.PlaneEstimator.AlgoParamPageViewModel.DispInputROIParamVM2"
            , (x) => { MySetting.DispInputROIParam = x; }
            , () => { return MySetting.DispInputROIParam; })
            {
                Description = "Atom.Tools3D.PlaneEstimator.AlgoParamPageViewModel.DispInputROIParamVM",           
            };

            this.Items.Add(DispInputROIParamVM);
        }
      

        public CheckBoxWithContentHeaderViewModel DispInputROIParamVM { get; set; }

    }
}

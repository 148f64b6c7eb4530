/*
 * Top-level settings view model of the plane estimator. It builds the ROI, parameter, result and
 * display pages, each given this object, the atom and the current record view model. It then
 * appends the run-result page and opens on the ROI page. After each atom run it refreshes the
 * result page, and it forwards input image changes to the reference-points mode's point
 * collection.
 */
namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    using System.Collections.Generic;
    using DALMELIO.Algorithm.Models;
    using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific.Procedure;


    public class AtomPlaneEstimatorSettingViewModel : AtomAlgoSettingViewModelBase
    {
        public AtomPlaneEstimator MyAtom { get; private set; }
        public AtomSettingPlaneEstimator MySetting { get; private set; }

        public AtomPlaneEstimatorROISettingPageViewModel _roiPageVM { get; private set; }

        public AtomPlaneEstimatorAlgoParamPageViewModel _algoParamPageVM { get; private set; }
        public AtomPlaneEstimatorResultPageViewModel _resultPageVM { get; private set; }

        public AtomPlaneEstimatorDiplayPageViewModel _displyPageVM { get; private set; }
        public AtomPlaneEstimatorSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            MyAtom = atom as AtomPlaneEstimator;
            MySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
            // Building the ROI page already sets geometry visibility through ROIVM, so ROIVM must
            // exist before this line.
            _roiPageVM = new AtomPlaneEstimatorROISettingPageViewModel(atom, this, CurrentRecordVM);
            _algoParamPageVM = new AtomPlaneEstimatorAlgoParamPageViewModel(atom, this, CurrentRecordVM);
            _resultPageVM = new AtomPlaneEstimatorResultPageViewModel(atom, this, CurrentRecordVM);
            _displyPageVM = new AtomPlaneEstimatorDiplayPageViewModel(atom, this, CurrentRecordVM);
            PageVMs.Add(_roiPageVM);
            PageVMs.Add(_algoParamPageVM);
            PageVMs.Add(_resultPageVM);
            PageVMs.Add(_displyPageVM);
            AddOperatorRunResultPageToPages();
            SelectedPageVM = _roiPageVM;
            // Fills the result lists from whatever FitPlaneResult the atom holds at construction.
            _resultPageVM.UpdateResultData();
        }
        /// <summary>
        /// Only the ROI page is cleaned here; its cleanup carries on to both input-mode view models
        /// and the data-source choice.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            _roiPageVM.Clean();
        }

        #region Function
        protected override void CreateROIVM()
        {
            AtomSettingPlaneEstimator setting = this.Atom.Setting as AtomSettingPlaneEstimator;
            // Builds the ROI view model over the setting's ROISetting with an empty enum list; the
            // single ROI mode reads this same ROIVM.
            ROIVM = new AlgoROISettingViewModel(setting, setting.ROISetting, CurrentRecordVM, new List<System.Enum>() { }, false);
        }

        /// <summary>
        /// Refreshes the result page after base handling, so the shown values match the latest fit.
        /// </summary>
        protected override void AtomRan()
        {
            base.AtomRan();
            _resultPageVM.UpdateResultData();
        }

        protected override void OnInputImageChanged(IVPImage oldValue, IVPImage newValue)
        {
            _roiPageVM.RefPointsModeVM.InputPointsCollectionVM.OnImageChanged(oldValue, newValue);
        }

        protected override void OnInputImageChanged()
        {

        }
        #endregion
    }
}

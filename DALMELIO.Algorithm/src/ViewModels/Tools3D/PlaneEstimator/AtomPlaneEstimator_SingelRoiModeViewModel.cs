/*
 * Input mode that takes plane data from a single ROI. It owns no ROI of its own; it passes through
 * the setting view model's ROIVM and switches that ROI's geometry on or off.
 */
namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Record;

    public class AtomPlaneEstimator_SingelRoiModeViewModel : AtomPlaneEstimatorInputModeViewModelBase
    {
        public override string DataTemplateKey
        {
            get
            {
                return "AtomAlgo.PlaneEstimator.RoiMode.SingelRoi.DataTemplate";
            }
        }

        public AtomAlgoSettingViewModelBase MySettingVM { get; private set; }

        public AtomPlaneEstimator_SingelRoiModeViewModel(IAtom atom, AtomAlgoSettingViewModelBase settingVM, VPRecordViewModel recordVM) : base(atom, recordVM)

        {
            MySettingVM = settingVM;
        }

        public AlgoROISettingViewModel ROIVM { get { return MySettingVM.ROIVM; } }

        /// <summary>
        /// Cleans the shared ROIVM that belongs to the setting view model, not a private copy.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            ROIVM.Clean();
        }

        public override void SetGeometryVisibility(bool isVisible)
        {
            // Does nothing when the ROI has no reference geometry or no geometry view model yet.
            if (MySettingVM.ROIVM.RefGeometryVM != null && MySettingVM.ROIVM.RefGeometryVM.GeometryVM != null)
            {
                MySettingVM.ROIVM.RefGeometryVM.GeometryVM.IsShow = isVisible;
            }

        }
    }
}

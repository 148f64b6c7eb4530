/*
 * Builds the plane estimator's ROI settings page, which lets the user pick where plane data comes
 * from and swaps in the matching input-mode view model. Both mode view models are created once, up
 * front. The data-source radio writes MySetting.DataSource and then calls
 * UpdateEstimatorDataSource, which hides both modes' geometry and shows only the selected one.
 * SelectedPlaneEstimatorModeVM raises a property change on every set, so the view can follow the
 * switch.
 */
namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    using System.Windows;
    using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
    using DALMELIO.Algorithm.Wrapper.Tool.PlaneEstimator;
    using DALMELIO.Core;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Presentation.ViewModels.Common.Reference;
    using DALMELIO.Presentation.ViewModels.Property;
    using DALMELIO.Presentation.ViewModels.Record;


    public class AtomPlaneEstimatorROISettingPageViewModel : AtomAlgoSettingPageViewModel
    {
        public override string DataTemplateKey
        {
            get
            {
                return "AtomAlgo.PlaneEstimator.ROISettingPage.DataTemplate";
            }
        }

        public AtomPlaneEstimator MyAtom { get; private set; }

        public AtomSettingPlaneEstimator MySetting { get; private set; }
        public AtomAlgoSettingViewModelBase MySettingVM { get; private set; }

        public VPRecordViewModel MyRecordVM { get; private set; }
        public AtomPlaneEstimatorROISettingPageViewModel(IAtom atom, AtomAlgoSettingViewModelBase settingVM, VPRecordViewModel recordVM)
        {
            Description = "Atom.Algorithm2D.BaseSetting";
            MyAtom = atom as AtomPlaneEstimator;
            MySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
            MySettingVM = settingVM;
            MyRecordVM = recordVM;
            // Reuses the setting view model's input image reference rather than creating a new
            // one.
            InputImageVM = settingVM.InputImageVM;

            // Both modes must exist before UpdateEstimatorDataSource runs, because it calls into
            // each of them. The single ROI mode also reads settingVM.ROIVM when its geometry
            // visibility is set.
            SingelRoiModeVM = new AtomPlaneEstimator_SingelRoiModeViewModel(atom, settingVM, recordVM);
            RefPointsModeVM = new AtomPlaneEstimator_RefPointsModeViewModel(atom, settingVM, recordVM);

            DataSourceVM = new EnumSettableRadiosHeaderViewModel(
                             "Atom.Tools3D.PlaneEstimator.ROISettingPageViewModel.DataSourceVM",
                             typeof(EstimatorDataSource),
                             (x) =>
                             {
                                 MySetting.DataSource = (EstimatorDataSource)x;
                                 UpdateEstimatorDataSource();

                             },
                             () => { return MySetting.DataSource; });
            // Selects the mode for the stored data source at construction. For example, a saved
            // FromPoints selects RefPointsModeVM and shows only its geometry.
            UpdateEstimatorDataSource();
        }

        #region ImageList
        public AtomRefItemControlViewModel InputImageVM { get; set; }


        private AtomPlaneEstimatorInputModeViewModelBase _selectedPlaneEstimatorModeVM;
        public AtomPlaneEstimatorInputModeViewModelBase SelectedPlaneEstimatorModeVM
        {
            get { return _selectedPlaneEstimatorModeVM; }
            set { _selectedPlaneEstimatorModeVM = value; RaisePropertyChanged("SelectedPlaneEstimatorModeVM"); }
        }

        public AtomPlaneEstimator_SingelRoiModeViewModel SingelRoiModeVM { get; set; }
        public AtomPlaneEstimator_RefPointsModeViewModel RefPointsModeVM { get; set; }

        public EnumSettableRadiosHeaderViewModel DataSourceVM { get; set; }

        #endregion


        /// <summary>
        /// Cleans both mode view models and the radio choice after base cleanup; the mode objects
        /// themselves stay referenced.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            SingelRoiModeVM.Clean();
            RefPointsModeVM.Clean();
            DataSourceVM.Clean();
        }

        /// <summary>
        /// Hides both geometries first, so switching from one mode to the other never leaves the
        /// old mode's geometry on screen.
        /// </summary>
        private void UpdateEstimatorDataSource()
        {
            SingelRoiModeVM.SetGeometryVisibility(false);
            RefPointsModeVM.SetGeometryVisibility(false);
            switch (MySetting.DataSource)
            {
                case EstimatorDataSource.FromROI:
                    this.SelectedPlaneEstimatorModeVM = SingelRoiModeVM;
                    break;

                case EstimatorDataSource.FromPoints:
                    this.SelectedPlaneEstimatorModeVM = RefPointsModeVM;
                    break;

                // Any other data source keeps the previous selection, which is then shown again
                // below.
                default:
                    break;
            }
            SelectedPlaneEstimatorModeVM.SetGeometryVisibility(true);
        }

    }
}

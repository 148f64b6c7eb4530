/*
 * Builds the settings view model for applying a pyramid calibration. It has one basic page, opened
 * at start, plus a record view model created from the atom's calibration record and exposed as
 * CalibrationRecordVM. It creates no ROI and ignores input image changes.
 */
using DALMELIO.Algorithm.Models;
using DALMELIO.Algorithm.Models.Tools3D.UsePyramidCalibration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Presentation.ViewModels.Record;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.UsePyramidCalibration
{
    public class AtomUsePyramidCalibrationSettingViewModel : AtomAlgoSettingViewModelBase
    {
        private VPRecordViewModel _calibrationRecordVM;
        private AtomUsePyramidCalibrationBasicPageViewModel _basicPageVM;

        #region Constructor
        public AtomUsePyramidCalibrationSettingViewModel(AtomAlgoBase atom) : base(atom)
        {
            _basicPageVM = new AtomUsePyramidCalibrationBasicPageViewModel(this);

            // atom must be an AtomUsePyramidCalibration, since CreateCalibrationRecord is called
            // on the cast result without a null check.
            AtomUsePyramidCalibration _atomBlobMark = atom as AtomUsePyramidCalibration;
            _calibrationRecordVM = new VPRecordViewModel(Atom, _atomBlobMark.CreateCalibrationRecord(), false);

            PageVMs.Add(_basicPageVM);
            SelectedPageVM = _basicPageVM;
        }
        #endregion

        #region Properties
        public VPRecordViewModel CalibrationRecordVM { get { return _calibrationRecordVM; } } 
        #endregion

        #region Function     
        protected override void CreateROIVM()
        {
        }

        protected override void OnInputImageChanged()
        {

        }

        /// <summary>
        /// The basic page is cleaned before base.OnClean and the calibration record view model
        /// after it; both fields end up null.
        /// </summary>
        protected override void OnClean()
        {
            _basicPageVM?.Clean();
            base.OnClean();
            _basicPageVM = null;

            _calibrationRecordVM?.Clean();
            _basicPageVM = null;
            _calibrationRecordVM = null;
        }
        #endregion
    }
}

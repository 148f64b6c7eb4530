/*
 * Connects a calibration inner atom's view model to the DLSetPin atom's calibration step, exposing
 * it as the inner setting view and mirroring its selected record into the shared SetPin display.
 * The constructor builds the inner view model and subscribes to its selection event. The handler
 * stores the selected calib file name, then shows the record or clears the display depending on
 * NeedCalibration, and UpdateRecord applies the same choice on demand. OnClean unsubscribes before
 * cleaning and dropping references.
 */
using Cognex.VisionPro;
using DALMELIO.CognexExt.UserControls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.DLSetPin
{
    /// <summary>
    /// 用于抽象不同校准算法在矫正标定过程中的差异
    /// </summary>
    public class CalibrationExecutorViewModel : DLCalibrationExecutorViewModelBase
    {
        /// <summary>
        /// Calibration step for DLSetPin. It shows the calibration inner atom's record only when
        /// the setting needs calibration, and clears the shared display otherwise.
        /// </summary>
        InnerAtom_CalibForRunMode_ViewModel _innerVM;
        IAtom _atom;
        IAtom _innerAtom;
        AtomDLSetPinSetting _setting;

        public CalibrationExecutorViewModel(DALMELIO.Models.Base.Specific.Procedure.IAtom atom,
            DALMELIO.Models.Base.Specific.Procedure.IAtom innerAtom) : base(atom)
        {
            _atom = atom;
            // A setting of any other type leaves _setting null, and both UpdateRecord and the
            // selection handler read it without a check.
            _setting = atom.Setting as AtomDLSetPinSetting;
            _innerAtom = innerAtom;

            _innerVM = new InnerAtom_CalibForRunMode_ViewModel(innerAtom);
            // Removing before adding keeps exactly one subscription from this instance.
            _innerVM.SelectedRecordChanged -= InnerVM_SelectedRecordChanged;
            _innerVM.SelectedRecordChanged += InnerVM_SelectedRecordChanged;
        }

        public override ViewModel InnerSettingVM
        {
            get
            {
                return _innerVM;
            }
        }

        public override void UpdateRecord()
        {
            if(_setting.NeedCalibration)
            {
                _innerVM.UpdateDisplay();
            }
            else
            {
                RecordDisplayHost.InstanceUsedByAtomSetPin.Clear(_innerAtom as IAtomCog);
            }
        }

        protected override void OnClean()
        {
            // Unsubscribing first stops the handler from running against the _setting that is
            // nulled below.
            _innerVM.SelectedRecordChanged -= InnerVM_SelectedRecordChanged;
            _innerVM.Clean();
            _setting = null;
            _atom = null;
            _innerAtom = null;
            base.OnClean();
        }

        private void InnerVM_SelectedRecordChanged(object sender, object e)
        {
            // The selected calib file name is stored even when calibration is off. With no
            // selection it is stored as null.
            _setting.CalibrationFileName = _innerVM.SelectedCalibItem?.CalibFileName;

            if (_setting.NeedCalibration)
            {
                // The event argument is cast directly, so it must be an ICogRecord or the cast
                // throws.
                RecordDisplayHost.InstanceUsedByAtomSetPin.SetRecord((Cognex.VisionPro.ICogRecord)e, _innerAtom as IAtomCog);
            }
            else
            {
                RecordDisplayHost.InstanceUsedByAtomSetPin.Clear(_innerAtom as IAtomCog);
            }
        }
    }
}

/*
 * Base class for the calibration-executor view models of the DLSetPin atom. It keeps the atom as
 * an AtomDLSetPin and exposes two virtual child view models, one for records and one for inner
 * settings. Cleanup cleans whichever children exist, runs the base cleanup, and then drops the
 * atom reference.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Connector.SetPin
{
    public class DLCalibrationExecutorViewModelBase : ViewModel
    {
        private AtomDLSetPin _atom;

        public DLCalibrationExecutorViewModelBase(IAtom atom)
        {
            // Holds null when the atom is of another type.
            _atom = atom as AtomDLSetPin;
        }

        public virtual ViewModel RecordsVM { get; set; }

        public virtual ViewModel InnerSettingVM { get; }

        public AtomDLSetPin Atom
        {
            get
            {
                return _atom;
            }
        }

        /// <summary>
        /// Does nothing here; NavigateCalibrationStepViewModel calls it after the NeedCalibration
        /// flag changes, so subclasses can refresh their records.
        /// </summary>
        public virtual void UpdateRecord()
        {
        }

        protected override void OnClean()
        {
            RecordsVM?.Clean();
            InnerSettingVM?.Clean();
            base.OnClean();
            _atom = null;
        }
    }
}

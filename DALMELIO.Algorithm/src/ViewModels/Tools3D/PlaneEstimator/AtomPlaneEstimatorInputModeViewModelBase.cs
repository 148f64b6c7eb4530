/*
 * Abstract base for the plane estimator's input-mode view models. It casts and keeps the atom, its
 * plane-estimator setting and the record view model, and each mode supplies its own template key
 * and geometry visibility switch.
 */
namespace DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator
{
    using DALMELIO.Algorithm.Models.Tools3D.PlaneEstimator;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Presentation.ViewModels.Record;
    using DALMELIO.Models.Base.Specific.Procedure;

    public abstract class AtomPlaneEstimatorInputModeViewModelBase : ViewModel
    {
        public abstract string DataTemplateKey { get; }
        public AtomPlaneEstimator MyAtom { get; private set; }

        public AtomSettingPlaneEstimator MySetting { get; private set; }
        public VPRecordViewModel RecorVM { get; private set; }
        public AtomPlaneEstimatorInputModeViewModelBase(IAtom atom, VPRecordViewModel recordVM)
        {
            MyAtom = (atom as AtomPlaneEstimator);
            MySetting = MyAtom.Setting as AtomSettingPlaneEstimator;
            RecorVM = recordVM;
        }


        /// <summary>
        /// Drops the held references after base cleanup, so they read null once Clean has run.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            MyAtom = null;
            MySetting = null;
            RecorVM = null;
        }

        public abstract void SetGeometryVisibility(bool isVisible);
    }
}

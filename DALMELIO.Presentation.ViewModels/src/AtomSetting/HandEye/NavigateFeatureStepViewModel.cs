/*
 * Sets up the feature step of hand-eye calibration. It wraps the main camera stand's custom X, Y
 * and record reference items in reference-item view models bound to the atom and its setting. It
 * releases those view models on clean.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateFeatureStepViewModel : NavigateItemViewModel
    {
        public NavigateFeatureStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility)
          : base(calibManager, index, header, tip, isVisibility)
        {
            // Each custom item is cast with `as RefItemBase`. The atom's own Setting is passed
            // here, while the command step passes CalibManager.Setting.
            this.XVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Atom.Setting, calibManager.MainCameraStand.CustomX as RefItemBase, null)
            {
                Description = "Atom.Calibration.X"
            };
            this.YVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Atom.Setting, calibManager.MainCameraStand.CustomY as RefItemBase, null)
            {
                Description = "Atom.Calibration.Y"
            };
            this.RecordVM = new AtomRefItemControlViewModel(calibManager.Atom, calibManager.Atom.Setting, calibManager.MainCameraStand.CustomRecord as RefItemBase, null)
            {
                Description = "Atom.Calibration.Record"
            };
        }

        public AtomRefItemControlViewModel XVM { get; private set; }

        public AtomRefItemControlViewModel YVM { get; private set; }

        public AtomRefItemControlViewModel RecordVM { get; private set; }

        /// <summary>
        /// Cleans the children before calling base.OnClean, the reverse of the order used by the
        /// other step view models. Nulling each child after cleaning makes a repeated call a no-op
        /// for them.
        /// </summary>
        protected override void OnClean()
        {
            this.XVM?.Clean();
            this.XVM = null;
            this.YVM?.Clean();
            this.YVM = null;
            this.RecordVM?.Clean();
            this.RecordVM = null;
            base.OnClean();
        }
    }
}

/*
 * Sets up the settings panel of a transform atom. It creates one reference-item control for each
 * of the setting's Transform, X, Y and R inputs, and labels the last three with their axis names.
 */
using DALMELIO.CognexExt.Models;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting
{
    class AtomSettingTransformViewModel : AtomSettingViewModelBase
    {
        public AtomSettingTransformViewModel(IAtom atom) : base(atom)
        {
        }

        public RefItemControlViewModel TransformVM { get; set; }
        public RefItemControlViewModel XVM { get; set; }
        public RefItemControlViewModel YVM { get; set; }
        public RefItemControlViewModel RVM { get; set; }

        /// <summary>
        /// The base setup runs first. The setting is cast with `as`, so any setting type other than
        /// AtomTransformSetting makes the first constructor call throw NullReferenceException.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            var setting = Atom.Setting as AtomTransformSetting;
            TransformVM = new AtomRefItemControlViewModel(Atom, setting, setting.Transform);
            XVM = new AtomRefItemControlViewModel(Atom, setting, setting.X) { Description = "X" };
            YVM = new AtomRefItemControlViewModel(Atom, setting, setting.Y) { Description = "Y" };
            RVM = new AtomRefItemControlViewModel(Atom, setting, setting.R) { Description = "R" };
        }
    }
}

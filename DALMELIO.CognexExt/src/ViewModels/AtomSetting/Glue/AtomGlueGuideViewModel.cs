/*
 * Glue-guide variant of the feature settings view model. It adds a Command reference editor, and
 * any change to that editor re-evaluates the setting status. Feature packages are exported and
 * imported with the ".glueguidefeature" extension. OnClean detaches and cleans the editor before
 * the base cleanup.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.CognexExt.Models.Atoms.Glue;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Glue
{
    class AtomGlueGuideViewModel : AtomGlueViewModelBase
    {
        public AtomGlueGuideViewModel(IAtom atom) : base(atom)
        {
            // WaterMark supplies the placeholder text for the command field.
            CommandVM = new AtomRefItemControlViewModel(atom, Setting, Setting.Command, null)
            {
                Description = "Atom.GlueGuide.Command",
                WaterMark = "T1,Time_SN,X,Y,R",
            };
            CommandVM.RefItemChanged += CommandVM_RefItemChanged;
        }

        protected override string FeatureGrabbingPackgeExportImportExtension => ".glueguidefeature";

        /// <summary>
        /// Casts the base's _setting; null if the atom's setting is not an AtomGlueGuideSetting.
        /// </summary>
        public AtomGlueGuideSetting Setting => _setting as AtomGlueGuideSetting;

        public RefItemControlViewModel CommandVM { get; set; }

        private void CommandVM_RefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Runs for every change mode, not only value changes.
            UpdateSettingStatus();
        }

        protected override void OnClean()
        {
            CommandVM.RefItemChanged-=CommandVM_RefItemChanged;
            CommandVM?.Clean();
            CommandVM = null;
            base.OnClean();
        }
    }
}

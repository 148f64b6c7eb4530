/*
 * Glue inspection view model that adds nothing to its glue base except the ".glueinspectfeature"
 * extension for feature package export and import.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Glue
{
    class AtomGlueInspectViewModel : AtomGlueViewModelBase
    {
        public AtomGlueInspectViewModel(IAtom atom) : base(atom)
        {
        }

        protected override string FeatureGrabbingPackgeExportImportExtension => ".glueinspectfeature";
    }
}

/*
 * Abstract common base for the glue guide and glue inspect view models; it passes the atom through
 * unchanged.
 */
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Glue
{
    abstract class AtomGlueViewModelBase : AtomFeatureViewModelBase
    {
        public AtomGlueViewModelBase(IAtom atom) : base(atom)
        {
        }
    }
}

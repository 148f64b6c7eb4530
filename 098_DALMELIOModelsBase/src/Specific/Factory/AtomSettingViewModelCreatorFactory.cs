using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// The setting view models of atoms, registered by the atom's type with the name of its
    /// template.
    /// </summary>
    public class AtomSettingViewModelCreatorFactory : TypeViewModelCreatorFactory<IAtom, IAtomSettingViewModel>, IAtomSettingViewModelCreatorFactory
    {
    }
}

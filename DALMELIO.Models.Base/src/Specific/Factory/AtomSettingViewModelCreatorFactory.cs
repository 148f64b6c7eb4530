using System;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// The setting view models of atoms, registered by the atom's type with the name of its
    /// template. Plugins may register the view model alone, with no template selector; such an atom
    /// names no template, and its view is found by the view model's type.
    /// </summary>
    public class AtomSettingViewModelCreatorFactory : TypeViewModelCreatorFactory<IAtom, IAtomSettingViewModel>, IAtomSettingViewModelCreatorFactory
    {
        protected override void OnRegisterViewModelCreator(Type modelType, Func<IAtom, IAtomSettingViewModel> vmCreator, Func<IAtom, string> templateSelector)
        {
            base.OnRegisterViewModelCreator(modelType, vmCreator, templateSelector ?? (atom => null));
        }
    }
}

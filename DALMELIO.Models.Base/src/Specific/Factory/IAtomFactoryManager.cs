using System;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// Creates atoms from their tool info.
    /// </summary>
    public interface IAtomFactory
    {
        IAtom Create(ToolInfo toolInfo);

        /// <summary>
        /// Creates the atom at the given position, with the given id and sequence.
        /// </summary>
        IAtom Create(ToolInfo toolInfo, double top, double left, string id, int sequence = 0);
    }

    /// <summary>
    /// The registry of atoms: plugins register a creator per tool key and the view model of each
    /// atom type.
    /// </summary>
    public interface IAtomFactoryManager : IAtomFactory
    {
        IAtomSettingViewModelCreatorFactory AtomSettingVMCreatorFactory { get; }

        /// <summary>
        /// Registers the creator of the atom with that key, e.g. "Algorithm.FindLine"; the creator
        /// is given the key.
        /// </summary>
        void RegisterCreator(string key, Func<string, IAtom> creator);

        bool IsRegistered(string key);
    }

    /// <summary>
    /// Creates the setting view model of an atom.
    /// </summary>
    public interface IAtomSettingViewModelCreatorFactory : ITypeViewModelCreatorFactory<IAtom, IAtomSettingViewModel>
    {
    }

    /// <summary>
    /// The view model of the settings of one atom.
    /// </summary>
    public interface IAtomSettingViewModel
    {
        IAtom Atom { get; }
    }

    /// <summary>
    /// The setting view model of a group module atom.
    /// </summary>
    public interface IAtomGroupSettingViewModel : IAtomSettingViewModel
    {
    }

    /// <summary>
    /// A page of an atom's settings; the view shows it with the template of that key.
    /// </summary>
    public interface IAtomAlgoSettingPageViewModel
    {
        string DataTemplateKey { get; }
    }
}

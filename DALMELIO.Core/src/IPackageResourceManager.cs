using DALMELIO.Core.Collections;

namespace DALMELIO.Core
{
    /// <summary>
    /// Manages package definitions; the active package is also listed in AvailablePackages.
    /// </summary>
    public interface IPackageResourceManager
    {
        /// <summary>
        /// Gets the current active <c>PackageDefinition</c>.
        /// </summary>
        PackageDefinition ActivePackage { get; }

        /// <summary>
        /// Gets the list of available <c>PackageDefinition</c>s, including the currently active package.
        /// </summary>
        INamedList<PackageDefinition> AvailablePackages { get; }

        /// <summary>
        /// Update the specified prodct definition, such as MPA-C, MTS1230C to the VPSystem.cfg.
        /// Called when plugin is loaded.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Gets the specified prodct definition file, such as MPA-C, MTS1230C.
        /// </summary>
        /// <param name="market">MPA-C or MTS1230C</param>
        /// <returns>File path.</returns>
        string GetPackageSpecifiedDefinitionFile(string market);


    }
}

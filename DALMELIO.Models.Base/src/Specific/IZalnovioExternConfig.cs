namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Project-wide options saved with the project: account management, automatic logout and
    /// what happens when the runtime opens.
    /// </summary>
    public interface IZalnovioExternConfig
    {
        bool AuthorityManagementEnable { get; set; }

        bool AutoLogoutEnable { get; set; }

        int AutoLogoutInterval { get; set; }

        /// <summary>
        /// Unit of AutoLogoutInterval as its resource key, e.g. "AutoLogoutFactory.Minute".
        /// </summary>
        string AutoLogoutFactory { get; set; }

        /// <summary>
        /// AutoLogoutInterval converted by its unit.
        /// </summary>
        int AutoLogoutIntervalByFactory { get; }

        bool EnterRuntimeDirectly { get; set; }

        bool AotuRunInRuntime { get; set; }

        int MaxImageCacheNum { get; set; }
    }
}

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Format version of the solution file being loaded; readers of older files branch on it.
    /// </summary>
    public class FileVersions
    {
        private static readonly FileVersions _instance = new FileVersions();

        public static FileVersions Instance => _instance;

        /// <summary>The version attribute of the loaded zalnovio file.</summary>
        public int ZalnovioFileVersion { get; set; }
    }
}

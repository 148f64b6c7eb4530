/*
 * Base for file and directory wrappers. Subclass constructors set the absolute FullPath, and each
 * timestamp access goes through VPFile, passing whether the entry is a directory. The local-time
 * properties convert to and from their UTC counterparts.
 */
namespace System.IO
{
    public abstract class VPFileSystemEntry : IVPFileSystemEntry
    {
        public abstract string Name { get; }
        public abstract bool Exists { get; }

        /// <summary>
        /// Set only in the subclass constructors shown.
        /// </summary>
        protected string FullPath { get; set; }

        public string FullName
        {
            get
            {
                return FullPath;
            }
        }
        public DateTime LastWriteTimeUtc
        {
            get { return VPFile.GetLastWriteTimeUtc(FullPath); }
            // Passes true for directories so the provider can distinguish them from files.
            set { VPFile.SetLastWriteTimeUtc(FullPath, value, this is VPDirectoryInfo); }
        }

        public DateTime LastWriteTime
        {
            get { return LastWriteTimeUtc.ToLocalTime(); }
            // A value of Unspecified kind is treated as local time by ToUniversalTime.
            set { LastWriteTimeUtc = value.ToUniversalTime(); }
        }
        public DateTime CreationTimeUtc
        {
            get { return VPFile.GetCreationTimeUtc(FullPath); }
            set { VPFile.SetCreationTimeUtc(FullPath, value, this is VPDirectoryInfo); }
        }

        public DateTime CreationTime
        {
            get { return CreationTimeUtc.ToLocalTime(); }
            set { CreationTimeUtc = value.ToUniversalTime(); }
        }
        public DateTime LastAccessTimeUtc
        {
            get { return VPFile.GetLastAccessTimeUtc(FullPath); }
            set { VPFile.SetLastAccessTimeUtc(FullPath, value, this is VPDirectoryInfo); }
        }

        public DateTime LastAccessTime
        {
            get { return LastAccessTimeUtc.ToLocalTime(); }
            set { LastAccessTimeUtc = value.ToUniversalTime(); }
        }
        public override string ToString()
        {
            return FullPath;
        }
    }
}

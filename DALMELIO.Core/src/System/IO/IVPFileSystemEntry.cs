namespace System.IO
{
    /// <summary>
    /// A file or folder reached through the VPIO provider.
    /// </summary>
    public interface IVPFileSystemEntry
    {
        string Name { get; }

        string FullName { get; }

        bool Exists { get; }

        DateTime LastWriteTime { get; set; }

        DateTime CreationTime { get; set; }

        DateTime LastAccessTime { get; set; }
    }
}

using System.Collections.Generic;

namespace System.IO
{
    /// <summary>
    /// The file system behind VPFile, VPDirectory and VPIO; VPIO.Initialize swaps it.
    /// </summary>
    public interface IVPIOProvider : IDisposable
    {
        bool FileExists(string path);

        Stream NewFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options);

        void SetAttributes(string path, FileAttributes fileAttributes);

        void CopyFile(string sourceFileName, string destFileName, bool overwrite);

        void WriteAllText(string path, string contents);

        void Encrypt(string path);

        void MoveFile(string source, string dest);

        void DeleteFile(string path);

        long GetFileLength(string path);

        DateTime GetCreationTimeUtc(string path);

        void SetCreationTimeUtc(string path, DateTime creationTimeUtc, bool isDirectory);

        DateTime GetLastWriteTimeUtc(string path);

        void SetLastWriteTimeUtc(string path, DateTime lastWriteTimeUtc, bool isDirectory);

        DateTime GetLastAccessTimeUtc(string path);

        void SetLastAccessTimeUtc(string path, DateTime lastAccessTimeUtc, bool isDirectory);

        bool DirectoryExists(string path);

        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);

        string[] GetDirectories(string path, string searchPattern, SearchOption searchOption);

        string[] GetFileSystemEntries(string path, string searchPattern, SearchOption searchOption);

        IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption);

        IEnumerable<string> EnumerateDirectories(string path, string searchPattern, SearchOption searchOption);

        IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption);

        void CreateDirectory(string path);

        void MoveDirectory(string sourceDirName, string destDirName);

        void DeleteDirectory(string path, bool recursive);
    }
}

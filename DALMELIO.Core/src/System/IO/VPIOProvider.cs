using System.Collections.Generic;

namespace System.IO
{
    /// <summary>
    /// The default provider: the local file system through System.IO.
    /// </summary>
    public class VPIOProvider : IVPIOProvider
    {
        public static VPIOProvider Instance { get; } = new VPIOProvider();

        public bool FileExists(string path) => File.Exists(path);

        public Stream NewFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize, FileOptions options)
            => new FileStream(path, mode, access, share, bufferSize, options);

        public void SetAttributes(string path, FileAttributes fileAttributes) => File.SetAttributes(path, fileAttributes);

        public void CopyFile(string sourceFileName, string destFileName, bool overwrite) => File.Copy(sourceFileName, destFileName, overwrite);

        public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);

        public void Encrypt(string path) => File.Encrypt(path);

        public void MoveFile(string source, string dest) => File.Move(source, dest);

        public void DeleteFile(string path) => File.Delete(path);

        public long GetFileLength(string path) => new FileInfo(path).Length;

        public DateTime GetCreationTimeUtc(string path) => File.GetCreationTimeUtc(path);

        public void SetCreationTimeUtc(string path, DateTime creationTimeUtc, bool isDirectory)
        {
            if (isDirectory)
                Directory.SetCreationTimeUtc(path, creationTimeUtc);
            else
                File.SetCreationTimeUtc(path, creationTimeUtc);
        }

        public DateTime GetLastWriteTimeUtc(string path) => File.GetLastWriteTimeUtc(path);

        public void SetLastWriteTimeUtc(string path, DateTime lastWriteTimeUtc, bool isDirectory)
        {
            if (isDirectory)
                Directory.SetLastWriteTimeUtc(path, lastWriteTimeUtc);
            else
                File.SetLastWriteTimeUtc(path, lastWriteTimeUtc);
        }

        public DateTime GetLastAccessTimeUtc(string path) => File.GetLastAccessTimeUtc(path);

        public void SetLastAccessTimeUtc(string path, DateTime lastAccessTimeUtc, bool isDirectory)
        {
            if (isDirectory)
                Directory.SetLastAccessTimeUtc(path, lastAccessTimeUtc);
            else
                File.SetLastAccessTimeUtc(path, lastAccessTimeUtc);
        }

        public bool DirectoryExists(string path) => Directory.Exists(path);

        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption) => Directory.GetFiles(path, searchPattern, searchOption);

        public string[] GetDirectories(string path, string searchPattern, SearchOption searchOption) => Directory.GetDirectories(path, searchPattern, searchOption);

        public string[] GetFileSystemEntries(string path, string searchPattern, SearchOption searchOption) => Directory.GetFileSystemEntries(path, searchPattern, searchOption);

        public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption) => Directory.EnumerateFiles(path, searchPattern, searchOption);

        public IEnumerable<string> EnumerateDirectories(string path, string searchPattern, SearchOption searchOption) => Directory.EnumerateDirectories(path, searchPattern, searchOption);

        public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption) => Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption);

        public void CreateDirectory(string path) => Directory.CreateDirectory(path);

        public void MoveDirectory(string sourceDirName, string destDirName) => Directory.Move(sourceDirName, destDirName);

        public void DeleteDirectory(string path, bool recursive) => Directory.Delete(path, recursive);

        /// <summary>
        /// Holds nothing to release; VPIO disposes the old provider when swapping.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

/*
 * Forwards directory operations to the provider held in a shared static field. The static
 * constructor installs VPIOProvider.Instance before any member runs, and VPIO.Initialize can later
 * swap in a provider that it also hands to VPFile. GetParent and GetDirectoryRoot use
 * System.IO.Directory and not the provider. Delete logs failures instead of throwing.
 */
using System.Collections.Generic;

namespace System.IO
{
    public static class VPDirectory
    {
        /// <summary>
        /// Read by every provider-backed member. It is replaced only through Initialize.
        /// </summary>
        private static IVPIOProvider _ioProvider;
        static VPDirectory()
        {
            Initialize(VPIOProvider.Instance);
        }
        internal static void Initialize(IVPIOProvider ioProvider)
        {
            _ioProvider = ioProvider;
        }

        public static bool Exists(string path)
        {
            return _ioProvider.DirectoryExists(path);
        }

        /// <summary>
        /// The defaults "*" and TopDirectoryOnly list every matching entry in this directory,
        /// without recursing.
        /// </summary>
        public static string[] GetFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return _ioProvider.GetFiles(path, searchPattern, searchOption);
        }
        public static string[] GetFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return _ioProvider.GetFileSystemEntries(path, searchPattern, searchOption);
        }
        public static IEnumerable<string> EnumerateFiles(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return _ioProvider.EnumerateFiles(path, searchPattern, searchOption);
        }
        public static IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return _ioProvider.EnumerateFileSystemEntries(path, searchPattern, searchOption);
        }

        public static string[] GetDirectories(string path, string searchPattern = "*",
                                                            SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return _ioProvider.GetDirectories(path, searchPattern, searchOption);
        }
        public static IEnumerable<string> EnumerateDirectories(string path, string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            return _ioProvider.EnumerateDirectories(path, searchPattern, searchOption);
        }

        public static VPDirectoryInfo GetParent(string path)
        {
            // Directory.GetParent returns null for a root such as "C:\", so callers get null in
            // that case.
            var parentArray = Directory.GetParent(path);
            if (parentArray == null)
            {
                return null;
            }
            return new VPDirectoryInfo(parentArray.FullName);
        }

        public static string GetDirectoryRoot(string path)
        {
            return Directory.GetDirectoryRoot(path);
        }

        /// <summary>
        /// The result is built from the input path, and its constructor makes that path absolute.
        /// </summary>
        public static VPDirectoryInfo CreateDirectory(string path)
        {
            _ioProvider.CreateDirectory(path);
            return new VPDirectoryInfo(path);
        }

        /// <summary>
        /// Null throws ArgumentNullException and empty throws ArgumentException, both before any
        /// IO. For example, "C:\data" with "logs" creates "C:\data\logs".
        /// </summary>
        internal static VPDirectoryInfo CreateSubdirectory(string path, string subDirectoryName)
        {
            if (subDirectoryName == null)
                throw new ArgumentNullException("subDirectoryName");
            if (subDirectoryName == String.Empty)
                throw new ArgumentException("subDirectoryName");

            return CreateDirectory(Path.Combine(path, subDirectoryName));
        }

        public static void Move(string sourceDirName, string destDirName)
        {
            _ioProvider.MoveDirectory(sourceDirName, destDirName);
        }
        /// <summary>
        /// Any exception from the provider is logged and swallowed, so callers cannot tell whether
        /// the directory was removed.
        /// </summary>
        public static void Delete(string path, bool recursive = false)
        {
            try
            {
                _ioProvider.DeleteDirectory(path, recursive);
            }
            catch (Exception ex)
            {
                DALMELIO.Core.Logger.WriteLineError("Failed to delete directory:{0}, error:{1}", path, ex);
            }
        }
    }
}

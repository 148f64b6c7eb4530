/*
 * Wraps one absolute directory path. Name is fixed at construction, while Exists and the listings
 * query the file system on every call. Listings wrap the path strings returned by VPDirectory in
 * new info objects. Create, Delete, MoveTo and CreateSubdirectory forward FullPath to VPDirectory.
 */
using System.Collections.Generic;

namespace System.IO
{
    public class VPDirectoryInfo : VPFileSystemEntry
    {
        public override string Name
        {
            get
            {
                return _name;
            }
        }

        public override bool Exists
        {
            get { return VPDirectory.Exists(FullPath); }
        }

        public VPDirectoryInfo Parent
        {
            get
            {
                VPDirectoryInfo parentDirectoryInfo = null;
                // Trimming first matters because Path.GetDirectoryName("C:\data\logs\") would
                // return "C:\data\logs" instead of "C:\data". For a root, the result is null, so
                // Parent is null.
                var parentPath = Path.GetDirectoryName(TrimEndSeparator(FullPath));
                if (parentPath != null)
                {
                    parentDirectoryInfo = new VPDirectoryInfo(parentPath);
                }
                return parentDirectoryInfo;
            }
        }

        public VPDirectoryInfo Root
        {
            // For example, "C:\data\logs" gives a root of "C:\".
            get { return new VPDirectoryInfo(Path.GetPathRoot(FullPath)); }
        }

        /// <summary>
        /// Null and empty paths are rejected. Relative paths are resolved against the current
        /// directory.
        /// </summary>
        public VPDirectoryInfo(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            if (path == String.Empty)
                throw new ArgumentException("path");

            FullPath = Path.GetFullPath(path);
            _name = GetDirName(FullPath);
        }

        private readonly string _name;

        /// <summary>
        /// Paths of 3 characters or fewer, such as "C:\", keep the whole root as their name. Longer
        /// paths are trimmed first, because Path.GetFileName("C:\data\") returns "" while "C:\data"
        /// gives "data".
        /// </summary>
        private static string GetDirName(string fullPath)
        {
            string name;
            if (fullPath.Length > 3)
                name = Path.GetFileName(TrimEndSeparator(fullPath));
            else
                name = fullPath;

            return name;
        }

        /// <summary>
        /// Removes at most one trailing DirectorySeparatorChar. The length check keeps roots like
        /// "C:\" intact.
        /// </summary>
        private static string TrimEndSeparator(string fullPath)
        {
            var trimEndSeparator = fullPath;
            if (trimEndSeparator.Length > 3 && VPIO.EndsWith(trimEndSeparator, Path.DirectorySeparatorChar))
            {
                trimEndSeparator = fullPath.Substring(0, fullPath.Length - 1);
            }

            return trimEndSeparator;
        }
        public VPFileInfo[] GetFiles(string searchPattern = "*", SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            var list = new List<VPFileInfo>();
            var directories = VPDirectory.GetFiles(FullPath, searchPattern, searchOption);
            // A null listing yields an empty array rather than an exception.
            if (directories != null)
                foreach (var strDir in directories)
                {
                    list.Add(new VPFileInfo(strDir));
                }

            return list.ToArray();
        }
        public VPDirectoryInfo[] GetDirectories(string searchPattern = "*",
            SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            var list = new List<VPDirectoryInfo>();
            var directories = VPDirectory.GetDirectories(FullPath, searchPattern, searchOption);
            if (directories != null)
                foreach (var strDir in directories)
                {
                    list.Add(new VPDirectoryInfo(strDir));
                }

            return list.ToArray();
        }

        public void Create()
        {
            VPDirectory.CreateDirectory(FullPath);
        }

        /// <summary>
        /// Failures are logged by VPDirectory.Delete, not thrown.
        /// </summary>
        public void Delete(bool recursive = false)
        {
            VPDirectory.Delete(FullPath, recursive);
        }

        public void MoveTo(string destDirName)
        {
            VPDirectory.Move(FullPath, destDirName);
        }

        /// <summary>
        /// The argument is a name relative to this directory. Null or empty throws.
        /// </summary>
        public VPDirectoryInfo CreateSubdirectory(string path)
        {
            return VPDirectory.CreateSubdirectory(FullPath, path);
        }
    }
}

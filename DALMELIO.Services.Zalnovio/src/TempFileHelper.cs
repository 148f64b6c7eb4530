/*
 * Stages file changes under a root folder by moving files into mirror folders below root\Temp,
 * then either commits or undoes them. MoveToTempAdded, MoveToTempRemoved and MoveToTempBackup each
 * copy a file to its mirrored path in their own staging folder and delete the original.
 * RevertFromTempRemoved restores one file. Apply discards the Removed folder and copies the Added
 * folder's contents back to the root. Rollback discards the Added folder and copies the Removed
 * folder's contents back. The private FilePathToTemp* methods build the staging paths, and
 * TempFolderToFilePath strips the staging segment to recover the real path.
 */
using System;
using System.IO;
namespace DALMELIO.Services.Zalnovio
{
    public static class TempFileHelper
    {
        /// <summary>
        /// Staging folder names relative to the root directory; TempFolderToFilePath removes the
        /// Added and Removed segments by plain text replacement.
        /// </summary>
        public const string TempAddedFolderName = @"Temp\Added";
        public const string TempRemovedFolderName = @"Temp\Removed";
        public const string TempBackupFolderName = @"Temp\Backup";
        /// <summary>
        /// A path without a colon is treated as relative and joined to the root. An old staged copy
        /// is deleted first, because File.Copy without overwrite throws when the destination
        /// exists. The original is deleted only after the copy succeeds.
        /// </summary>
        public static void MoveToTempAdded(string rootDirectory, string filePath)
        {
            if(!filePath.Contains(":"))
                filePath = Path.Combine(rootDirectory, filePath);
            var tempFile = FilePathToTempAddedFolder(rootDirectory, filePath);
            var dir = Path.GetDirectoryName(tempFile);
            if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            if(File.Exists(tempFile))
                File.Delete(tempFile);
            File.Copy(filePath, tempFile);
            File.Delete(filePath);
        }
        /// <summary>
        /// Same steps as MoveToTempAdded, but into Temp\Removed, where RevertFromTempRemoved or
        /// Rollback can bring the file back.
        /// </summary>
        public static void MoveToTempRemoved(string rootDirectory, string filePath)
        {
            if(!filePath.Contains(":"))
                filePath = Path.Combine(rootDirectory, filePath);
            var tempFile = FilePathToTempRemovedFolder(rootDirectory, filePath);
            var dir = Path.GetDirectoryName(tempFile);
            if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            if(File.Exists(tempFile))
                File.Delete(tempFile);
            File.Copy(filePath, tempFile);
            File.Delete(filePath);
        }
        /// <summary>
        /// Inverse of MoveToTempRemoved for one file: it does nothing when no staged copy exists,
        /// recreates the parent folder, and overwrites whatever now sits at the original path.
        /// </summary>
        public static void RevertFromTempRemoved(string rootDirectory, string filePath)
        {
            if(!filePath.Contains(":"))
                filePath = Path.Combine(rootDirectory, filePath);
            var tempFile = FilePathToTempRemovedFolder(rootDirectory, filePath);
            if(!File.Exists(tempFile))
                return;
            var dir = Path.GetDirectoryName(filePath);
            if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            if(File.Exists(filePath))
                File.Delete(filePath);
            File.Copy(tempFile, filePath);
            File.Delete(tempFile);
        }
        /// <summary>
        /// Same steps into Temp\Backup; neither Apply nor Rollback reads or deletes this folder.
        /// </summary>
        public static void MoveToTempBackup(string rootDirectory, string filePath)
        {
            if(!filePath.Contains(":"))
                filePath = Path.Combine(rootDirectory, filePath);
            var tempFile = FilePathToTempBackupFolder(rootDirectory, filePath);
            var dir = Path.GetDirectoryName(tempFile);
            if(!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            if(File.Exists(tempFile))
                File.Delete(tempFile);
            File.Copy(filePath, tempFile);
            File.Delete(filePath);
        }
        /// <summary>
        /// Commits staged changes: drops the removed files for good, then copies each top-level
        /// folder and file under "Temp\Added" back to its path with the staging segment taken out.
        /// </summary>
        public static void Apply(string rootDirectory)
        {
            // A failure while deleting the Removed folder is swallowed, so the added files are
            // still copied back.
            try
            {
                var dir = Path.Combine(rootDirectory, TempRemovedFolderName);
                if(Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
            catch { }
            var dir2 = Path.Combine(rootDirectory, TempAddedFolderName);
            if(Directory.Exists(dir2))
            {
                var di = new DirectoryInfo(dir2);
                // Top-level folders are copied back whole; files lying directly in the staging
                // folder are copied back to the root below.
                var folders = di.GetDirectories("*", SearchOption.TopDirectoryOnly);
                foreach(var folder in folders)
                {
                    // Each folder gets its own try, so a failing folder stays staged while the
                    // others continue.
                    try
                    {
                        var target = TempFolderToFilePath(folder.FullName);
                        CopyDirectory(folder.FullName, target);
                        Directory.Delete(folder.FullName, true);
                    }
                    catch { }
                }
                foreach(var file in di.GetFiles())
                {
                    try
                    {
                        file.CopyTo(TempFolderToFilePath(file.FullName), true);
                        file.Delete();
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Mirror of Apply: it discards everything staged as added, then copies each top-level
        /// folder and file under Temp\Removed back to its original path, swallowing per-item
        /// failures the same way.
        /// </summary>
        public static void Rollback(string rootDirectory)
        {
            try
            {
                var dir = Path.Combine(rootDirectory, TempAddedFolderName);
                if(Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
            catch { }
            var dir2 = Path.Combine(rootDirectory, TempRemovedFolderName);
            if(Directory.Exists(dir2))
            {
                var di = new DirectoryInfo(dir2);
                var folders = di.GetDirectories("*", SearchOption.TopDirectoryOnly);
                foreach(var folder in folders)
                {
                    try
                    {
                        var target = TempFolderToFilePath(folder.FullName);
                        CopyDirectory(folder.FullName, target);
                        Directory.Delete(folder.FullName, true);
                    }
                    catch { }
                }
                foreach(var file in di.GetFiles())
                {
                    try
                    {
                        file.CopyTo(TempFolderToFilePath(file.FullName), true);
                        file.Delete();
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// The Added segment is checked first, and every occurrence is removed. For example,
        /// "C:\Root\Temp\Added\a" becomes "C:\Root\\a". A path holding neither segment is returned
        /// unchanged.
        /// </summary>
        public static string TempFolderToFilePath(string folder)
        {
            if(folder.Contains(TempAddedFolderName))
            {
                return folder.Replace(TempAddedFolderName, "");
            }
            else if(folder.Contains(TempRemovedFolderName))
            {
                return folder.Replace(TempRemovedFolderName, "");
            }
            folder.Replace(@"\\", @"\");
            return folder;
        }
        /// <summary>
        /// With root "C:\Root" and file "C:\Root\a\b.txt", stripping the root leaves "\a\b.txt".
        /// Concatenation gives "C:\Root\Temp\Added\\a\b.txt", and collapsing the doubled separator
        /// yields "C:\Root\Temp\Added\a\b.txt".
        /// </summary>
        private static string FilePathToTempAddedFolder(string rootDirectory, string filePath)
        {
            if(filePath.Contains(rootDirectory))
                filePath = filePath.Replace(rootDirectory, "");
            filePath = (rootDirectory + @"\Temp\Added\" + filePath).Replace(@"\\", @"\");
            return filePath;
        }
        /// <summary>
        /// Same mapping as FilePathToTempAddedFolder, into Temp\Removed.
        /// </summary>
        private static string FilePathToTempRemovedFolder(string rootDirectory, string filePath)
        {
            if(filePath.Contains(rootDirectory))
                filePath = filePath.Replace(rootDirectory, "");
            filePath = (rootDirectory + @"\Temp\Removed\" + filePath).Replace(@"\\", @"\");
            return filePath;
        }
        /// <summary>
        /// Same mapping as FilePathToTempAddedFolder, into Temp\Backup.
        /// </summary>
        private static string FilePathToTempBackupFolder(string rootDirectory, string filePath)
        {
            if(filePath.Contains(rootDirectory))
                filePath = filePath.Replace(rootDirectory, "");
            filePath = (rootDirectory + @"\Temp\Backup\" + filePath).Replace(@"\\", @"\");
            return filePath;
        }
        /// <summary>
        /// Recursive copy that creates the target as needed and overwrites existing files. Files
        /// already in the target but not in the source are left in place.
        /// </summary>
        private static void CopyDirectory(string source, string target)
        {
            var dir = new DirectoryInfo(source);
            if(!Directory.Exists(target))
                Directory.CreateDirectory(target);
            var files = dir.GetFiles();
            foreach(var file in files)
            {
                var filePath = Path.Combine(target, file.Name);
                file.CopyTo(filePath, true);
            }
            var directories = dir.GetDirectories();
            foreach(var directory in directories)
            {
                var dirPath = Path.Combine(target, directory.Name);
                CopyDirectory(directory.FullName, dirPath);
            }
        }
    }
}

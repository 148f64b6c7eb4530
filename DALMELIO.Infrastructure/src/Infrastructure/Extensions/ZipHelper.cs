/*
 * Compresses files and folders into zip archives and extracts them again. The password-capable
 * methods use SharpZipLib streams; CreateZipArchive and ExtractZipArchive use
 * System.IO.Compression. Zip chooses directory or single-file mode by what exists on disk.
 * CompressFolder walks a folder tree recursively, writes folder entries and skips listed folders,
 * keeping its settings in static fields for the length of the call, so concurrent calls share
 * them. The extract methods resolve each entry against the target folder and skip any that land
 * outside it. ZipFile, ZipDirectory and UnZip turn failures in their main work into false, while
 * CompressFolder, DecompressFolder, ListZipFile and the archive methods let exceptions propagate.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using DALMELIO.Core;
namespace DALMELIO.Infrastructure.Extensions
{
    /// <summary>
    /// 文件压缩和解压缩
    /// </summary>
    public static class ZipHelper
    {
        #region 压缩文件


        /// <summary>
        /// 压缩单个文件
        /// </summary>
        /// <param name="fileToZip">被压缩的文件名称</param>
        /// <param name="zipedFile">压缩后的文件名称</param>
        /// <returns>true成功，false失败</returns>
        public static bool ZipFile(string fileToZip, string zipedFile,string password=null)
        {
            bool result = true;
            ZipOutputStream zipStream = null;
            FileStream fs = null;
            ZipEntry newEntry = null;

            //创建当前文件的ZipEntry
            if (!File.Exists(fileToZip))
                return false;
            try
            {
                // Reads the whole source file into one buffer sized to its length and closes it
                // before the archive file is created.
                fs = File.OpenRead(fileToZip);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                fs.Close();
                // The same fs variable now holds the archive file, so the finally block also
                // closes the output.
                fs = File.Create(zipedFile);
                zipStream = new ZipOutputStream(fs);
                // A null or empty password leaves the archive unencrypted.
                if (!string.IsNullOrEmpty(password))
                {
                    zipStream.Password = password;
                }
                // The entry carries only the file name, so C:\data\log.txt becomes a single root
                // entry "log.txt".
                newEntry = new ZipEntry(Path.GetFileName(fileToZip));
                zipStream.PutNextEntry(newEntry);
                zipStream.SetLevel(6);
                zipStream.Write(buffer, 0, buffer.Length);
            }
            catch
            {
                // Any failure, such as a missing output folder, becomes a false result instead of
                // an exception.
                result = false;
            }
            finally
            {
                if (zipStream != null)
                {
                    // Finish completes the archive before the stream is closed.
                    zipStream.Finish();
                    zipStream.Close();
                }
                if (newEntry != null)
                {
                    newEntry = null;
                }
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
            GC.Collect();
            GC.Collect(1);
            return result;
        }
        public static bool Zip(string fileToZip, string zipedFile, string password)
        {
            bool result = false;
            // Directories are checked first, so a path naming an existing folder is archived as a
            // tree. A path that is neither a folder nor a file returns false without creating a
            // file.
            if (System.IO.Directory.Exists(fileToZip))
            {
                _mRootPath = System.IO.Path.GetDirectoryName(fileToZip);
                result = ZipDirectory(fileToZip, zipedFile, password);
            }
            else if (System.IO.File.Exists(fileToZip))
            {
                _mRootPath = System.IO.Path.GetDirectoryName(fileToZip);
                result = ZipFile(fileToZip, zipedFile, password);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Overload without a password, so the archive is written unencrypted.
        /// </summary>
        public static bool Zip(string fileToZip, string zipedFile)
        {
            return Zip(fileToZip, zipedFile, null);
        }

        private static bool ZipDirectory(string folderToZip, string zipedFile,string password)
        {
            bool result = false;
            if (!System.IO.Directory.Exists(folderToZip))
                return result;

            // The archive file is created before the recursive walk, so it exists even when the
            // walk returns false. Exceptions from File.Create are not caught here.
            ZipOutputStream zipStream = new ZipOutputStream(System.IO.File.Create(zipedFile));
            // Level 6 is used here and in ZipFile; CompressFolder uses 9, the highest.
            zipStream.SetLevel(6);
            if (!string.IsNullOrEmpty(password))
            {
                zipStream.Password = password;
            }
            // An empty prefix puts the folder's own files at the archive root. The recursive
            // overload appends each subfolder name plus "/".
            result = ZipDirectory(folderToZip, zipStream, "");
            //清空缓冲区、关闭流
            zipStream.Flush();
            zipStream.Finish();
            zipStream.Close();
            return result;
        }
    #region 压缩文件夹


    /// <summary>
    /// The public CompressFolder sets the logging callback and ignore list for one run and resets
    /// them afterwards; the recursive overload reads them.
    /// </summary>
    static Action<string> WriteLogAction = null;
    /// <summary>
    /// Matched against folder paths exactly as enumerated. Entries must therefore use the same form
    /// as sourceDirectory joined with subfolder names, including sourceDirectory itself.
    /// </summary>
    static string[] IgnoreFolder = new string[] { };
    static string _mRootPath = string.Empty;
    /// <summary>
    /// 压缩文件夹
    /// </summary>
    /// <param name="sourceDirectory">源文件夹路径</param>
    /// <param name="zipFilePath">生成的压缩文件路径</param>
    public static void CompressFolder(string sourceDirectory, string zipFilePath, string password, string[] ignoreFolder = null, Action<string> writeLogAction = null)
    {
        // A null ignore list becomes an empty array, so the recursive Contains check never sees
        // null.
        ZipHelper.IgnoreFolder = ignoreFolder ?? new string[] { };
        ZipHelper.WriteLogAction = writeLogAction;
        using (FileStream fileStream = File.Create(zipFilePath, 4096, FileOptions.WriteThrough))
        {
            using (ZipOutputStream zipStream = new ZipOutputStream(fileStream))
            {
                // 设置压缩级别
                zipStream.SetLevel(9);
                // Set even when null, unlike ZipFile; a null password means no encryption in
                // SharpZipLib.
                zipStream.Password = password;
                // 遍历文件夹及其子文件夹
                CompressFolder(sourceDirectory, zipStream, "", password);
                zipStream.Flush();
            }
        }
        ZipHelper.IgnoreFolder = new string[] { };
        ZipHelper.WriteLogAction = null;
    }
    /// <summary>
    /// 递归压缩文件夹及其子文件夹
    /// </summary>
    /// <param name="sourceFolder">源文件夹路径</param>
    /// <param name="zipStream">ZipOutputStream对象</param>
    /// <param name="parentFolder">父文件夹相对路径</param>
    static void CompressFolder(string sourceFolder, ZipOutputStream zipStream, string parentFolder, string password)
    {
        // An ignored folder is skipped along with everything below it, because recursion into its
        // subfolders happens only after this check.
        if (IgnoreFolder.Contains(sourceFolder))
        {
            WriteLogAction?.Invoke("跳过压缩文件夹 ：" + sourceFolder);
            return;
        }
        WriteLogAction?.Invoke("正在压缩文件夹 ：" + sourceFolder);
        // 添加当前文件夹中的文件
        foreach (string file in Directory.GetFiles(sourceFolder))
        {
            WriteLogAction?.Invoke($"正在压缩{sourceFolder}内部文件 ：" + file);
            // Files are added first under the current relative prefix; then each subfolder gets a
            // directory entry and its own recursive pass.
            AddFileToZip(zipStream, file, parentFolder);
        }

        // 递归子文件夹
        foreach (string subFolder in Directory.GetDirectories(sourceFolder))
        {
            WriteLogAction?.Invoke($"正在压缩{sourceFolder}内部文件夹 ：" + subFolder);
            string folderName = Path.GetFileName(subFolder);
            // For subfolder a and then its subfolder b, the prefix becomes "a/" and then "a/b/",
            // because Path.Combine adds no separator after a trailing "/". A file x.txt under b is
            // therefore stored as "a/b/x.txt".
            string newParentFolder = Path.Combine(parentFolder, folderName) + "/";

            // 添加文件夹结构到ZIP文件中
            zipStream.PutNextEntry(new ZipEntry(newParentFolder));
            // The trailing "/" marks the entry as a directory; it is closed at once because it
            // carries no data.
            zipStream.CloseEntry();
            // The password is already set before the first entry, so the files at the top level
            // are encrypted as well; setting it again here keeps the same value.
            zipStream.Password = password;
            // 递归调用
            CompressFolder(subFolder, zipStream, newParentFolder, password);
        }
    }
    /// <summary>
    /// 解压缩文件夹
    /// </summary>
    /// <param name="zipFilePath">压缩文件路径</param>
    /// <param name="extractPath">解压缩后存放路径</param>
    public static void DecompressFolder(string zipFilePath, string extractPath, string password)
    {
        // 打开压缩文件流
        using (FileStream fileStream = File.OpenRead(zipFilePath))
        {
            // 创建 ZipInputStream 对象，并传入文件流
            using (ZipInputStream zipStream = new ZipInputStream(fileStream))
            {
                // Nothing in this method catches exceptions, so read and write failures reach the
                // caller.
                zipStream.Password = password;
                ZipEntry entry;

                // 循环处理文件和文件夹
                while ((entry = zipStream.GetNextEntry()) != null)
                {
                    string entryPath = Path.Combine(extractPath, entry.Name);
                    // Entries whose combined path resolves outside extractPath, such as a name
                    // like "../x.txt", are skipped and not written.
                    if (!IsWithinFolder(extractPath, entryPath))
                    {
                        continue;
                    }

                    // 处理文件
                    if (entry.IsFile)
                    {
                        // 如果是文件，需要创建文件夹
                        string directoryName = Path.GetDirectoryName(entryPath);
                        // Parent folders are created on demand, because an archive may list a file
                        // before its directory entry, or with no directory entry at all.
                        if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        // 创建文件输出流
                        using (FileStream outputStream = File.Create(entryPath))
                        {
                            byte[] buffer = new byte[4096];
                            // Copies only the current entry's data, since the zip input stream
                            // stops reading at the end of that entry.
                            StreamUtils.Copy(zipStream, outputStream, buffer);
                            outputStream.Flush();
                        }
                    }
                    // 处理文件夹
                    else if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(entryPath);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 将文件添加到ZIP中
    /// </summary>
    /// <param name="zipStream">ZipOutputStream对象</param>
    /// <param name="file">要添加的文件路径</param>
    /// <param name="parentFolder">父文件夹相对路径</param>
    static void AddFileToZip(ZipOutputStream zipStream, string file, string parentFolder)
    {
        // The entry name is the relative prefix plus the file name: prefix "a/" and file
        // C:\src\a\x.txt give "a/x.txt".
        string filePath = Path.Combine(parentFolder, Path.GetFileName(file));
        // The entry is opened once before the retry loop and closed only after the loop ends.
        zipStream.PutNextEntry(new ZipEntry(filePath));

        byte[] buffer = new byte[4096];
        // Trace: on a first failure retry is 2, so the log reads "2/2", the method waits 500 ms
        // and finally lowers retry to 1. A second failure logs "1/2" and rethrows.
        int retry = 2;
        while (retry > 0)
        {
            try
            {
                using (FileStream fs = File.OpenRead(file))
                {
                    StreamUtils.Copy(fs, zipStream, buffer);
                }
                retry = 0;
                break;
            }
            catch (Exception e)
            {
                if (retry > 1)
                {
                    Logger.WriteLineError($"{e.ToString()}, 重试次数 : {retry.ToString()}/2");
                    System.Threading.Thread.Sleep(500);

                }
                else
                {
                    Logger.WriteLineError($"{e.ToString()}, 重试次数 : {retry.ToString()}/2, 结束重试");
                    // The rethrow ends the whole compression, because no caller in this class
                    // catches it.
                    throw e;
                }
            }
            finally
            {
                retry--;
            }
        }

        zipStream.CloseEntry();

    }
    #endregion



    #region 压缩目录

    /// <summary>
    /// 压缩目录
    /// </summary>
    /// <param name="folderToZip">要压缩的文件夹名称</param>
    /// <param name="zipedFile">压缩后的文件名称</param>
    private static bool ZipDirectory(string folderToZip, string zipedFile)
    {
        return ZipDirectory(folderToZip, zipedFile, null);
    }
    /// <summary>
    /// 压缩目录
    /// </summary>
    /// <param name="folderToZip">要压缩的文件夹名称</param>
    /// <param name="zipedFile">压缩后的文件名称</param>
    private static bool ZipDirectory(string folderToZip, ZipOutputStream zipStream, string parentFolderName)
    {
        bool result = true;
        ZipEntry ent = null;
        FileStream fs = null;
        // One CRC object is reused for every file and reset before each update.
        Crc32 crc = new Crc32();

        try
        {
            foreach (string file in Directory.GetFiles(folderToZip))
            {
                fs = File.OpenRead(file);

                // Each file is read fully into memory so that its size and CRC can be set on the
                // entry before the entry is written.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                ent = new ZipEntry(parentFolderName + Path.GetFileName(file));
                // Entries are stamped with the time of compression, not the file's modification
                // time.
                ent.DateTime = DateTime.Now;
                ent.Size = fs.Length;

                fs.Close();

                crc.Reset();
                crc.Update(buffer);

                ent.Crc = crc.Value;
                zipStream.PutNextEntry(ent);
                zipStream.Write(buffer, 0, buffer.Length);
            }
        }
        catch
        {
            // A failure stops the remaining files of this folder and makes the result false, but
            // the subfolders below are still walked.
            result = false;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
            }
            if (ent != null)
            {
                ent = null;
            }
            GC.Collect();
            GC.Collect(1);
        }

        // Subfolders are walked after the files, each with its name and "/" added to the prefix.
        // The first subfolder that returns false ends the walk.
        foreach (string folder in Directory.GetDirectories(folderToZip))
        {
            if (!ZipDirectory(folder, zipStream, parentFolderName + Path.GetFileName(folder) + "/"))
                return false;
        }

        return result;
    }

    #endregion


    #region 解压

    /// <summary>
    /// 解压文件
    /// </summary>
    /// <param name="fileToUnZip">待解压的文件</param>
    /// <param name="zipedFolder">解压后的文件夹</param>
    public static bool UnZip(string fileToUnZip, string zipedFolder, string password)
    {
        bool result = true;
        FileStream fs = null;
        ZipInputStream zipStream = null;
        ZipEntry ent = null;
        string fileName;

        if (!File.Exists(fileToUnZip))
            return false;

        // The target folder is created before the archive is opened, so it exists even when
        // extraction fails.
        if (!System.IO.Directory.Exists(zipedFolder))
            System.IO.Directory.CreateDirectory(zipedFolder);

        // Drops one trailing backslash so the "\\" joined below is not doubled: "D:\out\" becomes
        // "D:\out".
        if (zipedFolder.EndsWith("\\"))
            zipedFolder = zipedFolder.Remove(zipedFolder.LastIndexOf("\\"), 1);

        try
        {
            zipStream = new ZipInputStream(File.OpenRead(fileToUnZip));
            if (!string.IsNullOrEmpty(password))
            {
                zipStream.Password = password;
            }
            while ((ent = zipStream.GetNextEntry()) != null)
            {
                if (!string.IsNullOrEmpty(ent.Name))
                {
                    // Archive names use "/", which is converted to backslashes, so entry "a/b.txt"
                    // lands at "D:\out\a\b.txt".
                    fileName = zipedFolder + "\\" + ent.Name.Replace('/', '\\');
                    if (!IsWithinFolder(zipedFolder, fileName))
                    {
                        continue;
                    }

                    // A trailing backslash marks a directory entry; the folder is created and
                    // there is no data to copy.
                    if (fileName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(fileName);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    fs = File.Create(fileName);
                    int size = 2048;
                    byte[] buffer = new byte[size];
                    while (true)
                    {
                        // Reads in 2048-byte chunks until Read returns 0 at the end of the current
                        // entry.
                        size = zipStream.Read(buffer, 0, buffer.Length);
                        if (size > 0)
                            fs.Write(buffer, 0, size);
                        else
                            break;
                    }
                    fs.Flush();
                    fs.Close();
                }
            }
        }
        catch
        {
            // Any exception during extraction is swallowed and reported only as false; files
            // already written stay on disk.
            result = false;
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
                fs.Dispose();
            }
            if (zipStream != null)
            {
                zipStream.Close();
                zipStream.Dispose();
            }
            if (ent != null)
            {
                ent = null;
            }
            GC.Collect();
            GC.Collect(1);
        }
        return result;
    }

    /// <summary>
    /// 压缩文件操作 
    /// 解压文件
    /// </summary>
    /// <param name="fileToUnZip">待解压的文件</param>
    /// <param name="zipedFolder">指定解压目标目录</param>
    public static bool UnZip(string fileToUnZip, string zipedFolder)
    {
        return UnZip(fileToUnZip, zipedFolder, null);
    }
    #endregion

    #region 压缩文件夹
    public static void CreateZipArchive(string sourceDirectoryName, string destinationArchiveFileName)
    {
        // 检查源目录是否存在
        if (!Directory.Exists(sourceDirectoryName))
        {
            throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                + sourceDirectoryName);
        }

        // 创建ZIP文件
        using (FileStream stream = new FileStream(destinationArchiveFileName, FileMode.Create))
        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(stream,
                    System.IO.Compression.ZipArchiveMode.Create, true))
        {
            // 查找源目录中的所有文件，并将它们添加到ZIP档案中
            foreach (string filePath in Directory.GetFiles(sourceDirectoryName, "*",
                SearchOption.AllDirectories))
            {
                // Leading separators are trimmed from the relative name, so the source path may
                // end with a separator or not. For example, "C:\src" and "C:\src\a\b.txt"
                // give "a\b.txt".
                string entryName = filePath.Substring(sourceDirectoryName.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                // Entries get the library's default compression and no password. Empty folders are
                // not recorded, because only files are enumerated.
                var entry = archive.CreateEntry(entryName);

                using (FileStream fs = File.OpenRead(filePath))
                using (Stream entryStream = entry.Open())
                {
                    fs.CopyTo(entryStream);
                }
            }
        }
    }
    #endregion
    #region  解压文件夹

    /// <summary>
    /// 解压zip压缩包到指定目录
    /// </summary>
    /// <param name="sourceArchiveFileName">zip压缩文件</param>
    /// <param name="destinationDirectoryName">目标目录</param>
    public static void ExtractZipArchive(string sourceArchiveFileName, string destinationDirectoryName)
    {
        if (!Directory.Exists(destinationDirectoryName))
        {
            Directory.CreateDirectory(destinationDirectoryName);
        }

        using (FileStream stream = new FileStream(sourceArchiveFileName, FileMode.Open))
        using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(stream,
                    System.IO.Compression.ZipArchiveMode.Read))
        {
            foreach (var entry in archive.Entries)
            {
                string outputFilePath = Path.Combine(destinationDirectoryName, entry.FullName);
                // Same containment check as the SharpZipLib extractors: outputs that resolve
                // outside the destination are skipped.
                if (!IsWithinFolder(destinationDirectoryName, outputFilePath))
                {
                    continue;
                }
                // Names ending in "/" are directory entries, so only the folder is created.
                if (entry.FullName.EndsWith("/")) // 如果是目录
                {
                    Directory.CreateDirectory(outputFilePath);
                }
                else if (entry.Length > 0) // 确保实体中有数据
                {
                    // Only entries with data are written, so zero-length files in the archive are
                    // not created. Existing files at the target are overwritten.
                    Directory.CreateDirectory(Path.GetDirectoryName(outputFilePath));
                    entry.ExtractToFile(outputFilePath, true);
                }
            }
        }
    }
    #endregion

    #region 拷贝文件夹 //拷贝文件夹 且不覆盖
    public static void CopyDirectory(string sourceDirName, string destDirName, bool copySubDirs = true)
    {
        // 获取源目录的所有信息
        if (!Directory.Exists(sourceDirName))
        {
            throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                + sourceDirName);
        }

        // 如果目标目录不存在，则创建
        if (!Directory.Exists(destDirName))
        {
            Directory.CreateDirectory(destDirName);
        }

        // 获取源目录中的文件
        string[] fileNames = Directory.GetFiles(sourceDirName);
        foreach (string file in fileNames)
        {
            string destFilePath = Path.Combine(destDirName, Path.GetFileName(file));
            // Files already at the destination are left untouched, so a repeated copy only fills
            // in missing files.
            if (!File.Exists(destFilePath)) // 不覆盖已存在的文件
            {
                File.Copy(file, destFilePath); // false表示不强制覆盖
            }
        }

        if (copySubDirs)
        {
            // 递归地拷贝子目录
            string[] subdirs = Directory.GetDirectories(sourceDirName);
            foreach (string dir in subdirs)
            {
                string newDestDir = Path.Combine(destDirName, Path.GetFileName(dir));
                // copySubDirs is passed down, so true copies the whole tree and false copies only
                // the top-level files.
                CopyDirectory(dir, newDestDir, copySubDirs);
            }
        }
    }
    #endregion
    #region 获取Zip里面的文件名称 组成列表
    public static List<string> ListZipFile(string zipFilePath, string password)
    {
        // 创建文件流和解压缩流
        var catalog = new List<string>();
        // Reads entry headers in order; the list holds directory entries, whose names end in "/",
        // as well as files.
        using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zipFilePath)))
        {
            ZipEntry entry = null;
            zipStream.Password = password;
            // 遍历并列出每个条目
            while ((entry = zipStream.GetNextEntry()) != null)
            {
                if (!string.IsNullOrEmpty(entry.Name))
                {
                    catalog.Add(entry.Name);
                }
            }
        }
        return catalog;
    }
    #endregion

    private static bool IsWithinFolder(string folder, string path)
    {
        char[] separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        // Both paths are made absolute and stripped of trailing separators, so "D:\out\" and
        // "D:\out" compare equal. An empty folder means the current directory.
        string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd(separators);
        string full = Path.GetFullPath(path).TrimEnd(separators);
        // Requires a separator right after the root, so root "D:\out" rejects "D:\output\x.txt";
        // the comparison ignores case.
        return string.Equals(full, root, StringComparison.OrdinalIgnoreCase)
            || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
    }



}
}

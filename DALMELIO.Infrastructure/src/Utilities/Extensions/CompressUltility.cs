/*
 * Extracts archives onto the file system. DecompressGzip streams a gzip file into one output file.
 * UnpackTarFile writes each tar file entry under an output directory, optionally taking only
 * entries inside innerPath and rewriting their paths relative to it. Entries whose resolved path
 * would fall outside the output directory are skipped by two checks: a ".." test and
 * IsUnderDirectory.
 */
using ICSharpCode.SharpZipLib.Tar;
using System;
using System.IO;
using System.IO.Compression;

namespace DALMELIO.Utilities.Extensions
{
    public static class CompressUltility
    {
        public static void DecompressGzip(VPFileInfo input, VPFileInfo output)
        {
            using (Stream source = input.OpenRead())
            {
                using (Stream destination = output.Create())
                {
                    // leaveOpen is true, so the gzip stream does not close source; the outer using
                    // disposes it instead.
                    using (GZipStream sr = new GZipStream(source, CompressionMode.Decompress, true))
                    {
                        byte[] data = new byte[1024];
                        int count;
                        // Copies in 1024-byte chunks until Read returns 0 at the end of the
                        // decompressed data.
                        while ((count = sr.Read(data, 0, data.Length)) > 0)
                        {
                            destination.Write(data, 0, count);
                        }
                    }
                }
            }
        }

        [Obsolete]
        public static void UnpackTarFile(VPFileInfo tarFile, VPDirectoryInfo outputDirectory, string innerPath = null)
        {
            if (innerPath != null)
            {
                var dir = Path.GetDirectoryName(innerPath);
                // innerPath must name a directory with a trailing separator. For example, "data\"
                // passes because GetDirectoryName gives "data", while "data" fails because
                // GetDirectoryName gives an empty string.
                if (innerPath.TrimEnd('/', '\\') != dir)
                {
                    throw new InvalidOperationException(string.Format("innerPath wrong:{0}", innerPath));
                }
            }
            outputDirectory.Create();
            using (var fileStream = tarFile.OpenRead())
            {
                using (TarInputStream tarStream = new TarInputStream(fileStream))
                {
                    while (true)
                    {
                        TarEntry tarEntry = tarStream.GetNextEntry();
                        if (tarEntry == null)
                        {
                            break;
                        }

                        string path = Path.GetDirectoryName(tarEntry.Name);
                        var fileName = Path.GetFileName(tarEntry.Name);
                        // Directory entries have an empty file name and are skipped, since folders
                        // are created on demand for file entries.
                        if (path != null && !string.IsNullOrEmpty(fileName))
                        {
                            // Rewrites the entry directory relative to innerPath. For example,
                            // innerPath "data\" and entry "data/sub/a.txt" give "sub/", while
                            // "other/a.txt" gives "../other/" and is skipped below.
                            if (innerPath != null)
                            {
                                Uri absoluteUri = new Uri(Path.Combine(outputDirectory.FullName, innerPath));
                                Uri absolutepath = new Uri(Path.Combine(outputDirectory.FullName, path) + Path.DirectorySeparatorChar);

                                path = Uri.UnescapeDataString(absoluteUri.MakeRelativeUri(absolutepath).ToString());
                            }

                            if (path.Contains(".."))
                            {
                                continue;
                            }

                            var targetPath = Path.Combine(outputDirectory.FullName, path);
                            // Second check on the combined full path, which catches targets
                            // outside the output directory that do not contain "..".
                            if (!IsUnderDirectory(outputDirectory.FullName, targetPath))
                            {
                                continue;
                            }

                            var folder = VPDirectory.CreateDirectory(targetPath);
                            var filename = Path.Combine(folder.FullName, fileName);
                            // Uses a 64 KB buffer with WriteThrough, so writes go through the
                            // cache to the disk.
                            using (var fs = VPFile.Create(filename, bufferSize: 64 * 1024, options: FileOptions.WriteThrough))
                            {
                                // Write file content
                                int count = 2048;
                                byte[] data = new byte[count];
                                
                                while (true)
                                {
                                    // After GetNextEntry, Read returns only the bytes of the
                                    // current entry and returns 0 at its end.
                                    count = tarStream.Read(data, 0, data.Length);
                                    if (count <= 0)
                                    {
                                        break;
                                    }
                                    fs.Write(data, 0, count);
                                }
                            }
                        }
                    }
                }
            }
        }

        private static bool IsUnderDirectory(string baseDirectory, string path)
        {
            // A trailing separator is appended to both paths so that a sibling folder sharing a
            // prefix does not match. For example, root "C:\out\" is not a prefix of
            // "C:\output\x\". The comparison ignores case.
            var root = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}

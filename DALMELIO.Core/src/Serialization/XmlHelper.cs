/*
 * Extension helpers for XML. Typed readers fetch an attribute, element value or child value and
 * fall back to a default when it is missing or empty. Two savers write an XElement to a side file
 * and only then swap it in for the target. SaveToDiskDirectly writes with Win32 unbuffered I/O in
 * sector-sized blocks, while SaveToDisk uses a FileStream flushed to disk. An exception skips the
 * swap, so a failed write leaves the previous file in place.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DALMELIO.Core.WindowAPI;

namespace DALMELIO.Core.Serialization
{
    public static class XmlHelper
    {
        /// <summary>
        /// Sector size used for padding. It starts at 512 and is overwritten by the size reported
        /// for the last drive written to.
        /// </summary>
        private static int _bytesPerSector = 512;
        //一次写入文件的字节数，该数为512的整数倍
        private const int WRITE_NUMBER_ONETIME = 1024000;
        private static byte[] _emptyBytesOfOneSector = null;
        /// <summary>
        /// Built once on first use, sized to the sector size known at that moment, and filled with
        /// the single-byte UTF-8 encoding of a space.
        /// </summary>
        private static byte[] EmptyBytesOfOneSector
        {
            get
            {
                if (_emptyBytesOfOneSector == null)
                {
                    _emptyBytesOfOneSector = new byte[_bytesPerSector];
                    byte[] empty = Encoding.UTF8.GetBytes(" ");
                    for (int i = 0; i < _bytesPerSector; i++)
                    {
                        _emptyBytesOfOneSector[i] = empty[0];
                    }
                }
                return _emptyBytesOfOneSector;
            }
        }
        public static T GetAttributeValue<T>(this XElement element, string property, T defaultValue = default)
        {
            string value = element.Attribute(property)?.Value;
            if (!string.IsNullOrEmpty(value))
            {
                return value.CastFromString<T>();
            }

            return defaultValue;
        }

        public static DateTime GetAttributeValueOfDateTime(this XElement element, string property, string dateTimeFormat, DateTime defaultValue = default)
        {
            // A missing attribute reads as an empty string, which fails the exact parse and
            // returns the default. Parsing uses the invariant culture, so the text must match the
            // format exactly.
            if (DateTime.TryParseExact(element.GetAttributeValue(property, string.Empty), dateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dateTime))
            {
                return dateTime;
            }

            return defaultValue;
        }

        public static Guid GetAttributeValueOfGuid(this XElement element, string property, Guid defaultValue = new Guid())
        {
            // Missing or malformed text falls back to defaultValue.
            if (!Guid.TryParse(element.GetAttributeValue(property, string.Empty), out var val))
            {
                val = defaultValue;
            }

            return val;
        }

        public static T GetAttributeValue<T>(this XmlElement element, string property, T defaultValue = default)
        {
            // XmlElement.GetAttribute returns an empty string for a missing attribute, which the
            // emptiness check turns into the default.
            string value = element.GetAttribute(property);
            if (!string.IsNullOrEmpty(value))
            {
                return value.CastFromString<T>();
            }

            return defaultValue;
        }

        public static T GetValue<T>(this XElement element, T defaultValue = default)
        {
            string value = element?.Value;
            if (!string.IsNullOrEmpty(value))
            {
                return value.CastFromString<T>();
            }
            return defaultValue;
        }

        public static T GetValue<T>(this XElement element, string childElementName, T defaultValue = default)
        {
            // A null element or a missing child also yields the default.
            string value = element?.Element(childElementName)?.Value;
            if (!string.IsNullOrEmpty(value))
            {
                return value.CastFromString<T>();
            }
            return defaultValue;
        }

        public static void SaveToDiskDirectly(this XElement element, string path)
        {
            string directory = Path.GetDirectoryName(path);

            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            MemoryStream memoryStream = new MemoryStream();
            StreamWriter streamWriter = new StreamWriter(memoryStream, Encoding.UTF8);
            IntPtr hTempFile = IntPtr.Zero;
            // The side file sits beside the target with its extension replaced by .bak, so
            // data\config.xml is first written to data\config.bak. A target that already ends in
            // .bak gets .bak appended instead, which keeps the two paths different.
            string tempPath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + ".bak");
            if (string.Equals(Path.GetExtension(path), ".bak", StringComparison.OrdinalIgnoreCase))
            {
                tempPath = path + ".bak";
            }
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                using (var xmlReader = element.CreateReader())
                {
                    xmlDoc.Load(xmlReader);
                }

                xmlDoc.Save(streamWriter);
                streamWriter.Flush();

                //一次写入文件的缓冲区
                byte[] bytes = new byte[WRITE_NUMBER_ONETIME];
                memoryStream.Seek(0, SeekOrigin.Begin);
                // With FILE_FLAG_NO_BUFFERING, Windows requires every write length to be a
                // multiple of the volume sector size. That is why the chunk size and the padded
                // tail are sector multiples: 1,024,000 is 2,000 × 512 and 250 × 4,096.
                hTempFile = Win32API.CreateFile(
                    tempPath,
                    Win32API.GENERIC_WRITE | Win32API.GENERIC_READ,//以读写的方式打开文件
                    Win32API.FILE_SHARE_READ | Win32API.FILE_SHARE_WRITE,//以可以共享读或共享写的方式打开文件
                    IntPtr.Zero,
                    Win32API.CREATE_ALWAYS,//总是创建
                    Win32API.FILE_FLAG_NO_BUFFERING,//不磁盘缓存
                    IntPtr.Zero);
                int lpSectorsPerCluster = 0;
                int lpBytesPerSector = 0;
                int lpNumberOfFreeClusters = 0;
                int lpTotalNumberOfClusters = 0;
                // If the query fails, the last known sector size is reused; if it succeeds, the
                // size is cached for the padding array and later calls.
                if (!Win32API.GetDiskFreeSpace(Path.GetPathRoot(tempPath), out lpSectorsPerCluster, out lpBytesPerSector,
                        out lpNumberOfFreeClusters,
                        out lpTotalNumberOfClusters))
                {
                    lpBytesPerSector = _bytesPerSector;
                }
                else
                {
                    _bytesPerSector = lpBytesPerSector;
                }
                int countOfBytesWritten = 0;

                // Whole chunks are written first: a 1,500,000-byte document gives count 1 and
                // leaves 476,000 bytes for the tail.
                int count = (int)(memoryStream.Length / WRITE_NUMBER_ONETIME);
                for (int i = 0; i < count; i++)
                {
                    int countOfBytesRead = ReadBytes(memoryStream, bytes, WRITE_NUMBER_ONETIME);
                    WriteBytes(hTempFile, bytes, countOfBytesRead, countOfBytesWritten, lpBytesPerSector);
                }

                int responeBytesCount = (int)(memoryStream.Length - (count * WRITE_NUMBER_ONETIME));
                if (responeBytesCount > 0)
                {
                    // The tail is padded with spaces, which XML allows after the root element, up
                    // to the next sector boundary. For example, 476,000 % 512 = 352, so 160 spaces
                    // are added, giving 476,160 bytes or 930 sectors. When the tail is already a
                    // sector multiple, mod is 0 and a full sector of spaces is appended.
                    int mod = responeBytesCount % lpBytesPerSector;
                    byte[] bytes1 = new byte[responeBytesCount];
                    int countOfBytesRead = ReadBytes(memoryStream, bytes1, responeBytesCount);
                    byte[] bs1 = bytes1.Concat(EmptyBytesOfOneSector.Take(lpBytesPerSector - mod)).ToArray();
                    WriteBytes(hTempFile, bs1, bs1.Length, countOfBytesWritten, lpBytesPerSector);
                }
            }
            finally
            {
                // The handle and streams are closed whether or not the write succeeded; any
                // exception still propagates, so the swap below does not run.
                if (hTempFile != IntPtr.Zero)
                {
                    Win32API.CloseHandle(hTempFile);
                }

                streamWriter.Close();
                memoryStream.Close();
            }

            //为了解决写文件出错后，保留原文件
            if (System.IO.File.Exists(tempPath))
            {
                //先删除原有文件
                if (System.IO.File.Exists(path))
                {
                    // File.Move does not overwrite an existing file, so the target is deleted
                    // first.
                    System.IO.File.Delete(path);
                }

                //成功写入临时文件后，重命名
                System.IO.File.Move(tempPath, path);
            }
        }

        /// <summary>
        /// Throws unless a single Read returns exactly the requested count, which a MemoryStream
        /// does while enough bytes remain.
        /// </summary>
        private static int ReadBytes(Stream stream, byte[] bytes, int readBytesCount)
        {
            int countOfBytesRead = stream.Read(bytes, 0, readBytesCount);
            if (countOfBytesRead != readBytesCount)
            {
                throw new Exception("countOfBytesRead is diffent of mWriteNumberOneTime");
            }

            return countOfBytesRead;
        }

        /// <summary>
        /// Throws when WriteFile reports failure or writes fewer bytes than requested; the message
        /// carries the buffer length, the requested count and the sector size.
        /// </summary>
        private static void WriteBytes(IntPtr hFile, byte[] bytes, int countOfBytesRead, int countOfBytesWritten, int bytesPerSector)
        {
            if (Win32API.WriteFile(hFile, bytes, countOfBytesRead, out countOfBytesWritten, IntPtr.Zero))
            {
                //写文件失败
                if (countOfBytesRead != countOfBytesWritten)
                {
                    throw new Exception("countOfBytesRead is diffent of countOfBytesWritten");
                }
            }
            else
            {
                throw new Exception("WriteFile return false: Byte[]: " + bytes.Length + "  CountOfBytesRead: " + countOfBytesRead + "   CountOfBytesWritten: " + countOfBytesWritten + "  BytesPerSector: " + bytesPerSector);
            }
        }

        public static void SaveToDisk(this XElement element, string path)
        {
            string directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Here the side file is the full path plus .tmp, so config.xml is written to
            // config.xml.tmp; FileShare.None keeps anyone else from opening it during the write.
            string tempPath = path + ".tmp";
            using (FileStream fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                element.Save(fs);
                fs.Flush();
                // Flush(true) also asks the OS to push its file buffers to disk before the rename.
                fs.Flush(true);
            }

            //为了解决写文件出错后，保留原文件
            if (System.IO.File.Exists(tempPath))
            {
                //先删除原有文件
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }

                //成功写入临时文件后，重命名
                System.IO.File.Move(tempPath, path);
            }
        }
    }
}

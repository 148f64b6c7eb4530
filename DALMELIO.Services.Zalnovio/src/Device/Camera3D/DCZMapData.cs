/*
 * Writes and reads a binary depth-map file. The file holds an ASCII magic string, a header of
 * dimensions and three resolutions, then tagged sections that each hold one compressed ushort
 * array, ended by a zero tag. Save and SaveSpeed produce the same layout, one through BinaryWriter
 * and one through awaited FileStream writes. Both get compressed bytes from ZMapCompression in
 * native memory that must go back to UnmanagedMemoryPool. LoadFromFile checks the magic with
 * IsCompressedFile, then LoadFromCompressedFileInternal reads the header and walks the sections
 * until a zero tag or the end of the file. The compression choices come from static fields set
 * once from configuration.
 */
using System;
using System.Buffers;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    public class DCZMapData : ZMapDataBase
    {
        /// <summary>
        /// These fields are static, so every instance shares them. The static constructor reads
        /// them once, when the type is first used, so a configuration change takes effect only in a
        /// new process.
        /// </summary>
        private static bool _useParallel;
        private static ZMapCompression.CompressionType _compressionType;
        private static ZMapCompression.CompressionLevel _compressionLevel;
        private static ArrayPool<byte> _arrayPool;

        static DCZMapData()
        {
            _useParallel = true;
            _compressionType = ZMapCompression.CompressionType.LZ4;
            _compressionLevel = ZMapCompression.CompressionLevel.Fastest;
            _arrayPool = ArrayPool<byte>.Shared;
            // The hard-coded values above are only the defaults, and the FactoryDebug entries read
            // here override them.
            _useParallel = ResourceManager.GetValue<bool>("FactoryDebug", "DcZMapSaveParallel", true);
            int ct = ResourceManager.GetValue<int>("FactoryDebug", "DcZMapCompressType", 1);
            // Only 1 or 2 are accepted as the compression type; any other setting, such as 0 or 3,
            // is stored as 1.
            _compressionType = (ZMapCompression.CompressionType)((ct > 0 && ct <= 2) ? ct : 1);
            int cl = ResourceManager.GetValue<int>("FactoryDebug", "DcZMapCompressLevel", 0);
            // A level above 4 falls back to 0, so a setting of 7 stores level 0.
            _compressionLevel = (ZMapCompression.CompressionLevel)(cl <= 4 ? cl : 0);
        }
        /// <summary>
        /// Every failure is logged and swallowed, so the caller can't tell whether a file was
        /// written. FileMode.Create truncates an existing file first, so a save that fails partway
        /// can leave a short or empty file.
        /// </summary>
        public override void Save(string filePath, ZMapDataSaveMode mode)
        {
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 32768))
                using (BinaryWriter writer = new BinaryWriter(fs))
                {
                    // These 18 bytes are what IsCompressedFile and the loader compare. An array is
                    // written rather than a string, so no length prefix precedes them, unlike
                    // BinaryWriter.Write(string).
                    writer.Write(System.Text.Encoding.ASCII.GetBytes("ZMAP_COMPRESSED_V1"));
                    // The loader reads this int back as its version field.
                    writer.Write(0);
                    // The loader reads width and height with ReadInt32 and the resolutions with
                    // ReadSingle in this X, Z, Y order. These writes must keep both the order and
                    // the int and float overloads.
                    writer.Write(DataWidth);
                    writer.Write(DataHeight);
                    writer.Write(XResolution);
                    writer.Write(ZResolution);
                    writer.Write(YResolution);
                    // Each flag is tested on its own, so one mode value can request several
                    // sections. A requested array that is null or empty writes nothing, not even
                    // its tag.
                    if (((uint)mode & (uint)ZMapDataSaveMode.Data) == (uint)ZMapDataSaveMode.Data && Data != null && Data.Length > 0)
                    {
                        // The tag is the enum value. The loader treats tag 0 as the end of data,
                        // so every section's enum value must be non-zero.
                        writer.Write((int)ZMapDataSaveMode.Data);
                        IntPtr compressedPtr;
                        int compressedSize;
                        // Both calls return a native pointer and a byte count; the parallel
                        // variant also takes 1048576 as its last argument.
                        if (!_useParallel)
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.Compress(Data, _compressionType, _compressionLevel);
                        }
                        else
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.CompressParallel(Data, _compressionType, _compressionLevel, 1048576);
                        }
                        if (compressedPtr != IntPtr.Zero && compressedSize > 0)
                        {
                            // Rent may hand back a larger array, which is why only compressedSize
                            // bytes are copied and written.
                            byte[] tempBuffer = _arrayPool.Rent(compressedSize);
                            try
                            {
                                System.Runtime.InteropServices.Marshal.Copy(compressedPtr, tempBuffer, 0, compressedSize);
                                // The size goes before the bytes so the loader can read exactly
                                // one section with ReadBytes.
                                writer.Write(compressedSize);
                                writer.Write(tempBuffer, 0, compressedSize);
                            }
                            finally
                            {
                                // The finally returns both buffers even if a write throws.
                                // Clearing the pooled array keeps compressed bytes out of later
                                // renters.
                                _arrayPool.Return(tempBuffer, true);
                                UnmanagedMemoryPool.Return(compressedPtr, compressedSize);
                            }
                        }
                    }

                    // Same steps as the Data section, applied to Intensity.
                    if (((uint)mode & (uint)ZMapDataSaveMode.Intensity) == (uint)ZMapDataSaveMode.Intensity && Intensity != null && Intensity.Length > 0)
                    {
                        writer.Write((int)ZMapDataSaveMode.Intensity);
                        IntPtr compressedPtr;
                        int compressedSize;
                        if (!_useParallel)
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.Compress(Intensity, _compressionType, _compressionLevel);
                        }
                        else
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.CompressParallel(Intensity, _compressionType, _compressionLevel, 1048576);
                        }
                        if (compressedPtr != IntPtr.Zero && compressedSize > 0)
                        {
                            byte[] tempBuffer = _arrayPool.Rent(compressedSize);
                            try
                            {
                                System.Runtime.InteropServices.Marshal.Copy(compressedPtr, tempBuffer, 0, compressedSize);
                                writer.Write(compressedSize);
                                writer.Write(tempBuffer, 0, compressedSize);
                            }
                            finally
                            {
                                _arrayPool.Return(tempBuffer, true);
                                UnmanagedMemoryPool.Return(compressedPtr, compressedSize);
                            }
                        }
                    }

                    // Same steps again, applied to LaserLineThickness.
                    if (((uint)mode & (uint)ZMapDataSaveMode.LaserLineThickness) == (uint)ZMapDataSaveMode.LaserLineThickness && LaserLineThickness != null && LaserLineThickness.Length > 0)
                    {
                        writer.Write((int)ZMapDataSaveMode.LaserLineThickness);
                        IntPtr compressedPtr;
                        int compressedSize;
                        if (!_useParallel)
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.Compress(LaserLineThickness, _compressionType, _compressionLevel);
                        }
                        else
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.CompressParallel(LaserLineThickness, _compressionType, _compressionLevel, 1048576);
                        }
                        if (compressedPtr != IntPtr.Zero && compressedSize > 0)
                        {
                            byte[] tempBuffer = _arrayPool.Rent(compressedSize);
                            try
                            {
                                System.Runtime.InteropServices.Marshal.Copy(compressedPtr, tempBuffer, 0, compressedSize);
                                writer.Write(compressedSize);
                                writer.Write(tempBuffer, 0, compressedSize);
                            }
                            finally
                            {
                                _arrayPool.Return(tempBuffer, true);
                                UnmanagedMemoryPool.Return(compressedPtr, compressedSize);
                            }
                        }
                    }

                    // The zero tag closes the section list; the loader's loop stops when it reads
                    // it.
                    writer.Write(0);
                }
            }
            catch (IOException ioEx) when (ioEx.Message.Contains("正由另一进程使用") || ioEx.Message.Contains("being used by another process"))
            {
                // The filter matches either of two message texts, one in English, for a file held
                // open elsewhere. That case gets its own skip warning instead of the generic one.
                RunningLog.WriteWarning(VPModule.CAM, "SaveDcZmap", $"File is occupied, skip save: {filePath}. Error: {ioEx.Message}");
            }
            catch (Exception exception)
            {
                // Every other exception lands here, including failures inside ZMapCompression.
                RunningLog.WriteWarning(VPModule.CAM, "SaveDcZmap", $"Save failed: {exception.Message}");
            }
        }
        /// <summary>
        /// This is the same layout as Save, written with async file IO. The task ends once the
        /// file is written and closed; every exception is logged inside.
        /// </summary>
        public override async System.Threading.Tasks.Task SaveSpeed(string filePath, ZMapDataSaveMode mode)
        {
            try
            {
                // useAsync opens the handle for asynchronous IO, so the awaited writes below don't
                // hold a thread while the disk works.
                using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None, 32768, useAsync: true))
                {
                    byte[] magicBytes = System.Text.Encoding.ASCII.GetBytes("ZMAP_COMPRESSED_V1");
                    await fs.WriteAsync(magicBytes, 0, magicBytes.Length);
                    // BitConverter uses host byte order, while BinaryWriter in Save always writes
                    // little-endian. The two methods therefore give identical files on
                    // little-endian hosts.
                    await fs.WriteAsync(BitConverter.GetBytes(0), 0, 4);
                    await fs.WriteAsync(BitConverter.GetBytes(DataWidth), 0, 4);
                    await fs.WriteAsync(BitConverter.GetBytes(DataHeight), 0, 4);
                    // GetBytes on a float resolution yields 4 bytes, matching the ReadSingle calls
                    // in the loader.
                    await fs.WriteAsync(BitConverter.GetBytes(XResolution), 0, 4);
                    await fs.WriteAsync(BitConverter.GetBytes(ZResolution), 0, 4);
                    await fs.WriteAsync(BitConverter.GetBytes(YResolution), 0, 4);
                    if (((uint)mode & (uint)ZMapDataSaveMode.Data) == (uint)ZMapDataSaveMode.Data && Data != null && Data.Length > 0)
                    {
                        await fs.WriteAsync(BitConverter.GetBytes((int)ZMapDataSaveMode.Data), 0, 4);
                        IntPtr compressedPtr;
                        int compressedSize;
                        // The parallel branch is not awaited, so it runs to completion on the
                        // current thread; only the other branch awaits CompressAsync.
                        if (_useParallel)
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.CompressParallel(Data, _compressionType, _compressionLevel, 1048576);
                        }
                        else
                        {
                            (compressedPtr, compressedSize) = await ZMapCompression.CompressAsync(Data, _compressionType, _compressionLevel);
                        }
                        if (compressedPtr != IntPtr.Zero && compressedSize > 0)
                        {
                            try
                            {
                                // The size must precede the copied bytes, as in Save, or the
                                // loader's ReadBytes would take the wrong span.
                                await fs.WriteAsync(BitConverter.GetBytes(compressedSize), 0, 4);
                                System.IO.UnmanagedMemoryStream memStream;
                                unsafe
                                {
                                    // The stream reads straight from the native buffer, so no
                                    // managed copy or pooled array is needed, unlike Save.
                                    memStream = new System.IO.UnmanagedMemoryStream((byte*)compressedPtr.ToPointer(), compressedSize);
                                }
                                // The using disposes the stream before the finally returns the
                                // pointer, so nothing reads the buffer after it goes back to the
                                // pool.
                                using (memStream)
                                {
                                    await memStream.CopyToAsync(fs);
                                }
                            }
                            finally
                            {
                                UnmanagedMemoryPool.Return(compressedPtr, compressedSize);
                            }
                        }
                    }

                    // Same steps as the Data section, applied to Intensity.
                    if (((uint)mode & (uint)ZMapDataSaveMode.Intensity) == (uint)ZMapDataSaveMode.Intensity && Intensity != null && Intensity.Length > 0)
                    {
                        await fs.WriteAsync(BitConverter.GetBytes((int)ZMapDataSaveMode.Intensity), 0, 4);
                        IntPtr compressedPtr;
                        int compressedSize;
                        if (_useParallel)
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.CompressParallel(Intensity, _compressionType, _compressionLevel, 1048576);
                        }
                        else
                        {
                            (compressedPtr, compressedSize) = await ZMapCompression.CompressAsync(Intensity, _compressionType, _compressionLevel);
                        }
                        if (compressedPtr != IntPtr.Zero && compressedSize > 0)
                        {
                            try
                            {
                                await fs.WriteAsync(BitConverter.GetBytes(compressedSize), 0, 4);
                                System.IO.UnmanagedMemoryStream memStream;
                                unsafe
                                {
                                    memStream = new System.IO.UnmanagedMemoryStream((byte*)compressedPtr.ToPointer(), compressedSize);
                                }
                                using (memStream)
                                {
                                    await memStream.CopyToAsync(fs);
                                }
                            }
                            finally
                            {
                                UnmanagedMemoryPool.Return(compressedPtr, compressedSize);
                            }
                        }
                    }

                    // Same steps again, applied to LaserLineThickness.
                    if (((uint)mode & (uint)ZMapDataSaveMode.LaserLineThickness) == (uint)ZMapDataSaveMode.LaserLineThickness && LaserLineThickness != null && LaserLineThickness.Length > 0)
                    {
                        await fs.WriteAsync(BitConverter.GetBytes((int)ZMapDataSaveMode.LaserLineThickness), 0, 4);
                        IntPtr compressedPtr;
                        int compressedSize;
                        if (_useParallel)
                        {
                            (compressedPtr, compressedSize) = ZMapCompression.CompressParallel(LaserLineThickness, _compressionType, _compressionLevel, 1048576);
                        }
                        else
                        {
                            (compressedPtr, compressedSize) = await ZMapCompression.CompressAsync(LaserLineThickness, _compressionType, _compressionLevel);
                        }
                        if (compressedPtr != IntPtr.Zero && compressedSize > 0)
                        {
                            try
                            {
                                await fs.WriteAsync(BitConverter.GetBytes(compressedSize), 0, 4);
                                System.IO.UnmanagedMemoryStream memStream;
                                unsafe
                                {
                                    memStream = new System.IO.UnmanagedMemoryStream((byte*)compressedPtr.ToPointer(), compressedSize);
                                }
                                using (memStream)
                                {
                                    await memStream.CopyToAsync(fs);
                                }
                            }
                            finally
                            {
                                UnmanagedMemoryPool.Return(compressedPtr, compressedSize);
                            }
                        }
                    }

                    // This is the zero terminator tag that ends the loader's section loop.
                    await fs.WriteAsync(BitConverter.GetBytes(0), 0, 4);
                    // Flushing here lets the last buffered bytes be written asynchronously before
                    // the using closes the stream.
                    await fs.FlushAsync();
                }
            }
            catch (IOException ioEx) when (ioEx.Message.Contains("正由另一进程使用") || ioEx.Message.Contains("being used by another process"))
            {
                // The same two-message filter as in Save, so a locked file is skipped with its own
                // warning.
                RunningLog.WriteWarning(VPModule.CAM, "SaveDcZmap", $"File is occupied, skip save aync: {filePath}. Error: {ioEx.Message}");
            }
            catch (Exception exception)
            {
                RunningLog.WriteWarning(VPModule.CAM, "SaveDcZmap", $"Save async failed: {exception.Message}");
            }
        }

        /// <summary>
        /// A file without the magic is left unread, and the object keeps its current header and
        /// arrays. Exceptions raised while reading a recognised file aren't caught on this path and
        /// reach the caller.
        /// </summary>
        public override void LoadFromFile(string filePath)
        {
            if (IsCompressedFile(filePath))
            {
                LoadFromCompressedFileInternal(filePath);
            }
            else
            {
                RunningLog.WriteInfo(VPModule.CAM, "LoadDcZmap", "Detect not compress file,skip load.");
            }
        }

        /// <summary>
        /// Any open or read error returns false instead of throwing. Examples are a missing path or
        /// a file another process holds without read sharing.
        /// </summary>
        public static bool IsCompressedFile(string filePath)
        {
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 32))
                {
                    // 22 is the 18 magic bytes plus one 4-byte int; any shorter file is rejected
                    // before reading.
                    if (fs.Length < 22)
                        return false;

                    byte[] magicBytes = new byte[18];
                    int readBytes = fs.Read(magicBytes, 0, 18);
                    // Read may return fewer bytes than asked, so the count is checked before
                    // comparing.
                    if (readBytes < 18)
                        return false;

                    string magicStr = System.Text.Encoding.ASCII.GetString(magicBytes);
                    return magicStr == "ZMAP_COMPRESSED_V1";
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Header fields are assigned before any section is read. A later failure therefore leaves
        /// the new dimensions beside whatever arrays were already loaded.
        /// </summary>
        private void LoadFromCompressedFileInternal(string filePath)
        {
            using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 32768))
            using (BinaryReader reader = new BinaryReader(fs))
            {
                // The magic is checked again because this method reopens the file on its own.
                byte[] magicBytes = reader.ReadBytes(18);
                string magicStr = System.Text.Encoding.ASCII.GetString(magicBytes);
                if (magicStr != "ZMAP_COMPRESSED_V1")
                {
                    RunningLog.WriteWarning(VPModule.CAM_TASK, "LoadDcZmap", "LoadFromCompressedFileInternal-Load DcZmap failed: not support compress file data:" + magicStr);
                    return;
                }

                int version = reader.ReadInt32();
                int width = reader.ReadInt32();
                int height = reader.ReadInt32();
                float xRes = reader.ReadSingle();
                float zRes = reader.ReadSingle();
                float yRes = reader.ReadSingle();
                DataWidth = width;
                DataHeight = height;
                XResolution = xRes;
                ZResolution = zRes;
                YResolution = yRes;

                // The loop ends at a zero tag or at the end of the file. Sections may come in any
                // order, since each is dispatched by its tag.
                while (fs.Position < fs.Length)
                {
                    int dataTypeValue = reader.ReadInt32();
                    if (dataTypeValue == 0) break;

                    // Casting any int to the enum succeeds, so an undefined tag is not caught here
                    // and falls to the default case below.
                    ZMapDataSaveMode dataType = (ZMapDataSaveMode)dataTypeValue;
                    int compressedSize = reader.ReadInt32();

                    // ReadBytes returns a shorter array instead of throwing if the file ends
                    // early, and that array goes to Decompress as it is.
                    byte[] compressedData = reader.ReadBytes(compressedSize);

                    ushort[] decompressedArray = ZMapCompression.Decompress(compressedData);

                    // Each array must hold one ushort per pixel: width 2048 and height 1000 expect
                    // 2,048,000 elements. A mismatch stops loading at this section, and the
                    // earlier sections keep their new arrays.
                    if (decompressedArray.Length != width * height)
                    {
                        RunningLog.WriteWarning(VPModule.CAM_TASK, "LoadDcZmap", $"LoadFromCompressedFileInternal-Compress data size not match, espect:{width * height}, actual: {decompressedArray.Length}.");
                        return;
                    }

                    switch (dataType)
                    {
                        case ZMapDataSaveMode.Data:
                            Data = decompressedArray;

                            // The debug flag gates the message, so the interpolated string isn't
                            // built when debugging is off.
                            if (InstanceLogBase.IsDebugEnable)
                            {
                                // The byte figure doubles the element count because each ushort is
                                // 2 bytes, so 2,048,000 elements are logged as 4,096,000 bytes.
                                RunningLog.WriteDebug(VPModule.CAM, "LoadDcZMap", $"Data decompress done: compress {compressedSize} nytes -> Original {decompressedArray.Length * 2} bytes.");
                            }
                            break;

                        case ZMapDataSaveMode.Intensity:
                            Intensity = decompressedArray;

                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.CAM, "Load DcZMap", $"Intensity decompress done: compress {compressedSize} nytes -> Original {decompressedArray.Length * 2} bytes.");
                            }
                            break;

                        case ZMapDataSaveMode.LaserLineThickness:
                            LaserLineThickness = decompressedArray;

                            if (InstanceLogBase.IsDebugEnable)
                            {
                                RunningLog.WriteDebug(VPModule.CAM, "LoadDcZMap", $"LaserLineThickness decompress done: compress {compressedSize} nytes -> Original {decompressedArray.Length * 2} bytes.");
                            }
                            break;

                        // The unknown section's bytes were already consumed, so the loop moves on
                        // cleanly to the next tag.
                        default:
                            RunningLog.WriteWarning(VPModule.CAM, "LoadDcZMap", $"Unknow data mode: {dataType}");
                            break;
                    }
                }
            }
        }
    }
}

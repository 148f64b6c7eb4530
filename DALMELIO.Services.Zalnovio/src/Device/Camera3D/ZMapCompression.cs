/*
 * Compresses ushort arrays with LZ4 or LZ4 HC into unmanaged buffers rented from
 * UnmanagedMemoryPool, and decompresses them back into managed arrays. Each compressed buffer
 * starts with a 16-byte header: version, element count, compressed byte size and algorithm, each
 * stored as a native int. Compress pins the source array and calls CompressLZ4 or CompressLZ4HC,
 * then copies the result behind the header. Decompress copies the bytes into pooled unmanaged
 * memory, checks the header and decodes with DecompressLZ4. Failures are logged and return
 * (IntPtr.Zero, 0) or null.
 */
using System;
using System.Threading.Tasks;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    /// <summary>
    /// ZMap压缩核心工具类
    /// 特性：LZ4 无损压缩
    /// 提供同步与异步接口
    /// </summary>
    public static class ZMapCompression
    {
        #region 常量定义

        /// <summary>压缩数据版本号（用于后续兼容）</summary>
        private const int COMPRESSION_VERSION = 1;

        /// <summary>压缩头大小（16字节：版本+原始大小+压缩大小+算法）</summary>
        private const int HEADER_SIZE = 16;

        /// <summary>压缩类型枚举</summary>
        public enum CompressionType
        {
            /// <summary>
            /// Values are written into the header's fourth int, so changing them makes earlier data
            /// report a different algorithm.
            /// </summary>
            LZ4 = 1,    // 标准LZ4
            LZ4_HC = 2  // 高压缩比LZ4
        }

        /// <summary>
        /// Public levels 0 to 4; MapToLZ4Level converts them to library levels, differently for LZ4
        /// and LZ4 HC.
        /// </summary>
        public enum CompressionLevel
        {
            Fastest = 0,   // 速度优先
            Fast = 1,      // 快模式
            Balanced = 2,  // 平衡
            High = 3,      // 高压缩比
            Maximum = 4    // 极致压缩比
        }

        #endregion

        #region 公共接口（压缩）

        /// <summary>
        /// Returns a pooled unmanaged buffer and its total length, including the header. The caller
        /// owns it and must pass both values back to UnmanagedMemoryPool.Return. Null or empty
        /// input, an unknown type, and any failure all give (IntPtr.Zero, 0).
        /// </summary>
        public static (IntPtr, int) Compress(
            ushort[] data,
            CompressionType compressionType = CompressionType.LZ4,
            CompressionLevel compressionLevel = CompressionLevel.Fastest)
        {
            if (data == null || data.Length == 0)
                return (IntPtr.Zero, 0);

            IntPtr rawPtr = IntPtr.Zero;
            IntPtr finalPtr = IntPtr.Zero;
            int finalSize = 0;
            // Byte length of the samples. For 1,000 samples it is 2,000 bytes; the header,
            // however, stores the 1,000.
            int rawByteSize = data.Length * sizeof(ushort); // unshort 转成native byte array

            try
            {
                unsafe
                {
                    // 1. 零拷贝直接获取ushort地址，压缩期间保持固定
                    fixed (ushort* dataPtr = data)
                    {
                        // The address stays valid only inside the fixed block, which is why both
                        // engines finish before the block ends.
                        IntPtr dataAddress = (IntPtr)dataPtr;

                        // 2. 选择压缩引擎
                        switch (compressionType)
                        {
                            case CompressionType.LZ4:
                                (rawPtr, finalSize) = CompressLZ4(dataAddress, rawByteSize, compressionLevel);
                                break;
                            case CompressionType.LZ4_HC:
                                (rawPtr, finalSize) = CompressLZ4HC(dataAddress, rawByteSize, compressionLevel);
                                break;
                            default:
                                RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", $"Unsupported compress type: {compressionType}");
                                return (IntPtr.Zero, 0);
                        }
                    }
                }

                // A zero pointer or size means the engine failed and has already released its own
                // buffer.
                if (rawPtr == IntPtr.Zero || finalSize <= 0)
                    return (IntPtr.Zero, 0);

                // 3. 写入头部并拷贝压缩数据
                int totalHeaderSize = HEADER_SIZE + finalSize;
                // Rented with totalHeaderSize, and the caller returns it with the same size, so
                // both land in the same pool bucket.
                finalPtr = UnmanagedMemoryPool.Rent(totalHeaderSize); // 从内存池申请
                unsafe
                {
                    // Header layout: version 1, sample count (not bytes), compressed size, then
                    // algorithm; compressed bytes start at offset 16.
                    byte* ptr = (byte*)finalPtr;
                    *(int*)ptr = COMPRESSION_VERSION; ptr += sizeof(int);
                    *(int*)ptr = data.Length; ptr += sizeof(int);
                    *(int*)ptr = finalSize; ptr += sizeof(int);
                    *(int*)ptr = (int)compressionType; // 压缩类型

                    // 把压缩结果拷贝到返回缓冲区
                    Buffer.MemoryCopy(rawPtr.ToPointer(),
                      (byte*)finalPtr.ToPointer() + HEADER_SIZE,
                      finalSize,
                      finalSize);
                }

                return (finalPtr, totalHeaderSize);
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.Camera, "SaveDcZmap", $"Compress failed with Exception:: {ex.Message}");
                // 异常时也释放已申请的内存，避免泄漏
                if (finalPtr != IntPtr.Zero)
                    UnmanagedMemoryPool.Return(finalPtr, 0);
                return (IntPtr.Zero, 0);
            }
            finally
            {
                // The engine's buffer is released on every path after its contents have been
                // copied, or after an exception.
                if (rawPtr != IntPtr.Zero)
                    UnmanagedMemoryPool.Return(rawPtr, finalSize); // 归还压缩临时内存
            }
        }

        /// <summary>
        /// 【异步接口】实际压缩逻辑，在后台线程执行
        /// </summary>
        public static async Task<(IntPtr compressedPtr, int totalByteSize)> CompressAsync(
            ushort[] data,
            CompressionType compressionType = CompressionType.LZ4,
            CompressionLevel compressionLevel = CompressionLevel.Fastest)
        {
            // Runs the synchronous Compress on a thread-pool thread; ownership of the returned
            // buffer is the same.
            return await Task.Run(() =>
            {
                return Compress(data, compressionType, compressionLevel);
            });
        }

        /// <summary>
        /// Returns empty for null or empty input, and otherwise performs one Compress call over the
        /// whole array.
        /// </summary>
        public static (IntPtr, int) CompressParallel(
            ushort[] data,
            CompressionType compressionType = CompressionType.LZ4,
            CompressionLevel compressionLevel = CompressionLevel.Fastest,
            int chunkSize = 1024 * 1024)
        {
            if (data == null || data.Length == 0)
                return (IntPtr.Zero, 0);

            // 直接调用单次压缩
            return Compress(data, compressionType, compressionLevel);
        }
        #endregion

        #region 公共接口（解压）
        /// <summary>
        /// Accepts the byte layout produced by Compress and returns a new ushort array. Invalid
        /// input or a decode failure gives null, and the reason is written to the log.
        /// </summary>
        public static ushort[] Decompress(byte[] compressedData)
        {
            if (compressedData == null || compressedData.Length < HEADER_SIZE)
            {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", "Compress data invalid or lenght not enough.");
                return null;
            }

            IntPtr unmanagedPtr = IntPtr.Zero;
            try
            {
                // 托管byte[] → 非托管内存（从池中获取）
                unmanagedPtr = UnmanagedMemoryPool.Rent(compressedData.Length);
                // The whole input, header included, is copied into pooled memory, so
                // DecompressFromUnmanaged can read the header and the payload through one pointer.
                System.Runtime.InteropServices.Marshal.Copy(compressedData, 0, unmanagedPtr, compressedData.Length);

                // 复用非托管解压逻辑
                return DecompressFromUnmanaged(unmanagedPtr, compressedData.Length);
            }
            finally
            {
                if (unmanagedPtr != IntPtr.Zero)
                    UnmanagedMemoryPool.Return(unmanagedPtr, compressedData.Length); // 归还到内存池
            }
        }

        /// <summary>
        /// Reads and checks the header, decodes the payload into a pooled buffer of sampleCount * 2
        /// bytes, and copies that into a managed array. The pooled buffer is returned in finally on
        /// every path.
        /// </summary>
        private static unsafe ushort[] DecompressFromUnmanaged(IntPtr compressedPtr, int compressedSize)
        {
            if (compressedPtr == IntPtr.Zero || compressedSize < HEADER_SIZE)
                return null;

            IntPtr rawPtr = IntPtr.Zero;
            int rawByteSize = 0;

            try
            {
                // 1. 解析头部
                int originalSize = 0;
                int finalSize = 0;

                byte* ptr = (byte*)compressedPtr;
                int version = *(int*)ptr; ptr += sizeof(int);
                originalSize = *(int*)ptr; ptr += sizeof(int);
                finalSize = *(int*)ptr; ptr += sizeof(int);
                var algo = *(int*)ptr;

                // The stored compressed size must fit after the header; a 116-byte input allows at
                // most 100 payload bytes.
                if (version != COMPRESSION_VERSION || finalSize <= 0 || finalSize > compressedSize - HEADER_SIZE)
                {
                    RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", "Compress data type invalid.");
                    return null;
                }

                // The sample count is limited to int.MaxValue / 2 so that the doubling into bytes
                // cannot overflow int.
                if (originalSize <= 0 || originalSize > int.MaxValue / sizeof(ushort))
                {
                    RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", "Compress data original size invalid.");
                    return null;
                }

                // 2. 定位压缩数据
                IntPtr compressedDataPtr = IntPtr.Add(compressedPtr, HEADER_SIZE);
                // The header holds the sample count, so 1,000 samples means 2,000 decoded bytes
                // are expected.
                rawByteSize = originalSize * 2;

                // 3. LZ4解压
                rawPtr = DecompressLZ4(compressedDataPtr, finalSize, rawByteSize);
                if (rawPtr == IntPtr.Zero)
                {
                    RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", "LZ4 decompress failed.");
                    return null;
                }

                // Decoding succeeds only when it produced exactly rawByteSize bytes, so the copy
                // fills the whole array.
                ushort[] result = new ushort[originalSize];
                fixed (ushort* destPtr = result)
                {
                    Buffer.MemoryCopy(rawPtr.ToPointer(), destPtr, rawByteSize, rawByteSize);
                }
                return result;
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", "Decompress exception: " + ex.Message);
                return null;
            }
            finally
            {
                // 统一从内存池释放非托管内存
                if (rawPtr != IntPtr.Zero)
                    UnmanagedMemoryPool.Return(rawPtr, rawByteSize);
            }
        }

        /// <summary>
        /// 【异步接口】实际解压逻辑，在后台线程执行
        /// </summary>
        public static async Task<ushort[]> DecompressAsync(byte[] compressedData)
        {
            return await Task.Run(() =>
            {
                return Decompress(compressedData);
            });
        }
        #endregion


        #region 算法实现（LZ4封装）
        /// <summary>
        /// Encodes into a rented worst-case buffer sized by LZ4Codec.MaximumOutputSize. Returns the
        /// buffer holding the encoded bytes and their count, or (IntPtr.Zero, 0) when encoding
        /// yields no output or throws.
        /// </summary>
        private static unsafe (IntPtr, int) CompressLZ4(IntPtr rawPtr, int rawByteSize, CompressionLevel level)
        {
            try
            {
                K4os.Compression.LZ4.LZ4Level lz4Level = MapToLZ4Level(level, false);
                int estimatedOutputSize = K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(rawByteSize);

                // 内存池申请压缩缓冲区
                IntPtr rawCompressedPtrTemp = UnmanagedMemoryPool.Rent(estimatedOutputSize);

                unsafe
                {
                    byte* destPtr = (byte*)rawCompressedPtrTemp;
                    // 1. 直接用固定好的ushort地址压缩，避免ToArray的内存拷贝
                    int compressedByteSize = K4os.Compression.LZ4.LZ4Codec.Encode(
                        (byte*)rawPtr.ToPointer(),
                        rawByteSize,
                        destPtr,
                        estimatedOutputSize,
                        lz4Level
                    );

                    // Encode gives zero or less when it produced no output; the temporary buffer
                    // is returned first.
                    if (compressedByteSize <= 0)
                    {
                        UnmanagedMemoryPool.Return(rawCompressedPtrTemp, estimatedOutputSize);
                        return (IntPtr.Zero, 0);
                    }
                    // 3. 压缩结果较小时拷贝到更小的缓冲区
                    if (compressedByteSize < estimatedOutputSize / 2)
                    {
                        // When the output uses under half the worst-case buffer, it is moved to a
                        // smaller pooled block. For example, 300,000 bytes out of about 2 MB goes
                        // into a 524,288-byte block, and the large block is released.
                        IntPtr rawCompressedPtr = UnmanagedMemoryPool.Rent(compressedByteSize);
                        // 4. MemoryCopy替代CopyBlock
                        Buffer.MemoryCopy(
                            source: rawCompressedPtrTemp.ToPointer(),
                            destination: rawCompressedPtr.ToPointer(),
                            destinationSizeInBytes: compressedByteSize,
                            sourceBytesToCopy: compressedByteSize
                        );

                        // 5. 归还临时内存到内存池
                        UnmanagedMemoryPool.Return(rawCompressedPtrTemp, estimatedOutputSize);
                        // Otherwise the worst-case buffer itself is returned, still filled only up
                        // to compressedByteSize.
                        return (rawCompressedPtr, compressedByteSize);
                    }

                    // 直接返回
                    return (rawCompressedPtrTemp, compressedByteSize);

                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", "LZ4 compress exception: " + ex.Message);
                return (IntPtr.Zero, 0);
            }
        }

        /// <summary>
        /// Same as CompressLZ4, except the level comes from the HC mapping; output of either engine
        /// is decoded by the same LZ4Codec.Decode.
        /// </summary>
        private static unsafe (IntPtr, int) CompressLZ4HC(IntPtr rawPtr, int rawByteSize, CompressionLevel level)
        {
            try
            {
                // With the HC mapping, Fastest and Fast both give L00_FAST, so for those levels
                // LZ4_HC encodes like plain LZ4.
                K4os.Compression.LZ4.LZ4Level lz4Level = MapToLZ4Level(level, true); // HC等级映射
                int estimatedOutputSize = K4os.Compression.LZ4.LZ4Codec.MaximumOutputSize(rawByteSize);

                // 2. 池申请压缩缓冲区
                IntPtr rawCompressedPtrTemp = UnmanagedMemoryPool.Rent(estimatedOutputSize);

                unsafe
                {
                    byte* destPtr = (byte*)rawCompressedPtrTemp;
                    // 3. 直接固定内存压缩
                    int compressedByteSize = K4os.Compression.LZ4.LZ4Codec.Encode(
                        (byte*)rawPtr.ToPointer(),
                        rawByteSize,
                        destPtr,
                        estimatedOutputSize,
                        lz4Level
                    );

                    if (compressedByteSize <= 0)
                    {
                        UnmanagedMemoryPool.Return(rawCompressedPtrTemp, estimatedOutputSize);
                        return (IntPtr.Zero, 0);
                    }

                    // 4. 压缩结果较小时拷贝到更小的缓冲区
                    if (compressedByteSize < estimatedOutputSize / 2)
                    {
                        IntPtr rawCompressedPtr = UnmanagedMemoryPool.Rent(compressedByteSize);
                        // MemoryCopy替代CopyBlock
                        Buffer.MemoryCopy(
                            source: rawCompressedPtrTemp.ToPointer(),
                            destination: rawCompressedPtr.ToPointer(),
                            destinationSizeInBytes: compressedByteSize,
                            sourceBytesToCopy: compressedByteSize
                        );
                        // 归还临时内存到内存池
                        UnmanagedMemoryPool.Return(rawCompressedPtrTemp, estimatedOutputSize);
                        return (rawCompressedPtr, compressedByteSize);
                    }

                    // 直接返回
                    return (rawCompressedPtrTemp, compressedByteSize);

                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "SaveDcZmap", "LZ4HC compress exception: " + ex.Message);
                return (IntPtr.Zero, 0);
            }
        }


        /// <summary>
        /// Decodes into a pooled buffer of exactly decompressedSize bytes. It returns that buffer
        /// only when Decode reports the same byte count, and the caller must return it with
        /// decompressedSize.
        /// </summary>
        private static unsafe IntPtr DecompressLZ4(
            IntPtr compressedPtr,
            int compressedSize,
            int decompressedSize)
        {
            try
            {
                IntPtr decompressedPtr = IntPtr.Zero;

                // 2. 内存池申请解压缓冲区
                decompressedPtr = UnmanagedMemoryPool.Rent(decompressedSize);

                unsafe
                {
                    byte* destPtr = (byte*)decompressedPtr;

                    // 3. 直接固定内存解压（无拷贝）
                    int actualDecompressedSize = K4os.Compression.LZ4.LZ4Codec.Decode(
                        (byte*)compressedPtr.ToPointer(),
                        compressedSize,
                        destPtr,
                        decompressedSize
                    );

                    // A negative result (corrupt input) or a short decode both fail here; the
                    // buffer is released before returning zero.
                    if (actualDecompressedSize != decompressedSize)
                    {
                        UnmanagedMemoryPool.Return(decompressedPtr, decompressedSize); // 释放内存
                        RunningLog.WriteWarning(VPModule.ZALNOVIO, "LoadDcZmap",
                            $"LZ4 decompress size not match: expect: {decompressedSize} bytes, actual: {actualDecompressedSize} bytes.");
                        return IntPtr.Zero;
                    }

                    return decompressedPtr; // 由调用方归还到内存池
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "LoadDcZmap", "LZ4 decompress exception: " + ex.Message);
                return IntPtr.Zero;
            }
        }
        #endregion

        #region 辅助方法（工具函数）

        /// <summary>
        /// 内部等级映射：对外0-4 → LZ4内部等级
        /// </summary>
        private static K4os.Compression.LZ4.LZ4Level MapToLZ4Level(CompressionLevel customLevel, bool isHC)
        {
            // With isHC true, levels map to L00_FAST, L03_HC, L06_HC or L12_MAX. With isHC false,
            // only High and Maximum change the result, both giving L04_HC.
            if (isHC)
            {
                // HC模式：最低级别也有明显压缩比提升
                switch (customLevel)
                {
                    case CompressionLevel.Fastest:
                    case CompressionLevel.Fast:
                        return K4os.Compression.LZ4.LZ4Level.L00_FAST; // 最低级
                    case CompressionLevel.Balanced:
                        return K4os.Compression.LZ4.LZ4Level.L03_HC;   // 平衡模式
                    case CompressionLevel.High:
                        return K4os.Compression.LZ4.LZ4Level.L06_HC;   // 高压缩比
                    case CompressionLevel.Maximum:
                        return K4os.Compression.LZ4.LZ4Level.L12_MAX;  // 最大压缩比
                    default:
                        return K4os.Compression.LZ4.LZ4Level.L03_HC;
                }
            }
            else
            {
                // In plain LZ4 mode, Fastest, Fast and Balanced all give L00_FAST.
                if (customLevel == CompressionLevel.High || customLevel == CompressionLevel.Maximum)
                {
                    return K4os.Compression.LZ4.LZ4Level.L04_HC; 
                }
                // 通用模式：0-2→最快（L00），3-4→L04
                return K4os.Compression.LZ4.LZ4Level.L00_FAST;

            }
        }
        #endregion
    }
}

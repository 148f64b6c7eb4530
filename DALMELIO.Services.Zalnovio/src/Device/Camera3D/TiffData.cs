/*
 * Writes a single-channel 16-bit grayscale image with an X/Y/Z scale triple to TIFF, and reads
 * such files back. The scale triple goes in tag 671. A static LibTiff tag extender registers that
 * tag the first time a TiffData is constructed. Both save methods copy the ushort samples into a
 * rented byte buffer and then write it strip by strip. ReadFromFile reads the strips back and
 * either copies 16-bit unsigned samples straight into Data or converts 32-bit float samples to
 * ushort.
 */
using System;
using System.Buffers;
using System.IO;
using System.Threading.Tasks;
using BitMiracle.LibTiff.Classic;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    // =============================================
    // 16-bit TIFF 读写（支持float32解包）
    // PixelFormat: Mono16
    // =============================================
    internal class TiffData
    {
        /// <summary>
        /// Scale values stored as the three doubles of tag 671; they stay 1 when a file read back
        /// has no such tag.
        /// </summary>
        public double XResolution { get; set; } = 1;
        public double YResolution { get; set; } = 1;
        public double ZResolution { get; set; } = 1;

        /// <summary>
        /// TagExtender registers this tag as three doubles with passCount set, so SetField passes
        /// the count before the array and GetField returns a pair [count, values].
        /// </summary>
        private const TiffTag TIFFTAG_DOUBLETAG = (TiffTag)671;  // TIFFTAG_PIXEL_SCALE

        public TiffData()
        {
            // Runs only once per process because the extender is kept in a static property.
            // LibTiff applies it to files opened afterwards, which is why ReadFromFile creates its
            // TiffData before opening the file. SetTagExtender hands back the previously installed
            // extender, which is what gets stored.
            if (ParentExtender == null)
            {
                ParentExtender = Tiff.SetTagExtender(TagExtender);
            }
        }
        /// <summary>
        /// Data is taken as row-major samples, Width * Height of them; the array is referenced, not
        /// copied.
        /// </summary>
        public TiffData(ushort[] data, int width, int height) : this()
        {
            this.Width = width;
            this.Height = height;
            Data = data;
        }
        public int Width { get; set; }

        public int Height { get; set; }
        public ushort[] Data { get; set; }
        /// <summary>
        /// Holds whatever extender was installed before TagExtender; non-null also marks that
        /// registration has already happened.
        /// </summary>
        public static Tiff.TiffExtendProc ParentExtender { get; set; }

        public bool SaveToFile(string filename)
        {
            byte[] byteArray = null;
            bool result = false;

            try
            {
                // 数据拷贝
                int byteCount = Data.Length * sizeof(ushort);
                // The rented array can be longer than byteCount, so only its first byteCount bytes
                // are image data; the Math.Min below keeps strips inside that range.
                byteArray = ArrayPool<byte>.Shared.Rent(byteCount);
                Buffer.BlockCopy(Data, 0, byteArray, 0, byteCount);

                using (Tiff output = Tiff.Open(filename, "w"))
                {
                    output.SetField(TiffTag.IMAGEWIDTH, Width);
                    output.SetField(TiffTag.IMAGELENGTH, Height);
                    output.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    output.SetField(TiffTag.BITSPERSAMPLE, 16);
                    output.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                    output.SetField(TiffTag.SAMPLEFORMAT, SampleFormat.UINT);
                    // Each strip holds up to 2048 rows. For width 4000 that is 2048 * 4000 * 2 =
                    // 16,384,000 bytes, so a 4000x3000 image (24,000,000 bytes) is written as 2
                    // strips.
                    output.SetField(TiffTag.ROWSPERSTRIP, 2048);
                    // The count 3 is required because the tag was registered with passCount true.
                    output.SetField(TIFFTAG_DOUBLETAG, 3, new[] { XResolution, YResolution, ZResolution });

                    int stripSize = output.StripSize();
                    int numStrips = output.NumberOfStrips();

                    for (int stripIdx = 0; stripIdx < numStrips; stripIdx++)
                    {
                        int offset = stripIdx * stripSize;
                        // The last strip is usually short: in the 4000x3000 example the second
                        // strip writes 24,000,000 - 16,384,000 = 7,616,000 bytes.
                        int bytesToWrite = Math.Min(stripSize, byteCount - offset);
                        output.WriteEncodedStrip(stripIdx, byteArray, offset, bytesToWrite);
                    }

                    // A failed flush is turned into an IOException, so a true result means the
                    // data reached the file.
                    if (!output.FlushData())
                    {
                        throw new IOException(TranslateHelper.Translate("Atom.SaveZmap.IOException"));
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                throw ex;
            }
            finally
            {
                // The rented buffer goes back to the shared pool on both the success path and the
                // exception path.
                if (byteArray != null)
                {
                    try { ArrayPool<byte>.Shared.Return(byteArray); } catch { }
                }
            }

            return result;
        }
        /// <summary>
        /// Same tags and strip layout as SaveToFile, but LibTiff writes through a FileStream opened
        /// with Create and FileShare.None. The "in-memory" string only names the client handle; the
        /// bytes go to the file.
        /// </summary>
        public bool SaveToFileSpeed(string filename)
        {
            byte[] byteArray = null;
            bool result = false;

            try
            {
                // 数据拷贝
                int byteCount = Data.Length * sizeof(ushort);
                byteArray = ArrayPool<byte>.Shared.Rent(byteCount);
                Buffer.BlockCopy(Data, 0, byteArray, 0, byteCount);

                // FileMode.Create truncates any existing file; the stream is disposed after the
                // Tiff object, because it is the outer using.
                using (var stream = new FileStream(
                    filename,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None,
                    bufferSize: 2048,
                    useAsync: true))
                using (Tiff output = Tiff.ClientOpen("in-memory", "w", stream, new TiffStream()))
                {
                    output.SetField(TiffTag.IMAGEWIDTH, Width);
                    output.SetField(TiffTag.IMAGELENGTH, Height);
                    output.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                    output.SetField(TiffTag.BITSPERSAMPLE, 16);
                    output.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                    output.SetField(TiffTag.SAMPLEFORMAT, SampleFormat.UINT);
                    output.SetField(TiffTag.ROWSPERSTRIP, 2048);
                    output.SetField(TIFFTAG_DOUBLETAG, 3, new[] { XResolution, YResolution, ZResolution });

                    int stripSize = output.StripSize();
                    int numStrips = output.NumberOfStrips();

                    for (int stripIdx = 0; stripIdx < numStrips; stripIdx++)
                    {
                        int offset = stripIdx * stripSize;
                        int bytesToWrite = Math.Min(stripSize, byteCount - offset);
                        output.WriteEncodedStrip(stripIdx, byteArray, offset, bytesToWrite);
                    }

                    if (!output.FlushData())
                    {
                        throw new IOException(TranslateHelper.Translate("Atom.SaveZmap.IOException"));
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                throw ex;
            }
            finally
            {
                if (byteArray != null)
                    ArrayPool<byte>.Shared.Return(byteArray);
            }

            return result;
        }
        /// <summary>
        /// Returns a new TiffData, with Width, Height and scale taken from the file. Data is filled
        /// only for 16-bit unsigned or 32-bit float samples.
        /// </summary>
        public static TiffData ReadFromFile(string filename)
        {
            TiffData tiffdata = new TiffData();
            float[] floatDatas;

            using (var input = Tiff.Open(filename, "r"))
            {
                // Width and height are read with no null check, so a file missing these tags fails
                // here.
                tiffdata.Width = input.GetField(TiffTag.IMAGEWIDTH)[0].ToInt();
                tiffdata.Height = input.GetField(TiffTag.IMAGELENGTH)[0].ToInt();

                // 获取位深和样本数
                int bpp = 16; // 默认16
                var samplesPerPixel = input.GetField(TiffTag.SAMPLESPERPIXEL);
                if (samplesPerPixel != null && samplesPerPixel.Length > 0)
                {
                    int spp = samplesPerPixel[0].ToInt(); // 通常为1
                }
                var bitsPerSample = input.GetField(TiffTag.BITSPERSAMPLE);
                if (bitsPerSample != null && bitsPerSample.Length > 0)
                {
                    // bpp stays 16 when the file has no BITSPERSAMPLE tag, and SAMPLEFORMAT
                    // defaults to unsigned.
                    bpp = bitsPerSample[0].ToInt();
                }

                // 检查样本格式
                var sampleFormat = SampleFormat.UINT;
                var sampleFormatTag = input.GetField(TiffTag.SAMPLEFORMAT);
                if (sampleFormatTag != null && sampleFormatTag.Length > 0)
                {
                    sampleFormat = (SampleFormat)sampleFormatTag[0].ToInt();
                }

                // 读取像素坐标信息
                var xySpacingTag = input.GetField(TIFFTAG_DOUBLETAG);
                // Because the tag uses passCount, a valid read gives two values: the count, which
                // must be 3, and then the double array.
                if (xySpacingTag != null && xySpacingTag.Length == 2 && xySpacingTag[0].ToInt() == 3)
                {
                    double[] xySpacing = xySpacingTag[1].ToDoubleArray();
                    tiffdata.XResolution = xySpacing[0];
                    tiffdata.YResolution = xySpacing[1];
                    tiffdata.ZResolution = xySpacing[2];
                }

                var stripSize = input.StripSize();
                var stripsCount = input.NumberOfStrips();
                // Buffer size is the full uncompressed image. For 100x50 float32 data that is 100
                // * 50 * 32 / 8 = 20,000 bytes.
                var byteArray = new byte[tiffdata.Width * tiffdata.Height * bpp / 8];

                try
                {
                    for (int i = 0; i < input.NumberOfStrips(); i++)
                    {
                        // Strip i lands at byte i * stripSize, and its length is clipped to what
                        // is left in the buffer, so the last strip cannot run past it.
                        input.ReadEncodedStrip(i, byteArray, i * stripSize, Math.Min(byteArray.Length - (i * stripSize), stripSize));
                    }
                    // Float samples are turned into ushort for display by shifting and scaling,
                    // not by reinterpreting bits.
                    if (sampleFormat == SampleFormat.IEEEFP && bpp == 32)
                    {
                        // 32位IEEE floats：转换为用于显示的16位整数表示
                        floatDatas = new float[tiffdata.Width * tiffdata.Height];
                        // Copies the raw bytes as floats in host byte order; the array has exactly
                        // Width * Height elements, which matches byteArray for 32-bit samples.
                        Buffer.BlockCopy(byteArray, 0, floatDatas, 0, byteArray.Length);

                        Parallel.For(0, floatDatas.Length, i =>
                        {
                            // Shifts every value by +0.5 before scaling, so inputs of -0.5 to 0.5
                            // end up at 0 to 1 before the multiply.
                            floatDatas[i] += 0.5f;
                        });

                        tiffdata.Data = new ushort[tiffdata.Width * tiffdata.Height];
                        // Worked values: -0.5 becomes 0.0 and gives 0; 0.0 becomes 0.5, and 0.5 *
                        // 65535 = 32767.5 truncates to 32767; 0.5 becomes 1.0 and gives 65535.
                        // Products at or below zero are clamped to 0.
                        Parallel.For(0, floatDatas.Length, i =>
                        {
                            // 将浮点数(0.0~1.0)转换为ushort(0~65535)
                            tiffdata.Data[i] = floatDatas[i] * 65535f <= 0 ? (ushort)0 : (ushort)(floatDatas[i] * 65535f);
                        });
                    }
                    // 回退返回原始数据
                    else if (sampleFormat == SampleFormat.UINT && bpp == 16)
                    {
                        // 16位整数直接返回原始数据
                        tiffdata.Data = new ushort[tiffdata.Width * tiffdata.Height];
                        // 16-bit unsigned samples are copied byte for byte. For any other format
                        // and depth combination, Data stays null while Width and Height are still
                        // set.
                        Buffer.BlockCopy(byteArray, 0, tiffdata.Data, 0, byteArray.Length);
                    }
                }
                catch { throw; }
            }
            // Leaving the using block closes the file before the object is returned.
            return tiffdata;
        }

        public void Dispose()
        {
            // Only drops the reference to the sample array; the class does not implement
            // IDisposable, so callers must call this explicitly.
            this.Data = null;
        }

        /// <summary>
        /// Called by LibTiff for each Tiff it opens. It merges the definition of tag 671: read and
        /// write count 3, DOUBLE type, custom field bit, not changeable, passCount true.
        /// </summary>
        private static void TagExtender(Tiff tif)
        {
            TiffFieldInfo[] tiffFieldInfo = new TiffFieldInfo[]{
                new TiffFieldInfo(TIFFTAG_DOUBLETAG, 3, 3, TiffType.DOUBLE, FieldBit.Custom, false, true, "DoubleTag" ) };

            tif.MergeFieldInfo(tiffFieldInfo, tiffFieldInfo.Length);
        }
    }
}

/*
 * Turns an image into a single-entry ICO file whose only image is stored as PNG data, resizing it
 * first, and can load the result back as a frozen WPF BitmapSource. The stream overload does the
 * work. The path overload wraps it with file streams, and the BitmapSource overload writes to a
 * memory stream and decodes that through ToBitmapSource.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System;
using System.Linq;
namespace DALMELIO.Windows.Infrastructure;

public static class ImageHelper
{
    /// <summary>
    /// The output file is opened with Create, so an existing file is truncated before writing.
    /// </summary>
    public static bool ConvertPNGToIcon(string inputPath, string outputPath, int size = 256, bool preserveAspectRatio = true)
    {
        using (var inputStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read))
        using (var outputStream = new FileStream(outputPath, FileMode.Create))
        {
           return ConvertPNGToIcon(inputStream, outputStream, size, preserveAspectRatio);
        }
    }

    public static bool ConvertPNGToIcon(Stream input, Stream output, int size = 16, bool preserveAspectRatio = false)
    {
        var inputBitmap = (Bitmap)Bitmap.FromStream(input);
        if (inputBitmap != null)
        {
            int finalWidth;
            int finalHeight;
            if (preserveAspectRatio)
            {
                // The longer side is set to size and the other is scaled in proportion, never below 1.
                // For example, 300×150 at size 256 gives 256×128.
                if (inputBitmap.Width >= inputBitmap.Height)
                {
                    finalWidth = size;
                    finalHeight = Math.Max(1, (int)((double)inputBitmap.Height * size / inputBitmap.Width));
                }
                else
                {
                    finalHeight = size;
                    finalWidth = Math.Max(1, (int)((double)inputBitmap.Width * size / inputBitmap.Height));
                }
            }
            else
            {
                // Without aspect preservation the image is stretched to a size×size square.
                finalWidth = finalHeight = size;
            }

            var outputBitmap = new Bitmap(inputBitmap,
                new System.Drawing.Size(finalWidth, finalHeight));
            if (outputBitmap != null)
            {
                using (var ms = new MemoryStream())
                {
                    outputBitmap.Save(ms, ImageFormat.Png);

                    // The writer is flushed but never disposed, since disposing it would close
                    // output; the BitmapSource overload relies on its memory stream staying open
                    // so it can read the icon back.
                    var iconWriter = new BinaryWriter(output);
                    // The 6-byte header and one 16-byte directory entry come before the PNG, which
                    // is why its offset is written as 22. A size of 256 is cast to byte 0, which
                    // the ICO format reads as 256.
                    if (output != null && iconWriter != null)
                    {
                        //0-1保留
                        iconWriter.Write((byte)0);
                        iconWriter.Write((byte)0);

                        //2-3文件类型
                        iconWriter.Write((short)1);

                        //4-5图片数量（多图标文件）
                        iconWriter.Write((short)1);

                        //ICONDIRENTRY   
                        //6  图标的宽度
                        iconWriter.Write((byte)finalWidth);

                        //7  图标的高度
                        iconWriter.Write((byte)finalHeight);

                        //8  颜色数
                        iconWriter.Write((byte)0);

                        //9  保留
                        iconWriter.Write((byte)0);

                        //10-11 调色板
                        iconWriter.Write((short)0);

                        //12-13位深
                        iconWriter.Write((short)32);

                        //14-17 位图数据大小
                        iconWriter.Write((int)ms.Length);

                        //18-21 位图数据偏移值
                        iconWriter.Write(22);

                        //后面是图片数据了
                        iconWriter.Write(ms.ToArray());

                        iconWriter.Flush();
                        return true;
                    }
                }
            }

            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns null when the conversion reports failure.
    /// </summary>
    public static BitmapSource ConvertPNGToIcon(string inputPath,int size = 256, bool preserveAspectRatio = true)
    {
        BitmapSource bitmapSource = null;
        
        
        using (var inputStream = new FileStream(inputPath, FileMode.Open, FileAccess.Read))
        {
            using (var outputIco = new MemoryStream())
            {
                if (ConvertPNGToIcon(inputStream, outputIco, size, preserveAspectRatio))
                {
                    outputIco.Seek(0, SeekOrigin.Begin);

                   
                    bitmapSource = ToBitmapSource(outputIco);
                }
            }
        }

        return bitmapSource;
    }
    /// <summary>
    /// The stream is rewound first, so it may be passed at any position. OnLoad makes EndInit
    /// decode the whole stream at once, so the caller may dispose it right after, as
    /// ConvertPNGToIcon(string, ...) does. Freezing lets the image be used from threads other than
    /// the one that created it.
    /// </summary>
    public static BitmapSource ToBitmapSource(Stream inputStream)
    {
        var bitmapSource = new BitmapImage();

        bitmapSource.BeginInit();
        inputStream.Seek(0, SeekOrigin.Begin);
        bitmapSource.StreamSource = inputStream;
        bitmapSource.CacheOption = BitmapCacheOption.OnLoad;
        bitmapSource.EndInit();
        bitmapSource.Freeze(); //提高性能
        return bitmapSource;
   
    }
}

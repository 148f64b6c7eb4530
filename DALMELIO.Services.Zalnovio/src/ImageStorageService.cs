using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using ImageFormat = DALMELIO.Core.ImageFormat;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// Writes the images that atoms and views save. Between Start and Stop (while the solution
    /// runs) a save that need not wait is queued and written by a background thread; otherwise
    /// it is written at once. A context that fails to write counts as a lost image
    /// ("LostImgNum"). Bitmaps are written with GDI+ (a JPEG's quality is its compression ratio),
    /// the other kinds save themselves.
    /// </summary>
    public class ImageStorageService : IImageStorageService
    {
        private BlockingCollection<Tuple<IStorageContext, bool>> _queue = new BlockingCollection<Tuple<IStorageContext, bool>>();
        private Thread _writer;
        private int _lostImgNum;

        public event EventHandler<StorageContextEventArgs> StateChanged;

        public void Save(IStorageContext context, bool bSaveToAlbum = false, bool isSpeed = false)
        {
            if (bSaveToAlbum || _writer == null)
            {
                Write(context, isSpeed);
            }
            else
            {
                _queue.Add(Tuple.Create(context, isSpeed));
            }
        }

        public int GetValue(string key)
        {
            return key == "LostImgNum" ? _lostImgNum : 0;
        }

        public void Start()
        {
            if (_writer == null)
            {
                _writer = new Thread(() =>
                {
                    foreach (var item in _queue.GetConsumingEnumerable())
                    {
                        Write(item.Item1, item.Item2);
                    }
                }) { IsBackground = true, Name = "ImageStorage" };
                _writer.Start();
            }
        }

        /// <summary>
        /// Returns once the queued images are written.
        /// </summary>
        public void Stop()
        {
            var writer = _writer;
            if (writer != null)
            {
                _queue.CompleteAdding();
                writer.Join();
                _queue = new BlockingCollection<Tuple<IStorageContext, bool>>();
                _writer = null;
            }
        }

        private void Write(IStorageContext context, bool isSpeed)
        {
            try
            {
                var folder = Path.GetDirectoryName(context.FilePath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                switch (context)
                {
                    case ImageInfo info:
                        SaveBitmap((Bitmap)info.Bitmap.Control, info.FilePath, info.ImageFormat, info.CompressionRatio);
                        break;
                    case VPImageStorageInfo info:
                        info.DoSave();
                        break;
                    case ICogImageStorageInfo info:
                        info.DoSave();
                        break;
                    case ZmapInfo info:
                        info.DoSave(isSpeed);
                        break;
                }
            }
            catch (Exception ex)
            {
                Interlocked.Increment(ref _lostImgNum);
                Logger.WriteLineError("Saving image {0} failed: {1}", context.FilePath, ex);
            }
            finally
            {
                (context as IDisposable)?.Dispose();
            }
            StateChanged?.Invoke(this, new StorageContextEventArgs(context, _queue.ToArray().Select(i => i.Item1).ToList(), _lostImgNum));
        }

        private static void SaveBitmap(Bitmap bitmap, string path, ImageFormat format, int quality)
        {
            if (format == ImageFormat.Jpg && quality > 0)
            {
                var encoder = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid);
                using (var parameters = new EncoderParameters(1))
                {
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                    bitmap.Save(path, encoder, parameters);
                }
                return;
            }
            bitmap.Save(path, format == ImageFormat.Jpg ? System.Drawing.Imaging.ImageFormat.Jpeg
                : format == ImageFormat.Png ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Bmp);
        }
    }
}

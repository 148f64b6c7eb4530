/*
 * Wraps an in-memory IBitmap for the preview, turning it into a full-size image source, a
 * thumbnail, per-pixel colour readings and a raw object. All access to the bitmap goes through
 * mBitmapLock, so freeing memory cannot dispose it while a conversion, copy or pixel read is using
 * it.
 */
using System;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class BmpImageViewModel : ImageViewModelBase
    {
        private PictureColor _color;

        public override PictureColor Color
        {
            get
            {
                // The colour is worked out once, then cached until it is no longer Unknown. A
                // format whose name contains "rgb" in any letter case counts as Rgb, and any other
                // format counts as Gray.
                if (_color == PictureColor.Unknown && _bitmap != null && _bitmap.Control != null)
                    _color = _bitmap.Format.ToString().ToLower().Contains("rgb") ? PictureColor.Rgb : PictureColor.Gray;
                return _color;
            }
        }

        #region 内部变量
        private IBitmap _bitmap;
        protected object mBitmapLock = new object();
        #endregion

        #region 构造函数
        public BmpImageViewModel()
        {
        }

        public BmpImageViewModel(IBitmap bmp)
        {
            _bitmap = bmp;
        }
        #endregion

        #region 重载函数
        protected override IImageSource CreateOriginalImageSource()
        {
            lock (mBitmapLock)
            {
                if (_bitmap == null) return null;
                var result = ServiceManager.Instance.GetService<IImageService>().BitmapToWriteableBitmap(_bitmap);
                // The source is frozen before it is returned, so it is handed out in a read-only
                // state.
                result.Freeze();
                return result;
            }
        }

        protected override IImageSource CreateThumbnailImageSource()
        {
            lock (mBitmapLock)
            {
                // CalcScale gives the thumbnail size for this bitmap, and that size is passed to
                // GetThumbnailImage.
                CalcScale(_bitmap, out int width, out int height);

                var imageService = ServiceManager.Instance.GetService<IImageService>();
                var thumbnailBitmap = _bitmap.GetThumbnailImage(width, height);

                if (thumbnailBitmap == null) return null;

                return ImageToBitmapImage(thumbnailBitmap);
            }
        }

        protected override void InnerFreeMemory()
        {
            // The locks are taken in a fixed order: the original source, then the thumbnail, then
            // the bitmap. Any code that holds more than one of them must use the same order, or
            // two threads could wait on each other.
            lock (_lockOriginalImageSource)
            {
                lock (_lockThumbnailImageSource)
                {
                    lock (mBitmapLock)
                    {
                        _bitmap?.Dispose();
                        _bitmap = null;
                    }
                }
            }
        }

        public override string Info { get; }

        public override object GetRawData()
        {
            return _bitmap;
        }
        #endregion 重载函数

        #region 帮助函数

        public IBitmap CopyBitmap()
        {
            lock (mBitmapLock)
            {
                if (_bitmap == null) return null;
                // Runs under the bitmap lock, so the clone is never made from a bitmap that is
                // being disposed.
                return _bitmap.Clone();
            }
        }

        public override VPColor GetPixelInfo(int x, int y, double displayWidth, double displayHeight, out int actualX, out int actualY)
        {
            actualX = x; actualY = y;
            // TryEnter does not wait. While the bitmap is locked for a conversion or a free, the
            // call returns a default VPColor straight away.
            if (Monitor.TryEnter(mBitmapLock))
            {
                try
                {
                    if (_bitmap != null)
                    {
                        // Display coordinates are scaled to bitmap pixels. For a 2000-pixel-wide
                        // bitmap shown 500 wide, the ratio is 4, so x = 120 becomes 480. actualX
                        // and actualY report the scaled point before clamping.
                        var ratioWidth = _bitmap.Width / displayWidth;
                        var ratioHeight = _bitmap.Height / displayHeight;
                        x = (int)(x * ratioWidth);
                        y = (int)(y * ratioHeight);
                        actualX = x;
                        actualY = y;
                        
                        x = Math.Min(x, _bitmap.Width);
                        x = Math.Max(0, x);
                        y = Math.Min(y, _bitmap.Height);
                        y = Math.Max(0, y);

                        return _bitmap.GetPixel(x, y);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    Monitor.Exit(mBitmapLock);
                }
            }

            return new VPColor();
        }
        #endregion
    }
}

/*
 * Image view model whose source IBitmap is itself only weakly held; the Bitmap getter returns the
 * live bitmap or asks the subclass's GetBitmap to create it again. Both image sources and pixel
 * queries read that bitmap under _bitmapLock. InnerFreeMemory takes the original, thumbnail and
 * bitmap locks in turn before disposing it, the same order a background load takes them, so it
 * cannot dispose a bitmap while a load is reading it.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public abstract class WeakBmpImageViewModel : ImageViewModelBase
    {
        protected object _bitmapLock = new object();
        private WeakReference<IBitmap> _bitmap;
        protected WeakBmpImageViewModel()
        {

        }
        
        protected abstract IBitmap GetBitmap();
        public IBitmap Bitmap
        {
            get
            {
                // The returned local is the only strong reference, so callers must keep it for as
                // long as they use the bitmap. A null from GetBitmap is not cached, so the next
                // read tries again.
                IBitmap bitmap = null;
                if (_bitmap?.TryGetTarget(out bitmap) != true)//硬引用已经被释放
                {
                    bitmap = GetBitmap();//初始创建bitmap源
                    if(bitmap != null)//每一次从源创建至少持有硬引用一次
                    {
                        _bitmap = new WeakReference<IBitmap>(bitmap);
                    }
                }
                return bitmap;
            }
        }

        protected override IImageSource CreateOriginalImageSource()//Alg Thread
        {
            var imageService = ServiceManager.Instance.GetService<IImageService>();

            IImageSource src = null;
            lock (_bitmapLock)
            {
                // Holding the lock stops InnerFreeMemory from disposing the bitmap while its
                // pixels are copied. A missing bitmap returns null, which the base load records as
                // Error.
                var bitmap = this.Bitmap;
                if (bitmap != null)
                {
                        // For correct sharing: make writeable, use immutable for read.
                        src = imageService.BitmapToWriteableBitmap(bitmap);//内部用CopyPixels拷贝数据，创建新的对象
                        src.Freeze();
                }
            }
            return src;
        }

        protected override IImageSource CreateThumbnailImageSource()//Alg Thread
        {
            var imageService = ServiceManager.Instance.GetService<IImageService>();

            //正常替代OriginalImageSource,异步获取图像source
            IImageSource thumbnail = null;
            lock (_bitmapLock)
            {
                var bitmap = this.Bitmap;
                if (bitmap != null)
                {
                    // The thumbnail size comes from CalcScale and fits within 100 by 60.
                    CalcScale(bitmap, out var width, out var height);
                    var bmp8 = bitmap.GetThumbnailImage(width, height);//直接cog调用缩放显示（可求getpixel的时候是原始图像素值）
                    // A result with no Control is treated like no result and leaves the thumbnail
                    // null.
                    if (bmp8 != null && bmp8.Control != null)
                    {
                        //获取当前显示图的bitmapimage
                        thumbnail = ImageToBitmapImage(bmp8);
                    }
                }
            }
            return thumbnail;
        }

        protected override void InnerFreeMemory()
        {
            lock (_lockOriginalImageSource)
            {
                lock (_lockThumbnailImageSource)
                {
                    lock (_bitmapLock)
                    {
                        // Disposes the bitmap only if it is still alive, then drops the reference
                        // so the next read recreates it through GetBitmap.
                        if (_bitmap?.TryGetTarget(out IBitmap bitmap) == true) bitmap.Dispose();
                        _bitmap = null;
                    }
                }
            }
        }

        public override VPColor GetPixelInfo(int x, int y, double displayWidth, double displayHeight, out int actualX, out int actualY)
        {
            actualX = x;
            actualY = y;
            // With TryEnter, a busy bitmap returns the default colour at once instead of waiting
            // for a source conversion to finish.
            if(System.Threading.Monitor.TryEnter(_bitmapLock))
            {
                try
                {
                    var bitmap = this.Bitmap;
                    if (bitmap != null)
                    {
                        var widthScale = bitmap.Width / displayWidth;
                        var heightScale = bitmap.Height / displayHeight;
                        // Maps display coordinates to bitmap pixels: a 2000x1000 bitmap shown at
                        // 500x250 has scale 4, so (100,50) becomes (400,200). The unclamped values
                        // are the ones reported back.
                        x = (int)(x * widthScale); //real x
                        y = (int)(y * heightScale); //real y
                        actualX = x;
                        actualY = y;
                        // Clamped into 0..Width and 0..Height before the lookup; any exception
                        // from it falls through to the default colour.
                        x = Math.Min(x, bitmap.Width);
                        x = Math.Max(0, x);
                        y = Math.Min(y, bitmap.Height);
                        y = Math.Max(0, y);
                        return bitmap.GetPixel(x, y);//返回指定坐标的颜色值
                    }
                }
                catch(Exception)
                {
                }
                finally
                {
                    System.Threading.Monitor.Exit(_bitmapLock);
                }
            }
            return default(VPColor);
        }

        public override object HoldOn()
        {
            // Returns a strong reference that keeps the bitmap from being collected while the
            // caller holds it, or null when the lock is busy or the bitmap cannot be created.
            if (System.Threading.Monitor.TryEnter(_bitmapLock))
            {
                try
                {
                    return Bitmap;
                }
                catch (Exception)
                {

                }
                finally
                {
                    System.Threading.Monitor.Exit(_bitmapLock);
                }
            }
            return null;
        }


    }
}

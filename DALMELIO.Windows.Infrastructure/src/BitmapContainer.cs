/*
 * Wraps a System.Drawing Bitmap behind IBitmap, mapping its GDI+ pixel format to the app's
 * PixelFormat and estimating its byte size whenever a bitmap is set, through the constructor or
 * SetControl. Width and Height are not cached between calls but re-read from the bitmap on each
 * access. Each read holds a lock on the bitmap object, the same lock Clone and UpdateSize take, so
 * any code that also locks that Bitmap is serialized with them. Clone rents a bitmap from
 * BitmapPool and fills it with a raw copy of the pixel bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using PixelFormat = DALMELIO.Core.PixelFormat;

namespace DALMELIO.Windows.Infrastructure;

public class BitmapContainer : IBitmap, IContainer<Bitmap>
{
    /// <summary>
    /// May be null, since the constructor and SetControl accept null; it also serves as the lock
    /// object for the size reads and for Clone.
    /// </summary>
    private Bitmap _control;
    private int _width;
    private int _height;
    private PixelFormat _format;
    private string _filePath = string.Empty;

    public BitmapContainer(Bitmap bitmap)
    {
        _control = bitmap;
        if (bitmap != null)
        {
            GetFormat(bitmap);
        }
        UpdateSize();
    }

    /// <summary>
    /// Any format outside the three checked ones, 16-bit grayscale for example, is recorded as
    /// RGB24; a null bitmap leaves the previous _format in place.
    /// </summary>
    private void GetFormat(Bitmap bitmap)
    {
        if (bitmap != null)
        {
            if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                _format = PixelFormat.Gray;
            }
            else if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                _format = PixelFormat.RGB24;
            }
            else if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                _format = PixelFormat.RGB32;
            }
            else
            {
                _format = PixelFormat.RGB24;
            }
        }
    }
    public Bitmap Control => _control;
    Bitmap  IContainer<Bitmap>.Control => _control;
    object IBitmap.Control => _control;
    int IBitmap.Width
    {
        get
        {
            GetControlProperty(ImageProp.Width);
            return _width;
        }
    }

    int IBitmap.Height
    {
        get
        {
            GetControlProperty(ImageProp.Height);
            return _height;
        }
    }
    public PixelFormat Format => _format;
    
    public string FilePath
    {
        get => _filePath;
        set => _filePath = value;
    }
    
    /// <summary>
    /// Pixel count times bytes per pixel from _format, with no row padding; for example, a 100×50
    /// RGB32 bitmap gives 100*50*4 = 20000.
    /// </summary>
    public long Size { get; private set; }

    public void Dispose()
    {
        _control?.Dispose();
    }
    
    public unsafe IBitmap Clone()
    {
        if (_control == null)
        {
            return null;
        }
        var imageService = ServiceManager.Instance.GetService<IImageService>();
        lock (_control)
        {
            // Formats not matched below fall back to RGB24, as in GetFormat.
            PixelFormat format = PixelFormat.RGB24;
            if (_control.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                format = PixelFormat.Gray;
            }
            else if (_control.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                format = PixelFormat.RGB24;
            }
            else if (_control.PixelFormat == System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                format = PixelFormat.RGB32;
            }
            else if (_control.PixelFormat == System.Drawing.Imaging.PixelFormat.Format16bppGrayScale)
            {
                format = PixelFormat.Gray16;
            }

            var vpCopyBitmap = BitmapPool.Rent(_control.Width, _control.Height, format);
            Bitmap copyBitmap = vpCopyBitmap.Control as Bitmap;
            var copyDst = copyBitmap.LockBits(new Rectangle(0, 0, copyBitmap.Width, copyBitmap.Height),
                ImageLockMode.WriteOnly, copyBitmap.PixelFormat);

            // The source is locked in the copy's pixel format, so GDI+ hands back its pixels
            // converted to that layout and the raw byte copy below lines up with the destination.
            var src = _control.LockBits(new Rectangle(0, 0, _control.Width, _control.Height),
                ImageLockMode.ReadOnly, copyBitmap.PixelFormat);
            try
            {
                // Copies source stride times height bytes into a buffer of destination stride
                // times height; Buffer.MemoryCopy throws if the source is the larger of the two.
                Buffer.MemoryCopy((void*)src.Scan0, (void*)copyDst.Scan0,
                    (long)(copyDst.Stride * copyDst.Height), (long)(src.Stride * src.Height));

            }
            finally
            {
                // Both locks are released in finally, so neither bitmap stays locked if the copy
                // throws.
                _control!.UnlockBits(src);
                copyBitmap.UnlockBits(copyDst);
            }
            
            return vpCopyBitmap;

            
        }
    }

    public VPColor GetPixel(int x, int y)
    {
        var res = _control.GetPixel(x, y);
        return new VPColor(res.A, res.R, res.G, res.B);
    }

    /// <summary>
    /// The GDI+ thumbnail is copied into a new Bitmap and wrapped in a new container; the callback
    /// returns false, so it never asks GDI+ to abort.
    /// </summary>
    public IBitmap GetThumbnailImage(int width, int height)
    {
        return new BitmapContainer(new Bitmap(_control?.GetThumbnailImage(width, height, ThumbnailCallback, IntPtr.Zero)));
    }

    protected bool ThumbnailCallback()
    {
        return false;
    }
    private enum ImageProp
    {
        Height,
        Width,
        Size,
    }
    
    /// <summary>
    /// Only Height and Width are handled; any other ImageProp, Size included, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void GetImageProp(ImageProp p)
    {
        switch (p)
        {
            case ImageProp.Height:
                lock (_control)
                {
                    _height = _control.Height;
                }

                break;
            case ImageProp.Width:
                lock (_control)
                {
                    _width = _control.Width;
                }

                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(p), p, null);
        }
    }

    private void GetControlProperty(ImageProp p)
    {
        GetImageProp(p);
    }

    /// <summary>
    /// A value that is not a Bitmap becomes null, which sets Size to 0 but keeps the old _format;
    /// the bitmap being replaced is not disposed here.
    /// </summary>
    public void SetControl(object ctr)
    {
        _control = ctr as Bitmap;
        GetFormat(_control);
        UpdateSize();
    }

    private void UpdateSize()
    {
        if (_control != null)
        {
            int depth = 3;
            switch (_format)
            {
                case PixelFormat.Gray:
                    depth = 1;
                    break;
                case PixelFormat.RGB24:
                    depth = 3;
                    break;
                case PixelFormat.RGB32:
                    depth = 4;
                    break;
            }

            lock (_control)
            {
                Size = _control.Width * _control.Height * depth;
            }
        }
        else
        {
            Size = 0;
        }
    }
}

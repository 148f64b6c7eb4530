/*
 * Wraps a WPF ImageSource behind IImageSource. Width, Height and Size are re-read from the source
 * on each get into cached fields, and when called from another thread the read runs on the
 * source's dispatcher thread. With no source, the last cached values are returned, which start at
 * zero.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Windows.Infrastructure.WPFContainers;

public class ImageSourceContainer : IImageSource, IContainer<ImageSource>
{
    private ImageSource _control;
    public ImageSource Control => _control;
    private double _width;
    private double _height;
    private IntSize _size;

    ImageSource IContainer<ImageSource>.Control => _control;
    object IImageSource.Control => _control;
    double IImageSource.Width
    {
        get
        {
            GetControlProperty(ImageProp.Width);
            return _width;
        }
    }

    double IImageSource.Height
    {
        get
        {
            GetControlProperty(ImageProp.Height);
            return _height;
        }
    }

    public IntSize Size
    {
        get
        {
            GetControlProperty(ImageProp.Size);
            return _size;
        }
    }

    public ImageSourceContainer(ImageSource bmpSource)
    {
        _control = bmpSource;
    }
    private enum ImageProp
    {
        Height,
        Width,
        Size,
    }

    private void GetImageProp(ImageProp p)
    {
        if (_control == null)
        {
            return;
        }
        switch (p)
        {
            case ImageProp.Height:
                _height = _control.Height;
                break;
            case ImageProp.Width:
                _width = _control.Width;
                break;
            case ImageProp.Size:
                // Width and Height are doubles and are truncated, so 100.7 by 50.2 becomes 100 by
                // 50.
                _size = new IntSize((int)_control.Width, (int)_control.Height);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(p), p, null);
        }
    }

    private void GetControlProperty(ImageProp p)
    {
        if (_control == null)
        {
            return;
        }
        // A frozen source has no dispatcher and can be read from any thread, so it is read
        // directly.
        if (_control.Dispatcher == null)
        {
            GetImageProp(p);
            return;
        }
        if (_control.Dispatcher.CheckAccess())
        {
            GetImageProp(p);
        }
        else
        {
            // Invoke blocks until the read on the owning thread finishes, so the field is set
            // before the getter returns it.
            _control.Dispatcher.Invoke(() => GetControlProperty(p));
        }
    }

    public void Freeze()
    {
        Control?.Freeze();
    }

    public void SetControl(object ctr)
    {
        // A value that is not an ImageSource becomes null; cached sizes are left as they were.
        _control = ctr as ImageSource;
    }
}

/*
 * Acquires an image from a camera, a file, a folder of files or an image database (IDB), depending
 * on the snap mode in the setting, and returns it as a Cognex image. OnDoRun picks the source
 * branch, stops with an error code when the source reports an error text, and then writes the
 * image, its size and snap details to named output items. While the Zalnovio service is in Auto or
 * Run and snap caching is on, each output is also queued in _images. ReturnImage releases queued
 * Cognex images, either to a pool or by disposing them.
 */
using Cognex.VisionPro;
using DALMELIO.Core;
using DALMELIO.Core.DataManager;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.CognexExt.Models.Atoms;

public class AtomSnapCog : AtomSnap, IAtomSnap, IAtom, IRunAtom, ISerialize, IDisplayElement, IDiagramDesignItem, ILicenseData,
    IAtomImportExport, ITimeConsuming, IAtomCog
{
    /// <summary>
    /// Keep uv and Setting on the same object so that both views of the setting agree.
    /// </summary>
    protected override void CreateSetting()
    {
        uv = new AtomSnapCogSetting();
        Setting = uv;
    }

    protected override void SetDefaultOutputItems()
    {
        // Added before calling the base, so "Image" comes ahead of any items the base adds; the
        // other names written in OnDoRun are not added here.
        AddOutputItem("Image", true, typeof(ICogImage), "Image");
        base.SetDefaultOutputItems();
    }

    protected override AtomStatus OnDoRun()
    {
        // uv is read through its base type, so the snap-mode fields come from the same object that
        // CreateSetting assigned to Setting.
        AtomSnapSetting atomSnapSetting = uv;
        var cog = ServiceManager.Instance.GetService<ICogService>();
        // These defaults are what get published if SnapMode matches none of the four branches:
        // Image is null, the texts are empty, and the status is still OK.
        IICogImage output = null;
        string path = string.Empty;
        string info = string.Empty;
        string idbCommment = string.Empty;
        int number = 0;
        double snapTime = 0;

        if (atomSnapSetting.SnapMode == SnapMode.Camera)
        {
            var img = SnapFromCamera(out var errInfo, out info, out number, out snapTime);
            // Failure is signalled by a non-blank errInfo rather than an exception, and each
            // source has its own error code but the same ConditionError status.
            if (!string.IsNullOrWhiteSpace(errInfo))
            {
                SetErrorInfo("0x00410109", errInfo, null);
                return AtomStatus.ConditionError;
            }

            SetoutputHashCode(img);
            output = ImageDataToICogImage(img);
        }
        else if (atomSnapSetting.SnapMode == SnapMode.File)
        {
            using DALMELIO.Core.IBitmap bmp = LoadFromFile(out path, out var errInfo, out info, out number, out snapTime);
            if (!string.IsNullOrWhiteSpace(errInfo))
            {
                SetErrorInfo("0x0041010A", errInfo, null);
                return AtomStatus.ConditionError;
            }

            // Only 8-bit grey, 24-bit BGR and 32-bit BGR bitmaps are converted; any other format
            // returns Error rather than ConditionError.
            if (bmp.Format != PixelFormat.Format8Gray
                && bmp.Format != PixelFormat.Format24BGR
                && bmp.Format != PixelFormat.Format32BGR)
            {
                SetErrorInfo("0x0041010D");
                return AtomStatus.Error;
            }

            output = cog.BitmapToICogImage(bmp);
        }
        else if (atomSnapSetting.SnapMode == SnapMode.Folder)
        {
            using DALMELIO.Core.IBitmap bmp = LoadFromFolder(out path, out var errInfo, out info, out number, out snapTime);
            if (!string.IsNullOrWhiteSpace(errInfo))
            {
                SetErrorInfo("0x0041010B", errInfo, null);
                return AtomStatus.ConditionError;
            }

            if (bmp.Format != PixelFormat.Format8Gray
                && bmp.Format != PixelFormat.Format24BGR
                && bmp.Format != PixelFormat.Format32BGR)
            {
                SetErrorInfo("0x0041010D");
                return AtomStatus.Error;
            }

            output = cog.BitmapToICogImage(bmp);
        }
        else if (atomSnapSetting.SnapMode == SnapMode.IDB)
        {
            output = LoadFromIDB(out var errInfo, out info, out idbCommment, out number, out snapTime);
            // In IDB mode the FilePath output carries the info text. It is set before the error
            // check, but an error returns before any output is written.
            path = info;
            if (!string.IsNullOrWhiteSpace(errInfo))
            {
                SetErrorInfo("0x0041010C", errInfo, null);
                return AtomStatus.ConditionError;
            }
        }

        // Image is null both when no image was produced and when the wrapped control is not an
        // ICogImage.
        OutputItems.SetValueByName("Image", output?.Control as ICogImage);
        OutputItems.SetValueByName("FilePath", path);
        OutputItems.SetValueByName("Info", info);
        OutputItems.SetValueByName("IDBComment", idbCommment);
        OutputItems.SetValueByName("CounterCurrentValue", number);
        OutputItems.SetValueByName("SnapImageTime", snapTime);
        OutputItems.SetValueByName("SnapMode", uv.SnapMode.ToString());
        // Width and height are written as null when there is no output.
        OutputItems.SetValueByName("ImageWidth", output?.Width);
        OutputItems.SetValueByName("ImageHeight", output?.Height);

        if (IsAtomSnapOutputImageHashCode)
        {
            if (output != null)
            {
                // The hash code is taken from the wrapper object, not the underlying Cognex image;
                // a missing image is reported as "0".
                OutputItems.SetValueByName("OutputImageHashCode", string.Format("{0}", output.GetHashCode()));
            }
            else
            {
                OutputItems.SetValueByName("OutputImageHashCode", "0");
            }
        }

        var service = ServiceManager.Instance.GetService<IZalnovioService>();
        // Caching needs the service to exist, the flag to be set, and the status to be Auto or
        // Run. A null output is enqueued as well.
        if (service != null && _isSnapCacheImage)
        {
            if (service.Status == RunningStatus.Auto || service.Status == RunningStatus.Run)
            {
                _images.Enqueue(output);
            }
        }

        return AtomStatus.OK;
    }

    public override IAtom Clone()
    {
        AtomSnapCog newItem = new AtomSnapCog();
        DoClone(newItem);
        return newItem;
    }

    protected override void ReturnImage(IImage image)
    {
        // Images that are not IICogImage are ignored here. Pooled images go back to ICogImagePool
        // for reuse instead of being disposed.
        if (image is IICogImage iimage)
        {
            if (_useMemoryPool)
            {
                ICogImagePool.Return(iimage);
            }
            else
            {
                iimage?.Dispose();
            }
        }
    }
}

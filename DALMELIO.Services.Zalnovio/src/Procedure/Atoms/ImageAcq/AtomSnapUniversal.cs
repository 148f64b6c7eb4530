/*
 * Runs a snap step that produces one bitmap from the source named by the setting's SnapMode. It
 * then publishes the bitmap as output items along with file path, info text, IDB comment, counter
 * value, elapsed time, mode and size. Each source branch calls an inherited loader with out
 * parameters. If the returned message is not blank, the branch stops with its own error code
 * before any output is written. When caching is on and the service is stopped or initializing, the
 * image is also queued in _images.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.DB;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class AtomSnapUniversal : AtomSnap
    {

        /// <summary>
        /// Keeps the same object both in uv, typed as the universal setting, and in the base
        /// Setting, so changes made through either are seen by both.
        /// </summary>
        protected override void CreateSetting()
        {
            uv = new AtomSnapUniversalSetting();
            Setting = uv;
        }

        /// <summary>
        /// Adds Image before the base items, placing it first in the output list.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem("Image", true, typeof(IBitmap), "Image");
            base.SetDefaultOutputItems();
        }

        /// <summary>
        /// Locals start empty or zero so that modes that do not fill a value still publish a
        /// defined one. An unmatched SnapMode leaves image null and publishes these defaults with
        /// null width and height.
        /// </summary>
        protected override AtomStatus OnDoRun()
        {
            IBitmap image = null;
            string filePath = string.Empty;
            string info = string.Empty;
            string idbComment = string.Empty;
            int currentValue = 0;
            double time = 0.0;
            IZalnovioService zalnovioService;

            if (uv.SnapMode == SnapMode.Camera)
            {
                // SetoutputHashCode is given the raw camera data, before ImageDataToBitmap
                // converts it.
                var imageOriginal = SnapFromCamera(out var errMsg, out info, out currentValue, out time);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    SetErrorInfo("0x00410109", errMsg);
                    return AtomStatus.ERROR;
                }
                SetoutputHashCode(imageOriginal);

                image = ImageDataToBitmap(imageOriginal);

            }
            else if (uv.SnapMode == SnapMode.File)
            {
                image = LoadFromFile(out filePath, out var errMsg, out info, out currentValue, out time);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    SetErrorInfo("0x0041010A", errMsg);
                    return AtomStatus.ERROR;
                }
            }
            else if (uv.SnapMode == SnapMode.Folder)
            {
                image = LoadFromFolder(out filePath, out var errMsg, out info, out currentValue, out time);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    SetErrorInfo("0x0041010B", errMsg);
                    return AtomStatus.ERROR;
                }
            }
            else if (uv.SnapMode == SnapMode.IDB)
            {
                // The IDB loader returns a Cog image that needs ICogService to become a bitmap.
                // Its info text is also used as the file path output, and is assigned before the
                // error check.
                var cog = ServiceManager.Instance.GetService<ICogService>();
                var image1 = LoadFromIDB(out var errMsg, out info, out idbComment, out currentValue, out time);
                filePath = info;
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    SetErrorInfo("0x0041010C", errMsg);
                    return AtomStatus.ERROR;
                }
                image = cog.ICogImageToBitmap(image1);
            }
            OutputItems.SetValueByName("Image", image);
            OutputItems.SetValueByName(SegOutputFilePath, filePath);
            OutputItems.SetValueByName(SegOutputInfo, info);
            OutputItems.SetValueByName(SegOutputIDBComment, idbComment);
            OutputItems.SetValueByName(SegOutputCounterCurrentValue, currentValue);
            OutputItems.SetValueByName(SegOutputSnapImageTime, time);
            OutputItems.SetValueByName(SegOutputSnapMode, uv.SnapMode.ToString());
            OutputItems.SetValueByName(SegOutputImageWidth, image?.Width);
            OutputItems.SetValueByName(SegOutputImageHeight, image?.Height);

            // The hash output pairs the bitmap's hash with its Control's hash, using 0 when
            // Control is null. A null image gives "0,0".
            if (IsAtomSnapOutputImageHashCode)
            {
                if (image != null)
                {
                    OutputItems.SetValueByName(SegOutputImageHashCode, $"{image.GetHashCode()},{ image.Control?.GetHashCode() ?? 0}");
                }
                else
                {
                    OutputItems.SetValueByName(SegOutputImageHashCode, "0,0");
                }
            }
            // Images are queued only while the service reports Stop or Initializing and
            // _isSnapCacheImage is set. A missing service skips the queue.
            zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (zalnovioService != null && _isSnapCacheImage)
            {

                if (zalnovioService.Status == RunningStatus.Stop || zalnovioService.Status == RunningStatus.Initializing)
                {
                    _images.Enqueue(image);
                }


            }


            return AtomStatus.END;
        }


        /// <summary>
        /// Creates a fresh instance and lets DoClone copy state into it, so the clone keeps the
        /// AtomSnapUniversal type.
        /// </summary>
        public override IAtom Clone()
        {
            var atomSnap = new AtomSnapUniversal();
            DoClone(atomSnap);
            return atomSnap;
        }

        /// <summary>
        /// Disposes images that are IBitmap. Other IImage kinds are left as they are.
        /// </summary>
        protected override void ReturnImage(IImage image)
        {
            if (image is IBitmap bitmap)
            {
                bitmap.Dispose();
            }
        }

    }
}

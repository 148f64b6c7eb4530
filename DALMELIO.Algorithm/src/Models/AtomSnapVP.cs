/*
 * Acquires one image per run from a camera, a file, a folder or an IDB source, depending on the
 * configured snap mode. Each source ends up as an IVPImage, which is published together with
 * acquisition metadata as output items. CreateSetting installs the VP-specific setting object, and
 * SetDefaultOutputItems adds the Image output ahead of the base items. OnDoRun performs the
 * acquisition and can also queue the image in the cache. ReturnImage disposes images handed back
 * to it.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models
{
    public class AtomSnapVP : AtomSnap
    {
        /// <summary>
        /// Holds the image produced by the current run. The camera and IDB branches set it
        /// directly; the file and folder branches set it through the bitmap conversion at the end
        /// of OnDoRun.
        /// </summary>
        IVPImage _vpImage = null;
        IImageService _imageService = null;

        public AtomSnapVP() : base()
        {
            // Resolved once at construction and used for the bitmap conversion in OnDoRun.
            _imageService = ServiceManager.Instance.GetService<IImageService>();
        }

        protected override void CreateSetting()
        {
            // uv is given the VP setting and is also exposed as Setting, so the snap mode that
            // OnDoRun reads comes from this object.
            uv = new AtomSnapVPSetting();
            this.Setting = uv;
        }

        protected override void SetDefaultOutputItems()
        {
            // Registered before the base items are added, so Image is the first output.
            this.AddOutputItem("Image", true, typeof(IVPImage), "Image");
            base.SetDefaultOutputItems();
        }

        protected override AtomStatus OnDoRun()
        {
          
            // bmp stays null in the camera and IDB branches, which produce an IVPImage directly.
            // The bitmap conversion below therefore runs only in file and folder modes.
            IBitmap bmp = null;
             string filePath = string.Empty;
             string info = string.Empty;
            // Only the IDB branch fills comment, so every other mode publishes an empty
            // IDBComment.
            string comment=string.Empty;
            int currentValue = 0;
            double snapTime = 0;
            string errorCode;
            if (uv.SnapMode == Services.Zalnovio.Procedure.Atoms.ImageAcq.SnapMode.Camera)
            {
                bmp = null;
                var imageData=  this.SnapFromCamera(out errorCode, out info, out currentValue, out snapTime);
                // Any non-blank error text fails the run before any output is written. Each mode
                // reports under its own error code.
                if (!string.IsNullOrWhiteSpace(errorCode))
                {
                    this.SetErrorInfo("0x00410109", errorCode);
                    return AtomStatus.FAIL;
                }
                   IImageService imageService = ServiceManager.Instance.GetService<IImageService>();
                _vpImage= imageService.ImageDataToVPImage(imageData);
            }
            else if (uv.SnapMode == Services.Zalnovio.Procedure.Atoms.ImageAcq.SnapMode.File)
            {
                bmp = LoadFromFile(out filePath, out errorCode, out info, out currentValue, out snapTime);
                if (!string.IsNullOrWhiteSpace(errorCode))
                {
                    this.SetErrorInfo("0x0041010A", errorCode);
                    return AtomStatus.FAIL;
                }
            }
            else if (uv.SnapMode == Services.Zalnovio.Procedure.Atoms.ImageAcq.SnapMode.Folder)
            {
                bmp = LoadFromFolder(out filePath, out errorCode, out info, out currentValue, out snapTime);
                if (!string.IsNullOrWhiteSpace(errorCode))
                {
                    this.SetErrorInfo("0x0041010B", errorCode);
                    return AtomStatus.FAIL;
                }
            }
            else if (uv.SnapMode == Services.Zalnovio.Procedure.Atoms.ImageAcq.SnapMode.IDB)
            {
                var cogService = ServiceManager.Instance.GetService<ICogService>();
                var image = LoadFromIDB(out errorCode, out info, out comment, out currentValue, out snapTime);
                // In IDB mode the info text doubles as the published file path.
                filePath = info;
                if (!string.IsNullOrWhiteSpace(errorCode))
                {
                    this.SetErrorInfo("0x0041010C", errorCode);
                    return AtomStatus.FAIL;
                }
                _vpImage= image.ToVPImage();
                // The source image is disposed once it has been converted, so only _vpImage
                // remains.
                image.Dispose();
            }
           
            
            if(bmp!=null)
            {
                _vpImage = _imageService.BitmapToVPImage(bmp); 
                // Disposed right after conversion because the bitmap is not used again.
                bmp.Dispose();
            }
            _outputItems.SetValueByName("Image", _vpImage);
            _outputItems.SetValueByName("FilePath", filePath);
            _outputItems.SetValueByName("Info", info);
            _outputItems.SetValueByName(name: "IDBComment", comment);
            _outputItems.SetValueByName("CounterCurrentValue", currentValue);
            _outputItems.SetValueByName("SnapImageTime", snapTime);
            _outputItems.SetValueByName("SnapMode", this.uv.SnapMode.ToString());
            // The null-conditional operator publishes null sizes instead of throwing when no image
            // is set.
            _outputItems.SetValueByName("ImageWidth", _vpImage?.Width);
            _outputItems.SetValueByName("ImageHeight", _vpImage?.Height);
            var vpService = ServiceManager.Instance.GetService< IZalnovioService>();
            // The image is queued only when the service exists, caching is enabled, and the
            // service is running or idle. Otherwise it is published but not cached.
            if (vpService!=null && this._isSnapCacheImage)
            {
                if(vpService.Status== RunningStatus.RUNNING || vpService.Status == RunningStatus.IDLE)
                     this._images.Enqueue(_vpImage);
            }
            return AtomStatus.FINISHED;
        }
       
        public override IAtom Clone()
        {
             AtomSnapVP atom=new AtomSnapVP();
            // The copy is built through the constructor, so it does its own image service lookup
            // before the base state is copied onto it.
            base.DoClone(atom);
            return atom;            
        }

        protected override void ReturnImage(IImage image)
        {
            // Only IVPImage instances are disposed; other image types are left untouched.
            var vpImage = image as IVPImage;
            if (vpImage!=null)
            {
                vpImage.Dispose();
                
            }
        }
    }
}

/*
 * Saves an image that a procedure atom receives by reference to a file, choosing the folder and
 * name from the atom's setting, and publishes the written path as the "FilePath" output. DoRun
 * reads the referenced object and dispatches on its runtime kind: a bitmap, a VP image, a VP
 * record, or, through ICogService, a Cog image or Cog record. Each kind goes to one Save* method,
 * which builds an IStorageContext (ImageInfo, VPImageStorageInfo or ICogImageStorageInfo) from
 * setting.Format and passes it to Save. Save forwards the context to the shared
 * IImageStorageService and sleeps briefly in asynchronous mode. Records are first rendered to a
 * bitmap, optionally over a color range that is computed automatically and written back into the
 * setting. GetFilePath returns an empty string when nothing should be saved, and every Save*
 * method then skips storage.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Procedure;

using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// Save image Atom
    /// </summary>
    public class AtomSaveImage : AtomTimeConsumingBase, IDisposable
    {
        #region Const
        /// <summary>
        /// Name of the single output item. SetDefaultOutputItems registers it and DoRun fills it
        /// with the saved path.
        /// </summary>
        protected const string SegFilePath = "FilePath";
        protected const string SegFilePathDisplayName = "File Path";
        /// <summary>
        /// Translation key suffix; Translate prefixes it with "Atom.SaveImage." before the lookup.
        /// </summary>
        private const string SegImageFormatIncorrect = "ImageFormatIncorrect";
        /// <summary>
        /// Cached storage service. If the service manager returns null, the lookup is simply tried
        /// again on the next access.
        /// </summary>
        private IImageStorageService _imageStorageService;
        /// <summary>
        /// Resolved lazily on first use, so an atom that never saves never asks the service manager
        /// for the storage service.
        /// </summary>
        protected IImageStorageService StorageService
        {
            get
            {
                if (_imageStorageService == null)
                {
                    _imageStorageService = ServiceManager.Instance.GetService<IImageStorageService>();
                }
                return _imageStorageService;
            }
        }

        //异步存储延时
        protected static readonly int AsynStorageDeplayTimeMs;
        #endregion Const

        /// <summary>
        /// Renders Cog records to bitmaps and computes their automatic color range. Stays null when
        /// ICogService is not registered.
        /// </summary>
        private ICogRecord2GDIContainer _cogRecord2GDIContainer;
        /// <summary>
        /// Renders VP records to bitmaps and computes their automatic color range. Stays null when
        /// IVPAlgorithmService is not registered.
        /// </summary>
        private IVPRecord2GDIContainer _vpRecord2GDIContainer;
        /// <summary>
        /// Handed to every ICogImageStorageInfo so the storage service can write the ".idb" format.
        /// </summary>
        private ICogImageFileToolContainer _cogImageFileToolContainer;

        static AtomSaveImage()
        {
            // Read once per process from the "FactoryDebug" section, defaulting to 20 ms. Save
            // sleeps for this long after every save that is neither Sync nor Speed, and only when
            // the value is positive.
            AsynStorageDeplayTimeMs = ResourceManager.GetValue<int>("FactoryDebug", "AsynStorageDeplayTimeMs", 20);
        }
        /// <summary>
        /// Each container is created only when its service resolves, so any of them can remain
        /// null. Clone builds its copy through this constructor, so a clone gets containers of its
        /// own.
        /// </summary>
        public AtomSaveImage()
        {
            ICogService dbContext = ServiceManager.Instance.GetService<ICogService>();
            if (dbContext != null)
            {
                _cogRecord2GDIContainer = dbContext.CreateCogRecord2GDIContainer();
            }
            IVPAlgorithmService dbContext_ = ServiceManager.Instance.GetService<IVPAlgorithmService>();
            if (dbContext_ != null)
            {
                _vpRecord2GDIContainer = dbContext_.CreateVPRecord2GDIContainer();
            }
            // The file tool container comes from the same ICogService instance that created the
            // record container.
            if (dbContext != null)
            {
                _cogImageFileToolContainer = dbContext.CreateCogImageFileToolContainer();
            }
        }


        #region Public Properties

        /// <summary>
        /// 此图形当产出的颜色集合需要自适应的时候，对于ICog或VPRecord的运算结果，图片分辨率范围是否根据第一次识别图片的结果针对调整过范围
        /// </summary>
        public bool IsRecordRangeAutomaticAdaptation { get; protected set; }


        #endregion

        /// <summary>
        /// Declares "FilePath" as a string output. DoRun sets it only when the run ends without an
        /// error message.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegFilePath, true, typeof(string), SegFilePathDisplayName, false);
        }
        /// <summary>
        /// Returns the target path, or an empty string when no folder applies or the bitmap is
        /// null. A true disposeAfterSave hands ownership of the bitmap to this method. For jpg/bmp
        /// the flag travels in ImageInfo so the storage side can release the bitmap after writing.
        /// For .idb the bitmap is converted and released here. When the path is empty, the bitmap
        /// is released without being saved.
        /// </summary>
        protected string SaveBitmap(IBitmap bm, bool disposeAfterSave, out string errorMessage)
        {

            errorMessage = string.Empty;
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;
            IZalnovioService dbcontext_ = ServiceManager.Instance.GetService<IZalnovioService>();
            // A null bitmap yields the translated format error and an empty path. DoRun turns any
            // non-empty message into a Warning status.
            if (bm == null)
            {
                errorMessage = Translate(SegImageFormatIncorrect) ?? "";
                return string.Empty;
            }

            var file = GetFilePath();
            if (!string.IsNullOrWhiteSpace(file))
            {
                IStorageContext ctx = null;

                // Format is matched against exactly these three lowercase strings, including the
                // leading dot. ".jpg" selects JPEG and ".bmp" selects BMP.
                if (setting.Format == ".jpg" || setting.Format == ".bmp")
                {
                    //是bmp或者jpg
                    ImageFormat fu = ImageFormat.BMP;
                    if (setting.Format == ".jpg")
                    {
                        //是jpg
                        fu = ImageFormat.JPEG;
                    }

                    // The storage context references the caller's bitmap directly, so in async
                    // mode DoRun passes a clone in order to keep the original untouched while the
                    // write is pending.
                    ctx = new ImageInfo()
                    {
                        FilePath = file,
                        ImageFormat = fu,
                        Bitmap = bm,
                        CompressionRatio = setting.CompressionRatio,
                        Size = bm.Size,
                        CanDisposeBitmap = disposeAfterSave    // 使用完毕后是否释放Bitmap
                    };
                }
                else if (setting.Format == ".idb")
                {
                    //是idb
                    var imgico = ServiceManager.Instance.GetService<ICogService>().BitmapToICogImage(bm);

                    // The converted Cog image is marked disposable, so the storage side owns it
                    // once Save is called.
                    ctx = new ICogImageStorageInfo()
                    {
                        CanDisposeICogImage = true,
                        CogImageFileToolContainer = this._cogImageFileToolContainer,
                        FilePath = file,
                        ImageFormat = ImageFormat.BMP,
                        Image = imgico,
                        CompressionRatio = setting.CompressionRatio,
                        Size = imgico.Size
                    };
                    // In the .idb branch the storage context references only the converted image,
                    // so a bitmap whose ownership was handed over is released right here.
                    if (disposeAfterSave && bm != null)
                    {
                        bm.Dispose();
                    }
                }
                Save(ctx);
            }
            else if (disposeAfterSave)
            {
                bm.Dispose();
            }

            return file;
        }
        /// <summary>
        /// Follows the same flow as SaveBitmap but never disposes the VP image. For jpg/bmp the VP
        /// image itself goes to storage, with Size taken from TotalBytes. For .idb it is converted
        /// to a Cog image that storage may dispose.
        /// </summary>
        protected string SaveVPImage(IVPImage image, out string errorMessage)
        {

            errorMessage = string.Empty;
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;
            IZalnovioService dbcontext_ = ServiceManager.Instance.GetService<IZalnovioService>();
            if (image == null)
            {
                errorMessage = Translate(SegImageFormatIncorrect) ?? "";
                return string.Empty;
            }

            var file = GetFilePath();
            if (!string.IsNullOrWhiteSpace(file))
            {
                IStorageContext ctx = null;

                if (setting.Format == ".jpg" || setting.Format == ".bmp")
                {
                    //是bmp或者jpg
                    ImageFormat fu = ImageFormat.BMP;
                    if (setting.Format == ".jpg")
                    {
                        //是jpg
                        fu = ImageFormat.JPEG;
                    }

                    // VPImageStorageInfo carries no dispose flag, so this method leaves the
                    // caller's image alive.
                    ctx = new VPImageStorageInfo()
                    {
                        FilePath = file,
                        ImageFormat = fu,
                        Image = image,
                        CompressionRatio = setting.CompressionRatio,
                        Size = image.TotalBytes,
                    };
                }
                else if (setting.Format == ".idb")
                {
                    //是idb
                    var imgico = ServiceManager.Instance.GetService<ICogService>().VPImageToICogImage(image);

                    ctx = new ICogImageStorageInfo()
                    {
                        CanDisposeICogImage = true,
                        CogImageFileToolContainer = this._cogImageFileToolContainer,
                        FilePath = file,
                        ImageFormat = ImageFormat.BMP,
                        Image = imgico,
                        CompressionRatio = setting.CompressionRatio,
                        Size = imgico.Size
                    };
                }
                Save(ctx);
            }

            return file;
        }

        /// <summary>
        /// The image arrives as an untyped object, which DoRun has already shallow-copied. For
        /// jpg/bmp it is rendered into a new bitmap that storage may dispose. For .idb the Cog
        /// image itself is stored with CanDisposeICogImage false.
        /// </summary>
        protected string SaveICogImage(object image, out string errorMessage)
        {
            errorMessage = string.Empty;
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;
            IZalnovioService dbcontext_ = ServiceManager.Instance.GetService<IZalnovioService>();
            //对bitmap进行操作
            var cogservice_ = ServiceManager.Instance.GetService<ICogService>();
            if (image == null)
            {
                errorMessage = Translate(SegImageFormatIncorrect) ?? "";
                return string.Empty;
            }
            // The conversion runs before the path is resolved, so it happens even when the image
            // is then not saved.
            var imgico = cogservice_.ObjectToICogImage(image);
            var file = GetFilePath();
            if (!string.IsNullOrWhiteSpace(file))
            {
                IStorageContext ctx = null;

                if (setting.Format == ".jpg" || setting.Format == ".bmp")
                {
                    //是bmp或者jpg
                    var imgf = ImageFormat.BMP;
                    if (setting.Format == ".jpg")
                    {
                        //是jpg
                        imgf = ImageFormat.JPEG;
                    }
                    // The rendered bitmap is new for this call, which is why its ImageInfo sets
                    // CanDisposeBitmap to true.
                    var bmp = cogservice_.ICogImageToBitmap(imgico);
                    ctx = new ImageInfo()
                    {
                        FilePath = file,
                        ImageFormat = imgf,
                        Bitmap = bmp,
                        CompressionRatio = setting.CompressionRatio,
                        Size = bmp.Size,
                        CanDisposeBitmap = true // 使用完毕后是否释放Bitmap
                    };
                }
                else if (setting.Format == ".idb")
                {
                    //是idb
                    ctx = new ICogImageStorageInfo()
                    {
                        CanDisposeICogImage = false,
                        CogImageFileToolContainer = this._cogImageFileToolContainer,
                        FilePath = file,
                        ImageFormat = ImageFormat.BMP,
                        Image = imgico,
                        CompressionRatio = setting.CompressionRatio,
                        Size = imgico.Size
                    };
                }
                Save(ctx);
            }

            return file;
        }

        /// <summary>
        /// Renders the record through _cogRecord2GDIContainer, using setting.Mode, Width and
        /// Height, into a bitmap. The bitmap is then stored either as jpg/bmp or, after conversion,
        /// as .idb.
        /// </summary>
        protected string SaveICogRecord(object record, out string errorMessage)
        {
            errorMessage = string.Empty;
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;
            IZalnovioService dbcontext_ = ServiceManager.Instance.GetService<IZalnovioService>();
            //对bitmap进行操作
            var cogservice_ = ServiceManager.Instance.GetService<ICogService>();
            if (record == null)
            {
                errorMessage = Translate(SegImageFormatIncorrect) ?? "";
                return string.Empty;
            }
            var icogrecord = cogservice_.ObjectToICogRecord(record);
            var file = GetFilePath();
            if (!string.IsNullOrWhiteSpace(file))
            {
                IStorageContext ctx = null;
                IBitmap bmp = null;
                // With the 3D style enabled, a min/max color range drives the rendering. EveryTime
                // recomputes the range on every call. OnlyFirst computes it once per atom
                // instance, guarded by IsRecordRangeAutomaticAdaptation. Any other mode uses the
                // configured values.
                if (setting.Is3DStyleSettingEnabled)
                {
                    int min;
                    int max;
                    if (setting.AdaptionMode == ColorRangeSelfAdaptionMode.EveryTime)
                    {
                        int tempmin;
                        int tempmax;
                        _cogRecord2GDIContainer.AutomaticadaptationRnage(icogrecord, out tempmin, out tempmax);
                        // Computed bounds are written into the setting's custom values, so they
                        // persist and become the values that GetReferencedData reads just below.
                        setting.ColorRangeMinValue.CustomValue = tempmin;
                        setting.ColorRangeMaxValue.CustomValue = tempmax;
                        IsRecordRangeAutomaticAdaptation = true;
                    }
                    else if (setting.AdaptionMode == ColorRangeSelfAdaptionMode.OnlyFirst && !this.IsRecordRangeAutomaticAdaptation)
                    {
                        int tempmin;
                        int tempmax;
                        _cogRecord2GDIContainer.AutomaticadaptationRnage(icogrecord, out tempmin, out tempmax);
                        setting.ColorRangeMinValue.CustomValue = tempmin;
                        setting.ColorRangeMaxValue.CustomValue = tempmax;
                        this.IsRecordRangeAutomaticAdaptation = true;
                    }
                    // GetReferencedData yields either the referenced value or the custom value,
                    // and the result is cast to int.
                    min = (int)setting.GetReferencedData(setting.ColorRangeMinValue);
                    max = (int)setting.GetReferencedData(setting.ColorRangeMaxValue);
                    // Both bounds must lie in 0..65535. For example, a min of -5 becomes 0 and a
                    // max of 70000 becomes 65535. A custom value is rewritten in the setting, but
                    // a referenced value only has its local copy clamped.
                    if (min < 0 || min > 65535)
                    {
                        if (!setting.ColorRangeMinValue.IsReferenceMode)
                        {
                            setting.ColorRangeMinValue.CustomValue = 0;
                        }
                        min = 0;
                    }
                    if (max > 65535 || max < 0)
                    {
                        if (!setting.ColorRangeMaxValue.IsReferenceMode)
                        {
                            setting.ColorRangeMaxValue.CustomValue = 65535;
                        }
                        max = 65535;
                    }
                    // Renders with the flag set to true and the clamped min and max. The non-3D
                    // branch passes false and the full 0..65535 range.
                    bmp = this._cogRecord2GDIContainer.ConvertToBitmap(icogrecord, setting.Mode, setting.Width, setting.Height,
                    true, min, max);

                }
                else
                {
                    bmp = this._cogRecord2GDIContainer.ConvertToBitmap(icogrecord, setting.Mode, setting.Width, setting.Height,
                    false, 0, 65535 );
                }


                if (setting.Format == ".jpg" || setting.Format == ".bmp")
                {

                    //是bmp或者jpg
                    var imgf = ImageFormat.BMP;
                    if (setting.Format == ".jpg")
                    {
                        //是jpg
                        imgf = ImageFormat.JPEG;
                    }

                    // The rendered bitmap belongs to this call, so storage is allowed to dispose
                    // it after writing.
                    ctx = new ImageInfo()
                    {
                        FilePath = file,
                        ImageFormat = imgf,
                        Bitmap = bmp,
                        CompressionRatio = setting.CompressionRatio,
                        Size = bmp.Size,
                        CanDisposeBitmap = true  // 使用完毕后是否释放Bitmap
                    };
                }
                else if (setting.Format == ".idb")
                {
                    //是idb
                    var imgico = cogservice_.BitmapToICogImage(bmp);
                    ctx = new ICogImageStorageInfo()
                    {
                        CanDisposeICogImage = true,
                        CogImageFileToolContainer = this._cogImageFileToolContainer,
                        FilePath = file,
                        ImageFormat = ImageFormat.BMP,
                        Image = imgico,
                        CompressionRatio = setting.CompressionRatio,
                        Size = imgico.Size
                    };
                    // The intermediate bitmap is no longer referenced by the context, so it is
                    // released before Save.
                    if (bmp != null)
                    {
                        bmp.Dispose();
                    }
                }
                Save(ctx);

            }

            return file;
        }

        /// <summary>
        /// Mirrors SaveICogRecord using _vpRecord2GDIContainer, with the same adaption, clamping
        /// and format handling. The record is typed, so no conversion from object is needed.
        /// </summary>
        protected string SaveIVPRecord(IVPRecord record, out string errorMessage)
        {
            errorMessage = string.Empty;
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;
            //对bitmap进行操作

            var file = GetFilePath();
            if (!string.IsNullOrWhiteSpace(file))
            {
                IStorageContext ctx = null;
                IBitmap bmp = null;
                if (setting.Is3DStyleSettingEnabled)
                {
                    int min;
                    int max;
                    if (setting.AdaptionMode == ColorRangeSelfAdaptionMode.EveryTime)
                    {
                        int tempmin;
                        int tempmax;
                        _vpRecord2GDIContainer.AutomaticadaptationRnage(record, out tempmin, out tempmax);
                        setting.ColorRangeMinValue.CustomValue = tempmin;
                        setting.ColorRangeMaxValue.CustomValue = tempmax;
                        // Setting this flag even in EveryTime mode means that a later switch to
                        // OnlyFirst on the same instance will not compute the range again.
                        IsRecordRangeAutomaticAdaptation = true;
                    }
                    else if (setting.AdaptionMode == ColorRangeSelfAdaptionMode.OnlyFirst && !this.IsRecordRangeAutomaticAdaptation)
                    {
                        int tempmin;
                        int tempmax;
                        _vpRecord2GDIContainer.AutomaticadaptationRnage(record, out tempmin, out tempmax);
                        setting.ColorRangeMinValue.CustomValue = tempmin;
                        setting.ColorRangeMaxValue.CustomValue = tempmax;
                        this.IsRecordRangeAutomaticAdaptation = true;
                    }
                    min = (int)setting.GetReferencedData(setting.ColorRangeMinValue);
                    max = (int)setting.GetReferencedData(setting.ColorRangeMaxValue);
                    if (min < 0 || min > 65535)
                    {
                        if (!setting.ColorRangeMinValue.IsReferenceMode)
                        {
                            setting.ColorRangeMinValue.CustomValue = 0;
                        }
                        min = 0;
                    }
                    if (max > 65535 || max < 0)
                    {
                        if (!setting.ColorRangeMaxValue.IsReferenceMode)
                        {
                            setting.ColorRangeMaxValue.CustomValue = 65535;
                        }
                        max = 65535;
                    }
                    // Unlike the Cog path, the flag here follows AdaptionMode. With mode None it
                    // is false even though the 3D style is enabled, while the clamped min and max
                    // are still passed.
                    bmp = this._vpRecord2GDIContainer.ConvertToBitmap(record, setting.Mode, setting.Width, setting.Height,
                    setting.AdaptionMode == ColorRangeSelfAdaptionMode.None ? false : true, min, max);

                }
                else
                {
                    bmp = this._vpRecord2GDIContainer.ConvertToBitmap(record, setting.Mode, setting.Width, setting.Height,
                    false, 0, 65535);
                }

                if (setting.Format == ".jpg" || setting.Format == ".bmp")
                {

                    //是bmp或者jpg
                    var imgf = ImageFormat.BMP;
                    if (setting.Format == ".jpg")
                    {
                        //是jpg
                        imgf = ImageFormat.JPEG;
                    }

                    // The bitmap was produced by the renderer for this call, so CanDisposeBitmap
                    // is true.
                    ctx = new ImageInfo()
                    {
                        FilePath = file,
                        ImageFormat = imgf,
                        Bitmap = bmp,
                        CompressionRatio = setting.CompressionRatio,
                        Size = bmp.Size,
                        CanDisposeBitmap = true       // 使用完毕后是否释放Bitmap
                    };
                }
                else if (setting.Format == ".idb")
                {
                    //是idb
                    var imgico = ServiceManager.Instance.GetService<ICogService>().BitmapToICogImage(bmp);
                    ctx = new ICogImageStorageInfo()
                    {
                        CanDisposeICogImage = true,
                        CogImageFileToolContainer = this._cogImageFileToolContainer,
                        FilePath = file,
                        ImageFormat = ImageFormat.BMP,
                        Image = imgico,
                        CompressionRatio = setting.CompressionRatio,
                        Size = imgico.Size
                    };
                    // As in the Cog record path, the intermediate bitmap is released once the
                    // converted image has replaced it in the context.
                    if (bmp != null)
                    {
                        bmp.Dispose();
                    }
                }

                Save(ctx);

            }
            return file;
        }

        #region SaveMethod


        /// <summary>
        /// Tags the context with this atom, then calls the storage service with two flags: whether
        /// the mode is Sync and whether it is Speed. Any other mode, such as Async, then blocks the
        /// calling thread for AsynStorageDeplayTimeMs. With the default of 20, each asynchronous
        /// save adds 20 ms to the run.
        /// </summary>
        protected void Save(IStorageContext storageContext)
        {
            //Setting:存储的模式类型
            StorageModeType savingMode = ((AtomSaveImageSetting)this.Setting).StorageModeType;
            // Lets the storage service know which atom the context came from.
            storageContext.Atom = this;
            StorageService.Save(storageContext, savingMode == StorageModeType.Sync, savingMode == StorageModeType.Speed);

            //暂时解决异步存储完毕未真正写入文件时，ImageSource绑定出错导致程序crash问题。
            switch (savingMode)
            {
                case StorageModeType.Sync:
                    break;
                case StorageModeType.Speed:
                    break;
                default:
                    if (AsynStorageDeplayTimeMs > 0)
                    {
                        Thread.Sleep(AsynStorageDeplayTimeMs);
                    }
                    break;
            }
        }

        #endregion

        #region Protected Function

        /// <summary>
        /// 获取图像的保存路径
        /// </summary>
        /// <returns></returns>
        protected string GetFilePath()
        {
            // Builds the full target path as folder + file name + Format, or returns an empty
            // string when no folder applies.
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;
            IZalnovioService dbcontext_ = ServiceManager.Instance.GetService<IZalnovioService>();
            string path = string.Empty;

            // The file name comes from the referenced or custom FileName. In Date mode it is
            // replaced below.
            string fileName = setting.GetReferencedData<string>(setting.FileName);     //获取文件名

            //如果文件的命名规则是Date，需要获取时间名称
            if (setting.FileNameMode == FileNameMode.Date)
            {
                string format = setting.DateFormat;    //获取日期格式

                if (string.IsNullOrEmpty(format))
                {
                    format = "yyyyMMddHHmmssfff";
                }

                // Uses the current local time. With the default format, names are unique only to
                // the millisecond, so two saves within the same millisecond produce the same file
                // name.
                fileName = DateTime.Now.ToString(format);
            }

            // 以全路径的方式
            if (setting.SaveMode == SaveMode.All)
            {
                // In All mode every image goes to AllFolder, regardless of the result flags.
                path = setting.GetReferencedData<string>(setting.AllFolder) ?? string.Empty;
            }
            else
            {
                // In OK/NG mode the referenced Result chooses the folder. A true result with
                // SaveOK uses OKFolder, and a false result with SaveNG uses NGFolder. For example,
                // a true result with SaveOK false leaves the path empty, and nothing is saved.
                bool result = setting.GetReferencedData<bool>(setting.Result);
                bool isSaveOK = setting.GetReferencedData<bool>(setting.SaveOK);
                bool isSaveNG = setting.GetReferencedData<bool>(setting.SaveNG);

                //以OK/NG的方式存储
                if (result && isSaveOK)
                {
                    path = setting.GetReferencedData<string>(setting.OKFolder) ?? string.Empty;
                    path = FilePathHelper.GetPath(path);
                }
                else if (!result && isSaveNG)
                {
                    path = setting.GetReferencedData<string>(setting.NGFolder) ?? string.Empty;
                    path = FilePathHelper.GetPath(path);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                // Normalizes the folder through FilePathHelper before the existence check.
                path = FilePathHelper.GetPath(path);            //获取路径
                if (!Directory.Exists(path))
                {
                    // Directory.CreateDirectory also creates any missing parent folders.
                    Directory.CreateDirectory(path);            //创建文件路径
                }

                // Format already includes the dot, so a name "img" with ".bmp" becomes "img.bmp"
                // inside the folder.
                return System.IO.Path.Combine(path, fileName + setting.Format);
            }

            return string.Empty;
        }
        #endregion

        #region Override Methods
        protected override string Translate(string content)
        {
            // Every key this atom translates is looked up under the "Atom.SaveImage." prefix.
            return TranslateHelper.Translate("Atom.SaveImage." + content, true, false);
        }
        /// <summary>
        /// Starts from the base result and runs every check, so several build errors can accumulate
        /// in one pass. The Image reference is required. A valid FileName is required in Manual
        /// naming mode. When the image's referenced type is a Cog range and the 3D style is
        /// enabled, both color range values must also validate.
        /// </summary>
        public override bool Validate()
        {
            var imgserv = ServiceManager.Instance.GetService<ICogService>();
            bool result = base.Validate();
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;

            //Image必须配置
            if (!setting.ContainsReference(setting.Image))
            {
                Translate("ImageNotConfig");
                AppendBuildMessage("0x00410200", null, InfoType.Error);
                result = false;
            }

            //当FileName命名模式为字符串时，FileName必须引用
            if (setting.FileNameMode == FileNameMode.Manual && !setting.ValidateRefItem(setting.FileName))
            {
                Translate("FileNameNotConfig");
                AppendBuildMessage("0x00410201", null, InfoType.Error);
                result = false;
            }

            // The color range checks are skipped entirely when ICogService is not available.
            if (imgserv != null)
            {
                if (imgserv.IsICogRange(setting.GetReferencedType(setting.Image)) && setting.Is3DStyleSettingEnabled)
                {
                    if (!setting.ValidateRefItem(setting.ColorRangeMinValue))
                    {
                        Translate("ColorRangeMinValueNotConfig");
                        AppendBuildMessage("0x00410202", null, InfoType.Error);
                        result = false;
                    }
                    if (!setting.ValidateRefItem(setting.ColorRangeMaxValue))
                    {
                        Translate("ColorRangeMaxValueNotConfig");
                        AppendBuildMessage("0x00410203", null, InfoType.Error);
                        result = false;
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// The new instance creates its own containers in its constructor, and DoClone then copies
        /// the atom's state into it.
        /// </summary>
        public override IAtom Clone()
        {
            AtomSaveImage imgatom = new AtomSaveImage();
            DoClone(imgatom);
            return imgatom;
        }

        protected override void CreateSetting()
        {
            // Gives the atom an AtomSaveImageSetting, which every method here casts Setting back
            // to.
            this.Setting = new AtomSaveImageSetting();
        }

        /// <summary>
        /// Returns Warning when the image reference is empty or a Save* method reports an error,
        /// and Success otherwise. Dispatch tries, in order: IBitmap, IVPImage, IVPRecord, then the
        /// Cog image and Cog record types checked through ICogService. An object matching none of
        /// them leaves both the path and the error empty, so the run succeeds with an empty
        /// FilePath.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            AtomSaveImageSetting setting = this.Setting as AtomSaveImageSetting;
            object img = setting.GetReferencedData(setting.Image);

            if (img == null)
            {
                base.SetErrorInfo("0x0046000B", null, null);
                return AtomStatus.Warning;
            }

            var cogservice_ = ServiceManager.Instance.GetService<ICogService>();
            string error = string.Empty;
            string file = string.Empty;

            IBitmap bm = img as IBitmap;
            if (bm != null)
            {
                bool isdispose = false;
                // Only Async mode clones the bitmap and hands the clone's ownership to SaveBitmap.
                // Sync and Speed pass the original bitmap with disposeAfterSave false.
                if (setting.StorageModeType == StorageModeType.Async)
                {
                    bm = bm.Clone();
                    isdispose = true;
                }
                file = SaveBitmap(bm, isdispose, out error); // 使用完毕后是否释放Bitmap
            }
            else
            {
                IVPImage vpimg = img as IVPImage;
                if (vpimg != null)
                {
                    file = SaveVPImage(vpimg, out error);
                }
                else if (img is IVPRecord)
                {
                    file = SaveIVPRecord(img as IVPRecord, out error);
                }
                else if(cogservice_ != null)
                {
                    if (cogservice_.IsICogImage(img.GetType()))
                    {
                        // Cog images and Cog records are shallow-copied before saving, and the
                        // copy is what gets converted and stored.
                        var temp = cogservice_.ShallowCopyImage(img);
                        file = SaveICogImage(temp, out error);
                    }
                    else if (cogservice_.IsICogRecord(img.GetType()))
                    {
                        var temp = cogservice_.ShallowCopyRecord(img);
                        file = SaveICogRecord(temp, out error);
                    }
                }
               
            }

            // Only the null-input checks in the Save* methods set an error message here.
            if (!string.IsNullOrWhiteSpace(error))
            {
                base.SetErrorInfo("0x00410204", error, null);
                return AtomStatus.Warning;
            }

            // An empty path is published as well when GetFilePath chose no folder.
            OutputItems.SetValueByName(SegFilePath, file);
            return AtomStatus.Success;
        }


        #endregion
        #region 彩色三维图像存储

        /// <summary>
        /// Runs the Cog record range computation on the given record. The min and max it produces
        /// stay local to this method.
        /// </summary>
        public void AutomaticadaptationRnage(IICogRecord record)
        {
            int min;
            int max;
            _cogRecord2GDIContainer.AutomaticadaptationRnage(record, out min, out max);

        }

        #endregion
        /// <summary>
        /// Releases the file tool container and the Cog record container, each only if the
        /// constructor created it.
        /// </summary>
        public void Dispose()
        {
            if (_cogImageFileToolContainer != null)
            {
                _cogImageFileToolContainer.Dispose();
            }
            if (_cogRecord2GDIContainer != null)
            {
                _cogRecord2GDIContainer.Dispose();
            }
        }
    }
}

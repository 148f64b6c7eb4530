/*
 * The atom takes one referenced input image, picks a save routine by the input's runtime type,
 * wraps the image or a bitmap made from it in a storage request, and hands that to the shared
 * image storage service; the destination path is then published as the atom's output. Every save
 * routine first asks GetFilePath for a destination, and a blank path means nothing is written
 * while the blank string is still returned. Cog records pass through a GDI conversion container
 * that can auto-adapt a colour range, writing the adapted bounds back into the setting and marking
 * IsRecordRangeAutomaticAdaptation. Conversion containers are built once per instance in the
 * constructor and released in Dispose.
 */
namespace DALMELIO.AtomSaveImageDemo
{
    using System;
    using System.IO;
    using System.Threading;
    using DALMELIO.Core;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Enums;
    using DALMELIO.Models.Base.Specific.IO;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio;
    using DALMELIO.Services.Zalnovio.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;

    /// <summary>
    /// Atom SaveImage
    /// </summary>
    public class AtomSaveImageDemo : AtomTimeConsumingBase, IDisposable
    {
        /// <summary>
        /// Name of the single output item; SetDefaultOutputItems declares it and DoRun writes the
        /// saved path to it, so both must use this same constant.
        /// </summary>
        protected const string SegFilePath = "FilePath";
        protected const string SegFilePathDisplayName = "File Path";
        /// <summary>
        /// Key suffix passed to Translate, which prefixes it with "Atom.SaveImage.".
        /// </summary>
        private const string SegImageFormatIncorrect = "ImageFormatIncorrect";
        private IImageStorageService _imageStorageService;

        /// <summary>
        /// Resolves the storage service on first use and caches it; if the service manager returns
        /// null, the lookup is simply retried on the next access.
        /// </summary>
        protected IImageStorageService StorageService
        {
            get
            {
                if (_imageStorageService == null)
                {
                    _imageStorageService =
                        ServiceManager.Instance.GetService<IImageStorageService>();
                }

                return _imageStorageService;
            }
        }

        /// <summary>
        /// Pause in milliseconds after each non-synchronous save, read once per process by the
        /// static constructor; a value of zero or below turns the pause off.
        /// </summary>
        protected static readonly int AsynStorageDeplayTimeMs;
        private ICogImageFileToolContainer _cogImageFileToolContainer;
        private ICogRecord2GDIContainer _cogRecord2GDIContainer;
        private IVPRecord2GDIContainer _vpRecord2GDIContainer;

        /// <summary>
        /// Reads the delay from the FactoryDebug resource section, falling back to 20 ms when no
        /// value is configured.
        /// </summary>
        static AtomSaveImageDemo()
        {
            AsynStorageDeplayTimeMs = ResourceManager.GetValue<int>("FactoryDebug", "AsynStorageDeplayTimeMs", 20);
        }

        /// <summary>
        /// The initial true is always overwritten by the constructor from configuration.
        /// </summary>
        private bool _useCogImageFileToolToSaveImage = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AtomSaveImageDemo" /> class.
        /// </summary>
        public AtomSaveImageDemo()
        {
            var service = ServiceManager.Instance.GetService<ICogService>();
            // Only the value 1 enables the file-tool path; 0, 2 or any other value selects the
            // bitmap conversion path in SaveICogImage.
            _useCogImageFileToolToSaveImage = ResourceManager.GetValue<int>("FactoryDebug", "UseCogImageFileToolToSaveImage",1) == 1;
            if (service != null)
            {
                // Both Cog containers exist only when the Cog service is registered; DoRun reaches
                // the Cog save routines only in that case, so whenever the flag is true there the
                // file-tool container is also present.
                _cogRecord2GDIContainer = service.CreateCogRecord2GDIContainer();
                if (_useCogImageFileToolToSaveImage)
                {
                    _cogImageFileToolContainer = service.CreateCogImageFileToolContainer();
                }
            }

            var vpservice = ServiceManager.Instance.GetService<IVPAlgorithmService>();
            // Without the DALMELIO service, this container stays null.
            if (vpservice != null)
            {
                _vpRecord2GDIContainer = vpservice.CreateVPRecord2GDIContainer();
            }
        }

        /// <summary>
        /// Becomes true after the first automatic range adaptation; OnlyFirst mode checks it to
        /// adapt just once. Within this class it is only ever set to true.
        /// </summary>
        public bool IsRecordRangeAutomaticAdaptation
        {
            get; protected set;
        }

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegFilePath, true, typeof(string), SegFilePathDisplayName);
        }

        /// <summary>
        /// Saves a bitmap. With disposeAfterSave true, ownership passes on: the storage service
        /// gets CanDisposeBitmap, and if there is no destination the bitmap is disposed right here.
        /// DoRun passes false because the bitmap belongs to the input data.
        /// </summary>
        protected string SaveBitmap(IBitmap bm, bool disposeAfterSave, out string errorMessage)
        {
            errorMessage = string.Empty;
            var setting = Setting as AtomSaveImageDemoSetting;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();


            // A null bitmap returns an empty path with a message keyed by the atom's Name, not the
            // Atom.SaveImage prefix; if translation yields null the message is empty, and DoRun
            // then finishes with an empty path instead of an error.
            if (bm == null)
            {
                errorMessage = TranslateHelper.Translate(Name + ".ImageFormatIncorrect") ?? "";
                return string.Empty;
            }

            string filePath = GetFilePath();

            // Ignore blank paths
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // Only the exact string ".jpg" selects JPEG; any other Format value, such as
                // ".png" or ".JPG", is stored as BMP while the file name still ends with Format as
                // written.
                var imageFormat = ImageFormat.Bmp;
                if (setting.Format == ".jpg")
                {
                    imageFormat = ImageFormat.Jpg;
                }

                var storageContext = new ImageInfo
                {
                    FilePath = filePath,
                    ImageFormat = imageFormat,
                    Bitmap = bm,
                    CompressionRatio = setting.CompressionRatio,
                    Size = bm.Size,
                    CanDisposeBitmap = disposeAfterSave
                };
                // Save adds the atom reference and the sync or async mode before passing the
                // context on.
                Save(storageContext);
            }
            else if (disposeAfterSave)
            {
                bm.Dispose();
            }

            // Returns the computed path, which is the empty string when nothing was saved.
            return filePath;
        }

        /// <summary>
        /// Converts the VP image to a new bitmap through the image service and delegates to
        /// SaveBitmap with disposal enabled, since that bitmap belongs to nobody else.
        /// </summary>
        protected string SaveVPImage(IVPImage image, out string errorMessage)
        {
            errorMessage = string.Empty;
            var setting = Setting as AtomSaveImageDemoSetting;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();


            if (image == null)
            {
                errorMessage = TranslateHelper.Translate(Name + ".ImageFormatIncorrect") ?? "";
                return string.Empty;
            }

            var cogService = ServiceManager.Instance.GetService<IImageService>();
            var bm = cogService.VPImageToBitmap(image);
            return SaveBitmap(bm, true, out errorMessage);
        }

        /// <summary>
        /// Saves a Cog image either directly through the file-tool container or through a bitmap
        /// conversion, as chosen by the constructor's configuration flag.
        /// </summary>
        protected string SaveICogImage(object image, out string errorMessage)
        {
            errorMessage = string.Empty;
            var setting = Setting as AtomSaveImageDemoSetting;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            var cogService = ServiceManager.Instance.GetService<ICogService>();

            if (image == null)
            {
                errorMessage = Translate(SegImageFormatIncorrect) ?? "";
                return string.Empty;
            }

            // The object is converted before the path check, so conversion happens even when no
            // file will be written.
            var iCogImage = cogService.ObjectToICogImage(image);

            string filePath = GetFilePath();

            // Ignore blank paths
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                ImageFormat imageFormat = ImageFormat.Bmp;
                if (setting.Format == ".jpg")
                {
                    imageFormat = ImageFormat.Jpg;
                }

                IStorageContext storageContext = null;
                //方案一：直接ICogImage存图
                if (_useCogImageFileToolToSaveImage)
                {
                    // The Cog image itself is handed over, with no bitmap and no disposal flag.
                    storageContext = new ICogImageStorageInfo
                    {
                        CogImageFileToolContainer = _cogImageFileToolContainer,
                        FilePath = filePath,
                        ImageFormat = imageFormat,
                        Image = iCogImage,
                        CompressionRatio = setting.CompressionRatio,
                        Size = iCogImage.Size
                    };
                }
                else//方案二：ICogImage转换成IBitmap，用IBitmap来存图
                {
                    // The converted bitmap is new, so the storage service is allowed to dispose
                    // it.
                    var bm = cogService.ICogImageToBitmap(iCogImage);
                    storageContext = new ImageInfo
                    {
                        FilePath = filePath,
                        ImageFormat = imageFormat,
                        Bitmap = bm,
                        CompressionRatio = setting.CompressionRatio,
                        Size = bm.Size,
                        CanDisposeBitmap = true
                    };
                }
                
                Save(storageContext);
            }

            return filePath;
        }

        /// <summary>
        /// Converts a Cog record to a bitmap, optionally with a 3D colour stretch over a bounded
        /// range, and saves it as an ImageInfo.
        /// </summary>
        protected string SaveICogRecord(object record, out string errorMessage)
        {
            errorMessage = string.Empty;
            var setting = Setting as AtomSaveImageDemoSetting;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            var cogService = ServiceManager.Instance.GetService<ICogService>();

            if (record == null)
            {
                errorMessage = Translate(SegImageFormatIncorrect) ?? "";
                return string.Empty;
            }

            var iCogRecord = cogService.ObjectToICogRecord(record);
            string filePath = GetFilePath();

            // Ignore blank paths
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                IBitmap bm = null;
                //根据设置自动调整拉伸比例
                if (setting.Is3DStyleSettingEnabled)    //用户需要开启3D模式时，再进行下面操作
                {
                    int startNumber, endNumber;
                    //当设置为每次图片都调整时，将调整值更新到默认的拉开比例值里
                    if (setting.AdaptionMode == ColorRangeSelfAdaptionMode.EveryTime)
                    {
                        //更新拉升比例
                        _cogRecord2GDIContainer.AutomaticadaptationRnage(iCogRecord, out startNumber, out endNumber);
                        // Writing the adapted bounds into the custom values keeps them in the
                        // setting, so later runs and the settings UI see them; in EveryTime mode
                        // they are recomputed on every run.
                        setting.ColorRangeMinValue.CustomValue = startNumber;
                        setting.ColorRangeMaxValue.CustomValue = endNumber;
                        IsRecordRangeAutomaticAdaptation = true;
                    }
                    else if (setting.AdaptionMode == ColorRangeSelfAdaptionMode.OnlyFirst)
                    {
                        //只有当第一次时需要更新
                        if (!IsRecordRangeAutomaticAdaptation)
                        {
                            //更新拉升比例
                            _cogRecord2GDIContainer.AutomaticadaptationRnage(iCogRecord, out startNumber, out endNumber);
                            setting.ColorRangeMinValue.CustomValue = startNumber;
                            setting.ColorRangeMaxValue.CustomValue = endNumber;
                            IsRecordRangeAutomaticAdaptation = true;
                        }
                    }
                    // Bounds are read back through GetReferencedData, so in reference mode the
                    // referenced values are used, not the custom values just written.
                    int minNumber = (int)setting.GetReferencedData(setting.ColorRangeMinValue);
                    int maxNumber = (int)setting.GetReferencedData(setting.ColorRangeMaxValue);
                    // Clamps the minimum into 0..65535: a referenced -5 becomes 0 for this
                    // conversion, while a custom value is also reset to 0 in the setting.
                    if (minNumber < 0 || minNumber > 65535)
                    {
                        //对数值修正范围
                        if (!setting.ColorRangeMinValue.IsReferenceMode)
                        {
                            setting.ColorRangeMinValue.CustomValue = 0;
                        }

                        minNumber = 0;
                    }
                    // Clamps the maximum the same way: 70000 becomes 65535. Only the order within
                    // the range is left unchecked here; min above max passes through as is.
                    if (maxNumber > 65535 || maxNumber < 0)
                    {
                        //对数值修正范围;
                        if (!setting.ColorRangeMaxValue.IsReferenceMode)
                        {
                            setting.ColorRangeMaxValue.CustomValue = 65535;
                        }

                        maxNumber = 65535;
                    }
                    // The true flag asks for the stretched style with the clamped bounds; the else
                    // branch converts plainly over the full 0..65535 range.
                    bm = _cogRecord2GDIContainer.ConvertToBitmap(iCogRecord, setting.Mode, setting.Width, setting.Height, true, minNumber, maxNumber);
                }
                else
                {
                    bm = _cogRecord2GDIContainer.ConvertToBitmap(iCogRecord, setting.Mode, setting.Width, setting.Height, false, 0, 65535);
                }

                var imageFormat = ImageFormat.Bmp;
                if (setting.Format == ".jpg")
                {
                    imageFormat = ImageFormat.Jpg;
                }

                var storageContext = new ImageInfo
                {
                    FilePath = filePath,
                    ImageFormat = imageFormat,
                    Bitmap = bm,
                    CompressionRatio = setting.CompressionRatio,
                    Size = bm.Size,
                    CanDisposeBitmap = true
                };
                // The converted bitmap is new, so the storage service may dispose it.
                Save(storageContext);
            }

            return filePath;
        }

        /// <summary>
        /// Saves a VP record through its GDI container, always without 3D styling and over the full
        /// 0..65535 range.
        /// </summary>
        protected string SaveIVPRecord(IVPRecord record, out string errorMessage)
        {
            errorMessage = string.Empty;
            var setting = Setting as AtomSaveImageDemoSetting;

            //目前IVPRecord无3D模式，如果实现也可参照SaveICogRecord()方法
            string filePath = GetFilePath();

            // Ignore blank paths
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // Conversion happens only after a non-blank path is found, so no bitmap is made
                // when nothing will be saved.
                var bm = _vpRecord2GDIContainer.ConvertToBitmap(record, setting.Mode, setting.Width, setting.Height, false, 0, 65535);
                var imageFormat = ImageFormat.Bmp;
                if (setting.Format == ".jpg")
                {
                    imageFormat = ImageFormat.Jpg;
                }

                var storageContext = new ImageInfo
                {
                    FilePath = filePath,
                    ImageFormat = imageFormat,
                    Bitmap = bm,
                    CompressionRatio = setting.CompressionRatio,
                    Size = bm.Size,
                    CanDisposeBitmap = true
                };
                Save(storageContext);
            }

            return filePath;
        }

        /// <summary>
        /// Stamps the atom on the context and asks the storage service to save, synchronously only
        /// when the setting says Sync; the last argument is always false here.
        /// </summary>
        protected void Save(IStorageContext storageContext)
        {
            var setting = Setting as AtomSaveImageDemoSetting;
            StorageModeType storageMode = setting.StorageModeType;

            storageContext.Atom = this;
            StorageService.Save(storageContext, storageMode == StorageModeType.Sync, false);

            //暂时解决如果采取异步保存时，一直点击run的情况
            if (storageMode != StorageModeType.Sync && AsynStorageDeplayTimeMs > 0)
            {
                // In async mode this blocks the calling thread for the configured delay after
                // queuing each save.
                Thread.Sleep(AsynStorageDeplayTimeMs);
            }
        }

        /// <summary>
        /// Gets the full path of the picture file
        /// </summary>
        protected string GetFilePath()
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            var setting = Setting as AtomSaveImageDemoSetting;
            // Stays empty unless a save mode and result pick a folder, which makes every caller
            // skip saving.
            string path = string.Empty;

            // The configured name is used in Manual mode. Date mode replaces it.
            string fileName = setting.GetReferencedData<string>(setting.FileName);
            // Date mode builds the name from local time, defaulting to a 17-digit pattern down to
            // milliseconds; two saves in the same millisecond get the same name.
            if (setting.FileNameMode == FileNameMode.Date)
            {
                var dateFormat = setting.DateFormat;
                if (string.IsNullOrEmpty(dateFormat))
                {
                    dateFormat = "yyyyMMddHHmmssfff";
                }

                fileName = DateTime.Now.ToString(dateFormat);
            }

            // In All mode the folder is used as given; GetPath is applied once, below.
            if (setting.SaveMode == SaveMode.All)
            {
                // Save-all mode ignores the OK/NG result and always uses one folder.
                path = setting.GetReferencedData<string>(setting.AllFolder) ?? string.Empty;
            }
            else
            {
                // Result picks OK or NG, and each folder is used only if its save flag is on; a
                // true result with SaveOK off leaves path empty, so nothing is saved.
                var result = setting.GetReferencedData<bool>(setting.Result);
                var saveOK = setting.GetReferencedData<bool>(setting.SaveOK);
                var saveNG = setting.GetReferencedData<bool>(setting.SaveNG);

                if (result && saveOK)
                {
                    path = setting.GetReferencedData<string>(setting.OKFolder) ?? string.Empty;
                    path = FilePathHelper.GetPath(path);
                }
                else if (!result && saveNG)
                {
                    path = setting.GetReferencedData<string>(setting.NGFolder) ?? string.Empty;
                    path = FilePathHelper.GetPath(path);
                }
            }

            // If you save the path, create a new folder
            if (!string.IsNullOrWhiteSpace(path))
            {
                // Normalises the folder and creates it on demand, so a missing directory never
                // fails the save.
                path = FilePathHelper.GetPath(path);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The extension comes straight from Format: folder img, name part1 and Format
                // ".jpg" give img\part1.jpg on Windows.
                return Path.Combine(path, fileName + setting.Format);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds the full key, so "ImageNotConfig" is looked up as
        /// "Atom.SaveImage.ImageNotConfig".
        /// </summary>
        protected override string Translate(string content)
        {
            return TranslateHelper.Translate("Atom." + "SaveImage" + "." + content);
        }

        /// <summary>
        /// Collects every configuration problem as a build message and keeps going, so one call
        /// reports all errors instead of only the first.
        /// </summary>
        public override bool Validate()
        {
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            var success = base.Validate();
            var typedSetting = Setting as AtomSaveImageDemoSetting;
            // An image reference is always required, whatever the save mode.
            if (!typedSetting.ContainsReference(typedSetting.Image))
            {
                string errorMsg = Translate("ImageNotConfig");
                AppendBuildMessage("0003", errorMsg, InfoType.Error);
                success = false;
            }

            // A file name is needed only in Manual mode. Date mode builds its own.
            if (typedSetting.FileNameMode == FileNameMode.Manual && !typedSetting.ValidateRefItem(typedSetting.FileName))
            {
                string errorMsg = Translate("FileNameNotConfig");
                AppendBuildMessage("0003", errorMsg, InfoType.Error);
                success = false;
            }

            //验证模式设置项中的最大值和最小值参数是否已配置
            if (cogService != null)
            {
                // Range bounds are checked only when the image refers to a Cog range type and 3D
                // styling is on; without the Cog service this check is skipped.
                var refType = typedSetting.GetReferencedType(typedSetting.Image);
                if(cogService.IsICogRange(refType) && typedSetting.Is3DStyleSettingEnabled)//用户启动3D模式后，再检查变量是否配置。
                {
                    if (!typedSetting.ValidateRefItem(typedSetting.ColorRangeMinValue))
                    {
                        string errorMsg = Translate("ColorRangeMinValueNotConfig");
                        AppendBuildMessage("0003", errorMsg, InfoType.Error);
                        success = false;
                    }
                    if (!typedSetting.ValidateRefItem(typedSetting.ColorRangeMaxValue))
                    {
                        string errorMsg = Translate("ColorRangeMaxValueNotConfig");
                        AppendBuildMessage("0003", errorMsg, InfoType.Error);
                        success = false;
                    }
                }
            }
            return success;
        }

        public override IAtom Clone()
        {
            // The fresh instance runs the constructor, so the clone gets its own conversion
            // containers before DoClone fills it from this atom.
            var AtomSaveImgDemo = new AtomSaveImageDemo();
            DoClone(AtomSaveImgDemo);
            return AtomSaveImgDemo;
        }

        protected override void CreateSetting()
        {
            // Save routines cast Setting to this type, so they rely on this creating the setting.
            Setting = new AtomSaveImageDemoSetting();
        }

        /// <summary>
        /// Resolves the input, dispatches on its runtime type, and turns a non-empty error message
        /// into an error status; otherwise the path, possibly empty, becomes the output.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            AtomSaveImageDemoSetting typedSetting = Setting as AtomSaveImageDemoSetting;
            object inputImage = typedSetting.GetReferencedData(typedSetting.Image);
            // A missing input fails the run with code 0001 before any type check.
            if (inputImage == null)
            {
                SetErrorInfo("0001", Translate("InputDataIsNull") ?? "");
                return AtomStatus.Error;
            }

            var cogService = ServiceManager.Instance.GetService<ICogService>();
            string error = string.Empty;
            string path = string.Empty;
            // Plain bitmaps are saved without disposal because the input data still owns them.
            if (inputImage is IBitmap bitmap)
            {
                path = SaveBitmap(bitmap, false, out error);
            }
            else if (inputImage is IVPImage vpImage)
            {
                path = SaveVPImage(vpImage, out error);
            }
            else if (inputImage is IVPRecord)
            {
                path = SaveIVPRecord((IVPRecord)inputImage, out error);
            }
            else if (cogService != null)
            {
                if (cogService.IsICogImage(inputImage.GetType()))
                {
                    path = SaveICogImage(inputImage, out error);
                }
                else if (cogService.IsICogRecord(inputImage.GetType()))
                {
                    path = SaveICogRecord(inputImage, out error);
                }
            }

            // Save-stage failures use code 0002, separate from the missing-input code 0001.
            if (!string.IsNullOrWhiteSpace(error))
            {
                SetErrorInfo("0002", error);
                return AtomStatus.Error;
            }

            // The saved path is published only on success.
            OutputItems.SetValueByName(SegFilePath, path);
            return AtomStatus.Finish;
        }

        /// <summary>
        /// 对Record进行一次自适应拉升比例调整工作（外部UI调用）
        /// </summary>
        public void AutomaticadaptationRnage(IICogRecord record)
        {
            _cogRecord2GDIContainer.AutomaticadaptationRnage(record, out _, out _);
        }




        /// <summary>
        /// The null-conditional calls cover containers the constructor skipped when a service or
        /// the file-tool flag was absent.
        /// </summary>
        public void Dispose()
        {
            _cogImageFileToolContainer?.Dispose();
            _cogRecord2GDIContainer?.Dispose();
        }
       
    }
}

/*
 * Acquires one image per run for a procedure atom from one of four sources, chosen by the
 * settings' snap mode: a camera, a single image file, the next image in a folder, or the next
 * record of an image database file. Derived classes supply the settings object uv and the
 * ReturnImage callback, then call SnapFromCamera, LoadFromFile, LoadFromFolder or LoadFromIDB. A
 * missing camera, path or file is reported through an out error message with a null result. Folder
 * and database modes share _currentIndex and _nextIndex, which advance and wrap on each read and
 * can be overridden through SetNextIndex. Validate checks the configuration for the selected mode,
 * and OnDeleted and Dispose close the open database and empty the image cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// 抓图原子
    /// </summary>
    public abstract class AtomSnap : AtomHaveDeviceBase, IAtomSnap, IInwardSearch
    {
        /// <summary>
        /// 输出项图像
        /// </summary>
        public const string SegOutputImage = "Image";

        /// <summary>
        /// 输出项文件路径
        /// </summary>
        protected const string SegOutputFilePath = "FilePath";

        /// <summary>
        /// 输出项信息
        /// </summary>
        protected const string SegOutputInfo = "Info";

        /// <summary>
        /// 输出项抓图时间
        /// </summary>
        protected const string SegOutputSnapImageTime = "SnapImageTime";

        /// <summary>
        /// Output names for the image size and the database record comment; each one's display name
        /// is a private constant further down.
        /// </summary>
        protected const string SegOutputImageWidth = "ImageWidth";
        protected const string SegOutputImageHeight = "ImageHeight";
        protected const string SegOutputIDBComment = "IDBComment";

        protected const string SegOutputCounterCurrentValue = "CounterCurrentValue";
        protected const string SegOutputSnapMode = "SnapMode";

        protected const string SegOutputImageDisplayName = "Image";
        /// <summary>
        /// Assigned once by the static constructor. When true, SetDefaultOutputItems adds the two
        /// hash code outputs and SetoutputHashCode fills the cache one.
        /// </summary>
        protected static readonly bool IsAtomSnapOutputImageHashCode = false;

        protected const string SegCacheImageHashCode = "CacheImageHashCode";

        protected const string SegOutputImageHashCode = "OutputImageHashCode";

        private const string SegOutputFilePathDisplayName = "File Path";
        private const string SegOutputInfoDisplayName = "Info";
        private const string SegOutputSnapImageTimeDisplayName = "Snap Image Time";
        private const string SegOutputImageWidthDisplayName = "Image Width";
        private const string SegOutputImageHeightDisplayName = "Image Height";
        private const string SegOutputIDBCommentDisplayName = "IDB Comment";
        private const string SegOutputCounterCurrentValueDisplayName = "Counter Current Value";
        private const string SegOutputSnapModeDisplayName = "Snap Mode";

        private const string SegCacheImageHashCodeDisplayName = "Cache Image HashCode";

        private const string SegOutputImageHashCodeDisplayName = "Output Image HashCode";

        /// <summary>
        /// 当前索引
        /// </summary>
        private int _currentIndex;

        /// <summary>
        /// 下一次索引
        /// </summary>
        private int _nextIndex;

        /// <summary>
        /// Image database kept open between runs in IDB mode. It is reopened only when the resolved
        /// path changes, and OnDeleted closes it.
        /// </summary>
        private ICDB _cdb;

        /// <summary>
        /// Folder and search pattern used by the previous successful folder read. A change in
        /// either restarts the folder sequence at the first file.
        /// </summary>
        private string _lastFolder = string.Empty;
        private string _lastSearchPattern = string.Empty;

        /// <summary>
        /// Read per instance in the constructor. _images is created only when _isSnapCacheImage is
        /// true, so every use of the queue must test that flag first.
        /// </summary>
        protected bool _isSnapCacheImage;
        protected bool _useMemoryPool;
        private int _snapMaxCacheImages;
        protected ImageQueueFixedLength _images;

        /// <summary>
        /// 参数
        /// </summary>
        protected AtomSnapSetting uv;

        /// <summary>
        /// Runs once before the first instance is created, so a change to this setting takes effect
        /// only when the process starts again.
        /// </summary>
        static AtomSnap()
        {
            IsAtomSnapOutputImageHashCode = ResourceManager.GetValue<bool>("FactoryDebug", "IsAtomSnapOutputImageHashCode", false);
        }

        public AtomSnap()
        {
            _isSnapCacheImage = ResourceManager.AppSettings("FactoryDebug", "IsSnapCacheImage", "0") == "1";

            // bool.Parse accepts only "true" or "false", in any letter case, so any other value in
            // this setting throws a FormatException during construction.
            _useMemoryPool = bool.Parse(ResourceManager.AppSettings("ImageMemoryPool", "UseMemoryPool", "false"));
            _snapMaxCacheImages = ResourceManager.GetValue<int>("FactoryDebug", "SnapMaxCacheImages", 3);
            // The cache queue is sized by SnapMaxCacheImages, which is 3 when unset, and is given
            // the abstract ReturnImage as its callback.
            if (_isSnapCacheImage)
            {
                _images = new ImageQueueFixedLength(_snapMaxCacheImages, ReturnImage);
            }
        }

        /// <summary>
        /// Index of the last image read in folder or database mode, which is also the counter
        /// output. NextIndex is the index the next read will try.
        /// </summary>
        public int CurrentIndex { get { return _currentIndex; } }

        public int NextIndex { get { return _nextIndex; } }

        /// <summary>
        /// 设置默认输出项
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // The base outputs are added first. Each item here is registered by name, and the rest
            // of the code sets values through these same names.
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputFilePath, true, typeof(string), SegOutputFilePathDisplayName);
            AddOutputItem(SegOutputInfo, true, typeof(string), SegOutputInfoDisplayName);
            AddOutputItem(SegOutputSnapImageTime, true, typeof(string), SegOutputSnapImageTimeDisplayName);
            AddOutputItem(SegOutputImageWidth, true, typeof(int), SegOutputImageWidthDisplayName);
            AddOutputItem(SegOutputImageHeight, true, typeof(int), SegOutputImageHeightDisplayName);
            AddOutputItem(SegOutputIDBComment, true, typeof(string), SegOutputIDBCommentDisplayName);
            AddOutputItem(SegOutputCounterCurrentValue, true, typeof(int), SegOutputCounterCurrentValueDisplayName);
            AddOutputItem(SegOutputSnapMode, true, typeof(string), SegOutputSnapModeDisplayName);

            // The hash code outputs exist only when the debug flag is set. This matches the early
            // return in SetoutputHashCode.
            if (IsAtomSnapOutputImageHashCode)
            {
                AddOutputItem(SegCacheImageHashCode, true, typeof(string), SegCacheImageHashCodeDisplayName);
                AddOutputItem(SegOutputImageHashCode, true, typeof(string), SegOutputImageHashCodeDisplayName);
            }
        }

        /// <summary>
        /// 从相机抓图
        /// </summary>
        protected virtual IImageData SnapFromCamera(out string errorMessage, out string info, out int counterCurrent, out double snapTime)
        {
            errorMessage = string.Empty;
            info = string.Empty;
            counterCurrent = 0;
            snapTime = 0;
            ICamera camera = null;
            // The device is looked up by id on every call. A device that exists but is not a
            // camera also gives null here, which leads to the CameraNotFound message.
            camera = ServiceManager.Instance.GetService<IDeviceService>()[uv.CameraId] as ICamera;
            if (camera == null)
            {
                errorMessage = Translate("CameraNotFound") + ": " + uv.CameraId;
                return null;
            }

            // Locking the camera instance serializes the read-trigger-mode-then-snap sequence with
            // any other caller that locks the same object.
            lock (camera)
            {
                // info is read from the camera before the trigger check, so it is returned even
                // when a later step fails.
                camera.Visitor.GetParamValue(DeviceParameterEnum.CamInfo, out info);
                var visitor = camera.Visitor;
                ParamResultEnum result = ParamResultEnum.Success;
                //读取触发模式
                result = visitor.GetParamValue(DeviceParameterEnum.HardTrigger, out object objTriggerMode);
                if (result != ParamResultEnum.Success)
                {
                    errorMessage = string.Format("{0}:{1}", Translate("GetTriggerModeFailed"), result);
                    return null;
                }

                // A negative timeout is clamped to zero. The int and uint casts below then
                // truncate it, so 1500.7 becomes 1500.
                double timeout = Math.Max(0, Convert.ToDouble(uv.GetReferencedData(uv.Timeout)));
                // In hard trigger mode the image is fetched through the visitor, with the snap
                // index and timeout packed into an int array. Otherwise the camera is asked for a
                // software snap.
                if ((bool)objTriggerMode)
                {
                    int snapIndex = uv.GetReferencedData<int>(uv.SnapIndex);
                    // The counter output reports the requested snap index even when the fetch then
                    // fails.
                    counterCurrent = snapIndex;
                    long start = DateTime.Now.Ticks;
                    result = visitor.GetParamValue(DeviceParameterEnum.SnapData, new int[] { snapIndex, (int)timeout }, out object image);
                    // DateTime ticks are 100 ns, so dividing by 10000.0 gives milliseconds:
                    // 25,000,000 ticks give 2500 ms. Only the fetch itself is timed.
                    snapTime = (DateTime.Now.Ticks - start) / 10000.0;
                    if (result == ParamResultEnum.Success)
                    {
                        var imgdata = image as IImageData;
                        if (imgdata.IsSuccess) return imgdata;
                        errorMessage = Translate("ImageDataError") + ":" + imgdata.ErrorMsg;
                        return null;
                    }
                    errorMessage = string.Format("{0}:{1}", Translate("GetHardTriggerImageFailed"), result);
                    return null;
                }
                else
                {
                    long start = DateTime.Now.Ticks;
                    var ret = camera.Snap((uint)timeout);
                    snapTime = (DateTime.Now.Ticks - start) / 10000.0;
                    if (ret.IsSuccess) return ret;
                    errorMessage = Translate("ImageDataError") + ":" + ret.ErrorMsg;
                    return null;
                }
            }
        }

        /// <summary>
        /// These conversion helpers look up the image or vision service on each call and leave the
        /// conversion to that service.
        /// </summary>
        protected IBitmap ImageDataToBitmap(IImageData imageData)
        {
            return ServiceManager.Instance.GetService<IImageService>().ImageDataToBitmap(imageData);
        }

        protected IICogImage ImageDataToICogImage(IImageData imageData)
        {
            return ServiceManager.Instance.GetService<ICogService>().ImageDataToICogImage(imageData);
        }

        protected IVPImage ImageDataToIVPImage(IImageData imageData)
        {
            return ServiceManager.Instance.GetService<IImageService>().ImageDataToVPImage(imageData);
        }

        /// <summary>
        /// The path is made absolute and checked for existence before loading. A missing file
        /// yields a null image and the FileNotExist message, with snapTime left at 0. The counter
        /// output stays 0 because a single file has no sequence.
        /// </summary>
        protected IBitmap LoadFromFile(out string filePath, out string errorMessage, out string info, out int counterCurrent, out double snapTime)
        {
            filePath = string.Empty;
            errorMessage = string.Empty;
            info = string.Empty;
            counterCurrent = 0;
            snapTime = 0;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            filePath = uv.GetReferencedData<string>(uv.FilePath);
            // A null reference value is treated as empty, which then resolves to the ZALNOVIO folder
            // itself and fails the existence check.
            filePath = filePath ?? string.Empty;
            // A path with no drive colon is taken as relative to the ZALNOVIO folder. Example:
            // "img\\a.bmp" becomes ZalnovioFolder\img\a.bmp.
            if (!filePath.Contains(":"))
            {
                filePath = Path.Combine(zalnovioService.ZalnovioFolder, filePath);
            }
            if (!File.Exists(filePath))
            {
                errorMessage = Translate("FileNotExist") + ":" + filePath;
                return null;
            }
            info = filePath;
            var imageService = ServiceManager.Instance.GetService<IImageService>();
            long start = DateTime.Now.Ticks;
            var image = imageService.LoadBitmapFromFile(filePath);
            snapTime = (DateTime.Now.Ticks - start) / 10000.0;
            // The watermark is drawn after the timing ends, so its cost is not part of snapTime.
            if (uv.NeedWaterMark)
            {
                image = ServiceManager.Instance.GetService<IImageService>().DrawNotCameraText(image, uv.WaterMarkRatio);
            }
            return image;
        }

        /// <summary>
        /// Reads one image per call from the folder, in the order GetFolderFiles produces, and
        /// moves the shared index on with wraparound.
        /// </summary>
        protected IBitmap LoadFromFolder(out string filePath, out string errorMessage, out string info, out int counterCurrent, out double snapTime)
        {
            filePath = string.Empty;
            errorMessage = string.Empty;
            info = string.Empty;
            counterCurrent = 0;
            snapTime = 0;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            var folder = uv.GetReferencedData<string>(uv.Folder);
            // Null and relative folder values are handled the same way as in LoadFromFile.
            folder = folder ?? string.Empty;
            if (!folder.Contains(":"))
            {
                folder = Path.Combine(zalnovioService.ZalnovioFolder, folder);
            }
            if (!Directory.Exists(folder))
            {
                errorMessage = Translate("FolderNotExist") + ":" + folder;
                return null;
            }

            // The file list is rebuilt on every call, so files added or removed between runs
            // change which file a given index points to.
            var files = GetFolderFiles(folder);
            if (files.Count == 0)
            {
                errorMessage = Translate("FolderHasNoImageFile") + ":" + folder;
                return null;
            }

            var imageService = ServiceManager.Instance.GetService<IImageService>();

            // The reset applies only once a previous folder read has been recorded, so the first
            // read keeps any index set earlier through SetNextIndex. Because && binds tighter than
            // ||, a change of either folder or pattern triggers the reset.
            if (!string.IsNullOrWhiteSpace(_lastFolder) && _lastFolder != folder
                || !string.IsNullOrWhiteSpace(_lastSearchPattern) && _lastSearchPattern != uv.SearchPattern)
            {
                _nextIndex = 0;
            }

            // An index past the end is clamped to the last file, not wrapped. With 3 files and a
            // next index of 5, the third file (index 2) is read.
            _nextIndex = Math.Min(files.Count - 1, _nextIndex);
            filePath = files[_nextIndex];
            info = filePath;
            long start = DateTime.Now.Ticks;
            var image = imageService.LoadBitmapFromFile(files[_nextIndex]);
            snapTime = (DateTime.Now.Ticks - start) / 10000.0;

            // Worked case with 3 files: reading index 2 sets current to 2, and next becomes 3 and
            // wraps to 0. The following call therefore reads the first file again.
            _currentIndex = _nextIndex;
            _nextIndex++;
            if (_nextIndex >= files.Count)
            {
                _nextIndex = 0;
            }
            counterCurrent = _currentIndex;
            if (uv.NeedWaterMark)
            {
                image = ServiceManager.Instance.GetService<IImageService>().DrawNotCameraText(image, uv.WaterMarkRatio);
            }
            // The folder and pattern are recorded only after the image has loaded, so an early
            // failure does not count as the previous read.
            _lastFolder = folder;
            _lastSearchPattern = uv.SearchPattern;
            return image;
        }

        /// <summary>
        /// 将图像归还到内存池
        /// </summary>
        protected abstract void ReturnImage(DALMELIO.Core.IImage image);

        /// <summary>
        /// 获取目录下文件
        /// </summary>
        public List<string> GetFolderFiles(string folder)
        {
            // GetFiles searches only this folder, not its subfolders, using the configured
            // pattern. The results are then filtered to supported image extensions and ordered by
            // the sort mode.
            DirectoryInfo dBInfo = new DirectoryInfo(folder);
            List<string> filesList = null;

            switch (uv.SortMode)
            {
                // The date modes order files by creation time, not by last write time.
                case FileSortMode.DateDescending:
                    filesList = dBInfo.GetFiles(uv.SearchPattern).Where(c => IsExtensionSupport(c.Extension)).OrderByDescending(c => c.CreationTime).Select(c => c.FullName).ToList();
                    break;

                case FileSortMode.DateAscending:
                    filesList = dBInfo.GetFiles(uv.SearchPattern).Where(c => IsExtensionSupport(c.Extension)).OrderBy(c => c.CreationTime).Select(c => c.FullName).ToList();
                    break;

                case FileSortMode.FileNameAscending:
                    var arrList = dBInfo.GetFiles(uv.SearchPattern).Where(c => IsExtensionSupport(c.Extension)).ToList();
                    // StrCmpLogicalW treats runs of digits as numbers, so "img2.bmp" sorts before
                    // "img10.bmp".
                    arrList.Sort((a, b) => StrCmpLogicalW(a.Name, b.Name));
                    filesList = arrList.Select(x => x.FullName).ToList();
                    break;

                case FileSortMode.FileNameDescending:
                    var descList = dBInfo.GetFiles(uv.SearchPattern).Where(c => IsExtensionSupport(c.Extension)).ToList();
                    // Swapping the arguments reverses the natural order.
                    descList.Sort((a, b) => StrCmpLogicalW(b.Name, a.Name));
                    filesList = descList.Select(x => x.FullName).ToList();
                    break;
            }

            return filesList;
        }

        /// <summary>
        /// Windows shell function for natural string comparison. It returns a negative, zero or
        /// positive value, as the Sort comparison expects.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(String psz1, String psz2);

        /// <summary>
        /// Reads one record per call from an image database file. It reuses the open database
        /// between calls and shares the index sequence with folder mode.
        /// </summary>
        protected IICogImage LoadFromIDB(out string errorMessage, out string info, out string idbComment, out int counterCurrent, out double snapTime)
        {
            errorMessage = string.Empty;
            info = string.Empty;
            idbComment = string.Empty;
            counterCurrent = 0;
            snapTime = 0;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            string filePath = uv.GetReferencedData<string>(uv.IDBFilePath);
            filePath = filePath ?? string.Empty;
            if (!filePath.Contains(":"))
            {
                filePath = Path.Combine(zalnovioService.ZalnovioFolder, filePath);
            }
            if (!File.Exists(filePath))
            {
                errorMessage = Translate("FileNotExist") + ":" + filePath;
                return null;
            }
            // Timing starts before the database is opened, so snapTime on the first read, or after
            // a path change, includes the open cost.
            long start = DateTime.Now.Ticks;
            // The open database's file name is compared with the resolved path. A different path
            // closes the previous database before the new file is opened for reading.
            if (_cdb == null || _cdb.FileName != filePath)
            {
                _cdb?.Close();
                _cdb = cogService.CreateCDB();
                _cdb.OpenForRead(filePath);
            }
            // A next index past this database's count, left from a larger database or another
            // mode, restarts at the first record.
            if (_nextIndex >= _cdb.Count)
            {
                _nextIndex = 0;
            }
            var image = _cdb.ReadImage(_nextIndex);
            snapTime = (DateTime.Now.Ticks - start) / 10000.0;
            info = filePath;
            // The record's own comment becomes the IDB comment output.
            idbComment = image.Comment;
            _currentIndex = _nextIndex;
            _nextIndex++;
            if (_nextIndex >= _cdb.Count)
            {
                _nextIndex = 0;
            }
            counterCurrent = _currentIndex;
            // The watermark is applied by converting to a bitmap and back. It is skipped for
            // 16-bit range or gray images, which are returned without it.
            if (uv.NeedWaterMark && !image.Is16RangeOr16Gray)
            {
                var bitmap = cogService.ICogImageToBitmap(image);
                bitmap = ServiceManager.Instance.GetService<IImageService>().DrawNotCameraText(bitmap, uv.WaterMarkRatio);
                image = cogService.BitmapToICogImage(bitmap);
            }
            return image;
        }

        /// <summary>
        /// 翻译
        /// </summary>
        protected override string Translate(string content)
        {
            // All keys of this atom share one prefix, so "CameraNotFound" is looked up as
            // "Atom.Snap.CameraNotFound".
            return TranslateHelper.Translate("Atom.Snap." + content);
        }

        /// <summary>
        /// 进行释放操作
        /// </summary>
        public override void OnDeleted()
        {
            // The database is closed after the base cleanup has run.
            base.OnDeleted();
            _cdb?.Close();
        }

        /// <summary>
        /// Runs OnDeleted, then empties the image cache, testing the same flag that decided whether
        /// the cache was created.
        /// </summary>
        public void Dispose()
        {
            OnDeleted();
            // 清空 Queue 缓存
            if (_isSnapCacheImage)
            {
                _images.DequeueAll();
            }
        }

        /// <summary>
        /// 设置下一次索引
        /// </summary>
        public void SetNextIndex(int nextIndex)
        {
            // No range check is made here. Folder mode clamps a value that is too large to the
            // last file, and database mode restarts it at 0.
            _nextIndex = nextIndex;
        }

        /// <summary>
        /// Receives a FileInfo extension such as ".JPG". Path.GetExtension returns it unchanged,
        /// and ToLower makes the match case-insensitive, so ".JPG" is accepted. Files with no
        /// extension are rejected.
        /// </summary>
        private bool IsExtensionSupport(string extension)
        {
            if (string.IsNullOrWhiteSpace(extension))
            {
                return false;
            }
            return _imageExtensions.Contains(Path.GetExtension(extension).ToLower());
        }

        /// <summary>
        /// Lower-case list of the extensions that folder mode loads. Any other file type in the
        /// folder is ignored.
        /// </summary>
        private static List<string> _imageExtensions = new List<string>()
        {
            ".bmp",
            ".png",
            ".jpg",
            ".jpeg",
        };

        /// <summary>
        /// 校验
        /// </summary>
        public override bool Validate()
        {
            // Each failed check sets result to false but validation carries on, so one call can
            // append several build messages. Only the branch for the selected snap mode runs.
            bool result = base.Validate();
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (uv.SnapMode == SnapMode.Camera)
            {
                var deviceService = ServiceManager.Instance.GetService<IDeviceService>();
                if (string.IsNullOrWhiteSpace(uv.CameraId))
                {
                    var msg = Translate("CameraNotConfig");
                    AppendBuildMessage("0x00410100", null, InfoType.Error);
                    result = false;
                }
                else if (!(deviceService[uv.CameraId] is ICamera))
                {
                    var msg = Translate("CameraNotFound") + ":" + uv.CameraId;
                    AppendBuildMessage("0x00410101", msg, InfoType.Error);
                    result = false;
                }

                // The timeout reference is checked even when the camera check has already failed.
                if (!uv.ValidateRefItem(uv.Timeout))
                {
                    var msg = Translate("TimeoutNotSet");
                    AppendBuildMessage("0x00410102", null, InfoType.Error);
                    result = false;
                }
            }
            else if (uv.SnapMode == SnapMode.File)
            {
                // Existence is checked only for a literal value. A referenced path is resolved at
                // run time and checked then, by LoadFromFile.
                if (!uv.ValidateRefItem(uv.FilePath))
                {
                    var msg = Translate("ImageFileNotConfig");
                    AppendBuildMessage("0x00410103", null, InfoType.Error);
                    result = false;
                }
                else if (!uv.ContainsReference(uv.FilePath))
                {
                    var fileExist = true;
                    var filePath = uv.FilePath.CustomValue;
                    if (string.IsNullOrWhiteSpace(filePath))
                    {
                        fileExist = false;
                    }
                    else
                    {
                        if (!filePath.Contains(":"))
                        {
                            // A relative value is joined to the ZALNOVIO folder before the checks,
                            // as it would be when the image is loaded at run time.
                            filePath = zalnovioService.ZalnovioFolder + "\\" + filePath;
                        }

                        // An invalid path produces only the 0x0041010E message. fileExist stays
                        // true, so the not-exist message is not added as well. An empty value
                        // skips this check and gets the not-exist message.
                        if (!IsValidPath(filePath))
                        {
                            AppendBuildMessage("0x0041010E", null, InfoType.Error);
                            result = false;
                        }
                        else if (!File.Exists(filePath))
                        {
                            fileExist = false;
                        }
                    }
                    if (!fileExist)
                    {
                        var msg = Translate("ImageFileNotExist");
                        AppendBuildMessage("0x00410104", null, InfoType.Error);
                        result = false;
                    }
                }
            }
            else if (uv.SnapMode == SnapMode.Folder)
            {
                // Folder mode follows the same steps as file mode, using Directory.Exists and its
                // own message codes.
                if (!uv.ValidateRefItem(uv.Folder))
                {
                    var msg = Translate("ImageFolderNotConfig");
                    AppendBuildMessage("0x00410105", null, InfoType.Error);
                    result = false;
                }
                else if (!uv.ContainsReference(uv.Folder))
                {
                    var folderExist = true;
                    var folder = uv.Folder.CustomValue;
                    if (string.IsNullOrWhiteSpace(folder))
                    {
                        folderExist = false;
                    }
                    else
                    {
                        if (!folder.Contains(":"))
                        {
                            folder = zalnovioService.ZalnovioFolder + "\\" + folder;
                        }

                        if (!IsValidPath(folder))
                        {
                            AppendBuildMessage("0x0041010E", null, InfoType.Error);
                            result = false;
                        }
                        else if (!Directory.Exists(folder))
                        {
                            folderExist = false;
                        }
                    }
                    if (!folderExist)
                    {
                        var msg = Translate("ImageFolderNotExist");
                        AppendBuildMessage("0x00410106", null, InfoType.Error);
                        result = false;
                    }
                }
            }
            else if (uv.SnapMode == SnapMode.IDB)
            {
                // IDB mode repeats the file checks for the database path, with its own message
                // codes.
                if (!uv.ValidateRefItem(uv.IDBFilePath))
                {
                    var msg = Translate("IDBFileNotConfig");
                    AppendBuildMessage("0x00410107", null, InfoType.Error);
                    result = false;
                }
                else if (!uv.ContainsReference(uv.IDBFilePath))
                {
                    var fileExist = true;
                    var filePath = uv.IDBFilePath.CustomValue;
                    if (string.IsNullOrWhiteSpace(filePath))
                    {
                        fileExist = false;
                    }
                    else
                    {
                        if (!filePath.Contains(":"))
                        {
                            filePath = zalnovioService.ZalnovioFolder + "\\" + filePath;
                        }

                        if (!IsValidPath(filePath))
                        {
                            AppendBuildMessage("0x0041010E", null, InfoType.Error);
                            result = false;
                        }
                        else if (!File.Exists(filePath))
                        {
                            fileExist = false;
                        }
                    }
                    if (!fileExist)
                    {
                        var msg = Translate("IDBFileNotExist");
                        AppendBuildMessage("0x00410108", null, InfoType.Error);
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the hash codes of the image and of its Control as "a,b" into the cache hash
        /// output, or "0,0" when there is no successful image. Nothing is written unless the debug
        /// flag is set.
        /// </summary>
        protected void SetoutputHashCode(IImageData imageData)
        {
            if (!IsAtomSnapOutputImageHashCode)
            {
                return;
            }

            if (imageData == null || !imageData.IsSuccess)
            {
                OutputItems.SetValueByName(SegCacheImageHashCode, "0,0");
            }
            else
            {
                OutputItems.SetValueByName(SegCacheImageHashCode, string.Format("{0},{1}", imageData?.GetHashCode(), imageData?.Control?.GetHashCode()));
            }
        }

        /// <summary>
        /// Only camera mode depends on a device, so file, folder and database modes skip the device
        /// status check.
        /// </summary>
        protected override bool NeedChechDeviceStatus()
        {
            return uv.SnapMode == SnapMode.Camera;
        }

        /// <summary>
        /// Rejects only empty values and the characters Path.GetInvalidPathChars lists. Callers
        /// check existence separately.
        /// </summary>
        public static bool IsValidPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            char[] invalidChars = Path.GetInvalidPathChars().ToArray();

            if (path.IndexOfAny(invalidChars) >= 0)
            {
                return false;
            }

            return true;
        }
    }
}

/*
 * Backs the image-acquisition preview by keeping three separate image lists: camera snaps, images
 * loaded from files or a folder, and images read from an IDB file. ImageCollection exposes
 * whichever list matches SnapMode and switches when the mode changes. Images arrive through the
 * AddSnapResult overloads, UpdateFile, UpdateFolder and UpdateIdb. What is shown is chosen through
 * SelectImage, ShowIdbSnapResult or MarkAsCurrentImage, and SelectImage also updates CurrentImage.
 * Previous and Next move SelectImageIndex around the active list with wraparound, while each
 * image's IsCurrent and IsNext flags mark the shown and the upcoming image.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Lets a caller customise how the image chosen as next is shown; SetAsNextImage raises it
    /// before updating the internal IsNext flags.
    /// </summary>
    public delegate void SetNextImageDelegate(ImageViewModelBase imageViewModel);

    public class AcqPreviewViewModel : ViewModel
    {
        #region 字段
        /// <summary>
        /// -1 means no image is selected.
        /// </summary>
        private int _selectImageIndex = -1;
        private SnapMode _snapMode;
        /// <summary>
        /// Guards the three lists and _fileCache. The Previous/Next and marking methods take it
        /// too, so their index arithmetic sees a stable count.
        /// </summary>
        private readonly object _collectionLock = new object();

        /// <summary>
        /// 存放图像采集的图片结果
        /// </summary>
        private ObservableCollection<ImageViewModelBase> _snapImages = new ObservableCollection<ImageViewModelBase>();

        /// <summary>
        /// 文件图片采集结果
        /// </summary>
        private ObservableCollection<ImageViewModelBase> _fileImages = new ObservableCollection<ImageViewModelBase>();

        /// <summary>
        /// 我们在界面上直接显示的FileImage集合，减少重复文件加载
        /// </summary>
        private Dictionary<string, ImageViewModelBase> _fileCache = new Dictionary<string, ImageViewModelBase>();

        /// <summary>
        /// 从Idb批量读取的图片
        /// </summary>
        private ObservableCollection<ImageViewModelBase> _idbImages = new ObservableCollection<ImageViewModelBase>();
        private ObservableCollection<ImageViewModelBase> _imageCollection;
        private ImageViewModelBase _currentImage;
        private ImageViewModelBase _selectImage;
        string _pixelInfo = string.Empty;
        string _mousePos = string.Empty;



        #endregion

        /// <summary>
        /// Upper bound on _fileImages when files are added one at a time through
        /// AddSnapResult(string). It is 1 in File or Camera mode and 8 otherwise. Past
        /// this bound the oldest entries are dropped.
        /// </summary>
        public int CacheImageCount
        {
            get
            {
                if (SnapMode == SnapMode.File || SnapMode == SnapMode.Camera)
                {
                    return 1;
                }
                else
                {
                    return 8;
                }
            }
        }

        public event SetNextImageDelegate SetNextImage;

        public SnapMode SnapMode
        {
            get
            {
                return _snapMode;
            }
            set
            {
                if (_snapMode != value)
                {
                    _snapMode = value;
                    RaisePropertyChanged(nameof(SnapMode));

                    // Changing the mode swaps the list the view binds to; each list keeps its
                    // contents across mode changes.
                    ImageCollection = GetImageCollection(value);
                }
            }
        }

        public ImageViewModelBase CurrentImage
        {
            get
            {
                return _currentImage;
            }

            set
            {
                _currentImage = value;
                RaisePropertyChanged(nameof(CurrentImage));
            }
        }

        public ObservableCollection<ImageViewModelBase> ImageCollection
        {
            get
            {
                // Resolved lazily from the current mode on first read. It stays null when the mode
                // maps to no list, and in that case it is recomputed on the next read.
                return _imageCollection = _imageCollection ?? GetImageCollection(SnapMode);
            }

            private set
            {
                _imageCollection = value;
                RaisePropertyChanged(nameof(ImageCollection));
            }
        }

        public int SelectImageIndex
        {
            get
            {
                return _selectImageIndex;
            }

            set
            {
                if (_selectImageIndex != value)
                {
                    _selectImageIndex = value;
                    RaisePropertyChanged(nameof(SelectImageIndex));
                }
            }
        }

        public ImageViewModelBase SelectImage
        {
            get
            {
                return _selectImage;
            }
            set
            {
                _selectImage = value;
                RaisePropertyChanged(nameof(SelectImage));
                // Setting the selection also sets CurrentImage, so SelectImage is the usual way to
                // change what is displayed. Both properties raise notifications even when the
                // value is unchanged.
                CurrentImage = value;
            }
        }

        /// <summary>
        /// 鼠标指向位置的亮度值或者RGB值
        /// </summary>
        public string PixelInfo
        {
            get { return _pixelInfo; }
            set
            {
                if (_pixelInfo != value)
                {
                    _pixelInfo = value;
                    RaisePropertyChanged(nameof(PixelInfo));
                }
            }
        }

        /// <summary>
        /// 鼠标的位置
        /// </summary>
        public string MousePos
        {
            get { return _mousePos; }
            set
            {
                if (_mousePos != value)
                {
                    _mousePos = value;
                    RaisePropertyChanged(nameof(MousePos));
                }
            }
        }

        public ICommand PreviousCommand { get; private set; }
        public ICommand NextCommand { get; private set; }
        public ICommand SetAsNextCommand { get; private set; }
        public AcqPreviewViewModel()
        {
            // Only Previous and Next get commands here.
            this.PreviousCommand = new ButtonCommand("Previous", OnPreviousCommandExecuted);
            this.NextCommand = new ButtonCommand("Next", OnNextCommandExecuted);
        }

        public void EnableCollectionSynchronization()
        {
        }

        public void DisableCollectionSynchronization()
        {
        }

        public CogImageViewModel AddSnapResult(IICogImage cogImage)
        {
            // Wraps the Cog image, makes the wrapper current and selected, and returns it so the
            // caller can keep it.
            var imageVm = new CogImageViewModel(cogImage);
            AddSnapResult(imageVm);
            return imageVm;
        }

        public BmpImageViewModel AddSnapResult(IBitmap bmp)
        {
            var imageVm = new BmpImageViewModel(bmp);
            AddSnapResult(imageVm);
            return imageVm;
        }

        public void AddSnapResult(ImageViewModelBase imageVM)
        {
            lock (_collectionLock)
            {
            }

            CurrentImage = imageVM;
            SelectImage = imageVM;
        }

        public void ClearFolderFileCache()
        {
            lock (_collectionLock)
            {
                // Empties both the path cache and the file list, so the next file add creates
                // fresh view models.
                _fileCache.Clear();
                _fileImages.Clear();
            }
        }


        public void UpdateFile(string fileName)
        {
            lock (_collectionLock)
            {
                // A single file replaces everything: cache and list are emptied and rebuilt with
                // one newly created view model, even if that path was already cached.
                _fileCache.Clear();
                _fileImages.Clear();

                var fileImageVm = new FileImageViewModel(fileName);
                _fileCache.Add(fileName, fileImageVm);
                _fileImages.Add(fileImageVm);
            }
        }

        public void UpdateFolder(IEnumerable<string> fileNames)
        {
            lock (_collectionLock)
            {
                // A null or empty list clears the file images and leaves the selection index as it
                // was.
                if (fileNames == null || fileNames.Count() <= 0)
                {
                    _fileCache.Clear();
                    _fileImages.Clear();
                    return;
                }

                // Diffs old and new paths so that view models for paths still present are reused
                // with their loaded images; only removed paths are dropped and only new ones
                // created. Both ToArray calls materialise the differences before the dictionary
                // changes, because oldPaths is the dictionary's live key collection.
                var oldPaths = _fileCache.Keys;
                var paths1 = oldPaths.Except(fileNames).ToArray();
                var paths2 = fileNames.Except(oldPaths).ToArray();

                foreach (var path in paths1)
                {
                    _fileCache.Remove(path);
                }

                foreach (var path in paths2)
                {
                    // Except yields distinct values, so a path listed twice is created once and
                    // both list slots share that view model.
                    _fileCache.Add(path, new FileImageViewModel(path));
                }

                // 保持SelectImageIndex 
                var selectImageIndex = SelectImageIndex;
                // The list is rebuilt in the caller's order rather than patched, so reordering is
                // picked up too.
                _fileImages.Clear();
                foreach (var path in fileNames)
                {
                    _fileImages.Add(_fileCache[path]);
                }
                // Wraps the previous index into the new length: index 5 with 3 files gives 2. With
                // more than one file, an index of -1 stays -1 because the C# remainder keeps the
                // sign.
                SelectImageIndex = selectImageIndex % fileNames.Count();
            }
        }

        public FileImageViewModel AddSnapResult(string fileName)
        {
            ImageViewModelBase fileImage = null;

            lock (_collectionLock)
            {
                // A cached path is only reselected; nothing is added or evicted.
                if (_fileCache.TryGetValue(fileName, out fileImage))
                {
                    CurrentImage = fileImage;
                    SelectImage = fileImage;
                }
                else
                {
                    fileImage = new FileImageViewModel(fileName);
                    _fileCache.Add(fileName, fileImage);
                    _fileImages.Add(fileImage);

                    CurrentImage = fileImage;
                    SelectImage = fileImage;

                    // Evicts from the front, oldest first, until the list fits CacheImageCount;
                    // the new image sits at the end and survives. In File mode the bound is 1, so
                    // adding a second file evicts the first. Pending loads of an evicted image are
                    // cancelled before it leaves the list and the cache.
                    while (_fileImages.Count > CacheImageCount && _fileImages.Count > 0)
                    {
                        FileImageViewModel oldFileImage = _fileImages[0] as FileImageViewModel;
                        oldFileImage.CancelLoadThumbnail();
                        oldFileImage.CancelLoadOriginal();
                        _fileImages.RemoveAt(0);
                        _fileCache.Remove(oldFileImage.FilePath);
                    }
                }

                // Afterwards only the image just added or reselected has IsCurrent set.
                foreach (var image in _fileImages)
                {
                    image.IsCurrent = image == fileImage;
                }
            }

            return fileImage as FileImageViewModel;
        }

        public void UpdateIdb(string fileName)
        {
            // The service is resolved outside the lock, but the load itself runs inside it, so
            // other list operations wait for the whole IDB read.
            var cogService = ServiceManager.Instance.GetService<ICogService>();
            lock (_collectionLock)
            {
                // Previous IDB images are dropped before loading, so a load that throws leaves the
                // list empty.
                _idbImages.Clear();

                List<IICogImage> images = cogService.LoadFromIDB(fileName);
                for (int i = 0; i < images.Count; i++)
                {
                    _idbImages.Add(new CogImageViewModel(images[i]));
                }
            }
        }

        public CogImageViewModel ShowIdbSnapResult(int idbIndex)
        {
            ImageViewModelBase imageVm = null;

            lock (_collectionLock)
            {
                // An index outside the loaded images returns null and leaves flags and selection
                // untouched.
                if (idbIndex >= 0 && idbIndex < _idbImages.Count)
                {
                    imageVm = _idbImages[idbIndex];
                }
                else
                {
                    return null;
                }

                for (int n = 0; n < _idbImages.Count; n++)
                {
                    _idbImages[n].IsCurrent = n == idbIndex;
                }
            }
            // The selection is changed after the lock has been released.
            SelectImage = imageVm;
            CurrentImage = imageVm;

            return imageVm as CogImageViewModel;
        }

        public void ClearIdbCache()
        {
            lock (_collectionLock)
            {
                _idbImages.Clear();
            }
        }

        public void OnPreviousCommandExecuted(object param)
        {
            lock (_collectionLock)
            {
                // Wraps backwards: from index 0 in a list of 4 it moves to 3.
                int index = SelectImageIndex - 1;
                if (index < 0) index += ImageCollection.Count;
                SelectImageIndex = index;
            }
        }

        private void OnNextCommandExecuted(object obj)
        {
            lock (_collectionLock)
            {
                // An empty list leaves the index alone. Otherwise it wraps forwards, so index 3 of
                // 4 goes to 0 and -1 goes to 0.
                if (ImageCollection.Count == 0) return;
                int index = (SelectImageIndex + 1) % ImageCollection.Count;
                SelectImageIndex = index;
            }
        }

        public void SetAsNextImage(ImageViewModelBase vm)
        {
            if (vm != null)
            {
                //外部可能定制了Next显示图片的方式。
                SetNextImage?.Invoke(vm);

                //内部肯定需要Mark Next.
                lock (_collectionLock)
                {
                    // Only the passed view model ends up flagged as next in the active list; one
                    // that is not in the list leaves every flag cleared.
                    foreach (var imageVm in ImageCollection)
                    {
                        imageVm.IsNext = vm == imageVm;
                    }
                }
            }
        }

        public void MarkAsNextImage(int index)
        {
            if (ImageCollection == null) return;
            lock (_collectionLock)
            {
                for (int n = 0; n < ImageCollection.Count; n++)
                {
                    // An index outside the list clears IsNext on every image.
                    ImageCollection[n].IsNext = n == index;
                }
            }
        }

        /// <summary>
        /// Flags the image at index as current and selects it, which through SelectImage also
        /// updates CurrentImage. An out-of-range index only clears every IsCurrent flag.
        /// </summary>
        public void MarkAsCurrentImage(int index)
        {
            if (ImageCollection == null) return;
            lock (_collectionLock)
            {
                for (int n = 0; n < ImageCollection.Count; n++)
                {
                    ImageViewModelBase imageVM = ImageCollection[n];
                    imageVM.IsCurrent = n == index;

                    // CurrentImage显示
                    if (n == index)
                    {
                        SelectImageIndex = index; //同步一下SelectImageIndex, 
                        SelectImage = imageVM; //会RaisePropertyChanged(SelectImage) ==> CurrentImage
                    }
                }
            }
        }

        /// <summary>
        /// 在Snap／IDB状态下获取Pixel数值
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="displayWidth"></param>
        /// <param name="displayHeight"></param>
        public void SetPixelInfo(int x, int y, double displayWidth, double displayHeight)
        {
            // Read once, so that a concurrent change of CurrentImage cannot mix two images within
            // one call.
            var vm = CurrentImage;
            if (vm != null && vm.Color != PictureColor.Unknown)
            {
                int actualX, actualY;

                //we should get the original X, Y and the original image(not the one for display)
                var color = vm.GetPixelInfo(x, y, displayWidth, displayHeight, out actualX, out actualY);
                MousePos = $"X: {actualX} Y: {actualY}";
                // Grey images report a single value taken from the R channel; any other colour
                // kind clears the text.
                switch (vm.Color)
                {
                    case PictureColor.Gray:
                        PixelInfo = $" | {Translate("Grey")}: {color.R}";
                        break;
                    case PictureColor.Rgb:
                        PixelInfo = $" | RGB: ({color.R},{color.G},{color.B})";
                        break;
                    default:
                        PixelInfo = string.Empty;
                        break;
                }
            }
            else
            {
                // With no image, or with an unknown colour, only PixelInfo is cleared; MousePos
                // keeps its last value.
                PixelInfo = string.Empty;
            }
        }

        protected override void OnClean()
        {
            base.OnClean();

            // Cleans every image in all three lists but leaves the lists and the file cache
            // populated.
            foreach (var img in _snapImages)
            {
                img.Clean();
            }

            foreach (var img in _fileImages)
            {
                img.Clean();
            }

            foreach (var img in _idbImages)
            {
                img.Clean();
            }
        }

        /// <summary>
        /// Folder and File share the file list. Any other mode gives null.
        /// </summary>
        private ObservableCollection<ImageViewModelBase> GetImageCollection(SnapMode mode)
        {
            ObservableCollection<ImageViewModelBase> images = null;
            switch (mode)
            {
                case SnapMode.Camera:
                    images = _snapImages;
                    break;
                case SnapMode.IDB:
                    images = _idbImages;
                    break;
                case SnapMode.Folder:
                case SnapMode.File:
                    images = _fileImages;
                    break;
            }
            return images;
        }

        private string Translate(string key)
        {
            // Keys are looked up under the Atom.Snap. prefix.
            return TranslateHelper.Translate($"Atom.Snap.{key}", true, false);
        }
    }

}

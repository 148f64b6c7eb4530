/*
 * Edits the settings of a snap atom and keeps an image preview in step with them. The images come
 * from a single file, a folder, an IDB/CDB database or a camera, chosen by SnapMode.
 * InitializeSettingItems must run first: it binds _setting, builds the preview and the editor view
 * models, and subscribes to their change events. Changing the mode, a path reference, the sort
 * mode or the search pattern calls TryCheckAndUpdate, which resolves the path and reloads the
 * preview. Picking an image in the preview sets the atom's next index, and a finished run moves
 * the preview's marks or adds the camera image. OnClean undoes every subscription.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    public class AtomSettingSnapViewModel : AtomSettingViewModelBase
    {
        #region 字段

        /// <summary>
        /// Hard-trigger state is kept only in this view model, not in _setting; Update fills it
        /// from the selected camera.
        /// </summary>
        private bool _isHardTrigger;

        // 虚拟文件选择滤镜
        private static string _imageFilter = "(*.bmp;*.png;*.jpg;*.jpeg)|*.bmp;*.png;*.jpg;*.jpeg";

        /// <summary>
        /// The translated "IDBFiles" label is placed before this "(patterns)|patterns" filter when
        /// the IDB path editor is built.
        /// </summary>
        private static string _idbFilter = "(*.idb;*.cdb)|*.idb;*.cdb";

        /// <summary>
        /// Stays null until InitializeSettingItems runs, and every bound property reads and writes
        /// through it, so those properties need that call first.
        /// </summary>
        private AtomSnapSetting _setting;

        #endregion 字段

        #region 构造函数

        public AtomSettingSnapViewModel(IAtom atom) : base(atom)
        {
            // The command only raises a change for Cameras, so bindings query the device service
            // again and pick up devices added since the last read.
            UpdateDeviceCommand = new ButtonCommand("UpdateDevice", OnUpdateDeviceCommandExecuted);
        }

        #endregion 构造函数

        #region 属性

        public System.Windows.Input.ICommand UpdateDeviceCommand { get; }

        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.ExtraLarge;

        #region RefControl

        public RefItemControlViewModel FilePathVM { get; set; }

        public RefItemControlViewModel FolderVM { get; set; }

        public RefItemControlViewModel IDBFilePathVM { get; set; }

        public RefItemControlViewModel TimeoutVM { get; set; }

        public RefItemControlViewModel SnapIndexVM { get; set; }

        public RefItemControlViewModel ExposureVM { get; set; }

        public RefItemControlViewModel GainVM { get; set; }

        public RefItemControlViewModel GammaVM { get; set; }

        public StringTextBoxHeaderViewModel SearchPatternVM { get; set; }

        public EnumSettableChoiceHeaderViewModel SortModeVM { get; set; }

        public CheckBoxHeaderViewModel NeedWaterMarkVM { get; set; }

        /// <summary>
        /// The keys are the values WaterMarkRatio can take, such as 0.2 for the 20% entry. A new
        /// dictionary is built on each read, so the labels are translated at the moment they are
        /// read.
        /// </summary>
        public Dictionary<double, string> RatioDic => new Dictionary<double, string>
        {
            {0.1, Translate("Small")+"(10%)"},
            {0.2, Translate("Median")+"(20%)"},
            {0.3, Translate("Large")+"(30%)"},
        };

        #endregion RefControl

        public AcqPreviewViewModel AcqPreviewVM { get; set; }

        /// <summary>
        /// The setter stores the id first, then looks up the device with that id. If none exists or
        /// it is not an ICamera, Update receives null and leaves the trigger flag and the ranges as
        /// they were.
        /// </summary>
        public string CameraId
        {
            get => _setting.CameraId;
            set
            {
                if (_setting.CameraId == value) return;
                _setting.CameraId = value;

                var camera = ServiceManager.Instance.GetService<IDeviceService>().Devices
                    .FirstOrDefault(x => x.Id == value) as ICamera;

                Update(camera);
                this.RaisePropertyChanged(nameof(CameraId));
            }
        }

        public bool NeedSetExposure
        {
            get => _setting.NeedSetExposure;
            set
            {
                if (_setting.NeedSetExposure == value) return;
                _setting.NeedSetExposure = value;
                this.RaisePropertyChanged(nameof(NeedSetExposure));
            }
        }

        public bool NeedSetGain
        {
            get => _setting.NeedSetGain;
            set
            {
                if (_setting.NeedSetGain == value) return;
                _setting.NeedSetGain = value;
                this.RaisePropertyChanged(nameof(NeedSetGain));
            }
        }

        public bool NeedSetGamma
        {
            get => _setting.NeedSetGamma;
            set
            {
                if (_setting.NeedSetGamma == value) return;
                _setting.NeedSetGamma = value;
                this.RaisePropertyChanged(nameof(NeedSetGamma));
            }
        }

        /// <summary>
        /// 取像类型
        /// </summary>
        public SnapMode SnapMode
        {
            get => _setting.SnapMode;
            set
            {
                if (_setting.SnapMode == value) return;
                _setting.SnapMode = value;
                this.RaisePropertyChanged(nameof(SnapMode));

                // The preview exists only after InitializeSettingItems; before that, only the
                // setting changes.
                if (AcqPreviewVM != null) AcqPreviewVM.SnapMode = value;
                // Passing true resets the atom's next index, so a changed mode starts from the
                // first image of the new source.
                TryCheckAndUpdate(true);
            }
        }

        /// <summary>
        /// 是否硬件触发
        /// </summary>
        public bool IsHardTrigger
        {
            get => _isHardTrigger;
            set
            {
                if (_isHardTrigger == value) return;
                _isHardTrigger = value;
                this.RaisePropertyChanged(nameof(IsHardTrigger));
            }
        }

        /// <summary>
        /// 是否添加Watermark
        /// </summary>
        public bool NeedWaterMark
        {
            get => _setting.NeedWaterMark;
            set
            {
                if (_setting.NeedWaterMark == value) return;
                _setting.NeedWaterMark = value;
                this.RaisePropertyChanged(nameof(NeedWaterMark));
            }
        }

        /// <summary>
        /// Watermark大小比例
        /// </summary>
        public double WaterMarkRatio
        {
            get => _setting.WaterMarkRatio;
            set
            {
                if (_setting.WaterMarkRatio == value) return;
                _setting.WaterMarkRatio = value;
                this.RaisePropertyChanged(nameof(WaterMarkRatio));
            }
        }

        /// <summary>
        /// 绑定list
        /// </summary>
        public IEnumerable<ICamera> Cameras => ServiceManager.Instance.GetService<IDeviceService>().Devices
            .Where(x => x is ICamera)
            .Select(x => x as ICamera);

        #endregion 属性

        #region 函数

        /// <summary>
        /// Reloads the preview for the current file, folder or database source; when
        /// updateNextIndex is true the atom's next index is reset to 0 so a changed source starts
        /// from its first image. Camera mode loads nothing here.
        /// </summary>
        public void TryCheckAndUpdate(bool updateNextIndex)
        {
            // Each case below casts the atom to AtomSnap and calls SetNextIndex(0) only after its
            // reload has run.
            var atom = Atom as AtomSnap;
            switch (SnapMode)
            {
                case SnapMode.File:
                    {
                        TryCheckAndUpdateFile();
                        if (updateNextIndex) atom.SetNextIndex(0);
                    }
                    break;

                case SnapMode.Folder: //文件夹
                    {
                        TryCheckAndUpdateFolder();
                        if (updateNextIndex) atom.SetNextIndex(0);
                    }
                    break;

                case SnapMode.IDB: //Idb
                    TryCheckAndUpdateIdb();
                    if (updateNextIndex) atom.SetNextIndex(0);
                    break;
            }
        }

        private void TryCheckAndUpdateFile()
        {
            try
            {
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                // Reads the value that the FilePath reference currently holds, which can be null.
                var filePath = _setting.GetReferencedData<string>(_setting.FilePath);
                // A path with no colon is taken as relative and resolved against the ZALNOVIO folder,
                // e.g. "img\a.bmp" becomes ZalnovioFolder\img\a.bmp; a path with a drive letter is used
                // as it is.
                if (filePath != null && !filePath.Contains(":"))
                {
                    filePath = Path.Combine(zalnovioService.ZalnovioFolder, filePath);
                }

                if (File.Exists(filePath))
                {
                    AcqPreviewVM.UpdateFile(filePath);
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void TryCheckAndUpdateFolder()
        {
            try
            {
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                var folderPath = _setting.GetReferencedData<string>(_setting.Folder);
                // The folder case returns on null before Contains, because Contains on null would
                // throw.
                if (folderPath == null) return;
                if (!folderPath.Contains(":"))
                {
                    folderPath = Path.Combine(zalnovioService.ZalnovioFolder, folderPath);
                }

                if (Directory.Exists(folderPath))
                {
                    var atom = Atom as AtomSnap;
                    // The file list comes from the atom's own GetFolderFiles rather than from a
                    // directory read here. The preview is therefore given the list that the atom
                    // produces for this path.
                    AcqPreviewVM.UpdateFolder(atom.GetFolderFiles(folderPath));
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void TryCheckAndUpdateIdb()
        {
            try
            {
                var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                var cogService = ServiceManager.Instance.GetService<ICogService>();

                var idbPath = _setting.GetReferencedData<string>(_setting.IDBFilePath);
                if (idbPath == null) return;
                // Relative paths get the same resolution as files and folders, such as "db\a.idb"
                // becoming ZalnovioFolder\db\a.idb.
                if (!idbPath.Contains(":"))
                {
                    idbPath = Path.Combine(zalnovioService.ZalnovioFolder, idbPath);
                }

                // Unlike the file and folder cases, this path goes to the preview without an
                // existence check. Any exception thrown is swallowed by the catch below.
                AcqPreviewVM.UpdateIdb(idbPath);
            }
            catch (System.Exception)
            {
            }
        }

        #endregion 函数

        #region 重载

        protected override void InitializeSettingItems()
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // If the input setting is not an AtomSnapSetting, nothing is built and only the status
            // handler at the end runs.
            _setting = InputSetting as AtomSnapSetting;
            if (_setting != null)
            {
                // Removing the handler before adding it keeps a single subscription even if
                // initialisation runs more than once.
                Atom.StatusChanged -= Atom_StatusChanged;
                Atom.StatusChanged += Atom_StatusChanged;

                // The preview is created before the editors, because their change handlers and
                // TryCheckAndUpdate write into it.
                AcqPreviewVM = new AcqPreviewViewModel();
                AcqPreviewVM.SetNextImage -= AcqPreviewVM_SetNextImage;
                AcqPreviewVM.SetNextImage += AcqPreviewVM_SetNextImage;

                // Each ref editor is bound to one reference inside Atom.Setting. Its change event
                // reloads the preview and resets the next index.
                FilePathVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.FilePath)
                {
                    Description = Translate("FilePath"),
                    DirectoryMode = DirectoryMode.OpenFile,
                    FileFilter= Translate("ImageFiles")+_imageFilter,
                };
                FilePathVM.RefItemChanged -= FilePathVM_RefItemChanged;
                FilePathVM.RefItemChanged += FilePathVM_RefItemChanged;

                FolderVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Folder)
                {
                    Description = Translate("Folder"),
                    DirectoryMode = DirectoryMode.SelectFolder,
                };
                FolderVM.RefItemChanged -= FolderVM_RefItemChanged;
                FolderVM.RefItemChanged += FolderVM_RefItemChanged;

                IDBFilePathVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.IDBFilePath)
                {
                    Description = Translate("IDBFilePath"),
                    DirectoryMode = DirectoryMode.OpenFile,
                    FileFilter= Translate("IDBFiles")+_idbFilter,
                };
                IDBFilePathVM.RefItemChanged -= IDBFilePathVM_RefItemChanged;
                IDBFilePathVM.RefItemChanged += IDBFilePathVM_RefItemChanged;

                // Timeout, snap index and exposure are whole numbers with a floor of 0, while gain
                // and gamma allow three decimals. Update may later replace the exposure, gain and
                // gamma bounds with the camera's ranges.
                TimeoutVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Timeout)
                {
                    Description = Translate("Timeout"),
                    MinValue = 0,
                    DecimalDigit = 0,
                };

                SnapIndexVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.SnapIndex)
                {
                    Description = Translate("SnapIndex"),
                    MinValue = 0,
                    DecimalDigit = 0,
                };

                ExposureVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Exposure)
                {
                    Description = Translate("Exposure"),
                    MinValue = 0,
                    DecimalDigit = 0,
                };

                GainVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Gain)
                {
                    Description = Translate("Gain"),
                    MinValue = 0,
                    DecimalDigit = 3,
                };

                GammaVM = new AtomRefItemControlViewModel(Atom, Atom.Setting, _setting.Gamma)
                {
                    Description = Translate("Gamma"),
                    MinValue = 0,
                    DecimalDigit = 3,
                };

                // The first lambda stores the chosen FileSortMode and reloads with an index reset.
                // The second lambda gives the editor the current value to show.
                SortModeVM = new EnumSettableChoiceHeaderViewModel(Translate("SortMode"), typeof(FileSortMode), (x) =>
                 {
                     _setting.SortMode = (FileSortMode)x;
                     TryCheckAndUpdate(true);
                 }, () => _setting.SortMode)
                {
                    // Sort mode and search pattern change which files the atom steps through, so
                    // they can be edited only while the ZALNOVIO service is stopped;
                    // UpdateControlStatus re-applies this rule.
                    IsEnabled = zalnovioService.Status == RunningStatus.Stopped,
                };

                SearchPatternVM = new StringTextBoxHeaderViewModel(Translate("SearchPattern"), (x) =>
                  {
                      _setting.SearchPattern = x;
                      TryCheckAndUpdate(true);
                  }, () => _setting.SearchPattern)
                {
                    IsEnabled = zalnovioService.Status == RunningStatus.Stopped,
                };

                // The preview's mode is set before any load, so it interprets the coming file,
                // folder or IDB source in the right mode.
                AcqPreviewVM.SnapMode = _setting.SnapMode;
                var camera = ServiceManager.Instance.GetService<IDeviceService>().Devices
                    .FirstOrDefault(x => x.Id == CameraId) as ICamera;

                Update(camera);
                // False keeps the next index that the atom already holds when the dialog opens,
                // instead of rewinding it to 0.
                TryCheckAndUpdate(false);
                var atomSnap = Atom as AtomSnap;
                // Restores the preview marks from the atom, so the highlighted next and current
                // images match its stored indices.
                AcqPreviewVM.MarkAsNextImage(atomSnap.NextIndex);
                AcqPreviewVM.MarkAsCurrentImage(atomSnap.CurrentIndex);
            }
            // This call sits outside the if, so it runs even when the setting cast failed. It
            // brings the preview up to date if a run had already ended before the dialog opened;
            // the handler ignores sender and e, which is why null is passed.
            Atom_StatusChanged(null, null);
        }

        /// <summary>
        /// Acts only once a run has ended, whether it succeeded or failed. In Camera mode the
        /// captured image is added to the preview, after converting it from IBitmap, IVPImage or
        /// the Cog type. In other modes only the next and current marks move.
        /// </summary>
        private void Atom_StatusChanged(object sender, System.EventArgs e)
        {
            if (Atom.Status == AtomStatus.Success || Atom.Status == AtomStatus.Failed)
            {
                var atom = Atom as AtomSnap;
                if (_setting.SnapMode == SnapMode.Camera)
                {
                    // The camera result is read from the output named "Image", and its declared
                    // type picks the conversion path.
                    var outputItem = atom.OutputItems.GetItemByName("Image");
                    var value = outputItem.GetValue();
                    // This is an exact type match, while the IVPImage test below also accepts
                    // derived types. Any other type goes to the Cog conversion.
                    if (outputItem.Type == typeof(IBitmap))
                    {
                        AcqPreviewVM.AddSnapResult(value as IBitmap);
                    }
                    else if (typeof(IVPImage).IsAssignableFrom(outputItem.Type))
                    {
                        var imageService = ServiceManager.Instance.GetService<IImageService>();
                        AcqPreviewVM.AddSnapResult(imageService.VPImageToBitmap(value as IVPImage));
                    }
                    else
                    {
                        var cogService = ServiceManager.Instance.GetService<ICogService>();
                        AcqPreviewVM.AddSnapResult(cogService.ObjectToICogImage(value));
                    }
                }
                else
                {
                    // File, folder and IDB runs only move through the loaded images, so the marks
                    // are redrawn from the atom's indices.
                    AcqPreviewVM.MarkAsNextImage(atom.NextIndex);
                    AcqPreviewVM.MarkAsCurrentImage(atom.CurrentIndex);
                }
            }
        }

        private void AcqPreviewVM_SetNextImage(ImageViewModelBase vm)
        {
            var atom = Atom as AtomSnap;
            // The picked image's position in the preview collection becomes the index the atom
            // will load on its next run.
            atom.SetNextIndex(AcqPreviewVM.ImageCollection.IndexOf(vm));
        }

        private void FilePathVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            TryCheckAndUpdate(true);
        }

        private void FolderVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            TryCheckAndUpdate(true);
        }

        private void IDBFilePathVM_RefItemChanged(object sender, RefChangeMode mode, Core.CustomEventArgs.ExtendedValueChangedEventArgs<object> e)
        {
            TryCheckAndUpdate(true);
        }

        /// <summary>
        /// Nothing happens for a null camera, or when its hard-trigger value cannot be read; only
        /// then are the exposure, gain and gamma ranges read. Each range is applied only while the
        /// camera is opened and its own read succeeds. The current value is then clamped into the
        /// new bounds: with a range of 10 to 1000, a stored 5000 becomes 1000 and a stored 3
        /// becomes 10.
        /// </summary>
        private void Update(ICamera camera)
        {
            if (camera == null) return;
            var ret = camera.Visitor.GetParamValue(DeviceParameterEnum.HardTrigger, out object value);
            if (ret == ParamResultEnum.Success)
            {
                IsHardTrigger = (bool)value;

                ParameterRange paramRange;
                if (camera.Status == DeviceStatus.Opened &&
                    camera.Visitor.GetParamRange(DeviceParameterEnum.Exposure, out paramRange) == ParamResultEnum.Success)
                {
                    ExposureVM.MinValue = paramRange.Min;
                    ExposureVM.MaxValue = paramRange.Max;
                    ExposureVM.CustomValue = System.Math.Min(ExposureVM.MaxValue, System.Math.Max(ExposureVM.MinValue, (double)ExposureVM.CustomValue));
                    // The notification makes bindings re-read the editor so the new bounds and
                    // value show.
                    this.RaisePropertyChanged(nameof(ExposureVM));
                }

                if (camera.Status == DeviceStatus.Opened &&
                    camera.Visitor.GetParamRange(DeviceParameterEnum.Gain, out paramRange) == ParamResultEnum.Success)
                {
                    GainVM.MinValue = paramRange.Min;
                    GainVM.MaxValue = paramRange.Max;
                    GainVM.CustomValue = System.Math.Min(GainVM.MaxValue, System.Math.Max(GainVM.MinValue, (double)GainVM.CustomValue));
                    this.RaisePropertyChanged(nameof(GainVM));
                }

                if (camera.Status == DeviceStatus.Opened &&
                    camera.Visitor.GetParamRange(DeviceParameterEnum.Gamma, out paramRange) == ParamResultEnum.Success)
                {
                    GammaVM.MinValue = paramRange.Min;
                    GammaVM.MaxValue = paramRange.Max;
                    GammaVM.CustomValue = System.Math.Min(GammaVM.MaxValue, System.Math.Max(GammaVM.MinValue, (double)GammaVM.CustomValue));
                    this.RaisePropertyChanged(nameof(GammaVM));
                }
            }
        }
        #endregion 重载

        #region 帮助
        private string Translate(string key)
        {
            // Every key used here is prefixed for this atom, so "Timeout" is looked up as
            // "Atom.Snap.Timeout".
            return TranslateHelper.Translate("Atom.Snap." + key);
        }

        /// <summary>
        /// Handlers are removed before the editors are cleaned, so no change event reaches this
        /// view model after cleanup.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            Atom.StatusChanged -= Atom_StatusChanged;
            AcqPreviewVM.SetNextImage -= AcqPreviewVM_SetNextImage;

            if (FilePathVM != null)
            {
                FilePathVM.RefItemChanged -= FilePathVM_RefItemChanged;
            }

            if (FolderVM != null)
            {
                FolderVM.RefItemChanged -= FolderVM_RefItemChanged;
            }

            if (IDBFilePathVM != null)
            {
                IDBFilePathVM.RefItemChanged -= IDBFilePathVM_RefItemChanged;
            }
            FilePathVM?.Clean();
            FolderVM?.Clean();
            IDBFilePathVM?.Clean();

            TimeoutVM?.Clean();
            SnapIndexVM?.Clean();
            ExposureVM?.Clean();
            GainVM?.Clean();
            GammaVM?.Clean();

            SearchPatternVM?.Clean();
            SortModeVM?.Clean();

            AcqPreviewVM?.Clean();
        }
        #endregion

        #region 命令处理
        private void OnUpdateDeviceCommandExecuted(object obj)
        {
            this.RaisePropertyChanged(nameof(Cameras));
        }

        protected override void UpdateControlStatus()
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Same rule as when these editors are created: they can be edited only while the
            // ZALNOVIO service is stopped.
            SearchPatternVM.IsEnabled = zalnovioService.Status == RunningStatus.Stopped;
            // Same rule as at creation: these two editors are enabled only while the ZALNOVIO service
            // is stopped.
            SortModeVM.IsEnabled = zalnovioService.Status == RunningStatus.Stopped;
        }

        #endregion
    }
}

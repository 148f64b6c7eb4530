/*
 * Lets the user choose which calibration file the use-calibration atom applies, listing files with
 * the checkerboard, N-point and hand-eye extensions from the calibration folder.
 * LoadCalibrationDatas builds the list, keeps the current choice or falls back to the file
 * recorded in the setting, and pushes the match into the setting. A FileSystemWatcher on the same
 * folder adds, removes or replaces rows as files are created, deleted or renamed, marshalling list
 * changes to the main dispatcher. Picking a row updates the setting and then the parent's
 * calibration record view, and OnClean stops the watcher. CalibrationDataViewModel is one list row
 * and infers its calibration type from the file extension.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Calibration.UseCalibration
{
    /// <summary>
    /// 设置界面标定文件选择ViewModel
    /// </summary>
    public class AtomUseCalibrationSettingPageViewModel : AtomAlgoSettingROIPageViewModel
    {
        private AtomUseCalibrationSetting _setting;
        private AtomUseCalibration _atom;
        /// <summary>
        /// Watches the calibration folder while the page is alive; it is null when the folder was
        /// missing at construction and after cleanup.
        /// </summary>
        private FileSystemWatcher _fileSystemWatcher;
        /// <summary>
        /// LoadCalibrationDatas replaces this whole collection, while the watcher handlers edit it
        /// in place.
        /// </summary>
        private ObservableCollection<CalibrationDataViewModel> _calibrationDatas = new ObservableCollection<CalibrationDataViewModel>();
        /// <summary>
        /// Starts enabled; the parent's UpdateControlStatus sets it from the running status.
        /// </summary>
        private bool _isControlEnabled = true;

        public AtomUseCalibrationSettingPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            _setting = this.Parent.Atom.Setting as AtomUseCalibrationSetting;
            _atom = this.Parent.Atom as AtomUseCalibration;
            // 加载标定文件
            LoadCalibrationDatas();
            // 文件侦测
            InitFileWatcher();
            // 基本命令
            CommandItems = new List<ICommand>();
            // 刷新文件
            RefreshFilesCommand = new ButtonCommand("RefreshFiles", OnRefreshFiles)
            {
                Icon = IconEnum.Refresh,
                Description = "Atom.GuideCalculation.Train.Refresh"
            };
            // 打开标定文件
            OpenDialogCommand = new ButtonCommand("OpenDirectory", OnOpenDialog)
            {
                Icon = IconEnum.FolderOpen,
                Description = "Atom.GuideCalculation.Train.OpenFolder"
            };
            CommandItems.Add(RefreshFilesCommand);
            // Only refresh and open-folder go into CommandItems; CheckFileCommand is exposed
            // separately for the list rows.
            CommandItems.Add(OpenDialogCommand);
            // 切换标定文件 立刻生效
            CheckFileCommand = new Command("CheckFile", OnCheckFile);
            // 显示的序号
            AtomSequence = parent.Atom.Sequence.ToString();
            // Its IsEnabled is driven by the parent together with IsControlEnabled.
            SpaceNameVM = new StringTextBoxHeaderViewModel("Atom.UseCalibration.SpaceName"
                , (name) =>
                {
                    _setting.SpaceName = name;
                }
                , () =>
                {
                    return _setting.SpaceName;
                });
        }

        public override string DataTemplateKey => "AtomAlgo.UseCalibration.SettingPage.DataTemplate";

        /// <summary>
        /// 当前序号
        /// </summary>
        public string AtomSequence { get; private set; }
        public StringTextBoxHeaderViewModel SpaceNameVM { get; set; }

        /// <summary>
        /// 刷新页面的时候，读取标定文件
        /// </summary>
        public ObservableCollection<CalibrationDataViewModel> CalibrationDatas
        {
            get => _calibrationDatas;
            set
            {
                if (_calibrationDatas != value)
                {
                    _calibrationDatas = value;
                    RaisePropertyChanged(nameof(CalibrationDatas));
                }
            }
        }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool IsControlEnabled
        {
            get => _isControlEnabled;
            set
            {
                if (_isControlEnabled != value)
                {
                    _isControlEnabled = value;
                    RaisePropertyChanged(nameof(IsControlEnabled));
                }
            }
        }

        /// <summary>
        /// 命令
        /// </summary>
        public List<ICommand> CommandItems { get; private set; }

        /// <summary>
        /// 刷新标定文件
        /// </summary>
        public ICommand RefreshFilesCommand { get; set; }

        /// <summary>
        /// 打开文件
        /// </summary>
        public ICommand OpenDialogCommand { get; set; }

        /// <summary>
        /// 切换标定文件
        /// </summary>
        public ICommand CheckFileCommand { get; set; }

        /// <summary>
        /// 加载标定数据到列表
        /// </summary>
        private void LoadCalibrationDatas()
        {
            // When the folder is missing the current list is emptied in place, and the setting's
            // recorded result is left unchanged.
            string calibrationDirectory = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (!Directory.Exists(calibrationDirectory))
            {
                CalibrationDatas.Clear();
                return;
            }

            // 先记录选择的文件
            string chooseFileName = CalibrationDatas.FirstOrDefault(t => t.IsChecked)?.FilePath;
            if (string.IsNullOrEmpty(chooseFileName))
            {
                // 如果都没有选择，那么以记录的为选择
                chooseFileName = _setting.CalibrationResult?.FilePath;
            }

            // 重新加载数据
            ObservableCollection<CalibrationDataViewModel> temp = new ObservableCollection<CalibrationDataViewModel>();
            // Rows are rebuilt from scratch on each load, so a check mark survives only through
            // the chosen file name.
            DirectoryInfo info = new DirectoryInfo(calibrationDirectory);
            var fileExts = new List<string>() { CalibrationFileHelper.CheckerBoarderFileExt, CalibrationFileHelper.NPointFileExt, CalibrationFileHelper.HandEyeFileExt };
            // Extensions are compared with List.Contains, which is case-sensitive, so a file whose
            // extension differs only in letter case is not listed; only top-level files are read.
            var files = info.GetFiles().Where(f => fileExts.Contains(f.Extension));
            foreach (var fileInfo in files)
            {
                CalibrationDataViewModel vm = new CalibrationDataViewModel()
                {
                    FileName = fileInfo.Name,
                    FilePath = fileInfo.FullName
                };
                // Matching compares _setting.GetFileName of both paths rather than the full paths.
                // Each matching file is checked and passed in turn to UpdateCalibrationResult.
                if (!string.IsNullOrEmpty(chooseFileName) && _setting.GetFileName(fileInfo.FullName) == _setting.GetFileName(chooseFileName))
                {
                    vm.IsChecked = true;
                    _setting.UpdateCalibrationResult(fileInfo.FullName);
                }

                temp.Add(vm);
            }

            // temp is always a new instance, so the setter always raises PropertyChanged and the
            // old rows are dropped rather than reused.
            CalibrationDatas = temp;
        }

        /// <summary>
        /// 刷新文件
        /// </summary>
        private void OnRefreshFiles(object obj)
        {
            // Reloads with the same selection rules as at construction, so the setting's result is
            // updated again for the matched file.
            LoadCalibrationDatas();
        }

        /// <summary>
        /// 打开标定文件夹
        /// </summary>
        private void OnOpenDialog(object obj)
        {
            string calibrationDirectory = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (!Directory.Exists(calibrationDirectory))
            {
                // The folder is created on demand so the open never targets a missing path; no
                // watcher starts here, as InitFileWatcher is called from the constructor only.
                Directory.CreateDirectory(calibrationDirectory);
            }

            // Passes the folder path to Process.Start so the system shell opens it.
            System.Diagnostics.Process.Start(calibrationDirectory);
        }

        /// <summary>
        /// 选中文件
        /// </summary>
        private void OnCheckFile(object obj)
        {
            if (obj is CalibrationDataViewModel viewModel)
            {
                // The setting is updated first so both the row and the rebuilt calibration record
                // see the newly chosen result; IsChecked is not changed here.
                _setting.UpdateCalibrationResult(viewModel.FilePath);
                viewModel.CalibrationResult = _setting.CalibrationResult;
                (this.Parent as AtomUseCalibrationSettingViewModel).CalibrationRecordVM.UpdateRecord((this.Parent.Atom as AtomUseCalibration).CreateCalibrationRecord());
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            // The watcher is stopped after the base cleanup so its handlers no longer touch this
            // page.
            DisposeFileWatcher();
        }

        // 侦测文件改变
        private void InitFileWatcher()
        {
            string directory = CalibrationFileHelper.CalicationFileDirectoryPath;
            // Nothing is watched if the folder does not exist when the page is built.
            if (Directory.Exists(directory))
            {
                // 先释放之前的
                DisposeFileWatcher();
                _fileSystemWatcher = new FileSystemWatcher(directory);
                // Like GetFiles in LoadCalibrationDatas, only top-level files are observed.
                _fileSystemWatcher.IncludeSubdirectories = false;
                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.Renamed += FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted += FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Created += FileSystemWatcher_OnCreated;
            }
        }

        private void DisposeFileWatcher()
        {
            if (_fileSystemWatcher != null)
            {
                // Raising is switched off and the handlers detached before Dispose so they stop
                // being called during teardown.
                _fileSystemWatcher.EnableRaisingEvents = false;
                _fileSystemWatcher.Renamed -= FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted -= FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Created -= FileSystemWatcher_OnCreated;
                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }
        }

        private void FileSystemWatcher_OnCreated(object sender, FileSystemEventArgs e)
        {
            // FileSystemWatcher raises events on a worker thread, so the list change is sent to
            // the main dispatcher and waited for; the new row starts unchecked.
            if (_atom.IsCalibrationFile(e.FullPath))
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    CalibrationDatas.Add(new CalibrationDataViewModel()
                    {
                        // 只有在点击 save 或者 save as 的情况下才会触发创建文件，其它情况是修改文件，会触发修改事件不会触发创建事件
                        FileName = e.Name,
                        FilePath = e.FullPath
                    });
                });
            }
        }

        private void FileSystemWatcher_OnDeleted(object sender, FileSystemEventArgs e)
        {
            if (_atom.IsCalibrationFile(e.FullPath))
            {
                // Rows are matched by FileName against e.Name, which is the bare file name since
                // subdirectories are not watched. Only a checked row resets the setting's result;
                // the lookup and reset run on the watcher thread and only the removal is
                // dispatched.
                var deleteFile = CalibrationDatas.FirstOrDefault(s => s.FileName == e.Name);
                if (deleteFile != null)
                {
                    // 删除正在使用的文件
                    if (deleteFile.IsChecked)
                    {
                        // 清空记录的标定结果
                        _setting.ResetCalibrationResult();
                    }

                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        CalibrationDatas.Remove(deleteFile);
                    });
                }
            }
        }

        private void FileSystemWatcher_OnRenamed(object sender, RenamedEventArgs e)
        {
            // Only renames whose old path was a calibration file and that have a row are handled,
            // so a rename that turns another file into a calibration file adds no row until the
            // list is refreshed.
            if (_atom.IsCalibrationFile(e.OldFullPath))
            {
                var renameFile = CalibrationDatas.FirstOrDefault(s => s.FileName == e.OldName);
                if (renameFile != null)
                {
                    // 正在使用的文件被重命名
                    // 逻辑处理：相当于删除正在使用的文件
                    if (renameFile.IsChecked)
                    {
                        // 清空记录的标定结果
                        _setting.ResetCalibrationResult();
                    }

                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        CalibrationDatas.Remove(renameFile);
                        // The removed row is replaced by a new unchecked one only if the new name
                        // is still a calibration file; otherwise the rename acts as a deletion.
                        if (_atom.IsCalibrationFile(e.FullPath))
                        {
                            CalibrationDatas.Add(new CalibrationDataViewModel()
                            {
                                FileName = e.Name,
                                FilePath = e.FullPath
                            });
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// One row of the calibration file list; setting FilePath also works out CalibrationType and
    /// announces a new CalibrationTypeName.
    /// </summary>
    public class CalibrationDataViewModel : ViewModel
    {
        private bool _isChecked;
        private string _fileName;
        private string _filePath;

        /// <summary>
        /// 是否选择
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(nameof(IsChecked));
                }
            }
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get => _fileName;
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        /// <summary>
        /// 完整名称
        /// </summary>
        public string FilePath
        {
            get => _filePath;
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    RaisePropertyChanged(nameof(FilePath));
                    // The type is derived only for a non-empty path, and an extension matching
                    // none of the three leaves CalibrationType at its previous value. A path
                    // ending in the N-point extension sets CalibrationType.NPoint, so the name key
                    // becomes Atom.UseCalibration.CalibrationType.NPoint.
                    if (!string.IsNullOrEmpty(value))
                    {
                        string ext = System.IO.Path.GetExtension(value);
                        if (ext == CalibrationFileHelper.CheckerBoarderFileExt)
                        {
                            CalibrationType = CalibrationType.CheckerBoard;
                        }
                        else if (ext == CalibrationFileHelper.NPointFileExt)
                        {
                            CalibrationType = CalibrationType.NPoint;
                        }
                        else if (ext == CalibrationFileHelper.HandEyeFileExt)
                        {
                            CalibrationType = CalibrationType.HandEye;
                        }

                        // CalibrationType's private setter raises nothing, so this name
                        // notification is the only change signal views get.
                        RaisePropertyChanged(nameof(CalibrationTypeName));
                    }
                }
            }
        }

        /// <summary>
        /// 标定类型名称
        /// </summary>
        public string CalibrationTypeName => TranslateHelper.GetTranslation($"Atom.UseCalibration.CalibrationType.{CalibrationType}");

        /// <summary>
        /// 标定结果信息
        /// </summary>
        public CalibrationResult CalibrationResult { get; set; }

        /// <summary>
        /// 标定类型
        /// </summary>
        public CalibrationType CalibrationType { get; private set; }
    }
}

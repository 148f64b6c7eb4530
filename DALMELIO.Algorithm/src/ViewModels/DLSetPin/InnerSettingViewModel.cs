/*
 * Backs the calibration-file panel of the deep-learning set-pin atom. It lists files with the
 * three calibration extensions in the calibration folder, loads the chosen one into the executor
 * and stores its path in the atom setting. On construction it builds the list, reselecting the
 * file named in the setting, and then watches the folder so created, deleted and renamed files
 * update the list without a refresh. Checking a file goes through OnCheckFile, which loads the
 * file, copies the result to the entry, saves the path and rebuilds the parent's record.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Models.DLSetPin;
using DALMELIO.Algorithm.ViewModels.Calibration.UseCalibration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DLSetPin;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.Algorithm.ViewModels.DLSetPin
{
    public class InnerSettingViewModel : ViewModel
    {
        #region 字段
        /// <summary>设针Atom</summary>
        private AtomDLSetPin _atom;

        private AtomDLSetPinSetting _setting;

        /// <summary>深度学习设针校准执行器</summary>
        private CalibrationExecutor _executor;
        /// <summary>
        /// Used to reach the parent's RecordVM after a file is checked, so the displayed
        /// calibration record follows the loaded file.
        /// </summary>
        private CalibrationExecutorViewModel _parent;

        /// <summary>文件监视器</summary>
        private System.IO.FileSystemWatcher _fileSystemWatcher;

        /// <summary>保存的校准文件列表</summary>
        private ObservableCollection<CalibrationDataViewModel> _calibrationDatas = new ObservableCollection<CalibrationDataViewModel>();

        /// <summary>保存的校准文件列表</summary>
        public ObservableCollection<CalibrationDataViewModel> CalibrationDatas
        {
            get => _calibrationDatas;
            set
            {
                if (_calibrationDatas != value)
                {
                    _calibrationDatas = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion
        /// <summary>构造设针矫正模块内控件ViewModel</summary>
        public InnerSettingViewModel(IAtom atom, DALMELIO.Models.Base.Specific.DLSetPin.ICalibrationExecutor executor, CalibrationExecutorViewModel parent)
        {
            _atom = atom as AtomDLSetPin;
            _setting = atom.Setting as AtomDLSetPinSetting;
            _executor = executor as CalibrationExecutor;
            _parent = parent;
            // Loading runs before the commands exist. This works because it only calls OnCheckFile
            // directly and touches the parent's RecordVM, which the parent sets before building
            // this object.
            LoadCalibrationDatas();
            InitFileWatcher();

            // Only refresh and open-folder go into CommandItems; CheckFileCommand is exposed on
            // its own.
            CommandItems = new List<ICommand>();

            RefreshFilesCommand = new ButtonCommand("RefreshFiles", OnRefreshFiles)
            {
                Icon = IconEnum.ICON_REFRESH,
                Description = "Atom.GuideCalculation.Train.Refresh"
            };
            OpenDialogCommand = new ButtonCommand("OpenDirectory", OnOpenDialog)
            {
                Icon = IconEnum.ICON_OPEN_FILE,
                Description = "Atom.GuideCalculation.Train.OpenFolder"
            };
            CommandItems.Add(RefreshFilesCommand);
            CommandItems.Add(OpenDialogCommand);
            CheckFileCommand = new ButtonCommand("CheckFile", OnCheckFile);

            // Hidden editor bound straight to the setting's CalibOutputSpaceName through the
            // getter and setter lambdas.
            SpaceNameVM = new StringTextBoxHeaderViewModel(
                    "Atom.UseCalibration.SpaceName",
                    (name) => { _setting.CalibOutputSpaceName = name; },
                    () => _setting.CalibOutputSpaceName)
            {
                IsVisible = false
            };
        }

        public StringTextBoxHeaderViewModel SpaceNameVM { get; set; }
        public List<ICommand> CommandItems { get; private set; }

        public ButtonCommand RefreshFilesCommand { get; set; }
        public ButtonCommand OpenDialogCommand { get; set; }
        public ButtonCommand CheckFileCommand { get; set; }

        protected override void OnClean()
        {
            // The watcher is stopped first so no file event handler runs against the collection
            // and executor that this method then clears and nulls.
            DisposeFileWatcher();
            CommandItems.Clear();
            RefreshFilesCommand.Clean();
            OpenDialogCommand.Clean();
            CheckFileCommand.Clean();
            SpaceNameVM.Clean();
            RefreshFilesCommand = null;
            OpenDialogCommand = null;
            CheckFileCommand = null;
            SpaceNameVM = null;
            foreach (var calibrationData in CalibrationDatas)
            {
                calibrationData.Clean();
            }
            CalibrationDatas.Clear();
            CalibrationDatas = null;
            base.OnClean();
            _atom = null;
            _setting = null;
            _executor = null;
            _parent = null;
        }

        #region CalibrationDatas

        /// <summary>
        /// Rebuilds the file list from scratch. The path of the entry checked now wins over the
        /// saved setting, so a refresh keeps the current choice; with neither, no file is checked.
        /// If the folder is missing, the list is just emptied and nothing is loaded.
        /// </summary>
        private void LoadCalibrationDatas()
        {
            string calibrationPath = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (!Directory.Exists(calibrationPath))
            {
                CalibrationDatas.Clear();
                return;
            }
            string filePath = CalibrationDatas.FirstOrDefault(t => t.IsChecked)?.FilePath;
            if (string.IsNullOrEmpty(filePath))
            {
                filePath = _setting.CalibrationFileName;
            }
            ObservableCollection<CalibrationDataViewModel> calibrationFiles = new ObservableCollection<CalibrationDataViewModel>();
            DirectoryInfo directory = new DirectoryInfo(calibrationPath);
            List<string> fileExts = new List<string>()
            {
                CalibrationFileHelper.CheckerBoarderFileExt ?? "",
                CalibrationFileHelper.NPointFileExt ?? "",
                CalibrationFileHelper.HandEyeFileExt ?? ""
            };
            CalibrationDataViewModel calibrationDataVM = null;
            // Only the top folder is listed, matching the watcher, and each file's extension is
            // compared exactly against the helper extensions using FileInfo.Extension, which
            // includes the leading dot.
            foreach (var fileInfo in directory.GetFiles().Where(f => fileExts.Contains(f.Extension)))
            {
                CalibrationDataViewModel calibrationFileVM = new CalibrationDataViewModel()
                {
                    FileName = fileInfo.Name,
                    FilePath = fileInfo.FullName,
                };
                // Paths are compared relative to the Zalnovio folder, so a saved path that is either
                // relative or absolute under that folder still matches the file on disk.
                if (!string.IsNullOrEmpty(filePath) && this.GetRelativeFilePath(fileInfo.FullName) == this.GetRelativeFilePath(filePath))
                {
                    calibrationFileVM.IsChecked = true;
                    this._executor.LoadCalibrationFile(fileInfo.FullName);
                    calibrationDataVM = calibrationFileVM;
                }
                calibrationFiles.Add(calibrationFileVM);
            }
            // Assigning a new collection rather than editing the old one raises a single
            // PropertyChanged for the whole list.
            this.CalibrationDatas = calibrationFiles;

            // 选中了文件，保存文件名称到Atom
            if (calibrationDataVM != null)
            {
                // The file was already loaded above. This call loads it again and also stores the
                // path in the setting and refreshes the parent's record.
                this.OnCheckFile(calibrationDataVM);
            }
        }

        private void OnRefreshFiles(object obj)
        {
            this.LoadCalibrationDatas();
        }

        private void OnOpenDialog(object obj)
        {
            string calibrationPath = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (!Directory.Exists(calibrationPath))
            {
                Directory.CreateDirectory(calibrationPath);
            }
            // Passing a folder path to Process.Start opens it in the shell's file browser; the
            // folder is created first so that call has a target.
            System.Diagnostics.Process.Start(calibrationPath);
        }

        /// <summary>
        /// Handles a check on one list entry and ignores any parameter that is not a
        /// CalibrationDataViewModel. Other entries' IsChecked flags are not touched here.
        /// </summary>
        private void OnCheckFile(object obj)
        {
            if (obj is CalibrationDataViewModel calibrationDataVM)
            {
                //对于选中的文件，需要保存文件名称到Atom
                this._executor.LoadCalibrationFile(calibrationDataVM.FilePath);
                calibrationDataVM.CalibrationResult = this._executor.CalibrationResult;
                // The saved path is taken from the executor's result, so it may be absolute.
                // LoadCalibrationDatas compares paths through GetRelativeFilePath, so either form
                // matches later.
                this._setting.CalibrationFileName = this._executor.CalibrationResult.FilePath;
                // The record is rebuilt from the newly loaded calibration, and Notify is then
                // called on it.
                this._parent.RecordVM.UpdateRecord(_executor.CreateCalibrationRecord());
                _parent.RecordVM.Notify();
            }
        }

        #endregion

        #region FileWatcher

        /// <summary>
        /// A watcher is created only if the folder exists at that moment; otherwise no file events
        /// are reported. Any earlier watcher is disposed first, so the handlers are never attached
        /// to two watchers.
        /// </summary>
        private void InitFileWatcher()
        {
            string calibrationPath = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (Directory.Exists(calibrationPath))
            {
                DisposeFileWatcher();
                // IncludeSubdirectories is false, so only files directly in the folder are
                // reported, matching the non-recursive GetFiles listing.
                _fileSystemWatcher = new FileSystemWatcher(calibrationPath)
                {
                    IncludeSubdirectories = false
                };
                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.Renamed += FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted += FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Created += FileSystemWatcher_OnCreated;
            }
        }
        /// <summary>
        /// Can be called repeatedly: after the first call the field is null and later calls do
        /// nothing.
        /// </summary>
        private void DisposeFileWatcher()
        {
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.EnableRaisingEvents = false;
                _fileSystemWatcher.Renamed -= FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted -= FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Created -= FileSystemWatcher_OnCreated;
                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }
        }

        /// <summary>
        /// FileSystemWatcher raises its events on a worker thread, so changes to the observable
        /// collection go through ServiceManager.MainDispatcher. New entries start unchecked.
        /// </summary>
        private void FileSystemWatcher_OnCreated(object sender, System.IO.FileSystemEventArgs e)
        {
            if (IsCalibrationFile(e.FullPath))
            {
                ServiceManager.MainDispatcher.Invoke(() =>
                {
                    CalibrationDatas.Add(new CalibrationDataViewModel()
                    {
                        FileName = e.Name,
                        FilePath = e.FullPath,
                    });
                });
            }
        }

        /// <summary>
        /// Entries are matched by file name alone, which is unique here because subfolders are not
        /// watched. When the deleted file was the checked one, the executor result is reset before
        /// the entry leaves the list, so no calibration from a missing file stays loaded.
        /// </summary>
        private void FileSystemWatcher_OnDeleted(object sender, System.IO.FileSystemEventArgs e)
        {
            if (IsCalibrationFile(e.FullPath))
            {
                CalibrationDataViewModel deleteFile = CalibrationDatas.FirstOrDefault(s => s.FileName == e.Name);
                if (deleteFile != null)
                {
                    //如果删除的文件为当前正在选中的文件，需要清理CalibrationResult
                    if (deleteFile.IsChecked)
                    {
                        _executor.ResetCalibrationResult();
                    }
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        CalibrationDatas.Remove(deleteFile);
                    });
                }
            }
        }

        /// <summary>
        /// Handled as a removal of the old name, followed by an addition when the new name still
        /// has a calibration extension. The new entry starts unchecked. Example: renaming a checked
        /// file to another name with the same extension resets the executor result and lists the
        /// new name unchecked; renaming it to an unrelated extension only removes it.
        /// </summary>
        private void FileSystemWatcher_OnRenamed(object sender, System.IO.RenamedEventArgs e)
        {
            if (IsCalibrationFile(e.OldFullPath))
            {
                CalibrationDataViewModel renameFile = CalibrationDatas.FirstOrDefault(s => s.FileName == e.OldName);
                if (renameFile != null)
                {
                    //如果重命名的文件为当前正在选中的文件，需要清理CalibrationResult
                    if (renameFile.IsChecked)
                    {
                        _executor.ResetCalibrationResult();
                    }
                    ServiceManager.MainDispatcher.Invoke(() =>
                    {
                        CalibrationDatas.Remove(renameFile);
                        if (IsCalibrationFile(e.FullPath))
                        {
                            CalibrationDatas.Add(new CalibrationDataViewModel()
                            {
                                FileName = e.Name,
                                FilePath = e.FullPath,
                            });
                        }
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// 判断是否是校准文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool IsCalibrationFile(string fileName)
        {
            // Null or empty names are rejected before Path.GetExtension. The test uses the same
            // three helper extensions as the filter in LoadCalibrationDatas.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            string fileExt = System.IO.Path.GetExtension(fileName);
            return (fileExt == CalibrationFileHelper.CheckerBoarderFileExt
                    || fileExt == CalibrationFileHelper.NPointFileExt
                    || fileExt == CalibrationFileHelper.HandEyeFileExt);
        }

        // 将文件路径尽量转为相对路径
        private string GetRelativeFilePath(string filePath)
        {
            // Null and empty input are returned unchanged, so callers can pass an unset saved
            // path.
            if (string.IsNullOrEmpty(filePath))
            {
                return filePath;
            }
            // A trailing separator is added so that "C:\Zalnovio2\x" is not treated as being under
            // "C:\Zalnovio". Matching is case-sensitive, so a different drive-letter case stays
            // absolute.
            string rootPath = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + "\\";
            if (Path.IsPathRooted(filePath) && filePath.StartsWith(rootPath))
            {
                // Example: with the folder C:\Zalnovio, the path C:\Zalnovio\Calib\file becomes
                // Calib\file, while a relative path or one outside the folder is returned as is.
                return filePath.Remove(0, rootPath.Length);
            }
            return filePath;
        }
    }
}

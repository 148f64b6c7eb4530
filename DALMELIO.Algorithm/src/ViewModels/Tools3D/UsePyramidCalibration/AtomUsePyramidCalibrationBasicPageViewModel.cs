/*
 * Settings page of the pyramid calibration step. It lists the calibration files found in the
 * calibration directory and lets one be checked as the step's calibration result.
 * LoadCalibrationDatas builds the list once in the constructor and again on the refresh command.
 * After that, a FileSystemWatcher keeps the list in step, and its handlers change the collection
 * through the main dispatcher. Checking a file loads it into the setting and rebuilds the parent's
 * calibration record. The watcher exists only if the directory was present at construction, and
 * OnClean releases it.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Models.Tools3D.UsePyramidCalibration;
using DALMELIO.Algorithm.ViewModels.Calibration.UseCalibration;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Presentation.ViewModels.Property;

#endregion

namespace DALMELIO.Algorithm.ViewModels.Tools3D.UsePyramidCalibration
{
    public class AtomUsePyramidCalibrationBasicPageViewModel : AtomAlgoSettingROIPageViewModel
    {
        private AtomUsePyramidCalibration _atom;
        private AtomUsePyramidCalibrationSetting _setting;
        /// <summary>
        /// Watches only the top level of the calibration directory. It is null when the directory
        /// was missing at construction and after DisposeFileWatcher.
        /// </summary>
        private System.IO.FileSystemWatcher _fileSystemWatcher;

        /// <summary>
        /// LoadCalibrationDatas replaces this collection as a whole, while the watcher handlers add
        /// and remove items in place.
        /// </summary>
        private ObservableCollection<CalibrationDataViewModel> _calibrationDatas = new ObservableCollection<CalibrationDataViewModel>();
        private bool _isControlEnabled = true;

        public AtomUsePyramidCalibrationBasicPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            _setting = Parent.Atom.Setting as AtomUsePyramidCalibrationSetting;
            _atom = Parent.Atom as AtomUsePyramidCalibration;

            // The list is built before the watcher starts, so a file created in between shows up
            // only after a refresh.
            LoadCalibrationDatas();
            InitFileWatcher();
            CommandItems = new List<ICommand>();
            // Both toolbar commands go into CommandItems in this order; CheckFileCommand is
            // exposed on its own and is not part of that list.
            RefreshFilesCommand = new ButtonCommand("RefreshFiles", OnRefreshFiles)
            {
                Icon = IconEnum.refresh,
                Description = "Atom.GuideCalculation.Train.Refresh"
            };
            OpenDialogCommand = new ButtonCommand("OpenDirectory", OnOpenDialog)
            {
                Icon = IconEnum.Folder,
                Description = "Atom.GuideCalculation.Train.OpenFolder"
            };
            CommandItems.Add(RefreshFilesCommand);
            CommandItems.Add(OpenDialogCommand);
            CheckFileCommand = new Command("CheckFile", OnCheckFile);
            // The sequence is captured as text once, at construction.
            AtomSequence = parent.Atom.Sequence.ToString();
            // The setter and getter lambdas write to and read from _setting.SpaceName directly.
            SpaceNameVM = new StringTextBoxHeaderViewModel("Atom.UseCalibration.SpaceName", name =>
            {
                _setting.SpaceName = name;
            }, () => _setting.SpaceName);
        }

        #region Properties
        public override string DataTemplateKey => "AtomAlgo.UseCalibration.SettingPage.DataTemplate";
        #region Property AtomSequence

        public string AtomSequence { get; private set; }

        #endregion

        #region Property SpaceNameVM

        public StringTextBoxHeaderViewModel SpaceNameVM { get; set; }

        #endregion
        #region Property CalibrationDatas

        public ObservableCollection<CalibrationDataViewModel> CalibrationDatas
        {
            get => _calibrationDatas;
            set
            {
                // Raises a change only for a different instance. LoadCalibrationDatas always
                // passes a new collection, so each reload notifies the view.
                if (_calibrationDatas != value)
                {
                    _calibrationDatas = value;
                    RaisePropertyChanged("CalibrationDatas");
                }
            }
        }

        #endregion

        #region Property IsControlEnabled

        public bool IsControlEnabled
        {
            get => _isControlEnabled;
            set
            {
                if (_isControlEnabled != value)
                {
                    _isControlEnabled = value;
                    RaisePropertyChanged("IsControlEnabled");
                }
            }
        }
        #endregion

        #region Property CommandItems

        public List<ICommand> CommandItems { get; private set; }
        #endregion

        #region Property RefreshFilesCommand

        public ICommand RefreshFilesCommand { get; set; }

        #endregion

        #region Property OpenDialogCommand

        public ICommand OpenDialogCommand { get; set; }

        #endregion

        #region Property CheckFileCommand

        public ICommand CheckFileCommand { get; set; }

        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// A missing directory empties the list and leaves the setting's calibration result
        /// untouched. Otherwise the new list is built from the directory, and the item to check is
        /// chosen from the old list's checked item or, failing that, the path stored in the
        /// setting. For example, if the setting holds the path of a file that still exists, that
        /// file comes back checked and UpdateCalibrationResult reloads it from its full path.
        /// </summary>
        private void LoadCalibrationDatas()
        {
            var fullFilePath = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (!System.IO.Directory.Exists(fullFilePath))
            {
                // Clears the existing collection in place instead of assigning a new one.
                CalibrationDatas.Clear();
                return;
            }

            var selectedPath = CalibrationDatas.FirstOrDefault(t => t.IsChecked)?.FilePath;//用于重新加载选中选项
            //选中为空，则判断参数中是否存在指定的相机标定结果
            if (string.IsNullOrEmpty(selectedPath))
            {
                selectedPath = _setting.CalibrationResult?.FilePath;
            }

            var calibrationDatas = new ObservableCollection<CalibrationDataViewModel>();
            System.IO.DirectoryInfo root = new System.IO.DirectoryInfo(fullFilePath);
            // List.Contains uses ordinal, case-sensitive equality. FileInfo.Extension includes the
            // leading dot, so PyramidFileExt must match that form exactly.
            List<string> fileExts = new List<string>() { CalibrationFileHelper.PyramidFileExt ?? "" };

            foreach (FileInfo file in root.GetFiles().Where(f => fileExts.Contains(f.Extension)))
            {
                var item = new CalibrationDataViewModel()
                {
                    FileName = file.Name,
                    FilePath = file.FullName
                };
                // Both paths go through GetRelativeFilePath before comparing, so a stored path and
                // a full path to the same file can match. If nothing matches, no item is checked
                // and the setting keeps its previous result.
                if (!string.IsNullOrEmpty(selectedPath) && _setting.GetRelativeFilePath(file.FullName) == _setting.GetRelativeFilePath(selectedPath))
                {
                    item.IsChecked = true;
                    _setting.UpdateCalibrationResult(file.FullName);
                }
                calibrationDatas.Add(item);
            }
            // Assigned only after the loop, so the view receives the finished list in one change.
            CalibrationDatas = calibrationDatas;
        }

        #endregion
        private void OnRefreshFiles(object obj)
        {
            LoadCalibrationDatas();
        }

        /// <summary>
        /// Creates the directory if needed, so the open command works before any calibration file
        /// exists. InitFileWatcher is not called here, so files placed into a directory created
        /// this way appear only after a refresh.
        /// </summary>
        private void OnOpenDialog(object obj)
        {
            string fullFilePath = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (!System.IO.Directory.Exists(fullFilePath))
            {
                System.IO.Directory.CreateDirectory(fullFilePath);
            }

            System.Diagnostics.Process.Start(fullFilePath);
        }

        /// <summary>
        /// Only CalibrationDataViewModel arguments are handled. The file is loaded into the
        /// setting, the loaded result is copied onto the item, and the parent's calibration record
        /// is rebuilt from the atom so the display follows the new calibration.
        /// </summary>
        private void OnCheckFile(object obj)
        {
            if (obj is CalibrationDataViewModel item)
            {
                _setting.UpdateCalibrationResult(item.FilePath);
                item.CalibrationResult = _setting.CalibrationResult;
                (Parent as AtomUsePyramidCalibrationSettingViewModel).CalibrationRecordVM.UpdateRecord((Parent.Atom as AtomUsePyramidCalibration).CreateCalibrationRecord());
            }
        }

        protected override void OnClean()
        {
            // The base cleanup runs before the watcher is stopped and disposed.
            base.OnClean();
            DisposeFileWatcher();
        }

        #region 监听文件夹
        private void InitFileWatcher()
        {
            var fullFilePath = CalibrationFileHelper.CalicationFileDirectoryPath;
            if (System.IO.Directory.Exists(fullFilePath))
            {
                // Any earlier watcher is disposed first, so the handlers are never attached to two
                // watchers.
                DisposeFileWatcher();
                _fileSystemWatcher = new System.IO.FileSystemWatcher(fullFilePath)
                {
                    IncludeSubdirectories = false,
                };
                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.Renamed += FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted += FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Created += FileSystemWatcher_OnCreated;
            }
        }

        private void DisposeFileWatcher()
        {
            // Does nothing when there is no watcher, so repeated calls are harmless. Events are
            // switched off before the handlers are detached and the watcher disposed.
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

        private void FileSystemWatcher_OnCreated(object sender, System.IO.FileSystemEventArgs e)
        {
            // FileSystemWatcher raises its events on thread-pool threads, so the collection is
            // changed only inside the dispatcher call. The new entry starts unchecked.
            if (_atom.IsCalibrationFile(e.FullPath))
            {
                ServiceManager.MainDispatcher.Invoke(new Action(() =>
                {
                    CalibrationDatas.Add(new CalibrationDataViewModel() { FileName = e.Name, FilePath = e.FullPath });
                }));
            }
        }

        private void FileSystemWatcher_OnDeleted(object sender, System.IO.FileSystemEventArgs e)
        {
            if (_atom.IsCalibrationFile(e.FullPath))
            {
                // Entries are matched by file name only. If the deleted file was the checked one,
                // the setting's calibration result is reset before the entry leaves the list.
                var deleteFile = CalibrationDatas.FirstOrDefault(s => s.FileName == e.Name);
                if (deleteFile != null)
                {
                    if (deleteFile.IsChecked)
                    {
                        _setting.ResetCalibrationResult();
                    }

                    ServiceManager.MainDispatcher.Invoke(new Action(() =>
                    {
                        CalibrationDatas.Remove(deleteFile);
                    }));
                }
            }
        }

        private void FileSystemWatcher_OnRenamed(object sender, System.IO.RenamedEventArgs e)
        {
            // Handled only when the old name was a calibration file. The old entry is removed, and
            // the result is reset if that entry was checked. A new unchecked entry is added only
            // if the new name still passes IsCalibrationFile. A file renamed into a calibration
            // name from some other name is not added by this handler.
            if (_atom.IsCalibrationFile(e.OldFullPath))
            {
                var renameFile = CalibrationDatas.FirstOrDefault(s => s.FileName == e.OldName);
                if (renameFile != null)
                {
                    if (renameFile.IsChecked)
                    {
                        _setting.ResetCalibrationResult();
                    }
                    ServiceManager.MainDispatcher.Invoke(new Action(() =>
                    {
                        CalibrationDatas.Remove(renameFile);

                        if (_atom.IsCalibrationFile(e.FullPath))
                        {
                            CalibrationDatas.Add(new CalibrationDataViewModel() { FileName = e.Name, FilePath = e.FullPath });
                        }
                    }));
                }
            }
        }
        #endregion
    }
}

/*
 * Backs the teach step of the guide calculation settings. It lists the *.txt training files in the
 * setting's TrainFileDirectory and marks the one that matches TrainFileName, loading it through
 * ReadTrainFile. A FileSystemWatcher keeps the list in step with files created, deleted or renamed
 * in that folder, and marshals each change onto the main dispatcher. Picking a file or toggling
 * EnableTrainFile recomputes whether train data is usable and passes the result to the guide
 * calculation view model held by the real-time interop service. FileViewModel is the list row: a
 * file name and a checked flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Guide.GuideCalculation
{
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation;

    public class TrainViewModel : StepViewModel
    {
        private Setting_Train _setting;

        private bool _enableTrainFile;

        private ObservableCollection<FileViewModel> _files = new ObservableCollection<FileViewModel>();
        private FileViewModel _selectedFile;
        private FileSystemWatcher _fileSystemWatcher;

        public TrainViewModel(IAtom atom) : base(atom)
        {
            // Places this view as the second step.
            Sequence = 2;
            Header = TranslateHelper.GetTranslation("Atom.GuideCalculation.Step.Teach");
            _setting = (atom.Setting as AtomGuideCalculationSetting).SettingTrain;
            // Files must be loaded before InitializeSettingItems runs, because that method looks
            // up the saved TrainFileName in Files.
            LoadFiles();
            
            CommandItems = new List<ICommand>();

            RefreshFilesCommand = new ButtonCommand("RefreshFiles", OnRefreshFiles)
            {
                Icon = IconEnum.RefreshAbb,
                Description = "Atom.GuideCalculation.Train.Refresh"
            };
            OpenDirectoryCommand = new ButtonCommand("OpenDirectory", OnOpenDirectory)
            {
                Icon = IconEnum.OpenFolder,
                Description = "Atom.GuideCalculation.Train.OpenFolder"
            };
            CommandItems.Add(RefreshFilesCommand);
            CommandItems.Add(OpenDirectoryCommand);

            CheckFileCommand = new Command("CheckFile", OnCheckFile);
            ReadFileCommand = new ButtonCommand("ReadFile", OnReadFile)
            {
                Icon = IconEnum.Preview,
                Description = "Atom.GuideCalculation.Train.TrainFile.Watch"
            };

            InitializeSettingItems();

            // Captured once here, so later changes to the atom's sequence are not reflected.
            AtomSequence = atom.Sequence.ToString();
        }

        public string AtomSequence { get; private set; }


        public List<ICommand> CommandItems { get; private set; }

        public bool EnableTrainFile
        {
            get { return _enableTrainFile; }
            set
            {
                if (_enableTrainFile != value)
                {
                    _enableTrainFile = value;
                    RaisePropertyChanged("EnableTrainFile");
                    _setting.EnableTrainFile = _enableTrainFile;
                    // The guide view model is told that train files are enabled only when the flag
                    // is on and train data has actually been loaded. For example, the flag on with
                    // TrainData null sends false.
                    UpdateTrainFileEnabled(_enableTrainFile && _setting.TrainData != null);
                }
            }
        }

        public ObservableCollection<FileViewModel> Files
        {
            get => _files;
            set
            {
                if (_files != value)
                {
                    _files = value;
                    RaisePropertyChanged("Files");
                }
            }
        }

        public FileViewModel SelectedFile
        {
            get => _selectedFile;
            set
            {
                if (_selectedFile != value)
                {
                    _selectedFile = value;
                    RaisePropertyChanged("SelectedFile");
                    // A null selection stores an empty file name, not null.
                    _setting.TrainFileName = value == null ? string.Empty : value.FileName;
                }
            }
        }

        public ButtonCommand RefreshFilesCommand { get; set; }

        public ButtonCommand OpenDirectoryCommand { get; set; }

        public ICommand CheckFileCommand { get; set; }

        public ICommand ReadFileCommand { get; set; }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            InitFileWatcher();
            // Sets the field directly, bypassing the setter, so loading neither writes the value
            // back nor calls UpdateTrainFileEnabled.
            _enableTrainFile = _setting.EnableTrainFile;
            // Marks the saved file if it is in the list. LoadFiles may already have checked it,
            // which is harmless because IsChecked raises only on change.
            var file = Files.FirstOrDefault(f=>f.FileName.Equals(_setting.TrainFileName));
            if (file != null)
            {
                file.IsChecked = true;
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            DisposeFileWatcher();
        }

        private void UpdateTrainFileEnabled(bool enabled)
        {
            // Does nothing unless the interop service currently holds an
            // AtomGuideCalculationViewModel.
            if(ServiceManager.Instance.GetService<IRealTimeInteropService>().GuideCalculationViewModel is AtomGuideCalculationViewModel vm)
            {
                vm.UpdateDataSetTrainFileEnabled(enabled);
            }
        }

        private void InitFileWatcher()
        {
            // No watcher is created when the folder is missing. Creating the folder later through
            // OnOpenDirectory does not start one, because this method runs only from
            // InitializeSettingItems.
            if (Directory.Exists(_setting.TrainFileDirectory))
            {
                // Drops any previous watcher so that only one is ever attached.
                DisposeFileWatcher();
                _fileSystemWatcher = new FileSystemWatcher(_setting.TrainFileDirectory)
                {
                    Filter = "*.txt",
                    IncludeSubdirectories = false
                };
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
            // Watcher events come on a thread-pool thread, so the change to the bound collection
            // is sent to the UI dispatcher. A created file is appended without checking for an
            // existing entry of the same name.
            ServiceManager.MainDispatcher.Invoke(()=> {
                Files.Add(new FileViewModel()
                {
                    FileName = e.Name
                });
            });
        }

        private void FileSystemWatcher_OnDeleted(object sender, FileSystemEventArgs e)
        {
            // The lookup runs on the watcher thread, and only the removal and the enabled-state
            // refresh go through the dispatcher.
            var deleteFile = Files.FirstOrDefault(s => s.FileName.Equals(e.Name));
            if (deleteFile != null)
            {
                ServiceManager.MainDispatcher.Invoke(() => {
                    Files.Remove(deleteFile);
                    UpdateTrainFileEnabled(_enableTrainFile && _setting.TrainData != null);
                });
            }
        }

        private void FileSystemWatcher_OnRenamed(object sender, RenamedEventArgs e)
        {
            var renameFile = Files.FirstOrDefault(s=>s.FileName.Equals(e.OldName));
            if (renameFile != null)
            {
                // A rename removes the old row and appends a fresh one at the end. The new row
                // starts unchecked, and the setting's TrainFileName is left unchanged.
                ServiceManager.MainDispatcher.Invoke(() => {
                    Files.Remove(renameFile);
                    Files.Add(new FileViewModel()
                    {
                        FileName = e.Name
                    });
                    UpdateTrainFileEnabled(_enableTrainFile && _setting.TrainData != null);
                });
            }
        }

        private void LoadFiles()
        {
            if (!Directory.Exists(_setting.TrainFileDirectory))
            {
                // A missing folder empties the list and leaves the setting's loaded data as it is.
                Files.Clear();
                return;
            }

            // The checked row has priority over the saved name. For example, with "a.txt" checked
            // and TrainFileName "b.txt", "a.txt" stays checked and is the one read.
            var fileName = Files.FirstOrDefault(t => t.IsChecked)?.FileName;
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = _setting.TrainFileName;
            }
            var fileList = new ObservableCollection<FileViewModel>();
            DirectoryInfo folder = new DirectoryInfo(_setting.TrainFileDirectory);
            // Only *.txt files in the folder itself are listed, in the order the directory returns
            // them.
            foreach (var file in folder.GetFiles("*.txt"))
            {
                FileViewModel model = new FileViewModel()
                {
                    FileName = file.Name,
                };
                if (file.Name.Equals(fileName))
                {
                    model.IsChecked = true;
                    // Loading happens here as a side effect of listing, so a refresh re-reads the
                    // chosen file from disk.
                    _setting.ReadTrainFile(Path.Combine(_setting.TrainFileDirectory, file.Name));
                }
                fileList.Add(model);
            }
            // Replaces the whole collection instead of editing it, raising Files, so watcher
            // handlers act on the new instance from then on.
            Files = fileList;
        }

        private void OnRefreshFiles(object obj)
        {
            LoadFiles();
        }

        private void OnOpenDirectory(object obj)
        {
            if (!Directory.Exists(_setting.TrainFileDirectory))
            {
                // Creates the folder if needed so there is always something to open, then hands
                // the path to Process.Start.
                Directory.CreateDirectory(_setting.TrainFileDirectory);
            }
            System.Diagnostics.Process.Start(_setting.TrainFileDirectory);
        }

        private void OnCheckFile(object obj)
        {
            if (obj is FileViewModel file)
            {
                // Saves the choice, reads the file into the setting, and then recomputes the
                // enabled state from the resulting TrainData.
                _setting.TrainFileName = file.FileName;                
                _setting.ReadTrainFile(Path.Combine(_setting.TrainFileDirectory, file.FileName));
                UpdateTrainFileEnabled(_enableTrainFile && _setting.TrainData != null);
            }
        }
        private void OnReadFile(object obj)
        {
            if (obj is FileViewModel file)
            {
                IRealTimeInteropService service = ServiceManager.Instance.GetService<IRealTimeInteropService>();
                // Reads the clicked file with ReadFile rather than ReadTrainFile and shows the
                // result in the object viewer dialog.
                TrainData data = _setting.ReadFile(Path.Combine(_setting.TrainFileDirectory, file.FileName));
                service.ObjectViewerTarget = data;
                ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(WindowType.ObjectViewer, null);
            }
        }
    }


    public class FileViewModel : ViewModel
    {
        private string _fileName = string.Empty;
        private bool _isChecked;
        /// <summary>
        /// Set without raising a change notification, and nothing in this file assigns it.
        /// </summary>
        private TrainData _train;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged("IsChecked");
                }

            }
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (_fileName != value)
                {
                    _fileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        public TrainData Train
        {
            get => _train;
            set
            {
                _train = value;
            }
        }
    }
}

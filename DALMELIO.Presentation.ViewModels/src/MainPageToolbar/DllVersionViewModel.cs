/*
 * Lists the files under the installation root with their modification time and, for DLLs, their
 * file version. Each file is marked against a reference list read from a CSV under the root as
 * unchanged, added, updated or missing. The constructor resolves the root, builds the set of
 * folders to skip and starts Load on a background task. Load reads the reference, walks the
 * folders with GetFilesInfo, and publishes the result as the displayed DllInfoList and as the
 * unfiltered copy that Filter searches. ExportCommand writes the displayed list to a CSV file
 * chosen by the user.
 */
namespace DALMELIO.Presentation.ViewModels.MainPageToolbar
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using DALMELIO.Core;
    using DALMELIO.Core.Enums;
    using DALMELIO.Core.Interfaces;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.Interfaces;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific.Log;

    public class DllVersionViewModel : ViewModel
    {
        /// <summary>
        /// The list shown to the user; it is replaced by Load and by Filter.
        /// </summary>
        private IList<DllInfos> _dllInfoList;

        /// <summary>
        /// Unfiltered snapshot from the last Load, used as the source every time Filter changes.
        /// </summary>
        private IList<DllInfos> _currentItems;

        /// <summary>
        /// Export 对话框的默认路径
        /// </summary>
        private string _fileDialogDefaultPath;

        private string _filter = string.Empty;

        private bool _isDebugMode = true;

        private const string _fileFilter = "(*.csv)|*.csv";

        /// <summary>
        /// Reference entries keyed by path relative to the root. It stays null when the reference
        /// file is absent, and then no scanned item gets a comparison label.
        /// </summary>
        private IDictionary<string, DllInfos> _fileTemplate;

        /// <summary>
        /// Translated labels for the four comparison results, set once in the constructor and
        /// copied into DllInfos.Diff.
        /// </summary>
        private string _compairNone;

        private string _compairAdd;

        private string _compairUpdate;

        private string _compairMiss;

        /// <summary>
        /// Relative to Root; Load combines the two.
        /// </summary>
        private const string _filePath = @"etc\Setup\FileTemplate.csv";

        /// <summary>
        /// Absolute folders whose whole subtree is skipped during the scan. Each is compared
        /// case-insensitively with every subfolder's full path.
        /// </summary>
        private IList<string> _ignoreDirectory;

        /// <summary>
        /// Filled on first read of Root. GetRelativeOrAbsolutePath reads this field directly, so it
        /// relies on the constructor having read Root first.
        /// </summary>
        private string _root;

        public DllVersionViewModel()
        {
            this._compairNone = TranslateHelper.Translate("DllManager.None", true);
            this._compairAdd = TranslateHelper.Translate("DllManager.Add", true);
            this._compairUpdate = TranslateHelper.Translate("DllManager.Update", true);
            this._compairMiss = TranslateHelper.Translate("DllManager.Miss", true);
            _dllInfoList = new List<DllInfos>();
            _currentItems = new List<DllInfos>();
            ExportCommand = new ButtonCommand("Export", OnExportCommandExecuted);
            _isDebugMode = DALMELIO.Core.ResourceManager.GetValue<bool>("FactoryDebug", "IsDebugMode", true);
            // The skipped folders are resolved to full paths so they compare directly with the
            // Path.GetFullPath output in GetFilesInfo. This list has to exist before Load starts,
            // because the background scan reads it.
            var samples = Path.GetFullPath(Path.Combine(Root, "Samples"));
            var template = Path.GetFullPath(Path.Combine(Root, "TemplateProj"));
            var documents =  Path.GetFullPath(Path.GetFullPath(Path.Combine(Root, "Documents")));
            var testResources =  Path.GetFullPath(Path.GetFullPath(Path.Combine(Root, "TestSource")));
            var specialProducts = Path.GetFullPath(Path.GetFullPath(Path.Combine(Root, "etc\\SpecialProduct")));
            var templates = Path.GetFullPath(Path.GetFullPath(Path.Combine(Root, "etc\\Templates")));
            var themes = Path.GetFullPath(Path.GetFullPath(Path.Combine(Root, "etc\\themes")));
            var hmi = Path.GetFullPath(Path.GetFullPath(Path.Combine(Root, "etc\\HMI")));
            this._ignoreDirectory = new List<string>()
            {
                   samples,
                   template,
                   documents,
                   testResources,
                   specialProducts,
                   templates,
                   themes,
                   hmi
        };
            // Load returns at once, and both lists stay empty until the background task assigns
            // them.
            Load();
        }

        public ButtonCommand ExportCommand { get; private set; }

        public IList<DllInfos> DllInfoList
        {
            get
            {
                return _dllInfoList;
            }
            set
            {
                if(value != _dllInfoList)
                {
                    _dllInfoList = value;
                    this.RaisePropertyChanged(nameof(this.DllInfoList));
                }
            }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                if (_filter == value)
                {
                    return;
                }

                _filter = value;
                // A non-null filter replaces the shown list with the matching items from the
                // unfiltered snapshot. If nothing matches, the shown list is left as it was. Null
                // restores a copy of the whole snapshot.
                if(_filter != null)
                {
                    var newData = _currentItems.Where(p => p.IsContains(value)).ToList();
                    if (newData != null && newData.Count > 0)
                    {
                        this.DllInfoList.Clear();
                        this.DllInfoList = newData;
                        this.RaisePropertyChanged(nameof(this.DllInfoList));
                    }
                }
                else
                {
                    this.DllInfoList = _currentItems.ToList();
                }
               
                RaisePropertyChanged(nameof(Filter));
            }
        }

        public bool IsDebugMode
        {
            get { return _isDebugMode; }
            set
            {
                if (value != _isDebugMode)
                {
                    _isDebugMode = value;
                    RaisePropertyChanged(nameof(IsDebugMode));
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
            _dllInfoList?.Clear();
        }

        private void Load()
        {
            // The body runs on a thread-pool thread. Any exception is logged rather than
            // propagated, and in that case DllInfoList is not assigned.
            Task.Run(() =>
        {
            try
            {
                var etcBin = Path.Combine(Root, _filePath);
                if (!string.IsNullOrEmpty(etcBin) && File.Exists(etcBin))
                {
                    // Each line is read as name, last write time and build number, separated by
                    // commas. A line with fewer than three columns, or whose time does not parse
                    // (such as a header row), is logged and skipped. For a repeated name the first
                    // line wins.
                    this._fileTemplate = new Dictionary<string, DllInfos>();
                    var lines = File.ReadAllLines(etcBin);
                    if (lines != null)
                    {
                        foreach (var line in lines)
                        {
                            try
                            {
                                var columns = line.Split(',');
                                var info = new DllInfos();
                                info.Name = columns[0];
                                info.LastWriteTime = DateTime.Parse(columns[1]);
                                info.BuildNumber = columns[2];
                                if (!this._fileTemplate.ContainsKey(columns[0]))
                                {
                                    this._fileTemplate.Add(columns[0], info);
                                }
                            }
                            catch (Exception ex)
                            {
                                RunningLog.WriteError(VPModule.UI, LogKeyWords.Load, "0x00411240", ex.ToString());
                            }
                        }
                    }
                }

                // The reference must be loaded before the scan, because GetFilesInfo labels each
                // file by looking it up in _fileTemplate.
                var dllInfoList = new List<DllInfos>();
                this.GetFilesInfo(this.Root, dllInfoList);
                if (this._fileTemplate != null)
                {
                    // Reference entries with no scanned file of the same relative name are
                    // appended with the missing label and keep the reference time and build
                    // number. Example: a reference row for bin\old.dll with no such file on disk
                    // shows as missing.
                    var names = dllInfoList.Select(p => p.Name).ToList();
                    foreach (var kv in this._fileTemplate)
                    {
                        if (!names.Contains(kv.Key))
                        {
                            kv.Value.Diff = _compairMiss;
                            dllInfoList.Add(kv.Value);
                        }
                    }
                }

                // _currentItems gets its own copy, so clearing or replacing the shown list does
                // not change the snapshot that Filter searches.
                this._currentItems = dllInfoList.ToList();
                DllInfoList = dllInfoList;
            }
            catch (Exception ex)
            {
                    RunningLog.WriteError(VPModule.UI, "DllVersionViewModel", "0x00411240", ex.ToString());
            }
        });
        }

        /// <summary>
        /// Depth-first recursive walk; a path that does not exist adds nothing. Folders listed in
        /// _ignoreDirectory are not entered at all, so nothing below them is listed.
        /// </summary>
        private void GetFilesInfo(string directoryPath , IList<DllInfos> dllInfoList)
        {
            if (System.IO.Directory.Exists(directoryPath))
            {
                System.IO.DirectoryInfo theFolder = new System.IO.DirectoryInfo(directoryPath);
                foreach (System.IO.FileSystemInfo item in theFolder.GetFileSystemInfos())
                {
                    var fileName = item.FullName;
                    if (item is System.IO.DirectoryInfo)
                    {
                        var fullPath = Path.GetFullPath(fileName);
                        var contain = false;
                        foreach (string fullIgnoreDirectory in _ignoreDirectory)
                        {
                            if (fullIgnoreDirectory.Equals(fullPath, StringComparison.OrdinalIgnoreCase))
                            {
                                contain = true;
                                break;
                            }
                        }

                        if (!contain)
                        {
                            GetFilesInfo(fileName, dllInfoList);
                        }
                    }
                    else
                    {
                        var info = new DllInfos();
                        info.LastWriteTime = item.LastWriteTime;
                        info.FileName = fileName;
                        // Name is the path relative to the root, which is also the key looked up
                        // in the reference file.
                        info.Name = GetRelativeOrAbsolutePath(fileName);
                        if(item.Extension.Equals(".dll",StringComparison.OrdinalIgnoreCase))
                        {
                            // Only .dll files get a build number, taken from their file version
                            // resource; other files leave it unset.
                            info.BuildNumber = FileVersionInfo.GetVersionInfo(fileName).FileVersion;
                        }
                        
                        if (_fileTemplate != null)
                        {
                            // DLLs are compared by build number: equal numbers, or both empty,
                            // give the none label, and anything else gives the update label. Other
                            // files are compared by modification time to the second. A file absent
                            // from the reference gets the add label.
                            if (_fileTemplate.ContainsKey(info.Name))
                            {
                                var template = _fileTemplate[info.Name];
                                if (item.Extension.Equals(".dll", StringComparison.OrdinalIgnoreCase))
                                {
                                    info.Diff = (string.IsNullOrEmpty(template.BuildNumber) && string.IsNullOrEmpty(info.BuildNumber) || template.BuildNumber.Equals(info.BuildNumber)) ? 
                                        _compairNone : _compairUpdate;
                                }
                                else
                                {
                                    info.Diff = this.DateTimeCompare(template.LastWriteTime, info.LastWriteTime) ? _compairNone : _compairUpdate;
                                }
                               
                            }
                            else
                            {
                                info.Diff = (_compairAdd);
                            }
                        }

                        dllInfoList.Add(info);
                    }
                }
            }
        }

        private bool DateTimeCompare(DateTime dateTime1, DateTime dateTime2)
        {
            // Only the fields from year down to second are compared, so fractions of a second are
            // ignored: 10:15:30.2 and 10:15:30.9 on the same day compare equal. The export formats
            // times with default DateTime formatting, which writes no fractions, so a reference
            // written that way can still match.
            return dateTime1.Year == dateTime2.Year && dateTime1.Month == dateTime2.Month && dateTime1.Day == dateTime2.Day
                            && dateTime1.Hour == dateTime2.Hour && dateTime1.Minute == dateTime2.Minute && dateTime1.Second == dateTime2.Second;
        }

        private string GetRelativeOrAbsolutePath(string fullPath)
        {
            // Example: with root C:\App, C:\App\bin\a.dll becomes bin\a.dll, while a path outside
            // the root is returned in full. The prefix test is a case-insensitive string
            // comparison.
            var fullFilePath = Path.GetFullPath(fullPath);
            if (fullFilePath.StartsWith(this._root, StringComparison.OrdinalIgnoreCase))
            {
                return fullFilePath.Substring(this._root.Length).TrimStart(new[] { Path.DirectorySeparatorChar });
            }
            else
            {
                return fullFilePath;
            }
        }

        /// <summary>
        /// Two levels above ServiceManager.RootPath: for C:\A\B\C the root is C:\A. It is computed
        /// once and then cached in _root.
        /// </summary>
        private string Root
        {
            get
            {
                if(string.IsNullOrEmpty(_root))
                {
                    _root = Path.GetFullPath(Directory.GetParent(ServiceManager.RootPath).Parent.FullName);
                }
                return _root;
            }
        }

        private void OnExportCommandExecuted(object obj)
        {
            // Exports the shown list, so an active filter limits what is written, and the
            // comparison labels are not included. Rows use name, time and build number, the same
            // column order that Load reads back.
            if (_dllInfoList == null)
            {
                return;
            }

            try
            {
                var files = FileDialogDefaultPath;
                if (DialogUtilities.SaveFile(ref files, _fileFilter, null))
                {
                    var messageBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                    // An existing file is overwritten only when the user answers Yes; any other
                    // answer cancels the export.
                    if (File.Exists(files) &&
                        messageBoxService.ShowMessageBox(
                            TranslateHelper.Translate("Export", true),
                            TranslateHelper.Translate("HMI.Window.FileExist", true),
                            MessageBoxButtonEnum.YesNo) != MessageBoxResultExtend.Yes)
                    {
                        return;
                    }

                    // The chosen path becomes the default for the next export in this instance.
                    FileDialogDefaultPath = files;
                    var builder = new StringBuilder();
                    builder.AppendLine(string.Format("{0},{1},{2}", TranslateHelper.Translate("AboutWindow.FileName",
                        true), TranslateHelper.Translate("AboutWindow.ModifyTime", true),
                        TranslateHelper.Translate("AboutWindow.CompileID", true)));
                    foreach (var item in _dllInfoList)
                    {
                        builder.AppendLine(string.Format("{0},{1},{2}", item.Name, item.LastWriteTime, item.BuildNumber));
                    }

                    File.WriteAllText(files, builder.ToString());
                    messageBoxService.ShowMessageBox(
                        TranslateHelper.Translate("Export", true), TranslateHelper.Translate("ExportSucceeded", true),
                        MessageBoxButtonEnum.OK);
                }
            }
            catch (Exception ex)
            {
                // Failures in the dialog, the file write or the message boxes are logged and not
                // shown to the user.
                RunningLog.WriteError(VPModule.UI, "OnExportCommandExecuted", "0x00411241", ex.ToString());
            }
        }

        /// <summary>
        ///     用于Export保存对话框的默认路径
        /// </summary>
        private String FileDialogDefaultPath
        {
            get
            {
                // Until an export is confirmed, the default is a file on the desktop named after
                // the current time in yyyyMMddHHmmss form.
                if (String.IsNullOrEmpty(_fileDialogDefaultPath))
                {
                    String desktopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    _fileDialogDefaultPath = Path.Combine(desktopFolderPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
                }

                return _fileDialogDefaultPath;
            }

            set
            {
                _fileDialogDefaultPath = value;
            }
        }
    }
}

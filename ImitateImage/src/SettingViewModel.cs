/*
 * Drives a settings screen for choosing a root image folder, matching image files against the
 * codes in Filter, and attaching each code's parameter string to the matching files before saving.
 * The screen command rebuilds CustomParameters from the codes, keeping values already entered
 * under the same code, and fills Items. In single mode Items gets individual files found
 * recursively; in group mode it gets one entry per subfolder holding that folder's matches. The
 * save command writes parameter strings onto the items from the last screen, sets ConfigValid,
 * passes the instance to ConfigHelper.Save and invokes SaveCallback, so screening must come first.
 * The connect and send commands share one TcpClient field, created or replaced on demand and
 * closed through CloseTcpClient.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;

namespace ImitateImage
{
    /// <summary>
    /// View model for the settings screen: picks a root folder, matches image files against the
    /// semicolon-separated filter codes, attaches a parameter string to each match, saves the
    /// configuration and sends test text over TCP.
    /// </summary>
    public class SettingViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// Starts empty, so the screen command refuses to run until a folder that exists on disk
        /// has been set.
        /// </summary>
        private string _imitateImageDirectoryPath = string.Empty;

        /// <summary>
        /// 仿图父目录
        /// </summary>
        public string ImitateImageDirectoryPath
        {
            get => _imitateImageDirectoryPath;
            set
            {
                if (_imitateImageDirectoryPath != value)
                {
                    _imitateImageDirectoryPath = value;
                    RaisePropertyChanged(nameof(ImitateImageDirectoryPath));
                }
            }
        }

        /// <summary>
        /// 开始的文件名比如 T1
        /// </summary>
        private string _startHeader = "T";

        /// <summary>
        /// 替换开始的文件名，比如S1
        /// </summary>
        private string _replacedHeader = "S";

        /// <summary>
        /// 筛选文件命名参数格式 如：T1_1;T1_2;T1_3
        /// </summary>
        private string _filter;

        /// <summary>
        /// 筛选文件命名参数格式 如：T1_1;T1_2;T1_3
        /// </summary>
        public string Filter
        {
            get => _filter;
            set
            {
                if (_filter != value)
                {
                    _filter = value;
                    RaisePropertyChanged(nameof(Filter));
                }
            }
        }

        /// <summary>
        /// Reset to None at the start of every screen and set to Folder or File at its end; no
        /// property change is raised for it.
        /// </summary>
        public ImitateType CurrentType { get; set; } = ImitateType.None;


        /// <summary>
        /// 座位
        /// </summary>
        private int _groupInterval = 2000;

        /// <summary>
        /// 座位的时间
        /// </summary>
        public int GroupInterval
        {
            get => _groupInterval;
            set
            {
                if (_groupInterval != value)
                {
                    _groupInterval = value;
                    RaisePropertyChanged("GroupInterval");
                }
            }
        }

        /// <summary>
        /// 座位中图片的时间
        /// </summary>
        private int _itemInterval = 2000;

        public int ItemInterval
        {
            get => _itemInterval;
            set
            {
                if (_itemInterval != value)
                {
                    _itemInterval = value;
                    RaisePropertyChanged("ItemInterval");
                }
            }
        }

        /// <summary>
        /// Parsed with IPAddress.Parse on every connect, so anything other than a literal address
        /// fails there and is reported as a connection failure.
        /// </summary>
        private string _ip = "127.0.0.1";

        public string IP
        {
            get { return _ip; }
            set
            {
                if (_ip != value)
                {
                    _ip = value;
                    RaisePropertyChanged("IP");
                }
            }
        }

        /// <summary>
        /// Passed unchanged to TcpClient.Connect; an out-of-range value throws inside the connect
        /// try block and is shown as a connection failure.
        /// </summary>
        private int _port = 8011;

        public int Port
        {
            get => _port;
            set
            {
                if (_port != value)
                {
                    _port = value;
                    RaisePropertyChanged("Port");
                }
            }
        }


        /// <summary>
        /// 是否是图片类型
        /// </summary>
        private bool _singleImageCheck = true;

        /// <summary>
        /// 是否是座位
        /// </summary>
        private bool _groupImageCheck = false;

        /// <summary>
        /// 单张图片状态
        /// </summary>
        public bool SingleImageCheck
        {
            // The two check commands are what keep the pair exclusive; if both flags are set
            // directly, screening takes the group path because it is tested first.
            get => _singleImageCheck;
            set
            {
                if (_singleImageCheck != value)
                {
                    _singleImageCheck = value;
                    RaisePropertyChanged("SingleImageCheck");
                }
            }
        }

        /// <summary>
        /// 是否是座位类型
        /// </summary>
        public bool GroupImageCheck
        {
            get => _groupImageCheck;
            set
            {
                if (_groupImageCheck != value)
                {
                    _groupImageCheck = value;
                    RaisePropertyChanged("GroupImageCheck");
                }
            }
        }

        /// <summary>
        /// Holds file entries after a single-mode screen, or folder entries whose Children are the
        /// matched files after a group-mode screen.
        /// </summary>
        private ObservableCollection<FilterImageViewModel> _items;

        public ObservableCollection<FilterImageViewModel> Items
        {
            get { return _items; }
            set
            {
                if (_items != value)
                {
                    _items = value;
                    RaisePropertyChanged(nameof(Items));
                }
            }
        }

        /// <summary>
        /// Set by the double-click command for file entries and read by the open-folder command to
        /// open that entry's folder.
        /// </summary>
        private FilterImageViewModel _selectedImage;

        public FilterImageViewModel SelectedImage
        {
            get { return _selectedImage; }
            set
            {
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    RaisePropertyChanged(nameof(SelectedImage));
                }
            }
        }


        /// <summary>
        /// .bmp，.png，.jpg，.jpeg，.tiff，zmap，idb，cdb，
        /// </summary>
        private IList<string> _imageExtension;

        /// <summary>
        /// Each entry pairs one filter code (Header) with the text the user enters for it
        /// (Parameter); the list is rebuilt on every screen.
        /// </summary>
        private ObservableCollection<CommandViewModel> _customParameters = new ObservableCollection<CommandViewModel>();

        public ObservableCollection<CommandViewModel> CustomParameters
        {
            get { return _customParameters; }
            set
            {
                if (_customParameters != value)
                {
                    _customParameters = value;
                    RaisePropertyChanged(nameof(CustomParameters));
                }
            }
        }

        /// <summary>
        /// Written on every save from the item, parameter and IP checks, and read by ConfigHelper
        /// and whatever SaveCallback does.
        /// </summary>
        public bool ConfigValid { get; set; } = false;

        /// <summary>
        /// Remembers the last folder chosen in the dialog, so the dialog can reopen there even
        /// after ImitateImageDirectoryPath stops pointing at an existing folder.
        /// </summary>
        private string _defaultPath;

        /// <summary>
        /// Invoked after every save, whether or not ConfigValid came out true.
        /// </summary>
        public Action SaveCallback = null;

        /// <summary>
        /// Null until the first connect or send; replaced when the previous client is no longer
        /// connected.
        /// </summary>
        private TcpClient _tcpClient;


        private string _testMessage;

        public string TestMessage
        {
            get => _testMessage;
            set
            {
                if (_testMessage != value)
                {
                    _testMessage = value;
                    RaisePropertyChanged(nameof(TestMessage));
                }
            }
        }

        /// <summary>
        /// Only delegates to ConfigHelper; Items is not rebuilt here, so a save before any screen
        /// finds no items and sets ConfigValid to false.
        /// </summary>
        public void Load()
        {
            ConfigHelper.Load(this);
        }


        #endregion

        #region Public Method

        /// <summary>
        /// 构造函数
        /// </summary>
        public SettingViewModel()
        {
            SingleImageCheckedCommand = new Command(OnSingleImageCheckedCommandExecuter);
            GroupImageCheckedCommand = new Command(OnGroupImageCheckedCommandExecuter);
            OpenImitateImageDirectoryCommand = new Command(OnOpenImitateImageDirectoryCommandExecuter);
            OpenDirectoryCommand = new Command(OnOpenDirectory);
            DoubleClickImageCommand = new Command(OnDoubleClickImage);
            ScreenImagesCommand = new Command(OnScreenImagesCommandExecuter);
            ConnectCommand = new Command(OnConnectCommandExecuter);
            SendTestCommand = new Command(OnSendTestCommandExecuter);
            SaveConfigCommand = new Command(OnSaveConfigCommandExecuter);

            // Assigned through the field, so no property change is raised while the object is
            // still being built.
            _items = new ObservableCollection<FilterImageViewModel>();
            // Extensions are compared against the lower-cased file extension, so every entry must
            // be lower-case and keep its leading dot.
            _imageExtension = new List<string>()
            {
                ".bmp",
                ".png",
                ".jpg",
                ".jpeg",
                ".tiff",
                ".zmap",
                ".idb",
                ".cdb"
            };

            // Must run after the default list exists, because it appends to it.
            AppendExtension();
        }

        #endregion

        #region Command

        public ICommand SingleImageCheckedCommand { get; set; }

        public ICommand GroupImageCheckedCommand { get; set; }

        public ICommand OpenImitateImageDirectoryCommand { get; }

        public ICommand OpenDirectoryCommand { get; set; }
        public ICommand DoubleClickImageCommand { get; set; }

        public ICommand ScreenImagesCommand { get; }

        public ICommand ConnectCommand { get; }
        public ICommand SendTestCommand { get; }

        public ICommand SaveConfigCommand { get; }

        #endregion 

        #region Command

        /// <summary>
        /// Both flags are assigned so that exactly one is true after either command, matching how
        /// the screen command picks its branch.
        /// </summary>
        private void OnGroupImageCheckedCommandExecuter(object obj)
        {
            SingleImageCheck = false;
            GroupImageCheck = true;
        }

        private void OnSingleImageCheckedCommandExecuter(object obj)
        {
            SingleImageCheck = true;
            GroupImageCheck = false;
        }

        /// <summary>
        /// 打开图片路径
        /// </summary>
        private void OnOpenImitateImageDirectoryCommandExecuter(object obj)
        {
            using (FolderBrowserDialog folderBrowserDialog_Output = new FolderBrowserDialog())
            {
                // The current path replaces the remembered one only when it still exists on disk;
                // otherwise the dialog opens at the last path that was chosen.
                if (!string.IsNullOrEmpty(ImitateImageDirectoryPath)
                    && System.IO.Directory.Exists(ImitateImageDirectoryPath))
                {
                    _defaultPath = ImitateImageDirectoryPath;
                }

                // When no valid path was ever chosen, _defaultPath is still null and the dialog
                // opens at its own default location.
                folderBrowserDialog_Output.SelectedPath = _defaultPath;
                var result = folderBrowserDialog_Output.ShowDialog();
                // On cancel neither the remembered path nor ImitateImageDirectoryPath changes.
                if (result == DialogResult.OK)
                {
                    _defaultPath = folderBrowserDialog_Output.SelectedPath;
                    ImitateImageDirectoryPath = folderBrowserDialog_Output.SelectedPath;
                }
            }
        }

        private void OnOpenDirectory(object obj)
        {
            // Does nothing when no file is selected or its folder no longer exists; otherwise
            // Process.Start hands the folder path to the shell, which opens it.
            if (SelectedImage != null && Directory.Exists(SelectedImage.DirectoryPath))
            {
                Process.Start(SelectedImage.DirectoryPath);
            }
        }

        private void OnDoubleClickImage(object obj)
        {
            // Double-clicking a folder entry, or anything that is not a FilterImageViewModel,
            // leaves the selection unchanged.
            if (obj is FilterImageViewModel vm && vm.IsFile)
            {
                SelectedImage = vm;
            }
        }

        private void OnScreenImagesCommandExecuter(object obj)
        {
            // The checks run in order and only the first failing one is reported.
            if (string.IsNullOrEmpty(ImitateImageDirectoryPath) || !System.IO.Directory.Exists(ImitateImageDirectoryPath))
            {
                MessageBox.Show("请配置正确的仿图路径");
            }
            else if (string.IsNullOrEmpty(Filter) || !Filter.StartsWith(_startHeader))
            {
                // Only the start of the whole Filter string is compared with _startHeader, so
                // "T1_1;X2" passes and "X2" is still used as a code.
                MessageBox.Show("每个筛选条件必须以T开头，比如 T1_1");
            }
            else
            {
                //保存原来的参数
                Dictionary<string, string> dicParameters = new Dictionary<string, string>();
                // Parameters typed before this screen are kept by Header; entries with an empty
                // Header are skipped and, on duplicate headers, the first value wins.
                if (CustomParameters != null)
                {
                    foreach (var parameter in CustomParameters)
                    {
                        if (!string.IsNullOrEmpty(parameter.Header) && !dicParameters.ContainsKey(parameter.Header))
                        {
                            dicParameters.Add(parameter.Header, parameter.Parameter);
                        }
                    }
                }

                // Both collections are replaced rather than cleared, so the bindings receive one
                // property change each.
                Items = new ObservableCollection<FilterImageViewModel>();
                CustomParameters = new ObservableCollection<CommandViewModel>();
                // If neither check flag is set, CurrentType stays None and Items stays empty.
                CurrentType = ImitateType.None;

                //筛选类型 1-1;1-2;1-3
                var splitsArray = Filter.Split(';').ToList();
                // Codes are used exactly as split, without trimming. Example: old values T1_1="a"
                // and Filter "T1_1;T1_2" give T1_1 the value "a" while T1_2 starts without one; a
                // code listed twice yields two entries with the same remembered value.
                foreach (var item in splitsArray)
                {
                    CommandViewModel parameter = new CommandViewModel();
                    parameter.Header = item;
                    if (dicParameters.ContainsKey(item))
                    {
                        parameter.Parameter = dicParameters[item];
                    }
                    CustomParameters.Add(parameter);
                }

                var rootDirectoryInfo = new System.IO.DirectoryInfo(ImitateImageDirectoryPath);

                // Group mode looks only at the root's immediate subfolders; files lying directly
                // in the root and folders nested deeper are not searched.
                if (GroupImageCheck)
                {
                    //指定的图片路径进行循环
                    var nextDirectorys = rootDirectoryInfo.GetDirectories();

                    //循环找到这些路径下的所有文件
                    foreach (var nextDirectory in nextDirectorys)
                    {
                        var items = CreateGroupImageViewModel(nextDirectory, splitsArray);
                        // A subfolder is listed only if it has a match for the last code. For
                        // "T1_1;T1_2", it needs a match whose Sequence is 2.
                        if (items.Count > 0 && items.FirstOrDefault(p => p.Sequence == splitsArray.Count) != null)
                        {
                            // A folder entry uses the folder path for both FilePath and
                            // DirectoryPath, and its matched files go into Children.
                            FilterImageViewModel vm = new FilterImageViewModel()
                            {
                                IsFile = false,
                                FileName = nextDirectory.Name,
                                FilePath = nextDirectory.FullName,
                                DirectoryPath = nextDirectory.FullName,
                                Children = items,
                            };
                            Items.Add(vm);
                        }
                    }

                    // Set even when no subfolder qualified and Items is empty.
                    CurrentType = ImitateType.Folder;
                }
                else if (SingleImageCheck)
                {

                    // Files directly in the root and in every nested subfolder are searched in
                    // this mode.
                    List<FilterImageViewModel> filterImageVMList = new List<FilterImageViewModel>();
                    // The list is filled recursively through the ref argument and wrapped in a
                    // collection only once, at the end.
                    CreateFilterImageViewModel(rootDirectoryInfo, splitsArray, ref filterImageVMList);

                    // In this branch Items is assigned a second time, replacing the empty
                    // collection set above.
                    Items = new ObservableCollection<FilterImageViewModel>(filterImageVMList);

                    CurrentType = ImitateType.File;
                }
            }
        }

        private void OnConnectCommandExecuter(object obj)
        {
            // Only success is reported here; ConnectTcpClient shows its own message on failure.
            if (ConnectTcpClient())
            {
                MessageBox.Show("连接成功");
            }
        }

        private void OnSendTestCommandExecuter(object obj)
        {
            // Connects first when needed; the empty check and any error message happen inside
            // SendMessage.
            SendMessage(TestMessage);
        }

        private void OnSaveConfigCommandExecuter(object obj)
        {
            // Every parameter is applied to every item. A file whose name contains several headers
            // ends up with the value of the last matching header.
            foreach (var param in CustomParameters)
            {
                // Items comes from the last screen; when it is empty nothing is updated, yet the
                // configuration is still saved below.
                foreach (var item in Items)
                {
                    if (item.IsFile)
                    {
                        UpdateParameter(item, param);
                    }
                    else
                    {
                        // Children are matched by substring, so header "T1_1" also selects a child
                        // named "T1_10.png".
                        var items = item.Children.Where(q => q.FileName.Contains(param.Header));
                        foreach (var child in items)
                        {
                            // Children without ChildSequence are the single plain matches of a
                            // code and get the same format as single-mode files.
                            if (!child.ChildSequence.HasValue)
                            {
                                UpdateParameter(child, param);
                            }
                            else
                            {
                                // Once another child with this Sequence holds a parameter, this
                                // one is left unchanged, so only one entry per Sequence carries
                                // the joined path list, and a later save updates that entry.
                                var withOldParam = item.Children.FirstOrDefault(q => q != child && q.Sequence == child.Sequence && !string.IsNullOrEmpty(q.Parameter));
                                if (withOldParam == null)
                                {
                                    //序号进行排序
                                    List<FilterImageViewModel> childList = item.Children.Where(q => q.Sequence == child.Sequence).OrderBy(o => o.Sequence).ToList();
                                    string imagesList = "";
                                    for (int i = 0; i < childList.Count; i++)
                                    {
                                        // Builds ",pathA,pathB". The leading comma is the
                                        // separator that follows the parameter in the string
                                        // below.
                                        imagesList += "," + childList[i].FilePath;
                                    }

                                    // Result for header "T1_1" with parameter "p":
                                    // "S1_1,p,pathA,pathB". Every "T" in the header is replaced,
                                    // not only the first.
                                    child.Parameter = $"{param.Header.Replace(_startHeader, _replacedHeader)},{param.Parameter}{imagesList}";
                                }
                            }

                        }
                    }
                }

            }

            // The configuration is saved even when it is invalid; ConfigValid only records whether
            // items, parameters and an IP were present.
            if (Items.Count > 0 && CustomParameters.Count > 0 && !string.IsNullOrEmpty(IP))
            {
                ConfigValid = true;
            }
            else
            {
                ConfigValid = false;
            }

            // The whole view model is handed over, including ConfigValid, the paths, codes,
            // parameters and intervals.
            ConfigHelper.Save(this);

            // Runs before the success box is shown, so the callback finishes before the user sees
            // the message.
            SaveCallback?.Invoke();

            MessageBox.Show("保存成功");
        }

        private void UpdateParameter(FilterImageViewModel item, CommandViewModel c)
        {
            // A null FileName counts as no match; string.Contains is an ordinal, case-sensitive
            // comparison.
            if (item.FileName?.Contains(c.Header) == true)
            {
                // Example: header "T2_1", parameter "x" and file path "pathA" give "S2_1,x,pathA";
                // a later save overwrites it with the same layout.
                item.Parameter = $"{c.Header.Replace(_startHeader, _replacedHeader)},{c.Parameter},{item.FilePath}";
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Recurses into each subfolder once. A file that matches several codes is added once
        /// for each, with Sequence set to the 1-based index of that code.
        /// </summary>
        private void CreateFilterImageViewModel(DirectoryInfo folder, IList<string> condtions, ref List<FilterImageViewModel> filterImageVMList)
        {
            //循环文件夹
            var folders = folder.GetFileSystemInfos();
            // Codes form the outer loop. In this folder all matches for the first code come first,
            // mixed with the complete results of each subfolder in listing order, then this
            // folder's matches for the second code, and so on.
            for (int conditionIndex = 0; conditionIndex < condtions.Count; conditionIndex++)
            {
                foreach (var fileSystem in folders)
                {
                    if (fileSystem is FileInfo info)
                    {
                        //后缀必须要合法
                        if (!_imageExtension.Contains(fileSystem.Extension.ToLower()))
                        {
                            continue;
                        }

                        string lowerCaseFileName = fileSystem.Name;
                        // A plain ordinal substring test: "T1_1" also matches "T1_10.png", while
                        // "t1_1.png" does not match.
                        if (!lowerCaseFileName.Contains(condtions[conditionIndex]))
                        {
                            continue;
                        }

                        // Sequence is the 1-based position of the code, so a file matching the
                        // second code of "T1_1;T1_2" gets Sequence 2.
                        filterImageVMList.Add(CreateFilterImageViewModel(folder.FullName, lowerCaseFileName, fileSystem.FullName, conditionIndex + 1));
                    }
                    else if (fileSystem is DirectoryInfo && conditionIndex == 0)
                    {
                        // The subfolder's results are appended to the same shared list, so the
                        // recursion returns nothing itself.
                        CreateFilterImageViewModel(fileSystem as DirectoryInfo, condtions, ref filterImageVMList);
                    }
                }
            }

        }

        /// <summary>
        /// Collects the matches for one folder without descending into its subfolders; each code is
        /// handled on its own, and a code may yield several numbered entries, one plain entry or
        /// none.
        /// </summary>
        private ObservableCollection<FilterImageViewModel> CreateGroupImageViewModel(DirectoryInfo folder, IList<string> condtions)
        {
            ObservableCollection<FilterImageViewModel> filterItems = new ObservableCollection<FilterImageViewModel>();
            // The folder is listed once and that listing is reused for every code.
            var folders = folder.GetFileSystemInfos();
            //每个条件之间没有关联（遍历条件）
            for (int conditionIndex = 0; conditionIndex < condtions.Count; conditionIndex++)
            {
                var condition = condtions[conditionIndex];
                // The query is deferred, so Count() and FirstOrDefault() below each enumerate it
                // again.
                var filteredFiles = folders.Where(p => p is FileInfo && _imageExtension.Contains(p.Extension.ToLower()) && p.Name.Contains(condition));
                int filteredCount = filteredFiles.Count();
                if (filteredCount > 0)
                {
                    // Looks first for numbered files "<code>-1", "<code>-2", and so on. Only when
                    // none exist does it fall back to a single plain match.
                    var list = CreateFilterImageViewModel(folders, folder.FullName, condition, (conditionIndex + 1));
                    if (list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            filterItems.Add(item);
                        }
                    }
                    else
                    {
                        IList<string> witchChileSequenceList = new List<string>();
                        for (int i = 1; i <= filteredCount; i++)
                        {
                            // Each entry is built from conditionIndex, which is zero-based, and
                            // the loop does not vary it. The list therefore holds filteredCount
                            // copies of the same string.
                            witchChileSequenceList.Add($"{condition}-{conditionIndex}");
                        }

                        //判断不等于条件文件图片集合中是否包含该条件
                        var fileSystem = filteredFiles.FirstOrDefault(p =>
                        {
                            // Accepts a file whose name contains none of the listed strings.
                            // Example: code "T1_1" at index 0 makes the list hold "T1_1-0", so
                            // "T1_1-0.png" is passed over and "T1_1.png" is taken.
                            bool isOk = true;
                            for (int i = 0; i < witchChileSequenceList.Count; i++)
                            {
                                if (p.Name.Contains(witchChileSequenceList[i]))
                                {
                                    isOk = false;
                                    break;
                                }
                            }

                            return isOk;

                        });

                        // If every matching file is excluded, this code contributes no entry for
                        // the folder.
                        if (fileSystem != null)
                        {
                            filterItems.Add(CreateFilterImageViewModel(folder.FullName, fileSystem.Name, fileSystem.FullName, (conditionIndex + 1)));
                        }
                    }
                }
            }
            // An empty result means the folder matched no code; the caller then leaves it out of
            // Items.
            return filterItems;
        }

        /// <summary>
        /// 比如1-1只会有一个 但是1-1-1,1-2-1,1-3-1寻找
        /// </summary>
        private IList<FilterImageViewModel> CreateFilterImageViewModel(IEnumerable<FileSystemInfo> files, string directoryPath, string condition, int sequence, int childSequence = 1)
        {
            List<FilterImageViewModel> list = new List<FilterImageViewModel>();
            // Example: code "T1_1" looks for "T1_1-1", then "T1_1-2", and stops at the first
            // missing number, so files numbered -1, -2 and -4 yield two entries.
            string withChlid = $"{condition}-{childSequence}";
            // Takes the first entry in listing order whose name contains the pattern, so "T1_1-1"
            // is also found in a name such as "T1_1-10".
            var file = files.FirstOrDefault(p => p.Name.Contains(withChlid));
            if (file != null)
            {
                var filterImageVM = CreateFilterImageViewModel(directoryPath, file.Name, file.FullName, sequence);
                filterImageVM.ChildSequence = childSequence;
                list.Add(filterImageVM);
                // Each recursion level adds one consecutive number, so the depth equals the count
                // of numbered files found.
                var secondList = CreateFilterImageViewModel(files, directoryPath, condition, sequence, childSequence + 1);
                if (secondList.Count > 0)
                {
                    list.AddRange(secondList);
                }
            }

            return list;
        }

        /// <summary>
        /// Builds a file entry with ChildSequence left unset; the numbered lookup sets
        /// ChildSequence on the entry afterwards.
        /// </summary>
        private FilterImageViewModel CreateFilterImageViewModel(string directoryPath, string fileName, string filePath, int sequence)
        {
            FilterImageViewModel filterImageVM = new FilterImageViewModel()
            {
                DirectoryPath = directoryPath,
                FileName = fileName,
                FilePath = filePath,
                Sequence = sequence,
                IsFile = true,
            };
            return filterImageVM;
        }

        private bool ConnectTcpClient()
        {
            // One client is reused while it stays connected. After a failed Connect or a dropped
            // connection it is closed and a new one is tried on the next call.
            if (_tcpClient == null || !_tcpClient.Connected)
            {
                // TcpClient.Connected reflects the state after the last socket operation, so a
                // peer that closed quietly can still count as connected until a read or write
                // fails.
                _tcpClient?.Close();
                _tcpClient = new System.Net.Sockets.TcpClient();
            }

            if (!_tcpClient.Connected)
            {
                try
                {
                    // A malformed IP makes IPAddress.Parse throw inside this try block, and it is
                    // reported the same way as a refused connection.
                    _tcpClient.Connect(IPAddress.Parse(IP), Port);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("连接失败：" + ex.Message);
                    return false;
                }
            }
            return true;
        }

        private void SendMessage(string message)
        {
            // An empty message is refused before any connection attempt.
            if (string.IsNullOrEmpty(message))
            {
                MessageBox.Show("发送信息不能为空！");
            }
            else
            {
                bool isSucceed = ConnectTcpClient();
                if (isSucceed)
                {
                    try
                    {
                        // The stream belongs to the client; it is not disposed here, so the
                        // connection stays open for later sends.
                        NetworkStream tx = _tcpClient.GetStream();
                        if (tx.CanWrite)
                        {
                            // Raw UTF-8 bytes are written with no terminator or length prefix.
                            byte[] tx_byte = Encoding.UTF8.GetBytes(message);
                            // A blocking write on the calling thread; a slow peer holds up the
                            // caller until the bytes are accepted.
                            tx.Write(tx_byte, 0, tx_byte.Length);

                        }
                        else
                        {
                            isSucceed = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // After a failed write the client is kept; the next call replaces it only
                        // if Connected has become false.
                        MessageBox.Show("发送失败：" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// A client that never connected is not closed here.
        /// </summary>
        public void CloseTcpClient()
        {
            // After Close the field still refers to the closed client, whose Connected is false,
            // so the next connect creates a new one.
            if (_tcpClient != null && _tcpClient.Connected)
            {
                _tcpClient.Close();
            }
        }



        private void AppendExtension()
        {
            // Any failure while reading the file is swallowed, and matching then uses the default
            // extension list.
            try
            {
                // The file is looked for in the application's base directory, next to the
                // executable.
                string fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileExtension.txt");
                if (File.Exists(fileName))
                {
                    // Only the first line is read; the others are ignored.
                    var content = File.ReadLines(fileName, Encoding.UTF8).FirstOrDefault();
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Entries are filtered for a leading "." before trimming, so " .raw" with
                        // a leading space is dropped.
                        var lists = content.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(e => e.StartsWith(".")).Select(e => e.Trim().ToLower()).ToList();
                        for (int i = 0; i < lists.Count; i++)
                        {
                            // Entries that repeat a default are added again, and Contains still
                            // finds them.
                            _imageExtension.Add(lists[i]);
                        }
                    }
                }
            }
            catch { }
        }


        #endregion

    }
}

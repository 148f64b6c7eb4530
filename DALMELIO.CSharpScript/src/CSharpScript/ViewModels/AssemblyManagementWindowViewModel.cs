/*
 * View model for choosing a script's reference assemblies. The constructor keeps the caller's
 * settings collection and builds two lists from it. The framework list holds every .dll file in
 * the runtime directory, with items already in the settings checked. The file list holds clones of
 * the non-framework settings items. Search filters the framework list by checked state and by name
 * text into SearchedFrameworkAssemblies, and AddReferenceAssemblyFromFile appends files picked in
 * a dialog. Changes reach the caller only when UpdateReferenceAssembly writes clones of all
 * checked items back, which must happen before OnClean drops the reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using DALMELIO.CSharpScript.Models.Atoms;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.CSharpScript.ViewModels
{
    public class AssemblyManagementWindowViewModel : ViewModel
    {
        /// <summary>
        /// フレームワークアッセンブリのフィルタ
        /// </summary>
        public static List<string> SearchFilter { get; set; } = new List<string>()
        {
            TranslateHelper.Translate("Atom.CSharpScript.Filter.All"),
            TranslateHelper.Translate("Atom.CSharpScript.Filter.Selected"),
            TranslateHelper.Translate("Atom.CSharpScript.Filter.UnSelected")
        };

        /// <summary>
        /// 検索後のフレームワークアッセンブリのリスト
        /// </summary>
        public ObservableCollection<ScriptReferenceAssemblyItem> SearchedFrameworkAssemblies { get; set; } = new ObservableCollection<ScriptReferenceAssemblyItem>();

        private bool _showSearchListBox = false;
        /// <summary>
        /// This is the caller's collection, held by reference; UpdateReferenceAssembly clears and
        /// refills it, and OnClean sets this field to null.
        /// </summary>
        private ObservableCollection<ScriptReferenceAssemblyItem> _settingReferenceAssemblyItems;
        private string _selectedSearchFilter;
        private string _assembliesSearchBoxText = "";
        private ObservableCollection<ScriptReferenceAssemblyItem> _frameworkAssemblies = new ObservableCollection<ScriptReferenceAssemblyItem>();
        private ObservableCollection<ScriptReferenceAssemblyItem> _fileAssemblies = new ObservableCollection<ScriptReferenceAssemblyItem>();
        /// <summary>
        /// This is static, so the last folder used in the open-file dialog is shared by every
        /// instance of this window; while it is empty, OpenFile starts at the desktop.
        /// </summary>
        private static string directoryCache = string.Empty;

        /// <summary>
        /// 検索コマンド
        /// </summary>
        public ButtonCommand SearchAssembliesCommand { get; set; }

        /// <summary>
        /// 検索結果を閉じるコマンド
        /// </summary>
        public ButtonCommand CloseSearchAssembliesCommand { get; set; }

        /// <summary>
        /// ファイルのスクリブトの参照追加コマンド
        /// </summary>
        public ButtonCommand AddReferenceAssemblyFromFileCommand { get; set; }

        /// <summary>
        /// フレームワークアッセンブリのリスト
        /// </summary>
        public ObservableCollection<ScriptReferenceAssemblyItem> FrameworkAssemblies
        {
            get { return _frameworkAssemblies; }
            set
            {
                // PropertyChanged is raised only when a different collection instance is assigned.
                if (_frameworkAssemblies != value)
                {
                    _frameworkAssemblies = value;
                    RaisePropertyChanged("FrameworkAssemblies");
                }
            }
        }

        /// <summary>
        /// ファイルのアッセンブリのリスト
        /// </summary>
        public ObservableCollection<ScriptReferenceAssemblyItem> FileAssemblies
        {
            get { return _fileAssemblies; }
            set
            {
                if (_fileAssemblies != value)
                {
                    _fileAssemblies = value;
                    RaisePropertyChanged("FileAssemblies");
                }
            }
        }

        /// <summary>
        /// 検索結果を表示するかどうかを取得、設定する
        /// </summary>
        public bool ShowSearchListBox
        {
            get { return _showSearchListBox; }
            set
            {
                // Unlike the collection properties, this raises PropertyChanged even when the
                // value does not change.
                _showSearchListBox = value;
                RaisePropertyChanged("ShowSearchListBox");
            }
        }

        /// <summary>
        /// 検索のフィルタを取得、設定する
        /// </summary>
        public string SelectedSearchFilter
        {
            get { return _selectedSearchFilter; }
            set
            {
                _selectedSearchFilter = value;
                RaisePropertyChanged("SelectedSearchFilter");
                // Changing the filter reruns the search at once and shows the result list. With an
                // empty search box, every item that passes the filter is shown.
                SearchAssemblies(null);
            }
        }

        /// <summary>
        /// 検索するアッセンブリの検索ボックスの中身を取得、設定する
        /// </summary>
        public string AssembliesSearchBoxText
        {
            get { return _assembliesSearchBoxText; }
            set
            {
                // Null is turned into an empty string, so the empty-text checks here and in
                // SearchAssemblies work and ToLower never gets null.
                if (value == null)
                    value = string.Empty;

                _assembliesSearchBoxText = value;
                RaisePropertyChanged("AssembliesSearchBoxText");

                // 空に為った場合
                if (_assembliesSearchBoxText == string.Empty)
                {
                    // Clearing the text only hides the results; SearchedFrameworkAssemblies keeps
                    // its items until the next search or close.
                    ShowSearchListBox = false;
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="settingReferenceAssemblyItems">設定しているアッセンブリの情報のリスト</param>
        public AssemblyManagementWindowViewModel(ObservableCollection<ScriptReferenceAssemblyItem> settingReferenceAssemblyItems)
        {
            _settingReferenceAssemblyItems = settingReferenceAssemblyItems;
            SearchAssembliesCommand = new ButtonCommand("SearchAssemblies", SearchAssemblies) { Icon = IconEnum.Search };
            // The field is assigned directly, which skips the setter, so no search runs during
            // construction.
            _selectedSearchFilter = SearchFilter[0];
            CloseSearchAssembliesCommand = new ButtonCommand("CloseSearchAssemblies", CloseSearchAssemblies) { Icon = IconEnum.Close };
            AddReferenceAssemblyFromFileCommand = new ButtonCommand("AddReferenceAssembly", AddReferenceAssemblyFromFile, description: "Add ReferenceAssembly") { IsShowText = false };
            // Both builders read _settingReferenceAssemblyItems, so it must be assigned first, as
            // it is at the top of the constructor.
            GetFrameworkAssemblies();
            GetFileAssemblies();
        }


        /// <summary>
        /// VPが解放する場合のみ呼ばれる解放関数
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            SearchAssembliesCommand.Clean();
            CloseSearchAssembliesCommand.Clean();
            AddReferenceAssemblyFromFileCommand.Clean();

            // アッセンブリのリストのクリア
            _frameworkAssemblies?.Clear();
            _fileAssemblies?.Clear();
            // 検索結果のリストのクリア
            SearchedFrameworkAssemblies.Clear();

            // After this, UpdateReferenceAssembly would throw on the null field, so it must run
            // before cleanup.
            _settingReferenceAssemblyItems = null;
        }

        /// <summary>
        /// VPに設定しているファイルのアッセンブリのリストを作る
        /// </summary>
        private void GetFileAssemblies()
        {
            _fileAssemblies?.Clear();
            // The field is replaced directly, so no FileAssemblies change notification is raised.
            _fileAssemblies = new ObservableCollection<ScriptReferenceAssemblyItem>();
            foreach (var item in _settingReferenceAssemblyItems)
            {
                if (!item.IsFramework)
                {
                    // This sets IsChecked on the caller's own settings item, before it is cloned,
                    // so the clone is checked as well.
                    item.IsChecked = true;
                    // A clone is stored, so checking or unchecking items in the window leaves the
                    // settings item alone until UpdateReferenceAssembly runs.
                    _fileAssemblies.Add(ClonAssItem(item));
                }
            }
        }

        /// <summary>
        /// フレームワークアッセンブリのリストを作る
        /// </summary>
        private void GetFrameworkAssemblies()
        {
            _frameworkAssemblies?.Clear();
            _frameworkAssemblies = new ObservableCollection<ScriptReferenceAssemblyItem>();
            var runtimePath = RuntimeEnvironment.GetRuntimeDirectory();

            if (Directory.Exists(runtimePath))
            {
                DirectoryInfo di = new DirectoryInfo(runtimePath);

                // GetFiles() reads only the top folder, and the extension check is case-sensitive,
                // so a file named ".DLL" is skipped. The items are sorted by name.
                var allAssemblies = di.GetFiles()
                    .Where(x => x.Extension == ".dll")
                    .ToArray()
                    .Select(x => new ScriptReferenceAssemblyItem()
                    {
                        Name = x.Name,
                        AssembyFilePath = x.FullName,
                        IsChecked = false,
                        IsFramework = true,
                    })
                    .OrderBy(x => x.Name).ToList();

                var checkedAssemblyItems = new List<ScriptReferenceAssemblyItem>(_settingReferenceAssemblyItems);

                foreach (var item in allAssemblies)
                {
                    // すでに登録済みのアッセンブの場合
                    if (checkedAssemblyItems.Find(x => x.Name == item.Name && x.AssembyFilePath == item.AssembyFilePath) != null)
                    {
                        item.IsChecked = true;
                    }
                }

                // The ObservableCollection constructor copies the items, so clearing allAssemblies
                // just below leaves frameworkAss filled.
                var frameworkAss = new ObservableCollection<ScriptReferenceAssemblyItem>(allAssemblies);

                // Clear
                allAssemblies.Clear();
                checkedAssemblyItems.Clear();

                _frameworkAssemblies.AddRange(frameworkAss);


            }
        }

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="obj"></param>
        private void SearchAssemblies(object obj)
        {
            SearchedFrameworkAssemblies.Clear();
            ShowSearchListBox = true;
            // Filter index 0, or any value other than indexes 1 and 2, keeps every framework item.
            var resultAssm = new List<ScriptReferenceAssemblyItem>(FrameworkAssemblies);
            if (SelectedSearchFilter == SearchFilter[1])
            {
                resultAssm = FrameworkAssemblies.Where(x => x.IsChecked == true).ToList();
            }
            else if (SelectedSearchFilter == SearchFilter[2])
            {
                resultAssm = FrameworkAssemblies.Where(x => x.IsChecked == false).ToList();
            }

            // 空の文字を入力してエンターを押した場合
            if (AssembliesSearchBoxText == string.Empty)
            {
                // 検索結果のリスとに追加
                SearchedFrameworkAssemblies.AddRange(resultAssm);
            }
            else
            {
                // The name match is a case-insensitive substring test. For example, the text "xml"
                // with the Selected filter keeps a checked "System.Xml.dll". The results are the
                // same instances as in FrameworkAssemblies, so checking an item in the results
                // also checks it in the framework list.
                var searchLst = resultAssm
                .Where(x => x.Name.ToLower().Contains(AssembliesSearchBoxText.ToLower())).ToList();
                resultAssm = null;

                // 検索結果のリスとに追加
                SearchedFrameworkAssemblies.AddRange(searchLst);
            }
        }

        /// <summary>
        /// 結果を閉じるコマンド実行
        /// </summary>
        /// <param name="obj"></param>
        private void CloseSearchAssemblies(object obj)
        {
            SearchedFrameworkAssemblies.Clear();
            ShowSearchListBox = false;
        }

        /// <summary>
        /// ファイルのアッセンブリを追加
        /// </summary>
        /// <param name="obj"></param>
        private void AddReferenceAssemblyFromFile(object obj)
        {

            var messageService = ServiceManager.Instance.GetService<IMessageBoxService>();
            // アッセンブリを選択して保存する
            var filePaths = OpenFile();
            // OpenFile returns null when the dialog is cancelled.
            if (filePaths != null && filePaths.Count() > 0)
            {
                var zalnovioFolder = ServiceManager.Instance?.GetService<IZalnovioService>()?.ZalnovioFolder;

                foreach (var file in filePaths)
                {
                    // A file whose path is already in FileAssemblies is not added again.
                    if (!FileAssemblies.Any(x => x.AssembyFilePath == file))
                    {
                        FileInfo fi = new FileInfo(file);

                        var ass = new ScriptReferenceAssemblyItem()
                        {
                            AssembyFilePath = fi.FullName,
                            Name = fi.Name,
                            IsChecked = true,
                            IsFramework = false
                        };

                        // VPSのルート下の場合
                        if (fi.Directory.FullName.Contains(zalnovioFolder))
                        {
                            // Files under this folder are stored with relative paths. For example,
                            // with the folder "C:\work", the file "C:\work\lib\a.dll" becomes
                            // "\lib\a.dll", and then "lib\a.dll" once the leading backslash is
                            // removed.
                            var partPath = file.Replace(zalnovioFolder, "");
                            if (partPath.StartsWith("\\"))
                            {
                                partPath = partPath.Substring(1, partPath.Length - 1);
                            }
                            ass.AssembyFilePath = partPath;
                        }

                        // New items start checked, so UpdateReferenceAssembly will include them
                        // unless the user unchecks them.
                        FileAssemblies.Add(ass);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new item with the same four values, so later edits to either item do not
        /// affect the other.
        /// </summary>
        public static ScriptReferenceAssemblyItem ClonAssItem(ScriptReferenceAssemblyItem item)
        {
            return new ScriptReferenceAssemblyItem()
            {
                Name = item.Name,
                AssembyFilePath = item.AssembyFilePath,
                IsChecked = item.IsChecked,
                IsFramework = item.IsFramework,
            };
        }

        /// <summary>
        /// 現在集めているリファレンスアッセンブリを設定しているリストに更新する
        /// </summary>
        public void UpdateReferenceAssembly()
        {
            // After this, the settings hold the checked file items first and then the checked
            // framework items; unchecked items are removed from the settings.
            _settingReferenceAssemblyItems.Clear();
            _settingReferenceAssemblyItems.AddRange(_fileAssemblies.Where(x => x.IsChecked).Select(x => ClonAssItem(x)));
            _settingReferenceAssemblyItems.AddRange(_frameworkAssemblies.Where(x => x.IsChecked).Select(x => ClonAssItem(x)));
        }

        /// <summary>
        /// ファイルを開く
        /// </summary>
        /// <returns></returns>
        public string[] OpenFile()
        {
            // Cacheのファイルが空の場合、デフォルト値を
            if (directoryCache == string.Empty)
                directoryCache = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            string[] filePaths;

            if (OpenFileDialog("Assembly files(*.dll)|*.dll", directoryCache, out filePaths))
            {
                try
                {
                    // Only the first selected file sets the cached folder, because all files come
                    // from one dialog folder.
                    if (filePaths.Count() > 0)
                    {
                        System.IO.FileInfo fi = new System.IO.FileInfo(filePaths[0]);
                        // ファイルを開くのフォルダのパスをキャッシュする
                        directoryCache = fi.Directory.FullName;
                    }
                }
                catch (Exception ex)
                {
                    // A failure while caching the folder is only logged; the selected paths are
                    // still returned.
                    RunningLog.ShowError("0x00430003", GetType().Name, ex.ToString());
                }


                return filePaths;
            }
            else
                return null;
        }

        /// <summary>
        /// ファイルを開くダイアログ
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="initFolder"></param>
        /// <param name="fileNames"></param>
        /// <returns></returns>
        public static bool OpenFileDialog(string filter, string initFolder, out string[] fileNames)
        {
            // Get OpenFile Service
            var fileSupportService = ServiceManager.Instance.GetService<IFileSupportService>();

            var fileContext = new DetermineOpenFileContext();
            fileContext.Filter = filter;
            // Several files can be picked at once, each must exist, and the dialog does not
            // restore its starting directory when it closes.
            fileContext.IsMultiSelect = true;
            fileContext.CheckFileExists = true;
            fileContext.Title = TranslateHelper.Translate("OpenFile");
            fileContext.InitialDirectory = initFolder;
            fileContext.RestoreDirectory = false;

            var result = fileSupportService.DetermineOpenFile(fileContext);

            // When the dialog is cancelled, the caller gets an empty array instead of null, along
            // with the false result.
            fileNames = result.Result ? result.FileNames : new string[] { };

            return result.Result;
        }

    }
}

/*
 * Backs a settings panel for one HMI window, reading and writing the window model through the
 * HMIWindowViewModel passed to the constructor rather than keeping its own copies. Choosing an
 * icon opens a file dialog, and the chosen file is stored as a path relative to the vision
 * service's folder when it lies inside that folder. When the path box loses focus, a typed
 * absolute path goes through the same conversion, so a stored icon path is relative wherever the
 * file allows it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;

using static DALMELIO.Infrastructure.Utilities.TranslateHelper;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class HMIWindowSettingViewModel : ViewModel
    {
        /// <summary>
        /// 影像
        /// </summary>
        private static string ImageFilter = "(*.bmp;*.png;*.jpg;*.jpeg)|*.bmp;*.png;*.jpg;*.jpeg";
        /// <summary>
        /// 選擇影像指令
        /// </summary>
        private ICommand _selectedImageCommand;
        /// <summary>
        /// 視窗視圖模型
        /// </summary>
        private HMIWindowViewModel _windowViewModel;
        /// <summary>
        /// 視覺系統服務
        /// </summary>
        private IZalnovioService _zalnovioService;
        /// <summary>
        /// HMI服務
        /// </summary>
        private IHMIService _hMIService;
        /// <summary>
        /// 類型名稱
        /// </summary>
        private string _typeName;
        /// <summary>
        /// 構造函數
        /// </summary>
        /// <param name="windowViewModel">視窗視圖模型</param>
        public HMIWindowSettingViewModel(HMIWindowViewModel windowViewModel)
        {
            this._windowViewModel = windowViewModel;
            // Both services are resolved once here, so later calls use the instances that were
            // registered at construction time.
            this._zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            this._hMIService = ServiceManager.Instance.GetService<IHMIService>();
            // Created eagerly because the property is get-only, unlike SelectedImageCommand, which
            // is built on first read.
            this.LostFocusCommand = new Command("LostFocus", OnLostFocusCommandExecuter);
            _typeName = TranslateHelper.Translate("HMI.Button.Window");
        }
        /// <summary>
        /// 選擇影像指令
        /// </summary>
        public ICommand SelectedImageCommand
        {
            get
            {
                // Built on first access and then reused. Its can-execute predicate returns true,
                // so the button is never disabled.
                if (this._selectedImageCommand == null)
                    this._selectedImageCommand = new Command("SelectedImage", OnSelectedImageCommandExecuted, null, com => true);
                return this._selectedImageCommand;
            }
        }
        /// <summary>
        /// 離開命令
        /// </summary> 
        public ICommand LostFocusCommand { get; }
        /// <summary>
        /// 自動啟動
        /// </summary>
        public bool AutoStart
        {
            // No backing field: the value lives on the window model, so a change here is a change
            // to the window itself.
            get => this._windowViewModel.HMIWindow.AutoStart;
            set
            {
                // The event is raised only when the value really changes, so rebinding the same
                // value raises nothing.
                if (this._windowViewModel.HMIWindow.AutoStart != value)
                {
                    this._windowViewModel.HMIWindow.AutoStart = value;
                    this.RaisePropertyChanged(nameof(AutoStart));
                }
            }
        }
        /// <summary>
        /// 類型名稱
        /// </summary>
        public string TypeName
        {
            get => _typeName;
            set
            {
                if (_typeName != value)
                {
                    _typeName = value;
                    RaisePropertyChanged(nameof(TypeName));
                }
            }
        }
        /// <summary>
        /// 標題顯示 Label 文字。
        /// </summary>
        public string TitleDisplayName => TranslateHelper.Translate("HMI.Window.Title");
        /// <summary>
        /// 圖片顯示路徑 Label 文字。
        /// </summary>
        public string IconDisplayName => TranslateHelper.Translate("HMI.Window.Icon");
        /// <summary>
        /// 自動啟動顯示 Label 文字。
        /// </summary>
        public string AutoStartDisplayName => TranslateHelper.Translate("HMI.Window.AutoStart");
        /// <summary>
        /// 按鈕圖標路徑
        /// </summary>
        public string IconDisplayPath
        {
            // Shares IconPath with the window view model. Changes made there directly do not raise
            // this property's change event.
            get => this._windowViewModel.IconPath;
            set
            {
                if (this._windowViewModel.IconPath != value)
                {
                    this._windowViewModel.IconPath = value;
                    this.RaisePropertyChanged(nameof(IconDisplayPath));
                }
            }
        }
        /// <summary>
        /// 是否為主視窗
        /// </summary>
        public bool IsMainWindow => _hMIService.CurrentWindow.Id == _hMIService.HMIWindowSet.MainWindow.Id;
        /// <summary>
        /// 選擇影像指令執行
        /// </summary>
        /// <param name="obj"></param>
        private void OnSelectedImageCommandExecuted(object obj)
        {
            //父層
            string Initialdirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The dialog opens on the desktop unless an icon path is already set, in which case it
            // opens in that icon's folder.
            string iconpath = this._windowViewModel.IconPath;
            if (!string.IsNullOrWhiteSpace(iconpath))
            {
                if (!FilePathHelper.IsAbsolutePath(iconpath))
                {
                    // A relative path is resolved against the service folder: folder C:\Data\Z
                    // with HMI\icon.png opens C:\Data\Z\HMI.
                    Initialdirectory = Path.GetDirectoryName(Path.Combine(_zalnovioService.ZalnovioFolder, iconpath));
                }
                else
                {
                    Initialdirectory = Path.GetDirectoryName(iconpath);
                }
            }
            // Only a confirmed selection updates the path. Cancelling the dialog leaves the
            // current value untouched.
            if (DialogUtilities.OpenFile(ImageFilter, Initialdirectory, out string filePath))
            {
                // Goes through the setter, so the window view model and the bound text box both
                // see the new value.
                IconDisplayPath = GetRelativeOrAbsolutePath(_zalnovioService.ZalnovioFolder, filePath);
            }
        }
        /// <summary>
        /// 離開命令執行
        /// </summary>
        /// <param name="obj"></param>
        private void OnLostFocusCommandExecuter(Object obj)
        {
            // Empty and already relative paths are left as typed. Only an absolute path is
            // rewritten, and it becomes relative only when it lies under the service folder.
            if (!string.IsNullOrEmpty(IconDisplayPath) && FilePathHelper.IsAbsolutePath(IconDisplayPath))
            {
                IconDisplayPath = GetRelativeOrAbsolutePath(_zalnovioService.ZalnovioFolder, IconDisplayPath);
            }
        }
        /// <summary>
        /// Both paths are made full first, so forms such as "..\" segments are compared in their
        /// resolved form. The match ignores case, so C:\DATA\Z\a.png still counts as under
        /// C:\Data\Z.
        /// </summary>
        private string GetRelativeOrAbsolutePath(string root, string fullPath)
        {
            // 統一路徑格式
            string normalizedRoot = Path.GetFullPath(root); // C:/Data/ZalnovioFolder
            string normalizedFull = Path.GetFullPath(fullPath); // C:/Data/ZalnovioFolder/HMI/icon.png
            // The trailing separator keeps a sibling folder out of the match. With root
            // C:\Data\Zalnovio, the path C:\Data\Zalnovio2\a.png stays absolute, while
            // C:\Data\Zalnovio\HMI\icon.png becomes HMI\icon.png. TrimEnd first stops a root that
            // already ends in a separator from getting two.
            string rootWithSeparator = normalizedRoot.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            if (normalizedFull.StartsWith(rootWithSeparator, StringComparison.OrdinalIgnoreCase))
            {
                // Cuts off the root together with its separator, so C:\Data\Z\HMI\icon.png becomes
                // HMI\icon.png.
                string relative = normalizedFull.Substring(rootWithSeparator.Length);
                return relative.TrimStart(Path.DirectorySeparatorChar); // e.g. HMI/icon.png
            }

            // A path outside the root comes back in its normalized form, which may differ in
            // spelling from the text that was passed in.
            return normalizedFull; // 回傳完整路徑
        }
    }
}

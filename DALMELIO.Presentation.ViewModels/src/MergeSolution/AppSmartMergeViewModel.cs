/*
 * Merges another app into the one currently open. OpenAppFolderCommand records the picked
 * .zalnovio or .vpsx file and shows its folder. MergeCommand copies that folder into a new
 * timestamped folder beside the current app's folder. It then renames the app file and its .png to
 * the current app's name and passes the current variables, recipes and devices, serialized, to
 * MergeSolutionModel.Merge. The services are resolved once in the constructor.
 */
namespace DALMELIO.Presentation.ViewModels.MergeSolution
{
    using System;
    using System.IO;

    using DALMELIO.Core;
    using DALMELIO.Core.Enums;
    using DALMELIO.Core.Interfaces;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Log;
    using DALMELIO.Presentation.ViewModels.StartPage;
    using DALMELIO.Services.Zalnovio.MergeSolution;

    /// <summary>
    /// 合并应用。
    /// </summary>
    public class AppSmartMergeViewModel : ViewModel
    {
        private readonly IZalnovioService _zalnovioService;

        private readonly MergeSolutionModel _mergeSolutionModel;

        private readonly IVariableService _variableService;

        private readonly IRecipeService _recipeService;

        private readonly IDeviceService _deviceService;

        private string _appPath;

        /// <summary>
        /// Full path of the file picked through OpenAppFolderCommand. MergeCommand does nothing
        /// until this is set.
        /// </summary>
        private string _selectedFullName;

        /// <summary>
        /// 默认构造函数。
        /// </summary>
        public AppSmartMergeViewModel()
        {
            _zalnovioService = DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>();
            this.OpenAppFolderCommand = new ButtonCommand("OpenAppFolder", this.OnOpenAppFolderCommandExecuted);
            this.MergeCommand = new ButtonCommand("Merge", this.OnMergeCommandExecuted);
            _mergeSolutionModel = new MergeSolutionModel();
            _variableService = DALMELIO.Core.ServiceManager.Instance.GetService<IVariableService>();
            _recipeService = DALMELIO.Core.ServiceManager.Instance.GetService<IRecipeService>();
            _deviceService = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>();
        }

        private void OnMergeCommandExecuted(object obj)
        {
            var messagebox = ServiceManager.Instance.GetService<IMessageBoxService>();
            // The merge runs only when a file was picked, that file still exists, and the user
            // confirms the warning with OK.
            if (!string.IsNullOrEmpty(this._selectedFullName) && File.Exists(this._selectedFullName) && messagebox.ShowMessageBox("Warning", "SmartMerger.MergerWarning", MessageBoxButtonEnum.OKCancel, true, null, MessageBoxButtonEnum.OK) == MessageBoxResultExtend.OK)
            {
                // The new folder sits in the parent of the current app's folder and is named after
                // the current app file plus a timestamp. Example: for Line1.zalnovio it is Line1_
                // followed by the time digits.
                var parentDirectory = Directory.GetParent(_zalnovioService.ZalnovioFolder);
                var zalnovioFileName = Path.GetFileNameWithoutExtension( _zalnovioService.ZalnovioFilePath);
                var currentFolder = Path.Combine(parentDirectory.FullName, zalnovioFileName + "_" + DateTime.Now.ToString("yyyyMMddhhmmss"));
                // The whole folder containing the picked file is copied, not just the file, so
                // files beside it travel with it.
                ZalnovioSaveHelper.CopyAllToNewFolder(Path.GetDirectoryName(_selectedFullName), currentFolder);
                var newAppName = Path.GetFileNameWithoutExtension(_selectedFullName);
                var extension = Path.GetExtension(_selectedFullName);
                // The target always carries the current app's name with the picked file's
                // extension. The rename below makes that path exist when the names differ.
                var targeFullName = Path.Combine(currentFolder,  zalnovioFileName + extension);
                // Example: picking Other.vpsx while Line1 is open renames the copied Other.vpsx to
                // Line1.vpsx and Other.png to Line1.png inside the new folder.
                if (newAppName != zalnovioFileName)
                {
                    this.RenameFile(Path.Combine(currentFolder, Path.GetFileName(_selectedFullName)), Path.Combine(currentFolder, zalnovioFileName + extension));
                    this.RenameFile(Path.Combine(currentFolder, newAppName + ".png"), Path.Combine(currentFolder, zalnovioFileName + ".png"));
                }

                // Snapshots of the open app's data, taken after the copy and passed to the merge
                // model together with the target file.
                var currentVarContent = _variableService.Serialize();
                var currentRecipeContent = _recipeService.Serialize();
                var currentDeviceContent = _deviceService.Serialize();
 
                // A success message is shown only when Merge returns true; otherwise the command
                // ends without a message.
                if (_mergeSolutionModel.Merge(targeFullName, currentVarContent, currentRecipeContent, currentDeviceContent))
                {
                    messagebox.ShowMessageBox("Tips", "SmartMerger.MergerFinished", MessageBoxButtonEnum.OK, true, null, MessageBoxButtonEnum.OK);
                }
            }
        }

        private void OnOpenAppFolderCommandExecuted(object obj)
        {
            string filename;
            if (DialogUtilities.OpenFile("Zalnovio files (*.zalnovio,*.vpsx)|*.zalnovio;*.vpsx", string.Empty, out filename))
            {
                // While an app folder is loaded, picking the file that is already open is refused.
                // The check is an exact string comparison of paths.
                if (!string.IsNullOrEmpty(_zalnovioService.ZalnovioFolder) && _zalnovioService.ZalnovioFilePath == filename)
                {
                    var messageboxService = ServiceManager.Instance.GetService<IMessageBoxService>();
                    messageboxService.ShowMessageBox("Warning", "NotSupportOpenZalnovioRepeatly", MessageBoxButtonEnum.OK, true, null, MessageBoxButtonEnum.OK);
                    return;
                }
                _selectedFullName = filename;
                // AppPath is for display; the merge itself uses _selectedFullName.
                AppPath = Path.GetDirectoryName(filename);
            }
        }

        /// <summary>
        /// 获取选择应用文件夹命令。
        /// </summary>
        public ButtonCommand OpenAppFolderCommand { get; private set; }

        /// <summary>
        /// 获取合成命令。
        /// </summary>
        public ButtonCommand MergeCommand { get; private set; }

        /// <summary>
        /// 获取或设置应用文件所在文件夹路径。
        /// </summary>
        public string AppPath
        {
            get { return this._appPath; }

            set
            {
                if (this._appPath != value)
                {
                    this._appPath = value;
                    this.RaisePropertyChanged(nameof(this.AppPath));
                }
            }
        }

        private void RenameFile(string fileName, string newFileName)
        {
            // A missing source file makes this a no-op. An existing destination is deleted first
            // because File.Move does not overwrite.
            if (File.Exists(fileName))
            {
                if (File.Exists(newFileName))
                {
                    File.Delete(newFileName);
                }

                File.Move(fileName, newFileName);
            }
        }
    }
}

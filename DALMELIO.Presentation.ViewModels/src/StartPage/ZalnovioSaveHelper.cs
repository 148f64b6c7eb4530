/*
 * Saves the solution held by the Zalnovio service and asks the user whether to save before closing
 * or running. A solution with no folder, or one under the temporary solution folder, is routed to
 * a save-as flow. That flow saves into a new folder named after the chosen file. Otherwise the
 * existing file is saved in place. TempFileHelper.Apply and Rollback are called around server.Save
 * to commit or discard pending temporary changes. The copy helpers duplicate a solution folder
 * tree. All services are resolved from ServiceManager.Instance at call time.
 */
using System;
using System.IO;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio;
using ISolutionManagerService = DALMELIO.Models.Base.Specific.ISolutionManagerService;
using DBManagerIDBManagerService = DALMELIO.Models.Base.Specific.DBManager.IDBManagerService;

namespace DALMELIO.Presentation.ViewModels.StartPage
{
    /// <summary>
    /// Holds no state; every call reads the current paths from the services.
    /// </summary>
    public static class ZalnovioSaveHelper
    {
        /// <summary>
        /// Prompt dialog to Save zalnovio or not. If yes, save zalnovio file and open dialog to choose save path.
        /// </summary>
        /// <returns>true if successfully save as zalnovio file, whereas false.</returns>
        public static SaveResultEnum SaveWithConfirmDialog()
        {
            // The answer is taken from the YesNoCancel prompt; any result other than Yes or No,
            // such as closing the box, falls through to Cancel at the end.
            var result =
                ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>().ShowMessageBox("Confirm", "DoYouWantToSaveTheSolution?", MessageBoxButtonEnum.YesNoCancel, true, null, MessageBoxButtonEnum.Yes);
            var server = ServiceManager.Instance.GetService<Models.Base.Specific.IZalnovioService>();
            var popupService = ServiceManager.Instance.GetService<Models.Base.Specific.IWindowPopupService>();
            var mainPageService = ServiceManager.Instance.GetService<IMainPageService>();
            if (result == MessageBoxResultExtend.Yes)
            {
                // Open popup windows are closed before saving in both the Yes and No branches.
                popupService.CloseAll();
                var solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
                var tempFolder = solutionManagerService.TempSolutionFolder;
                var savedFolder = server.ZalnovioFolder;
                var savedFilePath = server.ZalnovioFilePath;
                // The folder test is a case-insensitive prefix match. For example, a saved folder
                // "c:\temp\sol\A" under temp folder "C:\Temp\Sol" counts as unsaved and opens the
                // save-as dialog.
                if (string.IsNullOrWhiteSpace(savedFolder) || savedFolder.StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase))
                {// saved in temp folder or empty
                    var resuleType = SaveWithSelectFolderDialog();
                    if (resuleType == SaveResultEnum.Yes)
                    {
                        mainPageService.ClearZalnovioDatas();
                        return SaveResultEnum.Yes;
                    }

                    // Both a cancelled dialog and a No from SaveWithSelectFolderDialog (target
                    // file already exists) become Cancel here, so the caller does not go on to
                    // discard the data.
                    return SaveResultEnum.Cancel;
                }

                // Temp changes are applied into the saved folder before Save writes the file.
                // Apply runs again afterwards on ZalnovioFolder, because Save may have changed that
                // folder.
                TempFileHelper.Apply(savedFolder);

                server.Save(savedFilePath);
                TempFileHelper.Apply(server.ZalnovioFolder);
                mainPageService.ClearZalnovioDatas();
                return SaveResultEnum.Yes;
            }

            // Discarding tells the database manager not to keep the solution, clears the page
            // data, and rolls back temporary changes in the current folder.
            if (result == MessageBoxResultExtend.No)
            {
                var dbManager = ServiceManager.Instance.GetService<DBManagerIDBManagerService>();
                dbManager.NotSaveZalnovio();
                popupService.CloseAll();
                mainPageService.ClearZalnovioDatas();
                TempFileHelper.Rollback(server.ZalnovioFolder);
                return SaveResultEnum.No;
            }

            return SaveResultEnum.Cancel;
        }

        /// <summary>
        /// 打开一个对话框，用于选择保存路径
        /// </summary>
        /// <returns>true if successfully save as zalnovio file, whereas false.</returns>
        public static SaveResultEnum SaveWithSelectFolderDialog()
        {
            var server = ServiceManager.Instance.GetService <Models.Base.Specific.IZalnovioService>();

            // 保存对话框
            var desktoppath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);

            // The default target is a translated blank-template name plus ".vpsx" on the desktop.
            // When a current file path exists, only its file name is reused, still placed on the
            // desktop.
            var filename = Path.Combine(desktoppath, TranslateHelper.Translate("Template.Blank") + ".vpsx");

            string folder;
            string fileName;
            if (!string.IsNullOrEmpty(server.ZalnovioFilePath))
            {
                fileName = Path.GetFileName(server.ZalnovioFilePath);
                filename = Path.Combine(desktoppath, fileName);
            }
            // Despite the variable name, this is the file-type filter passed to the save dialog.
            folder = "Vpsx files (*.vpsx)|*.vpsx";

            // SaveFile updates filename by reference with the path the user picked and returns
            // false when the user cancels.
            if (DialogUtilities.SaveFile(ref filename, folder, null))
            {
                var fPath = Path.GetDirectoryName(filename);
                var fName = Path.GetFileNameWithoutExtension(filename);
                // The solution is stored in a folder named after the file. For example, picking
                // "D:\Work\Plant.vpsx" gives folder "D:\Work\Plant" and file
                // "D:\Work\Plant\Plant.vpsx".
                fPath = Path.Combine(fPath, fName);
                var file = Path.Combine(fPath, Path.GetFileName(filename));
                // An existing target is not overwritten: the message is shown, its answer is
                // ignored, and No is returned.
                if (File.Exists(file))
                {
                    ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>().ShowMessageBox(
                        TranslateHelper.Translate("Tips"),
                        string.Format(TranslateHelper.Translate("ZalnovioService.Save.FileExist"), file),
                        MessageBoxButtonEnum.OkCancel);
                    return SaveResultEnum.No;
                }

                TempFileHelper.Apply(fPath);
                // The current folder's contents, apart from top-level .vpsx files, are copied into
                // the new folder. The old folder's temporary changes are then rolled back so that
                // only the new copy keeps them.
                CopyToNewFolder(server.ZalnovioFolder, fPath);
                TempFileHelper.Rollback(server.ZalnovioFolder);
                var backUpEnabled = server.BackUpEnabled;
                // Backup is turned off only for this save and then set back to its previous value.
                server.BackUpEnabled = false;
                server.Save(file);
                server.BackUpEnabled = backUpEnabled;
                // Apply runs on whatever folder the service reports after Save.
                TempFileHelper.Apply(server.ZalnovioFolder);
                WriteUserOperationLog(TranslateHelper.Translate("SaveAs"), file);
                return SaveResultEnum.Yes;
            }

            return SaveResultEnum.Cancel;
        }

        /// <summary>
        /// 提供给模板保存接口
        /// </summary>
        /// <param name="group">模板分组</param>
        /// <param name="name">模板名称</param>
        /// <returns>保存结果</returns>
        public static SaveResultEnum SaveAsCustomTemplateDialog(string group, string name)
        {
            var server = ServiceManager.Instance.GetService<Models.Base.Specific.IZalnovioService>();
            // The path is built by string concatenation: CustomProjectPath + "Custom\" + group +
            // "\" + name + ".vpsx". For group "Line" and name "A", this gives
            // ...Custom\Line\A.vpsx before it is moved into its own folder.
            var selectFilename = Path.Combine(ServiceManager.CustomProjectPath +
                                              Models.Base.Specific.Enums.TemplateType.Custom.ToString() + @"\" + group + @"\", name + ".vpsx");

            // Removing ".vpsx" gives the template's folder path; if it already exists, nothing is
            // written and No is returned.
            if (Directory.Exists(selectFilename.Replace(".vpsx", "")))
            {
                return SaveResultEnum.No;
            }

            var fPath = Path.GetDirectoryName(selectFilename);
            var fName = Path.GetFileNameWithoutExtension(selectFilename);
            fPath = Path.Combine(fPath, fName);
            TempFileHelper.Apply(fPath);
            // Following the example above, the file becomes ...Custom\Line\A\A.vpsx.
            var file = Path.Combine(fPath, Path.GetFileName(selectFilename));
            CopyToNewFolder(server.ZalnovioFolder, fPath);
            server.Save(file);

            var groupDefault = ServiceManager.RootPath + @"..\etc\themes\Theme.Dark\Icons\TemplateOpen.png";
            // The group icon sits beside the template folders, for example
            // ...Custom\Line\Line.png, and the template icon inside its folder, for example
            // ...Custom\Line\A\A.png.
            var groupPath = fPath + @"\..\" + group + ".png";
            var fileDefault = ServiceManager.RootPath + @"..\etc\themes\Theme.Dark\Icons\TemplateBlank.png";
            var filePath = fPath + @"\" + name + ".png";

            // Default theme icons are copied only when the source exists and no icon is already in
            // place, so icons set earlier are kept.
            if (File.Exists(groupDefault) && !File.Exists(groupPath))
            {
                File.Copy(groupDefault, groupPath);
            }

            if (File.Exists(fileDefault) && !File.Exists(filePath))
            {
                File.Copy(fileDefault, filePath);
            }
            return SaveResultEnum.Yes;
        }

        /// <summary>
        /// 标准保存，如果保存路径为空或是temp目录，执行saveAS功能
        /// </summary>
        public static SaveResultEnum Save()
        {
            var server = ServiceManager.Instance.GetService<Models.Base.Specific.IZalnovioService>();
            var solutionManagerService = ServiceManager.Instance.GetService<ISolutionManagerService>();
            var tempFolder = solutionManagerService.TempSolutionFolder;
            var savedFolder = server.ZalnovioFolder;
            var savedFilePath = server.ZalnovioFilePath;
            // Legacy .zalnovio paths are saved as .vpsx. Replace changes every ".zalnovio" in the path,
            // including ones inside folder names.
            if (!string.IsNullOrEmpty(server.ZalnovioFilePath) && savedFilePath.EndsWith(".zalnovio"))
            {
                savedFilePath = savedFilePath.Replace(".zalnovio", ".vpsx");
            }

            //未保存的vps文件 或者temp目录下的vps文件不做保存操作
            if (string.IsNullOrWhiteSpace(savedFolder) || savedFolder.StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase))
            {
                return SaveWithSelectFolderDialog();
            }

            // Temporary changes are committed to the saved folder before the file is written.
            TempFileHelper.Apply(savedFolder);
            server.Save(savedFilePath);
            WriteUserOperationLog(TranslateHelper.Translate("Save"), savedFilePath);
            return SaveResultEnum.Yes;
        }

        /// <summary>
        /// 复制文件夹到新的目标
        /// </summary>
        /// <param name="sourceFolder">源文件夹</param>
        /// <param name="targetFolder">目标文件夹</param>
        private static void CopyToNewFolder(string sourceFolder, string targetFolder)
        {
            // Each subfolder is copied recursively with SubCopy, which creates target folders as
            // needed.
            var subFolders = Directory.GetDirectories(sourceFolder).Select(d => Path.GetFileName(d));
            foreach (var folder in subFolders)
            {
                var latestFolder = Path.Combine(sourceFolder, folder);
                var backup = Path.Combine(targetFolder, folder);
                if (Directory.Exists(latestFolder))
                {
                    SubCopy(latestFolder, backup);
                }
            }

            var files = Directory.GetFiles(sourceFolder).Select(f => Path.GetFileName(f));
            foreach (var subFile in files)
            {
                // Top-level .vpsx files are skipped, with a case-insensitive check, so the
                // solution file is not carried into the new folder; the caller saves it there
                // separately.
                if (subFile.ToLower().EndsWith(".vpsx"))
                {
                    continue;
                }

                var file = Path.Combine(sourceFolder, subFile);
                var backup = Path.Combine(targetFolder, subFile);
                // Existing files in the target are overwritten.
                File.Copy(file, backup, true);
            }
        }

        /// <summary>
        /// Copy folders and files from source folder to target folder(such as ".pages" folder, ".history" folder, etc.)
        /// </summary>
        public static void CopyAllToNewFolder(string sourceFolder, string targetFolder)
        {
            var subFolders = Directory.GetDirectories(sourceFolder).Select(d => Path.GetFileName(d));
            foreach (var folder in subFolders)
            {
                var latestFolder = Path.Combine(sourceFolder, folder);
                var backup = Path.Combine(targetFolder, folder);
                if (Directory.Exists(latestFolder))
                {
                    SubCopy(latestFolder, backup);
                }
            }

            var files = Directory.GetFiles(sourceFolder).Select(f => Path.GetFileName(f));
            foreach (var subFile in files)
            {
                var file = Path.Combine(sourceFolder, subFile);
                var backup = Path.Combine(targetFolder, subFile);
                File.Copy(file, backup, true);
            }
        }

        /// <summary>
        /// Copies depth-first: the target folder is created if missing, the files are copied with
        /// overwrite, and then each child folder is copied into a folder of the same name.
        /// </summary>
        private static void SubCopy(string sourceFolder, string targetFolder)
        {
            if (!Directory.Exists(targetFolder))
            {
                Directory.CreateDirectory(targetFolder);
            }

            var subFiles = Directory.GetFiles(sourceFolder);
            foreach (var subFile in subFiles)
            {
                var pathDest = Path.Combine(targetFolder, Path.GetFileName(subFile));

                File.Copy(subFile, pathDest, true);
            }

            var dir = Directory.GetDirectories(sourceFolder);
            dir.ToList().ForEach(
                si =>
                {
                    var childfolder = Path.Combine(targetFolder, Path.GetFileName(si));

                    SubCopy(si, childfolder);
                });
        }

        /// <summary>
        /// 运行之前保存，需要根据路径前缀判断是否是临时路径，或者提示已保存
        /// </summary>
        /// <returns>用户是否选择保存</returns>
        public static bool DoQuestionSaveBeforRun()
        {
            var server = ServiceManager.Instance.GetService<Models.Base.Specific.IZalnovioService>();
            // When the flag is off, no prompt is shown and false is returned.
            if (server.QuestionSaveBeforRun)
            {
                var result = ServiceManager.Instance.GetService<Infrastructure.MessageService.IMessageBoxService>()
                    .ShowMessageBox(
                        TranslateHelper.Translate("ZALNOVIOService.QuestionSaveBeforRun.Title"),
                        TranslateHelper.Translate("ZALNOVIOService.QuestionSaveBeforRun.Content"),
                        MessageBoxButtonEnum.YesNo);
                // Only an explicit Yes returns true; No or closing the box returns false.
                if (result == MessageBoxResultExtend.Yes)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        private static void WriteUserOperationLog(string mode, string operationInfo)
        {
            // Each entry is recorded under the "Zalnovio" category with the translated mode text
            // and the file path.
            ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteOperationLog("Zalnovio", mode, operationInfo);
        }
    }
}

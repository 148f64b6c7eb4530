/*
 * Shows the standard open, save and folder dialogs, configures them from a context object and
 * turns the user's choice into result objects. The open dialog is the WPF one, while the save and
 * folder dialogs come from WinForms, so each dialog family has its own configure overload. After
 * each confirmed choice the instance remembers the chosen directory and seeds later dialogs with
 * it when a context gives no initial directory. Two helpers build timestamped file names and find
 * a path that does not collide with an existing file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using DALMELIO.Infrastructure.Interfaces;

namespace DALMELIO.Windows.Infrastructure.FileSupportService
{
    public class FileSupportServiceImpl : IFileSupportService
    {
        /// <summary>
        /// Readonly and set to true, so remembering the last directory is always on.
        /// </summary>
        private readonly bool _useLastDirectory = true;
        /// <summary>
        /// Per instance, and updated only after a dialog is confirmed.
        /// </summary>
        private string _lastDirectory = string.Empty;

        /// <summary>
        /// The order of choice is the context directory, then the last directory, then empty. A
        /// non-blank context directory that does not exist yields null with no fallback to the last
        /// directory.
        /// </summary>
        protected virtual string GetInitialDirectory(DetermineFileContext context)
        {
            if (!string.IsNullOrWhiteSpace(context.InitialDirectory))
            {
                string dir = context.InitialDirectory;

                if (!string.IsNullOrWhiteSpace(dir))
                {
                    if (!Directory.Exists(dir))
                    {
                        dir = null;
                    }
                }

                return dir;
            }

            if (_useLastDirectory && !string.IsNullOrEmpty(_lastDirectory))
            {
                return _lastDirectory;
            }

            return string.Empty;
        }

        /// <summary>
        /// Applies the same order of choice as the file overload, for folder contexts.
        /// </summary>
        protected virtual string GetInitialDirectory(DetermineFolderContext context)
        {
            if (!string.IsNullOrWhiteSpace(context.InitialDirectory))
            {
                string dir = context.InitialDirectory;

                if (!string.IsNullOrWhiteSpace(dir))
                {
                    if (!Directory.Exists(dir))
                    {
                        dir = null;
                    }
                }

                return dir;
            }

            if (_useLastDirectory && !string.IsNullOrEmpty(_lastDirectory))
            {
                return _lastDirectory;
            }

            return string.Empty;
        }

        /// <summary>
        /// The WPF FileDialog and WinForms FileDialog share no base type, so the same property
        /// copying exists once per dialog family.
        /// </summary>
        protected virtual void ConfigureFileDialog(Microsoft.Win32.FileDialog fileDialog, DetermineFileContext context)
        {
            fileDialog.Filter = context.Filter;
            fileDialog.FileName = context.FileName;
            fileDialog.RestoreDirectory = context.RestoreDirectory;
            fileDialog.AddExtension = context.AddExtension;
            fileDialog.CheckFileExists = context.CheckFileExists;
            fileDialog.CheckPathExists = context.CheckPathExists;
            fileDialog.FilterIndex = context.FilterIndex;
            // This may be null when the context names a missing directory.
            fileDialog.InitialDirectory = GetInitialDirectory(context);
            fileDialog.Title = context.Title;
            fileDialog.ValidateNames = context.ValidateNames;
        }


        protected virtual void ConfigureFileDialog(System.Windows.Forms.FileDialog fileDialog, DetermineFileContext context)
        {
            fileDialog.Filter = context.Filter;
            fileDialog.FileName = context.FileName;
            fileDialog.RestoreDirectory = context.RestoreDirectory;
            fileDialog.AddExtension = context.AddExtension;
            fileDialog.CheckFileExists = context.CheckFileExists;
            fileDialog.CheckPathExists = context.CheckPathExists;
            fileDialog.FilterIndex = context.FilterIndex;
            fileDialog.InitialDirectory = GetInitialDirectory(context);
            fileDialog.Title = context.Title;
            fileDialog.ValidateNames = context.ValidateNames;
        }

        protected virtual void ConfigureFolderBrowserDialog(System.Windows.Forms.FolderBrowserDialog folderBrowserDialog, DetermineFolderContext context)
        {
            folderBrowserDialog.SelectedPath = GetInitialDirectory(context);
        }

        /// <summary>
        /// To determine the file for open.
        /// </summary>
        /// <param name="context">The context which contains all the information to determine the file.</param>
        /// <returns>The result context which contains all the information of the result.</returns>
        public DetermineOpenFileResult DetermineOpenFile(DetermineOpenFileContext context)
        {
            Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
            ConfigureFileDialog(fileDialog, context);
            // Multiselect is not part of the shared configuration, so it is set after
            // ConfigureFileDialog.
            fileDialog.Multiselect = context.IsMultiSelect;
            // The WPF ShowDialog returns bool?, and only true counts as success; false and null
            // both give Result false.
            bool? ret = fileDialog.ShowDialog();

            DetermineOpenFileResult result = new DetermineOpenFileResult
            {
                Result = ret == true,
                FileName = fileDialog.FileName,
                FileNames = fileDialog.FileNames,
            };

            if (result.Result && _useLastDirectory)
            {
                // In multi-select mode FileName is the first selected file, so its directory is
                // the one remembered.
                _lastDirectory = Path.GetDirectoryName(result.FileName);
            }

            return result;
        }

        /// <summary>
        /// To determine the file for save.
        /// </summary>
        /// <param name="context">The context which contains all the information to determine the file.</param>
        /// <returns>The result context which contains all the information of the result.</returns>
        public DetermineSaveFileResult DetermineSaveFile(DetermineSaveFileContext context)
        {
            System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();

            ConfigureFileDialog(fileDialog, context);

            // The WinForms dialog returns a DialogResult, and both Yes and OK count as success.
            DialogResult dialogResult = fileDialog.ShowDialog();

            DetermineSaveFileResult result = new DetermineSaveFileResult
            {
                Result = dialogResult == System.Windows.Forms.DialogResult.Yes || dialogResult == System.Windows.Forms.DialogResult.OK,
                FileName = fileDialog.FileName,
                FilterIndex = fileDialog.FilterIndex,
            };

            if (result.Result && _useLastDirectory)
            {
                _lastDirectory = Path.GetDirectoryName(result.FileName);
            }

            return result;
        }

        public DetermineSelectFolderResult DetermineSelectFolder(DetermineFolderContext context)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            ConfigureFolderBrowserDialog(folderBrowserDialog, context);

            bool ret = folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK;

            DetermineSelectFolderResult result = new DetermineSelectFolderResult()
            {
                Result = ret,
                FolderName = folderBrowserDialog.SelectedPath,
            };

            if (result.Result && _useLastDirectory)
            {
                // A folder pick remembers the selected folder itself rather than its parent.
                _lastDirectory = folderBrowserDialog.SelectedPath;
            }

            return result;
        }


        /// <summary>
        /// ext is appended as given, so the caller supplies the dot. Two calls within the same
        /// second return the same name.
        /// </summary>
        public string NewFileName(string ext)
        {   
            return DateTime.Now.ToString("yyyyMMdd_HHmmss") + ext;
        }

        /// <summary>
        /// A null newExtension checks the original path first and returns it unchanged if it is
        /// free. Otherwise the original extension is kept for the numbered variants.
        /// </summary>
        public string Rename(string fileFullPath, string newExtension = null)
        {
            string name = Path.GetFileNameWithoutExtension(fileFullPath);
            string path = Path.GetDirectoryName(fileFullPath);
            string ext = newExtension ?? Path.GetExtension(fileFullPath);
            // With ".csv", the search starts at "report.csv" in the same folder; if that exists it
            // tries "report_1.csv", "report_2.csv" and so on.
            string newPath = newExtension == null ? fileFullPath : Path.Combine(path, name + ext);
            int num = 1;

            while (File.Exists(newPath))
            {
                var newName = $"{name}_{num++}{ext}";
                newPath = Path.Combine(path, newName);
            }

            return newPath;
        }
    }
}

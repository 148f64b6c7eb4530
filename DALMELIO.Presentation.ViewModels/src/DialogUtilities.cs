/*
 * Wraps the file-support service's open-file, save-file and folder dialogs in static helpers that
 * fill in the dialog context objects. Each helper fetches IFileSupportService from ServiceManager
 * and sets RestoreDirectory to false. Where no title is given, the helpers use a title translated
 * through TranslateHelper. The save helpers split a full path into a starting directory and a
 * prefilled file name.
 */
namespace DALMELIO.Presentation.ViewModels
{
    using System.IO;
    using DALMELIO.Core;
    using DALMELIO.Infrastructure.Interfaces;
    using DALMELIO.Infrastructure.Utilities;

    public static class DialogUtilities
    {
        /// <summary>
        /// Lets the user pick a single file that must already exist. When the result is false,
        /// fileName is set to an empty string rather than to the result's name.
        /// </summary>
        public static bool OpenFile(string filter, string initFolder, out string fileName)
        {
            var fileSupportService = ServiceManager.Instance.GetService<IFileSupportService>();
            var context = new DetermineOpenFileContext
            {
                Filter = filter,
                IsMultiSelect = false,
                CheckFileExists = true,
                Title = TranslateHelper.Translate("OpenFile"),
                InitialDirectory = initFolder,
                RestoreDirectory = false
            };

            var result = fileSupportService.DetermineOpenFile(context);
            fileName = result.Result ? result.FileName : string.Empty;
            return result.Result;
        }

        /// <summary>
        /// fileName is both input and output. For example, "C:\data\run.csv" starts the dialog in
        /// "C:\data" with "run.csv" prefilled. Afterwards fileName is overwritten with
        /// result.FileName even when Result is false, unlike OpenFile.
        /// </summary>
        public static bool SaveFile(ref string fileName, string filter, string title = null)
        {
            var fileSupportService = ServiceManager.Instance.GetService<IFileSupportService>();
            var context = new DetermineSaveFileContext
            {
                FileName = Path.GetFileName(fileName),
                Filter = filter,
                InitialDirectory = Path.GetDirectoryName(fileName),
                Title = title ?? TranslateHelper.Translate("Save"),
                RestoreDirectory = false
            };

            var result = fileSupportService.DetermineSaveFile(context);
            fileName = result.FileName;
            return result.Result;
        }

        /// <summary>
        /// Builds the same context as SaveFile but returns the whole result, so the caller checks
        /// Result and FileName itself.
        /// </summary>
        public static DetermineSaveFileResult SaveFile2(string fileName, string filter, string title = null)
        {
            var fileSupportService = ServiceManager.Instance.GetService<IFileSupportService>();
            var context = new DetermineSaveFileContext
            {
                FileName = Path.GetFileName(fileName),
                Filter = filter,
                InitialDirectory = Path.GetDirectoryName(fileName),
                Title = title ?? TranslateHelper.Translate("Save"),
                RestoreDirectory = false
            };

            return fileSupportService.DetermineSaveFile(context);
        }

        public static bool SelectFolder(string initFolder, out string folder)
        {
            var fileSupportService = ServiceManager.Instance.GetService<IFileSupportService>();
            var context = new DetermineFolderContext
            {
                InitialDirectory = initFolder,
                RestoreDirectory = false
            };

            var result = fileSupportService.DetermineSelectFolder(context);
            // folder is taken from the result whatever Result is, so callers should check the
            // return value first.
            folder = result.FolderName;
            return result.Result;
        }
    }
}

using System;
using System.IO;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.ViewModels
{
    public class SelectFolderSettingItemViewModel : SystemSettingItemViewModel
    {
        public SelectFolderSettingItemViewModel()
        {
            SelectFolderCommand = new Command("SelectFolder", OnSelectFolder);
        }

        public ICommand SelectFolderCommand { get; set; }

        /// <summary>
        /// The dialog starts at the desktop, or at the stored folder; a relative value is taken as
        /// under ZalnovioFolder. That folder is created first so the dialog can open it.
        /// </summary>
        private void OnSelectFolder(object obj)
        {
            string selectPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            if (SettingValue != null && !string.IsNullOrWhiteSpace(SettingValue.ToString()))
            {
                var relativeVal = SettingValue.ToString();
                if (!IsAbsolutePath(relativeVal))
                {
                    selectPath = Path.Combine(zalnovioService.ZalnovioFolder, relativeVal);
                }
                else
                {
                    // For an absolute value the parent folder is used, so the dialog opens one
                    // level above the stored path.
                    selectPath = Path.GetDirectoryName(relativeVal);
                }
                if (!Directory.Exists(selectPath))
                {
                    Directory.CreateDirectory(selectPath);
                }
            }
            if(DialogUtilities.SelectFolder(selectPath,out string selectSavePath)!=false)
            {
                SettingValue = GetRelativeOrAbsolutePath(zalnovioService.ZalnovioFolder, selectSavePath);
                
            }
        }

        /// <summary>
        /// Paths under root are stored relative to it, e.g. root C:\Zalnovio with C:\Zalnovio\Video gives
        /// "Video"; anything else stays absolute.
        /// </summary>
        private string GetRelativeOrAbsolutePath(string root, string fullPath)
        {
            string absoluteRoot = Path.GetFullPath(root);
            string targetPath = Path.GetFullPath(fullPath);

            // The separator check keeps a sibling such as C:\Zalnovio2 out of root C:\Zalnovio.
            if (targetPath.StartsWith(absoluteRoot, StringComparison.OrdinalIgnoreCase)
                && (targetPath.Length == absoluteRoot.Length
                    || absoluteRoot.EndsWith(Path.DirectorySeparatorChar.ToString())
                    || targetPath[absoluteRoot.Length] == Path.DirectorySeparatorChar))
            {
                return targetPath.Substring(absoluteRoot.Length).TrimStart(Path.DirectorySeparatorChar);
            }

            return targetPath;
        }

        private bool IsAbsolutePath(string path)
        {
            return Path.IsPathRooted(path);
        }
    }
}

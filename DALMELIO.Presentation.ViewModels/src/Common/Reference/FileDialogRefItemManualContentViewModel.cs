/*
 * Base for the file and folder picker editors. It keeps a dialog filter and a FileDialogCommand
 * built on the virtual OnFileDialogExecuted and OnCanFileDialogExecuted. It also provides a helper
 * that turns a picked path into one relative to a root folder when the path lies inside that
 * folder.
 */
using System;
using System.IO;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public abstract class FileDialogRefItemManualContentViewModel : RefItemManualContentViewModelBase
    {
        private string _fileFilter = "All files(*.*)|*.*";

        public string FileFilter
        {
            get => _fileFilter;
            set
            {
                if (value == _fileFilter)
                    return;

                _fileFilter = value;
                RaisePropertyChanged();
            }
        }

        public ButtonCommand FileDialogCommand { get; }

        public FileDialogRefItemManualContentViewModel()
        {
            FileDialogCommand = new ButtonCommand("FileDialog", OnFileDialogExecuted,
                null, OnCanFileDialogExecuted);
        }

        protected virtual void OnFileDialogExecuted(object obj)
        {
        }

        protected virtual bool OnCanFileDialogExecuted(object args)
        {
            return true;
        }

        protected bool IsAbsolutePath(string path)
        {
            return FilePathHelper.IsAbsolutePath(path);
        }

        /// <summary>
        /// Example: root C:\data and fullPath C:\data\sub\a.txt give the prefix C:\data\, which
        /// matches. Substring(7) then yields \sub\a.txt, which is trimmed to sub\a.txt. A fullPath
        /// equal to the root gives an empty string, and a path outside the root comes back
        /// absolute.
        /// </summary>
        protected string GetRelativeOrAbsolutePath(string root, string fullPath)
        {
            // GetFullPath resolves relative paths against the current directory and collapses
            // relative segments, so both paths are compared in normalised form.
            var parentRootFullPath = Path.GetFullPath(root);
            var childFullPath = Path.GetFullPath(fullPath);
            var rootPrefix = parentRootFullPath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? parentRootFullPath
                : parentRootFullPath + Path.DirectorySeparatorChar;

            // The prefix test is textual and ignores case; the root is compared with a trailing
            // separator so a sibling such as C:\project2 does not match root C:\proj.
            if (childFullPath.Equals(parentRootFullPath, StringComparison.OrdinalIgnoreCase)
                || childFullPath.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase))
                return childFullPath.Substring(parentRootFullPath.Length).TrimStart(Path.DirectorySeparatorChar);

            return childFullPath;
        }
    }
}

/*
 * Opens a save dialog near the current CustomValue and stores the chosen path back, relative to
 * the Zalnovio folder when it lies inside it; cancelling changes nothing.
 */
using System;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class SaveFileDialogRefItemManualContentViewModel : FileDialogRefItemManualContentViewModel
    {
        public SaveFileDialogRefItemManualContentViewModel()
        {
            FileDialogCommand.Description = "SaveFile";
        }

        protected override void OnFileDialogExecuted(object obj)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            var filePath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            var value = (string) CustomValue;
            if (!string.IsNullOrWhiteSpace(value))
            {
                if (!IsAbsolutePath(value))
                    filePath = FilePathHelper.GetPath(value);
                else
                    filePath = Path.GetDirectoryName(value);
            }

            // result is passed by ref, so the dialog reads the start folder from it and writes the
            // chosen path back into it.
            var result = filePath;

            if (DialogUtilities.SaveFile(ref result, FileFilter))
                CustomValue = GetRelativeOrAbsolutePath(zalnovioService.ZalnovioFolder, result);
        }
    }
}

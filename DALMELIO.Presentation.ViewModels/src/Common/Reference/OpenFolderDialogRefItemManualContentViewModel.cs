/*
 * Opens a folder picker near the current CustomValue and stores the chosen folder back, relative
 * to the Zalnovio folder when it lies inside it; cancelling changes nothing.
 */
using System;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO;

namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    public class OpenFolderDialogRefItemManualContentViewModel : FileDialogRefItemManualContentViewModel
    {
        public OpenFolderDialogRefItemManualContentViewModel()
        {
            FileDialogCommand.Description = "OpenFolder";
        }

        protected override void OnFileDialogExecuted(object obj)
        {
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            var filePath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            var value = (string) CustomValue;
            if (!string.IsNullOrWhiteSpace(value))
            {
                // For an absolute value the dialog starts one level up, so C:\a\b opens at C:\a; a
                // relative value is resolved by the helper instead.
                if (!IsAbsolutePath(value))
                    filePath = FilePathHelper.GetPath(value);
                else
                    filePath = Path.GetDirectoryName(value);
            }

            if (DialogUtilities.SelectFolder(filePath, out var result))
                CustomValue = GetRelativeOrAbsolutePath(zalnovioService.ZalnovioFolder, result);
        }
    }
}

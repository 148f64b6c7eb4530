/*
 * Shows a WinForms folder browser configured from the context and returns whether the user pressed
 * OK, along with the dialog's selected path; the using block disposes the dialog.
 */
using DALMELIO.Infrastructure.Interfaces;
using System.Windows.Forms;
using System;

namespace DALMELIO.Windows.Infrastructure.FileSupportService
{
    public class SelectDirectoryService : ISelectDirectoryService
    {
        public DetermineDirectoryResult DetermineDirectory(DetermineDirectoryContext context)
        {
            using (FolderBrowserDialog form = new FolderBrowserDialog())
            {
                form.Description = context.Title;
                form.ShowNewFolderButton = context.ShowNewFolderButton;

                string initialDirectory = context.InitialDirectory;
                // A non-empty initial directory preselects that path; otherwise browsing starts
                // from My Computer.
                if (!string.IsNullOrEmpty(initialDirectory))
                {
                    form.SelectedPath = initialDirectory;
                }
                else
                {
                    form.RootFolder = Environment.SpecialFolder.MyComputer;
                }

                // SelectedPath is read even when the dialog is cancelled.
                return new DetermineDirectoryResult
                {
                    Result = form.ShowDialog() == DialogResult.OK,
                    DirectoryName = form.SelectedPath,
                };
            }
        }
    }
}

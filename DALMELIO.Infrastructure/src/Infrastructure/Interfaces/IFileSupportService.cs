/*
 * Defines file and folder selection operations, each taking a context object and returning its own
 * result type, plus helpers that produce new and renamed file name strings.
 */
namespace DALMELIO.Infrastructure.Interfaces
{
    public interface IFileSupportService
    {
        DetermineOpenFileResult DetermineOpenFile(DetermineOpenFileContext context);

        DetermineSaveFileResult DetermineSaveFile(DetermineSaveFileContext context);

        DetermineSelectFolderResult DetermineSelectFolder(DetermineFolderContext context);

        string NewFileName(string ext);

        string Rename(string fileFullPath, string newExtension = null);
    }
}

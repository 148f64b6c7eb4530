namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// How a string reference item is edited by hand: as plain text or through a file or folder
    /// dialog.
    /// </summary>
    public enum DirectoryMode
    {
        Unconfine,
        SelectFolder,
        OpenFile,
        SaveFile,

        None = Unconfine,

        // Names the algorithm views use for picking a file.
        File = OpenFile,
        WorkingAtomSetting = OpenFile,
    }
}

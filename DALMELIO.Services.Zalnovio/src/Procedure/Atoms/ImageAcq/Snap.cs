/*
 * Image sources for the snap atom (camera, file, folder or IDB) and the ways to sort files.
 * FileSortMode starts at 1, so default(FileSortMode) is 0 and matches no named member.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public enum SnapMode
    {
        [TranslaterDescription("Atom.Snap.Camera")]
        Camera = 0,  // 相机

        [TranslaterDescription("Atom.Snap.File")]
        File = 1,  // 文件

        [TranslaterDescription("Atom.Snap.Folder")]
        Folder = 2,  // 文件夹

        [TranslaterDescription("Atom.Snap.IDB")]
        IDB = 3,  // IDB
    }

    public enum FileSortMode
    {
        [TranslaterDescription("Atom.Snap.FileNameAscending")]
        FileNameAscending = 1,

        [TranslaterDescription("Atom.Snap.FileNameDescending")]
        FileNameDescending = 2,

        [TranslaterDescription("Atom.Snap.DateAscending")]
        DateAscending = 3,

        [TranslaterDescription("Atom.Snap.DateDescending")]
        DateDescending = 4,
    }
}

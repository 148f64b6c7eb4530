/*
 * Whether a file operation moves the file (0) or copies it (1).
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    public enum FileMoveModeEnum
    {
        [TranslaterDescription("FileMoveMode.Move")]
        Move = 0,

        [TranslaterDescription("FileMoveMode.Copy")]
        Copy = 1
    }
}

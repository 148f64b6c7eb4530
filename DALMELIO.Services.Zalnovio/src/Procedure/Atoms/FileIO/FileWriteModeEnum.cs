/*
 * Whether writing creates a new file (0) or appends to an existing one (1).
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    public enum FileWriteModeEnum
    {
        [TranslaterDescription("FileWriteMode.CreateNew")]
        CreateNew = 0,

        [TranslaterDescription("FileWriteMode.Append")]
        Append = 1
    }
}

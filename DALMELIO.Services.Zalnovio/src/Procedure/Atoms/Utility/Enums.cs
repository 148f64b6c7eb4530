/*
 * Lists the dialog confirm icons, the dialog open modes and the states of an expression text.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility
{
    public enum AtomDiglogConfirmIcon
    {
        Error,
        Warning,
        Question,
        Info,
        Success,
    }
    public enum AtomDiglogOpenMode
    {
        /// <summary>
        /// The keys here, FilePath and Folder, differ from the member names File and Directory.
        /// </summary>
        [TranslaterDescription("FilePath")]
        File,
        [TranslaterDescription("Folder")]
        Directory
    }

    public enum ExpressionTextState
    {
        Normal,
        UnCompiled,
        CompileError,
    }
}

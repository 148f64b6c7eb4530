/*
 * Rules for deleting files by time, count or size (0–2), and a time unit of day or hour (0–1).
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    public enum DeleteRuleEnum
    {
        [TranslaterDescription("Atom.DeleteFile.DeleteRuleEnum.Time")]
        Time = 0,

        [TranslaterDescription("Atom.DeleteFile.DeleteRuleEnum.Num")]
        Num = 1,

        [TranslaterDescription("Atom.DeleteFile.DeleteRuleEnum.Size")]
        Size = 2
    }

    public enum DeleteTimeEnum
    {
        [TranslaterDescription("Atom.DeleteFile.DeleteTimeEnum.Day")]
        Day = 0,

        [TranslaterDescription("Atom.DeleteFile.DeleteTimeEnum.Hour")]
        Hour = 1
    }
}

/*
 * Loop condition kind: a set number of times (0) or a boolean (1).
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow
{
    public enum WhileTypeEnum
    {
        [TranslaterDescription("Atom.WhileStart.Times")]
        Times = 0,

        [TranslaterDescription("Atom.WhileStart.Bool")]
        Bool = 1
    }
}

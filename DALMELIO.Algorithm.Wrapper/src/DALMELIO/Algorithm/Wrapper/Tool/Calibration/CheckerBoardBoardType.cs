/*
 * Checkerboard symbol kinds with TranslaterDescription keys; numbering starts at 1, so NoSymbol is
 * 2 and a default zero value names no member.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public enum CheckerBoardBoardType
    {
        [TranslaterDescription("Atom.Algorithm2D.CheckBord.CurrentBoardType.CheckerBoard_DM")]
        DataMatrix = 1,
        [TranslaterDescription("Atom.Algorithm2D.CheckBord.CurrentBoardType.NoSymbol")]
        NoSymbol
    }
}

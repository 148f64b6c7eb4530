/*
 * Color modes for matching, HSI (0) and RGB (1), each tagged with a TranslaterDescription key
 * string.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorMatch
{
    public enum ColorMode
    {
        [TranslaterDescription("Atom.ColorMatch.ColorMode.HSI")]
        HSI,
        [TranslaterDescription("Atom.ColorMatch.ColorMode.RGB")]
        RGB
    }
}

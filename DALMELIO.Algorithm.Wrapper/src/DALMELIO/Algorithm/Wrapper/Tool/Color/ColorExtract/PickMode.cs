/*
 * Two pick modes, Add (0) and Remove (1), each tagged with a TranslaterDescription key string.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract
{
    public enum PickMode
    {
        [TranslaterDescription("Atom.Algorithm2D.ColorExtract.PickMode.Add")]
        Add,
        [TranslaterDescription("Atom.Algorithm2D.ColorExtract.PickMode.Remove")]
        Remove
    }
}

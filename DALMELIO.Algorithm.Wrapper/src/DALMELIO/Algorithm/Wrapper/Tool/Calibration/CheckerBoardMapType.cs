/*
 * Checkerboard mapping models, Affine (0) and Perspective (1), each tagged with a
 * TranslaterDescription key string.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public enum CheckerBoardMapType
    {
        [TranslaterDescription("Atom.Algorithm2D.CheckBord.MapType.Affine")]
        Affine,
        [TranslaterDescription("Atom.Algorithm2D.CheckBord.MapType.Perspective")]
        Perspective
    }
}

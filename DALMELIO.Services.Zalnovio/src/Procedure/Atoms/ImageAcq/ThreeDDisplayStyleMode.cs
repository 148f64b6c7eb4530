/*
 * Lists the two 3D display styles, height map and gray map, each tagged with a
 * TranslaterDescription key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public enum ThreeDDisplayStyleMode
    {
        [TranslaterDescriptionAttribute("Atom.SaveImage.ThreeDDisplayStyleMode.HeightMap")]
        HeightMap,
        [TranslaterDescriptionAttribute("Atom.SaveImage.ThreeDDisplayStyleMode.GrayMap")]
        GrayMap,
    }
}

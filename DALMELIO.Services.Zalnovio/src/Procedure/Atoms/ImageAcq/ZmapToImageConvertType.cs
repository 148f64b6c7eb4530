/*
 * Lists three target types for turning a Z map into an image, and each member carries a
 * TranslaterDescription key naming it.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public enum ZmapToImageConvertType
    {
        [TranslaterDescriptionAttribute("Atom.ZmapToImage.ConvertType.Bitmap")]
        Bitmap,
        [TranslaterDescriptionAttribute("Atom.ZmapToImage.ConvertType.CogImage16Range")]
        CogImage16Range,
        [TranslaterDescriptionAttribute("Atom.ZmapToImage.ConvertType.VPImage16Range")]
        VPImage16Range,
    }
}

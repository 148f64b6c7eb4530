using DALMELIO.Core.Utilities;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq
{
    /// <summary>
    /// Which picture of a 3D capture is shown: the height map or the intensity image.
    /// </summary>
    public enum Image3DDisplayEnum
    {
        [TranslaterDescription("Atom.Snap3D.ImageDisplay.Height")]
        Height,

        [TranslaterDescription("Atom.Snap3D.ImageDisplay.Intensity")]
        Intensity,
    }
}

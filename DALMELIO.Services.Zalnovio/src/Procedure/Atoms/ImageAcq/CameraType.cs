/*
 * Camera dimension for camera-setting atoms: 2D (0) or 3D (1), each with a translation key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public enum CameraType
    {
        [TranslaterDescription("Atom.SetCameraParameter.AtomCameraType_2D")]
        AtomCameraType_2D = 0,

        [TranslaterDescription("Atom.SetCameraParameter.AtomCameraType_3D")]
        AtomCameraType_3D = 1
    }
}

/*
 * Camera parameters are either set directly (0) or taken from an MPA setup (1), each with a
 * translation key.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public enum CameraWorkMode
    {
        [TranslaterDescription("Atom.SetCameraParameter.AtomCameraMode_DirectlySetup")]
        AtomCameraMode_DirectlySetup = 0,

        [TranslaterDescription("Atom.SetCameraParameter.AtomCameraMode_UseMpa")]
        AtomCameraMode_UseMpa = 1
    }
}

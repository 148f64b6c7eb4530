/*
 * Ways a calibration item list changes: added, removed or switched (0–2).
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    public enum CalibrationItemChangeMode
    {
        Added, Removed, Switched
    }
}

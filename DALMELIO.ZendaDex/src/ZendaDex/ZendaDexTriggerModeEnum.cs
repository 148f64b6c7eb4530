/*
 * Names the free-running and external trigger modes, each tagged with a translation key; both
 * values are set explicitly.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.ZendaDex
{
    public enum ZendaDexTriggerModeEnum
    {
        [TranslaterDescription("Camera3D.ZendaDex.TriggerMode.FreeRunning")]
        FreeRunning = 0,
        [TranslaterDescription("Camera3D.ZendaDex.TriggerMode.External")]
        External = 2
    }
}

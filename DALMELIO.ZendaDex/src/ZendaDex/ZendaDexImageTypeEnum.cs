/*
 * Names two image kinds, each tagged with a translation key for its display text.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.ZendaDex
{
    public enum ZendaDexImageTypeEnum
    {
        [TranslaterDescription("Camera3D.Height")]
        Height = 4,
        [TranslaterDescription("Camera3D.Height_Intensity")]
        Height_Intensity = 6
    }
}

/*
 * Lists the four access modes with codes 0 to 3, each tagged with a translation key that supplies
 * its display text.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.SybeLor.IOCard
{
    public enum AccessModeEnum
    {
        [TranslaterDescription("SybeLor.AccessMode.ModeRead")]
        ModeRead = 0,

        [TranslaterDescription("SybeLor.AccessMode.ModeWrite")]
        ModeWrite = 1,

        [TranslaterDescription("SybeLor.AccessMode.ModeWriteWithReset")]
        ModeWriteWithReset = 2,

        [TranslaterDescription("SybeLor.AccessMode.ModeWriteShared")]
        ModeWriteShared = 3
    }
}

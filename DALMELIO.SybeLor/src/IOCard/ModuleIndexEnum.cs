/*
 * Names module positions 0 to 15 plus an extra Asterisk entry, each carrying a translation key for
 * its display label. Each positional member's value equals its index, so a cast to int gives the
 * position directly.
 */
using DALMELIO.Core.Utilities;

namespace DALMELIO.SybeLor.IOCard
{
    public enum ModuleIndexEnum
    {
        [TranslaterDescription("SybeLor.ModuleIndex.Index0")]
        Index0 = 0,

        [TranslaterDescription("SybeLor.ModuleIndex.Index1")]
        Index1 = 1,

        [TranslaterDescription("SybeLor.ModuleIndex.Index2")]
        Index2 = 2,

        [TranslaterDescription("SybeLor.ModuleIndex.Index3")]
        Index3 = 3,

        [TranslaterDescription("SybeLor.ModuleIndex.Index4")]
        Index4 = 4,

        [TranslaterDescription("SybeLor.ModuleIndex.Index5")]
        Index5 = 5,

        [TranslaterDescription("SybeLor.ModuleIndex.Index6")]
        Index6 = 6,

        [TranslaterDescription("SybeLor.ModuleIndex.Index7")]
        Index7 = 7,

        [TranslaterDescription("SybeLor.ModuleIndex.Index8")]
        Index8 = 8,

        [TranslaterDescription("SybeLor.ModuleIndex.Index9")]
        Index9 = 9,

        [TranslaterDescription("SybeLor.ModuleIndex.Index10")]
        Index10 = 10,

        [TranslaterDescription("SybeLor.ModuleIndex.Index11")]
        Index11 = 11,

        [TranslaterDescription("SybeLor.ModuleIndex.Index12")]
        Index12 = 12,

        [TranslaterDescription("SybeLor.ModuleIndex.Index13")]
        Index13 = 13,

        [TranslaterDescription("SybeLor.ModuleIndex.Index14")]
        Index14 = 14,

        [TranslaterDescription("SybeLor.ModuleIndex.Index15")]
        Index15 = 15,

        /// <summary>
        /// Asterisk sits at 10000, far outside the 0 to 15 run, so code that treats these values as
        /// a contiguous range or array index must handle it separately.
        /// </summary>
        [TranslaterDescription("SybeLor.ModuleIndex.Asterisk")]
        Asterisk = 10000,
    }
}

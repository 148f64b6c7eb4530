using System;

using DALMELIO.Core;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Renders vision-library records to bitmaps, as IVPRecord2GDIContainer does for the
    /// platform's own records; the owner must dispose it.
    /// </summary>
    public interface ICogRecord2GDIContainer : IDisposable
    {
        /// <summary>
        /// min and max bound the 16-bit display range used when useLut is set.
        /// </summary>
        IBitmap ConvertToBitmap(IICogRecord record, RecordToBitmapMode mode, int width, int height, bool useLut = false, int min = 0, int max = 65535);

        /// <summary>
        /// Computes a 16-bit min and max that can be passed to ConvertToBitmap as its range.
        /// </summary>
        void AutomaticadaptationRnage(IICogRecord record, out int min16Range, out int max16Range);
    }
}

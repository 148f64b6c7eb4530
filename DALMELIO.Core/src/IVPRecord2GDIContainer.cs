/*
 * Turns records into bitmaps of a requested size under a chosen mode. A lookup table can
 * optionally be applied, bounded by min and max, which default to the full 16-bit range of 0 to
 * 65535.
 */
namespace DALMELIO.Core
{
    public enum RecordToBitmapMode
    {
        Image,
        Display,

        // Further conversion modes callers use.
        Invalid, Original, Actual, Target, AutoStretch, Customize, ImagePixelSize, Gray, MagentaBlack, RecodToDefault
    }

    public interface IVPRecord2GDIContainer: System.IDisposable
    {
        IBitmap ConvertToBitmap(IVPRecord record, RecordToBitmapMode mode, int width, int height, bool useLut = false, int min = 0, int max = 65535);

        void AutomaticadaptationRnage(IVPRecord record, out int min16Range, out int max16Range);
    }
}

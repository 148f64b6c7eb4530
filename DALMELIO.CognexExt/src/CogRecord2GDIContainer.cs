using System;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.Atoms.RecordToBitmap;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Windows.Infrastructure;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Renders vision-library records to bitmaps for the engine (ICogService.CreateCogRecord2GDIContainer),
    /// through <see cref="CogRecord2GDI"/>; the owner disposes it.
    /// </summary>
    public class CogRecord2GDIContainer : ICogRecord2GDIContainer
    {
        private CogRecord2GDI _record2GDI = new CogRecord2GDI();

        public IBitmap ConvertToBitmap(IICogRecord record, RecordToBitmapMode mode, int width, int height, bool useLut = false, int min = 0, int max = 65535)
        {
            var cogRecord = record?.Control as ICogRecord;
            if (cogRecord == null || _record2GDI == null)
                return null;
            return new BitmapContainer(_record2GDI.Convert(cogRecord, mode, width, height, useLut, min, max));
        }

        /// <summary>
        /// The smallest and largest heights of a 16-bit range image's record, leaving out 0 and
        /// 65535 (empty and saturated pixels). The outputs start inverted (min 65535, max 0), so a
        /// record without such an image, or whose pixels are all 0 or 65535, leaves min above max.
        /// </summary>
        public void AutomaticadaptationRnage(IICogRecord record, out int min16Range, out int max16Range)
        {
            max16Range = 0;
            min16Range = 65535;
            var image = (record?.Control as ICogRecord)?.Content as CogImage16Range;
            if (image == null)
                return;
            var pixels = image.GetPixelData();
            for (int y = 0; y < pixels.Height; y++)
            {
                for (int x = 0; x < pixels.Width; x++)
                {
                    ushort pixel = (ushort)pixels.GetPixel(x, y);
                    if (pixel == 0 || pixel == 65535) continue;
                    if (pixel > max16Range) max16Range = pixel;
                    if (pixel < min16Range) min16Range = pixel;
                }
            }
        }

        public void Dispose()
        {
            if (_record2GDI != null)
            {
                _record2GDI.Dispose();
                _record2GDI = null;
            }
        }
    }
}

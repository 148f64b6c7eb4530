using System.Drawing;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using Xunit;

namespace DALMELIO.Algorithm.Tests
{
    /// <summary>
    /// Records to bitmaps through the algorithm service the plugin registers: 16-bit range images
    /// are coloured with the height colour map of Convert16ToRGB.
    /// </summary>
    public class RecordToBitmapTests
    {
        /// <summary>
        /// A 256 x 2 range image whose gray value rises by 256 per column, 0 to 65280, with the
        /// saturated value 65535 in the last pixel.
        /// </summary>
        private static unsafe VPRecord GradientRecord()
        {
            var image = new VPImage16Range(256, 2);
            for (int y = 0; y < 2; y++)
            {
                var row = (ushort*)((byte*)image.DataPtr + y * image.Stride);
                for (int x = 0; x < 256; x++)
                {
                    row[x] = (ushort)(x * 256);
                }
            }
            ((ushort*)((byte*)image.DataPtr + image.Stride))[255] = 65535;
            var record = new VPRecord();
            record.SetImage(image);
            return record;
        }

        [Fact]
        public void RangeImage_IsColouredByHeightWithinTheRange_AndBlackOutsideIt()
        {
            var record = GradientRecord();
            using (var container = Engine.Instance.Service<IVPAlgorithmService>().CreateVPRecord2GDIContainer())
            {
                var bitmap = (Bitmap)container.ConvertToBitmap(record, RecordToBitmapMode.Actual, 0, 0, true, 0, 65535).Control;
                Assert.Equal(new Size(256, 2), bitmap.Size);
                // Lowest is blue, the middle of the range green, the top red.
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), bitmap.GetPixel(128, 0).ToArgb());
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(255, 1).ToArgb());
                // A quarter of the way up: no red, blue still full, green rising.
                Color quarter = bitmap.GetPixel(64, 0);
                Assert.Equal(0, quarter.R);
                Assert.Equal(255, quarter.B);
                Assert.InRange(quarter.G, 200, 215);

                var narrow = (Bitmap)container.ConvertToBitmap(record, RecordToBitmapMode.Actual, 0, 0, true, 16384, 49152).Control;
                Assert.Equal(Color.Black.ToArgb(), narrow.GetPixel(10, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), narrow.GetPixel(250, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), narrow.GetPixel(128, 0).ToArgb());
            }
        }

        [Fact]
        public void AutomaticRange_SkipsEmptyAndSaturatedPixels()
        {
            var record = GradientRecord();
            using (var container = Engine.Instance.Service<IVPAlgorithmService>().CreateVPRecord2GDIContainer())
            {
                container.AutomaticadaptationRnage(record, out int min, out int max);
                Assert.Equal(256, min);
                Assert.Equal(65280, max);
            }
        }
    }
}

using System.Drawing;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro3D;
using DALMELIO.CognexExt.Models.Atoms.RecordToBitmap;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Services.Zalnovio.Procedure;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// Vision-library records to bitmaps: 16-bit range images are coloured through the height
    /// colour map of Convert16ToRGB (the native stand-in, mapped on Mono by
    /// DALMELIO.CognexExt.dll.config), grey images are drawn as they are.
    /// </summary>
    public class RecordToBitmapTests
    {
        public RecordToBitmapTests()
        {
            // The program's image service makes the bitmaps.
            _ = Engine.Instance;
        }

        /// <summary>
        /// A 256 x 2 range record whose height rises by 256 per column, 0 to 65280, with the
        /// saturated value 65535 in the last pixel.
        /// </summary>
        private static CogRecord GradientRecord()
        {
            var pixels = new CogImage16Grey(256, 2);
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 256; x++)
                    pixels.SetPixel(x, y, unchecked((short)(x * 256)));
            pixels.SetPixel(255, 1, unchecked((short)65535));
            var image = new CogImage16Range(pixels, null, new Cog3DTransformLinear());
            return new CogRecord("Range", typeof(CogImage16Range), CogRecordUsageConstants.Result, false, image, "");
        }

        [Fact]
        public void RangeRecord_IsColouredByHeightWithinTheRange_AndBlackOutsideIt()
        {
            using (var container = new CogRecord2GDIContainer())
            {
                var record = new ICogRecordContainer(GradientRecord());
                var bitmap = (Bitmap)container.ConvertToBitmap(record, RecordToBitmapMode.Original, 0, 0, true, 0, 65535).Control;
                Assert.Equal(new Size(256, 2), bitmap.Size);
                // Lowest is blue, the middle of the range green, the top red.
                Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), bitmap.GetPixel(128, 0).ToArgb());
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(255, 1).ToArgb());

                var narrow = (Bitmap)container.ConvertToBitmap(record, RecordToBitmapMode.Original, 0, 0, true, 16384, 49152).Control;
                Assert.Equal(Color.Black.ToArgb(), narrow.GetPixel(10, 0).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), narrow.GetPixel(250, 0).ToArgb());
                Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), narrow.GetPixel(128, 0).ToArgb());
            }
        }

        [Fact]
        public void AutomaticRange_SkipsEmptyAndSaturatedHeights()
        {
            using (var container = new CogRecord2GDIContainer())
            {
                container.AutomaticadaptationRnage(new ICogRecordContainer(GradientRecord()), out int min, out int max);
                Assert.Equal(256, min);
                Assert.Equal(65280, max);
            }
        }

        [Fact]
        public void RecordToBitmapAtom_ConvertsTheRecordItIsGiven_ThroughTheEngine()
        {
            var atom = new AtomRecordToBitmap();
            atom.InitAtom(null, 0);
            var setting = (AtomRecordToBitmapSetting)atom.Setting;
            setting.Record.IsReferenceMode = false;
            setting.Record.CustomValue = GradientRecord();

            Assert.True(atom.Run(false), atom.CommonResultItems.GetValueByName(AtomBase.SegErrorMessage) as string);
            var bitmap = (Bitmap)((IBitmap)atom.OutputItems.GetValueByName("Image")).Control;
            // The atom asks for no colour map, so the range image is drawn grey into the default
            // 800 x 600 box.
            Assert.Equal(new Size(800, 6), bitmap.Size);
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), bitmap.GetPixel(400, 3).ToArgb());

            setting.Record.CustomValue = null;
            Assert.False(atom.Run(false));
            Assert.Equal(0x00460007, atom.CommonResultItems.GetValueByName(AtomBase.SegErrorCode));
        }

        [Fact]
        public void GreyRecord_IsDrawnScaledIntoTheTargetBox_KeepingItsAspect()
        {
            var image = new CogImage8Grey(100, 50);
            for (int y = 0; y < 50; y++)
                for (int x = 0; x < 100; x++)
                    image.SetPixel(x, y, x < 50 ? (byte)40 : (byte)200);
            var record = new CogRecord("Grey", typeof(CogImage8Grey), CogRecordUsageConstants.Result, false, image, "");

            using (var container = new CogRecord2GDIContainer())
            {
                var bitmap = (Bitmap)container.ConvertToBitmap(new ICogRecordContainer(record), RecordToBitmapMode.RecodToDefault, 50, 50).Control;
                Assert.Equal(new Size(50, 25), bitmap.Size);
                Assert.Equal(40, bitmap.GetPixel(5, 10).R);
                Assert.Equal(200, bitmap.GetPixel(45, 10).R);
            }
        }
    }
}

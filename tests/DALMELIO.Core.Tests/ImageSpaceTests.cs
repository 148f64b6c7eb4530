using System;
using System.IO;
using System.Text;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using Xunit;

namespace DALMELIO.Core.Tests
{
    public class ImageSpaceTests
    {
        [Fact]
        public void SpaceAppendedWithoutSetAsCurrentLeavesTheCurrentSpace()
        {
            using (var image = new VPImage8Gray(4, 4))
            {
                image.AppendSpace("Root", "atom", "Part", VPTransform.Identity, false);

                Assert.Equal("Root", image.CurrentSpaceName);
                Assert.True(image.ContainsSpace("Root/Part"));
            }
        }

        [Fact]
        public void SharedRegionCopyReportsAChangeOfTheSharedTree()
        {
            using (var image = new VPImage8Gray(8, 8))
            using (var copy = (VPImage)image.CopyRegion(new VPRect(2, 2, 4, 4)))
            {
                int changes = 0;
                ImageSpaceChangedDelegate listener = i => changes++;
                copy.AddListener(listener);

                image.AppendSpace("Root", "atom", "Part", VPTransform.Identity);

                Assert.Equal(1, changes);
                GC.KeepAlive(listener);
            }
        }

        [Fact]
        public void ColourPixelReadsBackWhatWasWritten()
        {
            using (var image = new VPImage32Color(2, 2))
            {
                image.SetPixel(1, 1, 10, 20, 30, 40);

                Assert.Equal(((byte)10, (byte)20, (byte)30), image.GetPixel(1, 1));
            }
        }

        [Fact]
        public void LastLinesOfAShortFileAreTheWholeFileAndNoneForZero()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "ab\ncd", new UTF8Encoding(false));

                Assert.Equal("ab\ncd", VPFile.ReadLastLinesText(path, 5, Encoding.UTF8, "\n"));
                Assert.Equal(string.Empty, VPFile.ReadLastLinesText(path, 0, Encoding.UTF8, "\n"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

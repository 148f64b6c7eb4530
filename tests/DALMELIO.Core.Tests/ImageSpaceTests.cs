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
    }
}

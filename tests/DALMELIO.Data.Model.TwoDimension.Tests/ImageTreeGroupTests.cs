using System;
using DALMELIO.Data.Model.TwoDimension.OpenCV;
using Xunit;

namespace DALMELIO.Data.Model.TwoDimension.Tests
{
    public class ImageTreeGroupTests
    {
        // A wrapper built from an old one takes over its image; the old one is left empty.
        [Fact]
        public void ANewWrapperKeepsTheOldWrappersImage()
        {
            var image = new OpenCVImage(IntPtr.Zero);
            var old = new ImageTreeGroup(image, IntPtr.Zero);

            var moved = new ImageTreeGroup(old, IntPtr.Zero);

            Assert.Same(image, moved.OpenCVImage);
            Assert.Null(old.OpenCVImage);
        }
    }
}

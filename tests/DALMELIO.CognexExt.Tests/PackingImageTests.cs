using Cognex.VisionPro;
using DALMELIO.Core;
using Xunit;

namespace DALMELIO.CognexExt.Tests
{
    /// <summary>
    /// Vision-library images to bytes and back, as the engine's packed image messages carry them.
    /// </summary>
    public class PackingImageTests
    {
        [Fact]
        public void AnImage_ComesBackFromItsBytes_WithItsPixels()
        {
            var image = new CogImage8Grey(20, 10);
            image.SetPixel(3, 4, 123);
            using (var packing = new CogPackingImageInstance())
            {
                byte[] bytes = packing.CompressImage(image, false, CompressFormat.FORMAT_BMP, 80);
                var back = (IICogImage)packing.UncompressImage(bytes);

                var grey = Assert.IsType<CogImage8Grey>(back.Control);
                Assert.Equal(20, grey.Width);
                Assert.Equal(123, grey.GetPixel(3, 4));
                // A wrapped image is packed as the image it wraps; anything else gives no bytes.
                Assert.Equal(bytes.Length, packing.CompressImage(back, false, CompressFormat.FORMAT_BMP, 80).Length);
                Assert.Null(packing.CompressImage("not an image", false, CompressFormat.FORMAT_BMP, 80));
                Assert.Null(packing.UncompressImage(new byte[0]));
            }
        }
    }
}

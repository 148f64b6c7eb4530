using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Cognex.VisionPro;
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Turns vision-library images into bytes and back for packed image messages
    /// (ICogService.CreatePackingImageInstance). The image is saved with the library's serializer,
    /// whole, or in the serializer's minimum form when needCompress is set; a
    /// wrapped image (IICogImage) is saved as the image it wraps. Anything else gives no bytes.
    /// </summary>
    public class CogPackingImageInstance : PackingImageInstance
    {
        public override byte[] CompressImage(object data, bool needCompress, CompressFormat compressFormat, long quality)
        {
            var image = (data as IICogImage)?.Control as ICogImage ?? data as ICogImage;
            if (image == null)
                return null;
            using (var stream = new MemoryStream())
            {
                CogSerializer.SaveObjectToStream(image, stream, typeof(BinaryFormatter),
                    needCompress ? CogSerializationOptionsConstants.Minimum : CogSerializationOptionsConstants.All);
                return stream.ToArray();
            }
        }

        /// <summary>The image the bytes hold, wrapped for the engine; no bytes give null.</summary>
        public override object UncompressImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0)
                return null;
            using (var stream = new MemoryStream(imageData))
            {
                var image = CogSerializer.LoadObjectFromStream(stream, typeof(BinaryFormatter)) as ICogImage;
                return image == null ? null : new ICogImageContainer(image);
            }
        }

        protected override void Dispose(bool disposing)
        {
        }
    }
}

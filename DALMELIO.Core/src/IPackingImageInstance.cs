/*
 * Turns image objects into byte arrays, optionally compressed in a chosen format and quality, and
 * turns those bytes back into images.
 */
using System;

namespace DALMELIO.Core
{
    public interface IPackingImageInstance : IDisposable
    {
        byte[] CompressImage(object data, bool needCompress, CompressFormat compressFormat, long quality);

        object UncompressImage(byte[] imageData);
    }
}

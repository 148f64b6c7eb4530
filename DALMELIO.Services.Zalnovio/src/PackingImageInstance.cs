/*
 * Abstract base for the image compressors PackingImage uses; its public Dispose calls the derived
 * Dispose(true) and suppresses finalization.
 */
using System;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio
{
    public abstract class PackingImageInstance : IPackingImageInstance, IDisposable
    {
        public abstract byte[] CompressImage(object data, bool needCompress, CompressFormat compressFormat, long quality);
        public abstract object UncompressImage(byte[] imageData);
        protected abstract void Dispose(bool disposing);

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

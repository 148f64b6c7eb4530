/*
 * Storage context for an IVPImage: DoSave writes Image to FilePath with CompressionRatio, and
 * Dispose can release it.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.IO
{
    public class VPImageStorageInfo : IStorageContext, IDisposable, IStorageContextEx
    {
        #region IStorageContext
        public IVPImage Image { get; set; }
        public string FilePath { get; set; }
        public ImageFormat ImageFormat { get; set; }
        public int CompressionRatio { get; set; }
        public IAtom Atom { get; set; }
        public long Size { get; set; }
        #endregion

        /// <summary>
        /// Defaults to false, so Dispose keeps Image unless this is set. When set, Dispose releases
        /// Image once and clears it.
        /// </summary>
        public bool CanDisposeImage { get; set; }

        public bool IsAsync { get; set; }

        public void DoSave()
        {
            Image.Save(FilePath, CompressionRatio);
        }

        public void Dispose()
        {
            if (Image != null && CanDisposeImage)
            {
                Image.Dispose();
                Image = null;
            }
        }
    }
}

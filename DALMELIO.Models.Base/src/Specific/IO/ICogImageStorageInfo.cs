using System;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.IO
{
    /// <summary>
    /// Image waiting to be saved through an image file tool container.
    /// </summary>
    public class ICogImageStorageInfo : IStorageContext, IDisposable, IStorageContextEx
    {
        #region IStorageContext
        public ICogImageFileToolContainer CogImageFileToolContainer { get; set; }
        public IICogImage Image { get; set; }
        public string FilePath { get; set; }
        public ImageFormat ImageFormat { get; set; }
        public int CompressionRatio { get; set; }
        public IAtom Atom { get; set; }
        public long Size { get; set; }
        #endregion

        public bool IsAsync { get; set; }

        /// <summary>
        /// Whether Dispose also releases Image; false keeps an image that another owner still uses.
        /// </summary>
        public bool CanDisposeICogImage { get; set; }

        /// <summary>
        /// Both the container and Image must be set, so this cannot run after Dispose.
        /// </summary>
        public void DoSave()
        {
            CogImageFileToolContainer.Save(Image, FilePath, CompressionRatio);
        }

        /// <summary>
        /// Drops the references; Image is disposed first only when CanDisposeICogImage is set.
        /// </summary>
        public void Dispose()
        {
            if (CanDisposeICogImage) Image?.Dispose();
            CogImageFileToolContainer = null;
            Image = null;
        }
    }
}

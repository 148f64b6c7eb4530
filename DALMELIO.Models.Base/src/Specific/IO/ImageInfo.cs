/*
 * Carries a bitmap to be stored, along with its target path, format, compression ratio and size,
 * and controls the bitmap's release through Dispose.
 */
using System;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Models.Base.Specific.IO
{
    public class ImageInfo : IStorageContext, IDisposable
    {
        #region IStorageContext
        public IBitmap Bitmap { get; set; }
        public string FilePath { get; set; }
        public ImageFormat ImageFormat { get; set; }
        public int CompressionRatio { get; set; }
        public IAtom Atom { get; set; }
        public long Size { get; set; }
        #endregion

        /// <summary>
        /// 如果图像文件获取是通过Clone获得的图像资源，则防止在图像管理器中释放Bitmap的时候调用一次Dispose(),也就是Bitmap的对象不被释放
        /// </summary>
        public bool CanDisposeBitmap { get; set; } = true;

        public bool IsAsync { get; set; }

        /// <summary>
        /// Releases and clears Bitmap only when CanDisposeBitmap is set; otherwise the reference
        /// stays. After a release, a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (Bitmap != null && CanDisposeBitmap)
            {
                Bitmap.Dispose();
                Bitmap = null;
            }
        }
    }
}

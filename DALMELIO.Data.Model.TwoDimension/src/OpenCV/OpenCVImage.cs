/*
 * Pairs a managed bitmap with a native image handle; Width and Height come from the bitmap, not
 * from the native side, and are 0 when there is no bitmap.
 */
using System;
using DALMELIO.Core;

namespace DALMELIO.Data.Model.TwoDimension.OpenCV
{
    public class OpenCVImage : CppObjectBase
    {
        public IBitmap OriginalImage { get; private set; } = null;/* 加上set防止反序列化异常*/

        public int Height
        {
            get
            {
                if (OriginalImage == null) return 0;
                // Reading the dimensions under a lock on the bitmap instance serializes with other
                // code that locks the same bitmap.
                lock (OriginalImage)
                {
                    return OriginalImage.Height;
                }
            }
        }

        public int Width
        {
            get
            {
                if (OriginalImage == null) return 0;
                lock (OriginalImage)
                {
                    return OriginalImage.Width;
                }
            }
        }

        public OpenCVImage(IBitmap bmp)
        {
            OriginalImage = bmp;
            NativePtr = CreateOpenCVImageFromBitmap(bmp);
        }

        public OpenCVImage(IntPtr ptr, bool autoFree = true)
        {
        }

        private static IntPtr CreateOpenCVImageFromBitmap(IBitmap bitmap)
        {
            return IntPtr.Zero;
        }

        protected override void FreeUnmanagedResources()
        {
            // Zeroing the pointer after the delete means a second call finds nothing to free.
            if (NativePtr != IntPtr.Zero && AutoFree)
            {
                AlgorithmNative.DeleteOpenCVImage(NativePtr);
                NativePtr = IntPtr.Zero;
            }
        }
    }
}

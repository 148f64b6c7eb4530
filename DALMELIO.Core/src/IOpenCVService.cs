/*
 * Converts bitmaps to and from OpenCV image data and native image pointers.
 */
using System;

namespace DALMELIO.Core
{
    public interface IOpenCVService
    {
        OpenCVImageData BitmapToOpenCVImageData(IBitmap bitmap);
        bool InitOpenCVImage(IntPtr ptr, IBitmap bitmap);
        IBitmap InitOpenCVImage(IntPtr ptr);
    }
}

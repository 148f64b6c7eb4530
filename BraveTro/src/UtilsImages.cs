using System;
using System.Drawing;

namespace BraveTro
{
    public partial class Utils
    {
        /// <summary>
        /// Gray bitmap of one width*height plane; picIndex selects the plane in a block of
        /// several (2D scans hold one plane per picture).
        /// </summary>
        public static Bitmap ConvertGrayByteArrayToGrayBitmap(Byte[] Gray, UInt32 Width, UInt32 Height, Byte PicIndex = 0)
        {
            Byte[] Plane = new Byte[Width * Height];
            Array.Copy(Gray, (Int64)PicIndex * Width * Height, Plane, 0, Plane.Length);
            return ConvertRGBByteArrayToRGBBitmap(Plane, Plane, Plane, Width, Height);
        }

        public unsafe static Bitmap ConvertGrayByteArrayToGrayBitmap(Byte* Gray, UInt32 Width, UInt32 Height, Byte PicIndex = 0)
        {
            Byte* Plane = Gray + (Int64)PicIndex * Width * Height;
            return ConvertRGBByteArrayToRGBBitmap(Plane, Plane, Plane, Width, Height);
        }

        /// <summary>
        /// Gray bitmap of a frame's gray plane; a frame without one (a plain Z map) gives a
        /// black image of the frame size.
        /// </summary>
        public unsafe static Bitmap GetGrayBitmap(HeadPackStructType FrameInfo, Byte* Data)
        {
            UInt32 Width = FrameInfo.DataInfo.XPixResolution, Height = FrameInfo.DataInfo.YPixResolution;
            if (Data == null)
                return ConvertGrayByteArrayToGrayBitmap(new Byte[Width * Height], Width, Height);
            return ConvertGrayByteArrayToGrayBitmap(Data, Width, Height);
        }

        /// <summary>
        /// Bitmap of an auxiliary image: W is a gray plane; for R, G, B the matching plane of
        /// the RGB block is shown in gray; RGB is the colour image of the three planes.
        /// </summary>
        public unsafe static Bitmap GetAuxiliaryBitmap(Byte* data, Auxiliary2DType type, Int32 width, Int32 height)
        {
            if (data == null)
                return null;
            UInt32 Size = (UInt32)(width * height);
            switch (type)
            {
                case Auxiliary2DType.RGB:
                    return ConvertRGBByteArrayToRGBBitmap(data, data + Size, data + 2 * Size, (UInt32)width, (UInt32)height);
                case Auxiliary2DType.R:
                case Auxiliary2DType.G:
                case Auxiliary2DType.B:
                    return ConvertGrayByteArrayToGrayBitmap(data, (UInt32)width, (UInt32)height, (Byte)(type - Auxiliary2DType.R));
                default:
                    return ConvertGrayByteArrayToGrayBitmap(data, (UInt32)width, (UInt32)height);
            }
        }
    }
}

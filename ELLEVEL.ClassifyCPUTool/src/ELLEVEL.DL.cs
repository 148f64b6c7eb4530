/*
 * Image description pairing a 64-bit data value with a pixel type (Grey8, RGB8 or Grey16), width,
 * height and stride.
 */
using System;

namespace ELLEVEL
{
    public enum DCCKDL_ENUM
    {
        Grey8,
        RGB8,
        Grey16,
    }

    public struct DCCKDL_IMAGE
    {
        public Int64 Data;
        public DCCKDL_ENUM Type;
        public Int32 Width;
        public Int32 Height;
        public Int32 Stride;
    }
}

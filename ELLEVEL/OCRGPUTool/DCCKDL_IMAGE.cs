/*
 * Describes an image by a long data value, pixel format, dimensions and stride.
 */
using System;

namespace ELLEVEL
{
    public struct DCCKDL_IMAGE
    {
        public long Data;

        public DCCKDL_ENUM Type;

        public int Width;

        public int Height;

        public int Stride;
    }
}

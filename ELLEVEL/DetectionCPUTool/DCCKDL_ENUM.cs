/*
 * Pairs an image's width, height, stride and 64-bit data value with one of three format choices.
 */
namespace ELLEVEL
{
    public enum DCCKDL_ENUM
    {
        Grey8,
        RGB8,
        Grey16
    }


    public struct DCCKDL_IMAGE
    {
        public long Data;

        public DCCKDL_ENUM Type;

        public int Width;

        public int Height;

        public int Stride;
    }
}

/*
 * Holds an image's height, width, bit depth, channel count and an integer type code.
 */
namespace DALMELIO.Services.Zalnovio.Device.Camera3D.SSZN
{
    public struct TifField
    {
        public uint _height;
        public uint _width;
        public uint _bitDepth;
        public uint _channels;
        public int _type;
    }
}

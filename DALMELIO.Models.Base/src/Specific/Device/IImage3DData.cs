/*
 * 3D image held as ushort height and intensity arrays, with its width and height and a resolution
 * for each of X, Y and Z.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IImage3DData
    {
        ushort[] Data { get;  }
        ushort[] Intensity { get;  }
        int Width { get; }
        int Height { get; }

        float XResolution { get; }
        float YResolution { get; }
        float ZResolution { get; }
    }
}

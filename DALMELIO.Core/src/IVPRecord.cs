/*
 * Describes a serializable record that holds one image, read through Image and replaced through
 * SetImage.
 */
namespace DALMELIO.Core
{
    public interface IVPRecord : IRecord
    {
        IVPImage Image { get; }
        void SetImage(IVPImage image);
    }
}

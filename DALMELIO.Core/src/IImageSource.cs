/*
 * Wraps an image source object. It reports width and height as doubles and size as an IntSize, and
 * it supports freezing.
 */
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.DataTypes;

namespace DALMELIO.Core
{
    public interface IImageSource
    {
        object Control { get;}
        double Width { get; }
        double Height { get; }
        IntSize Size { get; }
        void Freeze();
        void SetControl(object ctr);
    }
}

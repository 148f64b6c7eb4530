/*
 * Sets the 3D snap source (camera or file) and the 3D image format (grey or color). Also defines a
 * converter contract that turns ushort height data, with width, height, axis scales and an offset,
 * into an image object of type OutputImageType.
 */
using System;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public enum Snap3DMode
    {
        [TranslaterDescription("Atom.Snap3D.Camera")]
        Camera = 0,  // 相机

        [TranslaterDescription("Atom.Snap3D.File")]
        File = 1,  // 文件
    }

    public interface IZmapToImageConverter
    {
        ZmapToImageConvertType ConvertType { get; }

        Type OutputImageType { get; }

        object Convert(string atomID, ushort[] data, int width, int height, double xScale, double yScale, double zScale, double offset);
    }

    public enum Image3DFormatEnum
    {
        [TranslaterDescription("Image3DFormat.Grey")]
        Grey = 0,

        [TranslaterDescription("Image3DFormat.Color")]
        Color = 1
    }
}

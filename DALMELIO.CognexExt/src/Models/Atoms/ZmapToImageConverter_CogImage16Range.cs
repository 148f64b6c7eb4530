/*
 * Converts a width×height ushort height map with X, Y and Z scales and an X offset into a Cognex
 * 16-bit range image. It allocates a 16-bit grey image, adds a Sensor2D coordinate space, and
 * wraps the image with a 3D transform built from the scales.
 */
using System;
using Cognex.VisionPro;
using Cognex.VisionPro3D;
using DALMELIO.Core.DataManager.Memory;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.CognexExt.Models.Atoms;

public class ZmapToImageConverter_CogImage16Range : IZmapToImageConverter
{
    public Type OutputImageType { get; } = typeof(CogImage16Range);

    public ZmapToImageConvertType ConvertType => ZmapToImageConvertType.CogImage16Range;

    public object Convert(string atomID, ushort[] data, int width, int height, double xScale, double yScale,
        double zScale, double offset)
    {
        // The offset argument is applied only along X, and atomID is not used.
        return ToCogImage16Range(data, width, height, xScale, yScale, zScale, offset);
    }

    private static unsafe CogImage16Range ToCogImage16Range(ushort[] data, int width, int height,
        double xScale, double yScale, double zScale, double xOffset)
    {
        //產生Cognex Image並快速複製ushort[] data的資料
        CogImage16Grey cogimg = new CogImage16Grey(width, height);
        var ptr = cogimg.Get16GreyPixelMemory(CogImageDataModeConstants.Write, 0, 0, cogimg.Width, cogimg.Height);
        int sensorStride = ptr.Stride;
        fixed (ushort* p = data)
        {
            IntPtr start = (IntPtr)p;
            IntPtr cptr = ptr.Scan0;
            for (int i = 0; i < height; i++)
            {
                IntPtr dest = start + i * width * 2;
                NativeMemory.Copy(cptr + i * sensorStride * 2, dest, width * 2);
            }
        }

        // 這是cognex傳感器約定的2D轉換矩陣，無實際含義
        CogTransform2DLinear xform = new CogTransform2DLinear();
        // The scalings are the reciprocals of the pixel scales, for example xScale 0.05 gives 20.
        // Rotations of 2π are full turns, so they leave the axes unrotated.
        xform.SetScalingsRotationsTranslation(1 / xScale, 1 / yScale, 2 * Math.PI, 2 * Math.PI, 0, 0);
        // Sensor2D is added as a child of the root space "@".
        cogimg.CoordinateSpaceTree.AddSpace("@", "Sensor2D", xform, true);

        //以下為建立Image的轉換矩陣
        Cog3DTransformLinear xform3D = new Cog3DTransformLinear(
            new Cog3DMatrix3x3(xScale, 0, 0, 0, yScale, 0, 0, 0, zScale), new Cog3DVect3(-xOffset, 0, 0));
        // The inverse is what gets passed to CogImage16Range, so it maps the scaled 5 back to
        // pixel 100.
        xform3D = xform3D.Inverse();
        return new CogImage16Range(cogimg, 0, xform3D);
    }
}

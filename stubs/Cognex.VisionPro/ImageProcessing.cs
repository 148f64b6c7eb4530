// Stand-in for the outside vision library (Cognex.VisionPro.ImageProcessing): copying a region
// out of an image, plane/intensity conversion, adding a constant to pixels and blending images
// into a mosaic, written from their callers.
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.ImageProcessing
{
    /// <summary>Copies the pixels under a rectangle or affine rectangle into a new image.</summary>
    public class CogCopyRegion
    {
        public ICogImage Execute(ICogImage input, ICogRegion region, ICogImage destination, out bool flippedX, out bool flippedY, out ICogRegion destinationRegion)
        {
            if (input == null) throw new CogImageNullException();
            flippedX = flippedY = false;
            destinationRegion = region;
            double ox, oy, ux, uy, vx, vy;
            if (region is CogRectangle r)
            {
                ox = r.X; oy = r.Y; ux = r.Width; uy = 0; vx = 0; vy = r.Height;
            }
            else if (region is CogRectangleAffine a)
            {
                ox = a.CornerOriginX; oy = a.CornerOriginY;
                ux = a.CornerXX - ox; uy = a.CornerXY - oy; vx = a.CornerYX - ox; vy = a.CornerYY - oy;
            }
            else if (region == null)
            {
                return input.CopyBase(CogImageCopyModeConstants.CopyPixels);
            }
            else
            {
                throw new CogException("Only rectangle regions can be copied.");
            }
            int w = Math.Max(1, (int)Math.Round(Math.Sqrt(ux * ux + uy * uy)));
            int h = Math.Max(1, (int)Math.Round(Math.Sqrt(vx * vx + vy * vy)));
            Func<int, int, (int, int)> source = (x, y) =>
                ((int)Math.Floor(ox + ux * (x + 0.5) / w + vx * (y + 0.5) / h), (int)Math.Floor(oy + uy * (x + 0.5) / w + vy * (y + 0.5) / h));
            if (input is CogImage8Grey grey) return Sample(grey, w, h, source);
            if (input is CogImage24PlanarColor color)
            {
                var planes = new ICogImage8Root[3];
                for (int p = 0; p < 3; p++) Sample(ImageConvert.Plane(color, p), w, h, source).GetRoot(out planes[p]);
                var result = new CogImage24PlanarColor();
                result.SetRoots(planes[0], planes[1], planes[2]);
                return result;
            }
            throw new CogException("The image type cannot be copied.");
        }

        private static CogImage8Grey Sample(CogImage8Grey image, int w, int h, Func<int, int, (int, int)> source)
        {
            var result = new CogImage8Grey(w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var (sx, sy) = source(x, y);
                    if (sx >= 0 && sy >= 0 && sx < image.Width && sy < image.Height) result.SetPixel(x, y, image.GetPixel(sx, sy));
                }
            return result;
        }
    }

    public enum CogImageConvertRunModeConstants
    {
        Intensity,
        Plane0,
        Plane1,
        Plane2
    }

    [Serializable]
    public class CogImageConvertParams
    {
        public CogImageConvertRunModeConstants RunMode { get; set; }
    }

    internal static class ImageConvert
    {
        internal static CogImage8Grey Plane(CogImage24PlanarColor image, int plane)
        {
            var bitmap = image.ToBitmap();
            var result = new CogImage8Grey(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    var c = bitmap.GetPixel(x, y);
                    result.SetPixel(x, y, plane == 0 ? c.R : plane == 1 ? c.G : plane == 2 ? c.B : (byte)((c.R + c.G + c.B) / 3));
                }
            return result;
        }
    }

    /// <summary>Makes an 8-bit grey image from a colour plane, the intensity, or a grey image.</summary>
    [Serializable]
    public class CogImageConvertTool : CogToolBase
    {
        public CogImageConvertTool() { }
        protected CogImageConvertTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage { get; private set; }
        public CogImageConvertParams RunParams { get; } = new CogImageConvertParams();

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            if (InputImage is CogImage24PlanarColor color)
                OutputImage = ImageConvert.Plane(color, RunParams.RunMode == CogImageConvertRunModeConstants.Intensity ? 3 : (int)RunParams.RunMode - 1);
            else if (InputImage is CogImage8Grey grey)
                OutputImage = grey.Copy(CogImageCopyModeConstants.CopyPixels);
            else
                OutputImage = new CogImage8Grey(InputImage.ToBitmap());
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Adds ConstantValue to every pixel, clamped to 0..255.</summary>
    [Serializable]
    public class CogIPOneImageAddSubtractConstant
    {
        public double ConstantValue { get; set; }

        internal CogImage8Grey Execute(CogImage8Grey image)
        {
            var result = image.Copy(CogImageCopyModeConstants.CopyPixels);
            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                    result.SetPixel(x, y, (byte)Math.Max(0, Math.Min(255, Math.Round(image.GetPixel(x, y) + ConstantValue))));
            return result;
        }
    }

    [Serializable]
    public class CogIPOneImageOperators : List<CogIPOneImageAddSubtractConstant>
    {
        public void Insert(CogIPOneImageAddSubtractConstant op, int index)
        {
            base.Insert(index, op);
        }
    }

    /// <summary>Applies its operators in order to an 8-bit grey image.</summary>
    [Serializable]
    public class CogIPOneImageTool : CogToolBase
    {
        public CogIPOneImageTool() { }
        protected CogIPOneImageTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage { get; private set; }
        public CogIPOneImageOperators Operators { get; } = new CogIPOneImageOperators();

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            var image = InputImage as CogImage8Grey ?? throw new CogException("Only 8-bit grey images are supported.");
            foreach (var op in Operators) image = op.Execute(image);
            OutputImage = image;
            return CogToolResultConstants.Accept;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>
    /// Blends images into a mosaic: each buffer pixel is the weighted mean of the image pixels that
    /// the buffer transform places there.
    /// </summary>
    public class CogImageStitch
    {
        private int _width, _height;
        private double[] _sum, _weight;
        private CogTransform2DLinear _bufferFromImage;

        /// <summary>Gives every pixel a weight that grows with its distance from the image border.</summary>
        public static void FillDefaultWeightImage(CogImage8Grey weightImage)
        {
            for (int y = 0; y < weightImage.Height; y++)
                for (int x = 0; x < weightImage.Width; x++)
                {
                    int d = Math.Min(Math.Min(x, y), Math.Min(weightImage.Width - 1 - x, weightImage.Height - 1 - y));
                    weightImage.SetPixel(x, y, (byte)Math.Min(255, d + 1));
                }
        }

        /// <summary>transform maps image coordinates to buffer pixels.</summary>
        public void AllocateBlendingBuffer(int width, int height, CogTransform2DLinear transform)
        {
            _width = width;
            _height = height;
            _sum = new double[width * height];
            _weight = new double[width * height];
            _bufferFromImage = transform;
        }

        public void BlendImageIntoBuffer(CogImage8Grey image, CogImage8Grey weightImage)
        {
            if (_sum == null) throw new CogException("No blending buffer.");
            if (image == null) throw new CogImageNullException();
            var imageFromBuffer = _bufferFromImage.Invert();
            for (int v = 0; v < _height; v++)
                for (int u = 0; u < _width; u++)
                {
                    imageFromBuffer.MapPoint(u, v, out double fx, out double fy);
                    int x = (int)Math.Round(fx), y = (int)Math.Round(fy);
                    if (x < 0 || y < 0 || x >= image.Width || y >= image.Height) continue;
                    double w = weightImage.GetPixel(x, y);
                    _sum[v * _width + u] += w * image.GetPixel(x, y);
                    _weight[v * _width + u] += w;
                }
        }

        public void FillDestinationImageFromBuffer(CogImage8Grey destination)
        {
            if (_sum == null) throw new CogException("No blending buffer.");
            for (int v = 0; v < Math.Min(_height, destination.Height); v++)
                for (int u = 0; u < Math.Min(_width, destination.Width); u++)
                {
                    int i = v * _width + u;
                    destination.SetPixel(u, v, _weight[i] > 0 ? (byte)Math.Round(_sum[i] / _weight[i]) : (byte)0);
                }
        }
    }
}

namespace Cognex.VisionPro.ImageProcessing
{
    /// <summary>Converts a colour image to its intensity (or takes a grey image's pixels) inside a window.</summary>
    public static class CogImageConvert
    {
        public static CogImage8Grey GetIntensityImage(ICogImage image, int x, int y, int width, int height)
        {
            if (image == null) throw new CogImageNullException();
            var region = new CogRectangle();
            region.SetXYWidthHeight(x, y, width, height);
            var whole = image is CogImage24PlanarColor color ? ImageConvert.Plane(color, 3)
                : image as CogImage8Grey ?? new CogImage8Grey(image.ToBitmap());
            if (x == 0 && y == 0 && width == image.Width && height == image.Height) return whole;
            return (CogImage8Grey)new CogCopyRegion().Execute(whole, region, null, out _, out _, out _);
        }
    }

    /// <summary>Parameters of an affine transform of an image: the scalings of the output.</summary>
    [Serializable]
    public class CogAffineTransform
    {
        public double ScalingX { get; set; } = 1;
        public double ScalingY { get; set; } = 1;
    }

    /// <summary>Resamples the image under Region (the whole image when there is none) at the given scalings, by nearest pixel.</summary>
    [Serializable]
    public class CogAffineTransformTool : CogToolBase
    {
        public CogAffineTransformTool() { }
        protected CogAffineTransformTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public CogRectangleAffine Region { get; set; }
        public CogAffineTransform RunParams { get; set; } = new CogAffineTransform();
        public ICogImage OutputImage { get; private set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            if (RunParams.ScalingX <= 0 || RunParams.ScalingY <= 0) throw new CogException("The scalings must be positive.");
            var source = Region == null ? InputImage : new CogCopyRegion().Execute(InputImage, Region, null, out _, out _, out _);
            int w = Math.Max(1, (int)Math.Round(source.Width * RunParams.ScalingX));
            int h = Math.Max(1, (int)Math.Round(source.Height * RunParams.ScalingY));
            OutputImage = Resample(source, w, h);
            return CogToolResultConstants.Accept;
        }

        private static ICogImage Resample(ICogImage image, int w, int h)
        {
            if (image is CogImage24PlanarColor color)
            {
                var planes = new ICogImage8Root[3];
                for (int p = 0; p < 3; p++) Resample(ImageConvert.Plane(color, p), w, h).GetRoot(out planes[p]);
                var result = new CogImage24PlanarColor();
                result.SetRoots(planes[0], planes[1], planes[2]);
                return result;
            }
            return Resample(image as CogImage8Grey ?? new CogImage8Grey(image.ToBitmap()), w, h);
        }

        private static CogImage8Grey Resample(CogImage8Grey image, int w, int h)
        {
            var result = new CogImage8Grey(w, h);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    result.SetPixel(x, y, image.GetPixel(Math.Min(image.Width - 1, x * image.Width / w), Math.Min(image.Height - 1, y * image.Height / h)));
            return result;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    /// <summary>Base of the image tools that the tool-block atom only asks for their output image; their processing is the library's engine and they output no image.</summary>
    [Serializable]
    public abstract class CogImageOutputToolBase : CogToolBase
    {
        protected CogImageOutputToolBase() { }
        protected CogImageOutputToolBase(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage { get; protected set; }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            message = "Not available in this stand-in.";
            return CogToolResultConstants.Error;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }

    [Serializable]
    public class CogCopyRegionTool : CogImageOutputToolBase
    {
        public CogCopyRegionTool() { }
        protected CogCopyRegionTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CogPolarUnwrapTool : CogImageOutputToolBase
    {
        public CogPolarUnwrapTool() { }
        protected CogPolarUnwrapTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CogIPTwoImageAddTool : CogImageOutputToolBase
    {
        public CogIPTwoImageAddTool() { }
        protected CogIPTwoImageAddTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CogIPTwoImageMinMaxTool : CogImageOutputToolBase
    {
        public CogIPTwoImageMinMaxTool() { }
        protected CogIPTwoImageMinMaxTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CogIPTwoImageSubtractTool : CogImageOutputToolBase
    {
        public CogIPTwoImageSubtractTool() { }
        protected CogIPTwoImageSubtractTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class CogImageAverageTool : CogImageOutputToolBase
    {
        public CogImageAverageTool() { }
        protected CogImageAverageTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage AverageImage => OutputImage;
    }

    [Serializable]
    public class CogSobelEdgeResult
    {
        public ICogImage FinalMagnitudeImage { get; internal set; }
    }

    [Serializable]
    public class CogSobelEdgeTool : CogImageOutputToolBase
    {
        public CogSobelEdgeTool() { }
        protected CogSobelEdgeTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public CogSobelEdgeResult Result { get; } = new CogSobelEdgeResult();
    }
}

namespace Cognex.VisionPro.ImageProcessing.Masking
{
    // The callers import this namespace but use nothing in it.
    internal static class NamespaceMarker
    {
    }
}

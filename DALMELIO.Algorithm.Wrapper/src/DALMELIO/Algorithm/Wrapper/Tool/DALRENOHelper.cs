/*
 * Converts the wrapper's image, transform, line and geometry types into WelmeFen structures and
 * hands them to native WelmeFen functions for saving, histograms, mean grey, sharpness,
 * similarity, format conversion and channel work. VPImageToStructure is the usual first step: it
 * stores the image's data address, not pixel values, so the structure refers to the image's own
 * buffer. Geometry reaches native code in one of two ways. VPGeometryToRegionParam first maps the
 * ROI through a transform, while VPGeometryToRegionTypeAndParam takes it as it is. Every native
 * call that takes a log callback gets the same static LogFunc, which decodes native text and
 * forwards it to the trace and the algorithm log.
 */
using System;
using System.IO;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Algorithm.Wrapper.Tool
{
    public static class DALRENOHelper
    {
        /// <summary>
        /// Splits filePath into directory, bare file name and extension without its dot, then
        /// encodes each as UTF-8. It pins the three byte arrays so their addresses can sit in
        /// DalreNo_Structure_String values during the native save. Example: "D:\data\a.png" gives
        /// "D:\data", "a" and "png". quality is passed through unchanged.
        /// </summary>
        public static unsafe void SaveImage(IVPImage image, string filePath, int quality = 100)
        {
            var imgStructure = VPImageToStructure(image);
            string basePath = Path.GetDirectoryName(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string fileExtension = Path.GetExtension(filePath);
            // Drops the leading dot. A path with no extension gives an empty string here, and
            // Substring(1, -1) then throws ArgumentOutOfRangeException, so filePath must carry an
            // extension.
            fileExtension = fileExtension.Substring(1, fileExtension.Length - 1);
            WelmeFen.DalreNo_Structure_String PathString;
            PathString = new WelmeFen.DalreNo_Structure_String();

            // The byte arrays carry no terminating zero, so each Size field is the only length the
            // native side gets.
            var basePathBytes = Encoding.UTF8.GetBytes(basePath);
            var fileNameBytes = Encoding.UTF8.GetBytes(fileName);
            var fileExtensionBytes = Encoding.UTF8.GetBytes(fileExtension);

            // The nested fixed blocks keep all three arrays pinned until
            // DalreNo_Function_SaveImage returns; the stored pointers mean nothing once the blocks
            // exit.
            fixed (byte* rawPtrBasePath = basePathBytes)
            {
                PathString.Data = rawPtrBasePath;
                PathString.Size = basePathBytes.Length;
                fixed (byte* rawPtrFileName = fileNameBytes)
                {
                    fixed (byte* rawPtrFileExtension = fileExtensionBytes)
                    {
                        WelmeFen.DalreNo_Structure_String fileNameString;
                        fileNameString = new WelmeFen.DalreNo_Structure_String();
                        fileNameString.Data = rawPtrFileName;
                        fileNameString.Size = fileNameBytes.Length;

                        WelmeFen.DalreNo_Structure_String fileExtensionString;
                        fileExtensionString = new WelmeFen.DalreNo_Structure_String();
                        fileExtensionString.Data = rawPtrFileExtension;
                        fileExtensionString.Size = fileExtensionBytes.Length;
                        WelmeFen.BasicFunctions.DalreNo_Function_SaveImage(imgStructure, PathString, fileNameString, fileExtensionString, quality);
                    }
                }
            }
        }

        /// <summary>
        /// Copies width, height and stride from the image and stores DataPtr as a long address. The
        /// pixel type starts as Grey8 and changes only for the three recognized classes, so any
        /// other IVPImage is described as Grey8. Both 16-bit grey and 16-bit range images map to
        /// Grey16.
        /// </summary>
        public static WelmeFen.DalreNo_Structure_Image VPImageToStructure(IVPImage image)
        {
            WelmeFen.DalreNo_Structure_Image dalreNo_Structure_Image;
            dalreNo_Structure_Image = new WelmeFen.DalreNo_Structure_Image();
            dalreNo_Structure_Image.Type = WelmeFen.DalreNo_Enum_ImageType.Grey8;
            dalreNo_Structure_Image.Width = image.Width;
            dalreNo_Structure_Image.Height = image.Height;
            dalreNo_Structure_Image.Stride = image.Stride;
            if (image is VPImage8Gray)
            {
                dalreNo_Structure_Image.Type = WelmeFen.DalreNo_Enum_ImageType.Grey8;
            }
            else if (image is VPImage24Color)
            {
                dalreNo_Structure_Image.Type = WelmeFen.DalreNo_Enum_ImageType.RGB8;
            }
            else if (image is VPImage16Gray || image is VPImage16Range)
            {
                dalreNo_Structure_Image.Type = WelmeFen.DalreNo_Enum_ImageType.Grey16;
            }
            dalreNo_Structure_Image.Data = (long)image.DataPtr;
            return dalreNo_Structure_Image;
        }
        /// <summary>
        /// Inverse of VPImageToStructure: wraps the structure's address in a new image of the
        /// matching class. Grey16 always becomes VPImage16Gray, so a VPImage16Range comes back as a
        /// plain grey image, and any other type value returns null.
        /// </summary>
        public static IVPImage StructureToVPImage(WelmeFen.DalreNo_Structure_Image imageStruct)
        {
            IVPImage inputimage = null;
            switch (imageStruct.Type)
            {
                case WelmeFen.DalreNo_Enum_ImageType.Grey8:
                    inputimage = new VPImage8Gray(imageStruct.Width, imageStruct.Height, imageStruct.Stride, (System.IntPtr)imageStruct.Data);
                    break;
                case WelmeFen.DalreNo_Enum_ImageType.RGB8:
                    inputimage = new VPImage24Color(imageStruct.Width, imageStruct.Height, imageStruct.Stride, (System.IntPtr)imageStruct.Data);
                    break;
                case WelmeFen.DalreNo_Enum_ImageType.Grey16:
                    inputimage = new VPImage16Gray(imageStruct.Width, imageStruct.Height, imageStruct.Stride, (System.IntPtr)imageStruct.Data);
                    break;
            }
            return inputimage;
        }

        /// <summary>
        /// Narrows each component to float. R01 takes M21 and R10 takes M12, so the structure holds
        /// the transposed layout of VPTransform's M fields. The P row is fixed at 0, 0, 1, so only
        /// the affine part is passed.
        /// </summary>
        public static WelmeFen.DalreNo_Structure_TransformMatrix VPTransformToStructure(VPTransform transform)
        {
            WelmeFen.DalreNo_Structure_TransformMatrix dalreNo_Structure_TransformMatrix;
            dalreNo_Structure_TransformMatrix = new WelmeFen.DalreNo_Structure_TransformMatrix();
            dalreNo_Structure_TransformMatrix.R00 = (float)transform.M11;
            dalreNo_Structure_TransformMatrix.R01 = (float)transform.M21;
            dalreNo_Structure_TransformMatrix.R10 = (float)transform.M12;
            dalreNo_Structure_TransformMatrix.R11 = (float)transform.M22;
            dalreNo_Structure_TransformMatrix.Tx = (float)transform.OffsetX;
            dalreNo_Structure_TransformMatrix.Ty = (float)transform.OffsetY;
            dalreNo_Structure_TransformMatrix.Px = 0;
            dalreNo_Structure_TransformMatrix.Py = 0;
            dalreNo_Structure_TransformMatrix.Pz = 1;
            return dalreNo_Structure_TransformMatrix;
        }

        /// <summary>
        /// Passes R10 before R01, the reverse of the swap made in VPTransformToStructure.
        /// </summary>
        public static VPTransform StructureToVPTransform(WelmeFen.DalreNo_Structure_TransformMatrix transformMatrix)
        {
            return new VPTransform(transformMatrix.R00,
                                                                transformMatrix.R10,
                                                                transformMatrix.R01,
                                                                transformMatrix.R11,
                                                                transformMatrix.Tx,
                                                                transformMatrix.Ty);
        }
        /// <summary>
        /// Converts a line given by an origin and a rotation into native form. Rotating (100, 0)
        /// gives a direction vector; the end point lies that vector away from the origin, and the
        /// centre is their midpoint. A and B are the vector's (y, -x) scaled to unit length, and C
        /// makes A*x + B*y + C = 0 hold at the start point. Example: rotation 0 at origin (5, 7)
        /// gives vector (100, 0), end (105, 7), centre (55, 7), A = 0, B = -1 and C = 7, the line y
        /// = 7.
        /// </summary>
        public static WelmeFen.DalreNo_Structure_Line VPLineToStructure(VPLine line)
        {
            var mtx = VPTransform.Identity;
            mtx.Rotate(line.Rotation);
            var newVector = mtx.Transform(new VPVector(100, 0));
            var p2 = new VPPoint(line.X + newVector.X, line.Y + newVector.Y);

            WelmeFen.DalreNo_Structure_Line dalreNo_Structure_Line;
            dalreNo_Structure_Line = new WelmeFen.DalreNo_Structure_Line();
            dalreNo_Structure_Line.Angle = (float)line.Rotation;

            dalreNo_Structure_Line.StartPoint = new WelmeFen.DalreNo_Structure_Point() { X = (float)line.X, Y = (float)line.Y };
            dalreNo_Structure_Line.EndPoint = new WelmeFen.DalreNo_Structure_Point() { X = (float)p2.X, Y = (float)p2.Y };
            dalreNo_Structure_Line.CenterPoint = new WelmeFen.DalreNo_Structure_Point() { X = (float)(line.X + p2.X) / 2, Y = (float)(line.Y + p2.Y) / 2 };

            dalreNo_Structure_Line.A = (float)newVector.Y;
            dalreNo_Structure_Line.B = -(float)newVector.X;
            // len is the reciprocal of the normal's length, so the two multiplications below leave
            // a unit normal.
            var len = 1 / Math.Sqrt(dalreNo_Structure_Line.A * dalreNo_Structure_Line.A + dalreNo_Structure_Line.B * dalreNo_Structure_Line.B);
            dalreNo_Structure_Line.A = (float)(dalreNo_Structure_Line.A * len);
            dalreNo_Structure_Line.B = (float)(dalreNo_Structure_Line.B * len);
            dalreNo_Structure_Line.C = -(dalreNo_Structure_Line.A * dalreNo_Structure_Line.StartPoint.X + dalreNo_Structure_Line.B * dalreNo_Structure_Line.StartPoint.Y);
            return dalreNo_Structure_Line;
        }

        /// <summary>
        /// Extension method that first maps the ROI through transform, then copies the mapped
        /// shape's parameters as floats. isMask true sets IsAdded to 0, and false sets it to 1.
        /// Only VPRectAffine and VPCircle are recognized; any other geometry leaves Type as
        /// Invalid, with parameters at their defaults. CalculateHistogram passes the transform from
        /// the ROI's own space to "Pixel".
        /// </summary>
        public static WelmeFen.DalreNo_Structure_RegionTypeAndParam VPGeometryToRegionParam(this VPGeometry roi, bool isMask, VPTransform transform)
        {
            WelmeFen.DalreNo_Structure_RegionTypeAndParam dalreNo_Structure_RegionTypeAndParam;
            dalreNo_Structure_RegionTypeAndParam = new WelmeFen.DalreNo_Structure_RegionTypeAndParam();
            dalreNo_Structure_RegionTypeAndParam.Type = WelmeFen.DalreNo_Enum_RegionType.Invalid;
            dalreNo_Structure_RegionTypeAndParam.IsAdded = (byte)(isMask ? 0 : 1);
            if (roi is VPRectAffine rectRoi)
            {
                // The pattern variable is reassigned with the transformed result, so the values
                // copied below are the mapped ones.
                rectRoi = rectRoi.Transform(transform);

                dalreNo_Structure_RegionTypeAndParam.RotRectangleParam.CenterX = (float)rectRoi.CenterX;
                dalreNo_Structure_RegionTypeAndParam.RotRectangleParam.CenterY = (float)rectRoi.CenterY;
                dalreNo_Structure_RegionTypeAndParam.RotRectangleParam.Width = (float)rectRoi.Width;
                dalreNo_Structure_RegionTypeAndParam.RotRectangleParam.Height = (float)rectRoi.Height;
                dalreNo_Structure_RegionTypeAndParam.RotRectangleParam.Angle = (float)rectRoi.Rotation;
                // Unlike VPGeometryToRegionTypeAndParam, the skew is copied here.
                dalreNo_Structure_RegionTypeAndParam.RotRectangleParam.skewAngle = (float)rectRoi.Skew;
                dalreNo_Structure_RegionTypeAndParam.Type = WelmeFen.DalreNo_Enum_RegionType.RotRectangle;
            }
            else if (roi is VPCircle circleRoi)
            {
                circleRoi = circleRoi.Transform(transform);
                dalreNo_Structure_RegionTypeAndParam.CircleParam.CenterX = (float)circleRoi.CenterX;
                dalreNo_Structure_RegionTypeAndParam.CircleParam.CenterY = (float)circleRoi.CenterY;
                dalreNo_Structure_RegionTypeAndParam.CircleParam.Radius = (float)circleRoi.Radius;
                // AngleRange 360 covers the whole circle; StartAngle stays at its default.
                dalreNo_Structure_RegionTypeAndParam.CircleParam.AngleRange = 360;
                dalreNo_Structure_RegionTypeAndParam.Type = WelmeFen.DalreNo_Enum_RegionType.Circle;
            }
            return dalreNo_Structure_RegionTypeAndParam;
        }

        /// <summary>
        /// Reverse of VPGeometryToRegionParam: rebuilds a VPRectAffine or VPCircle from the native
        /// parameters and maps it through transform before returning it. Any other Type, Invalid
        /// included, returns null. IsAdded, StartAngle and AngleRange are not read.
        /// </summary>
        public static VPGeometry RegionParamToVPGeometry(this WelmeFen.DalreNo_Structure_RegionTypeAndParam regionParam, VPTransform transform)
        {
            if (regionParam.Type == WelmeFen.DalreNo_Enum_RegionType.RotRectangle)
            {
                return new VPRectAffine(regionParam.RotRectangleParam.CenterX,
                                                                regionParam.RotRectangleParam.CenterY,
                                                                regionParam.RotRectangleParam.Width,
                                                                regionParam.RotRectangleParam.Height,
                                                                regionParam.RotRectangleParam.Angle,
                                                                regionParam.RotRectangleParam.skewAngle).Transform(transform);
            }

            if (regionParam.Type == WelmeFen.DalreNo_Enum_RegionType.Circle)
            {
                return new VPCircle(regionParam.CircleParam.CenterX,
                                                        regionParam.CircleParam.CenterY,
                                                        regionParam.CircleParam.Radius).Transform(transform);
            }
            return null;
        }

        /// <summary>
        /// Fills a native feature for five geometry kinds and sets Type to match. Lines go through
        /// VPLineToStructure, so their end point, centre and normal are derived as that method
        /// does. Null or any other geometry returns the structure with Type and all fields at their
        /// defaults.
        /// </summary>
        public static WelmeFen.DalreNo_Structure_Feature VPGeometryToStructureFeature(this VPGeometry vpGeometry)
        {
            WelmeFen.DalreNo_Structure_Feature matchFeature;
            matchFeature = new WelmeFen.DalreNo_Structure_Feature();
            if (vpGeometry is VPPoint point)
            {
                matchFeature.Type = WelmeFen.DalreNo_Enum_FeatureType.Point;
                matchFeature.Point.X = (float)point.X;
                matchFeature.Point.Y = (float)point.Y;
            }
            else if (vpGeometry is VPLine line)
            {
                matchFeature.Type = WelmeFen.DalreNo_Enum_FeatureType.Line;
                var lineStruct = VPLineToStructure(line);
                matchFeature.Line.StartPoint.X = lineStruct.StartPoint.X;
                matchFeature.Line.StartPoint.Y = lineStruct.StartPoint.Y;
                matchFeature.Line.CenterPoint.X = lineStruct.CenterPoint.X;
                matchFeature.Line.CenterPoint.Y = lineStruct.CenterPoint.Y;
                matchFeature.Line.EndPoint.X = lineStruct.EndPoint.X;
                matchFeature.Line.EndPoint.Y = lineStruct.EndPoint.Y;
                matchFeature.Line.Angle = lineStruct.Angle;
                matchFeature.Line.A = lineStruct.A;
                matchFeature.Line.B = lineStruct.B;
                matchFeature.Line.C = lineStruct.C;
            }
            else if (vpGeometry is VPLineSegment segment)
            {
                matchFeature.Type = WelmeFen.DalreNo_Enum_FeatureType.Segment;
                matchFeature.Segment.StartPoint.X = (float)segment.StartX;
                matchFeature.Segment.StartPoint.Y = (float)segment.StartY;
                matchFeature.Segment.EndPoint.X = (float)segment.EndX;
                matchFeature.Segment.EndPoint.Y = (float)segment.EndY;
                // The angle comes from the segment's ToLine conversion, and the length is the
                // Euclidean distance between the ends; (0, 0) to (3, 4) gives 5.
                matchFeature.Segment.Angle = (float)segment.ToLine().Rotation;
                matchFeature.Segment.Length = (float)Math.Sqrt(Math.Pow(segment.EndX - segment.StartX, 2) + Math.Pow(segment.EndY - segment.StartY, 2));
            }
            else if (vpGeometry is VPCircle circle)
            {
                matchFeature.Type = WelmeFen.DalreNo_Enum_FeatureType.Circle;
                matchFeature.Circle.CenterPoint.X = (float)circle.CenterX;
                matchFeature.Circle.CenterPoint.Y = (float)circle.CenterY;
                matchFeature.Circle.Radius = (float)circle.Radius;
            }
            else if (vpGeometry is VPEllipse ellipse)
            {
                matchFeature.Type = WelmeFen.DalreNo_Enum_FeatureType.Ellipse;
                matchFeature.Ellipse.CenterPoint.X = (float)ellipse.CenterX;
                matchFeature.Ellipse.CenterPoint.Y = (float)ellipse.CenterY;
                // MajorAxis goes to XAxis and MinorAxis to YAxis, and the ellipse's rotation is
                // stored as the angle of that X axis.
                matchFeature.Ellipse.XAxis = (float)ellipse.MajorAxis;
                matchFeature.Ellipse.YAxis = (float)ellipse.MinorAxis;
                matchFeature.Ellipse.XAxisAngle = (float)ellipse.Rotation;
            }
            return matchFeature;
        }
        /// <summary>
        /// Unlike VPGeometryToRegionParam, this applies no transform and leaves skew at its default
        /// while marking the region as added, so the ROI must already be in pixel space.
        /// </summary>
        public static WelmeFen.DalreNo_Structure_RegionTypeAndParam VPGeometryToRegionTypeAndParam(this VPGeometry vpGeometry)
        {
            WelmeFen.DalreNo_Structure_RegionTypeAndParam regionTypeAndParam;
            regionTypeAndParam = new WelmeFen.DalreNo_Structure_RegionTypeAndParam();
            regionTypeAndParam.IsAdded = 1;
            // Any other geometry leaves Type at its default value while IsAdded is still 1.
            if (vpGeometry is VPRectAffine rectAffineGeo)
            {
                regionTypeAndParam.Type = WelmeFen.DalreNo_Enum_RegionType.RotRectangle;
                regionTypeAndParam.RotRectangleParam = new WelmeFen.DalreNo_Structure_RotRectangleParam
                {
                    CenterX = (float)rectAffineGeo.CenterX,
                    CenterY = (float)rectAffineGeo.CenterY,
                    Angle = (float)rectAffineGeo.Rotation,
                    Width = (float)rectAffineGeo.Width,
                    Height = (float)rectAffineGeo.Height
                };
            }
            else if (vpGeometry is VPCircle circleGeo)
            {
                regionTypeAndParam.Type = WelmeFen.DalreNo_Enum_RegionType.Circle;
                regionTypeAndParam.CircleParam = new WelmeFen.DalreNo_Structure_CircleParam
                {
                    CenterX = (float)circleGeo.CenterX,
                    CenterY = (float)circleGeo.CenterY,
                    Radius = (float)circleGeo.Radius,
                    StartAngle = 0,
                    AngleRange = 360
                };
            }
            return regionTypeAndParam;
        }

        /// <summary>
        /// A single delegate around LogFunction, shared by every native call here that takes a log
        /// callback. The static field keeps it reachable for the life of the process, which matters
        /// if native code keeps the callback.
        /// </summary>
        static internal WelmeFen.BasicFunctions.LogFunctions LogFunc = new WelmeFen.BasicFunctions.LogFunctions(LogFunction);
        /// <summary>
        /// Builds a region and passes the address of hist to native code. With no ROI, the region
        /// is Invalid with IsAdded 0. Otherwise the ROI is mapped from its own space to "Pixel" and
        /// passed as an added region. Native code receives the address of hist but not its length,
        /// so the caller sizes the array; a null or empty array gives a null pointer.
        /// </summary>
        public static unsafe void CalculateHistogram(IVPImage image, VPGeometry roi, ref long[] hist)
        {
            var imgStructure = VPImageToStructure(image);
            WelmeFen.DalreNo_Structure_RegionTypeAndParam region;
            region = new WelmeFen.DalreNo_Structure_RegionTypeAndParam();
            region.Type = WelmeFen.DalreNo_Enum_RegionType.Invalid;
            region.IsAdded = 0;
            if (roi != null)
            {
                // isMask is false here, so the mapped ROI is marked as added.
                region = VPGeometryToRegionParam(roi, false, image.GetTransform(roi.SpaceName, "Pixel"));
            }

            fixed (long* rawPtrHist = hist)
            {
                WelmeFen.BasicFunctions.DalreNo_Function_CalculateHistogram(imgStructure, region, (long)rawPtrHist, LogFunc);
            }
        }

        /// <summary>
        /// Returns NaN when the image is null or the ROI is not a VPCircle or VPRectAffine, null
        /// included. The ROI is converted without any transform, so it must already be in pixel
        /// coordinates. meanGrey starts as NaN, and the method returns whatever the native call
        /// leaves in it.
        /// </summary>
        public static float CalculateMeanGrey(IVPImage image, VPGeometry roi)
        {
            if (image == null)
            {
                return float.NaN;
            }
            if (roi is VPCircle || roi is VPRectAffine)
            {
                float meanGrey = float.NaN;
                var imageStruct = VPImageToStructure(image);
                WelmeFen.DalreNo_Structure_RegionTypeAndParam regin = VPGeometryToRegionTypeAndParam(roi);
                WelmeFen.BasicFunctions.DalreNo_Function_MeanGreyInRegion(imageStruct, regin, ref meanGrey, LogFunc);
                return meanGrey;
            }
            else
            {
                return float.NaN;
            }
        }
        /// <summary>
        /// Uses the same checks and untransformed region as CalculateMeanGrey; the native float
        /// result is widened to double on return.
        /// </summary>
        public static double CalculateSharpness(IVPImage image, VPGeometry roi)
        {
            if (image == null)
            {
                return double.NaN;
            }
            if (roi is VPCircle || roi is VPRectAffine)
            {
                float sharpness = float.NaN;
                var imageStruct = VPImageToStructure(image);
                WelmeFen.DalreNo_Structure_RegionTypeAndParam region = VPGeometryToRegionTypeAndParam(roi);
                WelmeFen.BasicFunctions.DalreNo_Function_ComputeSharpness(imageStruct, region, ref sharpness, LogFunc);
                return sharpness;
            }
            else
            {
                return double.NaN;
            }
        }
        /// <summary>
        /// Same checks as CalculateSharpness, but both images are converted and the one pixel-space
        /// region is passed with them.
        /// </summary>
        public static double CalculateSimilarity(IVPImage image, IVPImage dstImage, VPGeometry roi)
        {
            if (image == null)
            {
                return double.NaN;
            }
            if (roi is VPCircle || roi is VPRectAffine)
            {
                float similarity = float.NaN;
                var imageStruct = VPImageToStructure(image);
                var dstImageStruct = VPImageToStructure(dstImage);
                WelmeFen.DalreNo_Structure_RegionTypeAndParam region = VPGeometryToRegionTypeAndParam(roi);
                WelmeFen.BasicFunctions.DalreNo_Function_ComputeSimilarity(imageStruct, dstImageStruct, region, ref similarity, LogFunc);
                return similarity;
            }
            else
            {
                return double.NaN;
            }
        }
        public static void ConfigDumpFile()
        {
            WelmeFen.BasicFunctions.DALRENO_ConfigDumpFile();
        }
        /// <summary>
        /// Allocates a new VPImage8Gray of the input's width and height and lets native code fill
        /// it from the input. The input is described as VPImageToStructure does, so 16-bit grey and
        /// range images both arrive as Grey16. outputImage is assigned before the native call.
        /// </summary>
        public static void ConvertImage16To8(IVPImage inputImage, out IVPImage outputImage)
        {
            outputImage = new VPImage8Gray(inputImage.Width, inputImage.Height);
            var inputStruct = VPImageToStructure(inputImage);
            var outputStruct = VPImageToStructure(outputImage);
            WelmeFen.BasicFunctions.DalreNo_Function_ConvertImage_16To8(inputStruct, outputStruct, LogFunc);
        }
        /// <summary>
        /// Passes the source and the three destination planes to native code as long addresses. The
        /// ref pointers are converted by value and never reassigned, so the destination buffers
        /// must exist beforehand; all three share dstStride.
        /// </summary>
        public static void Split(IntPtr src, int srcWidth, int srcHeight, int srcStride, ref IntPtr dst0, ref IntPtr dst1, ref IntPtr dst2, int dstStride)
        {
            WelmeFen.BasicFunctions.DalreNo_Function_SplitImage_RGB2Gray((long)src, srcWidth, srcHeight, srcStride, (long)dst0, (long)dst1, (long)dst2, dstStride);
        }

        /// <summary>
        /// The three source planes share srcWidth, srcHeight and srcStride. dst is passed by value
        /// and not reassigned.
        /// </summary>
        public static void Merge(IntPtr src0, IntPtr src1, IntPtr src2, int srcWidth, int srcHeight, int srcStride, ref IntPtr dst, int dstStride)
        {
            WelmeFen.BasicFunctions.DalreNo_Function_MergeImage_Gray2RGB((long)src0, (long)src1, (long)src2, srcWidth, srcHeight, srcStride, (long)dst, dstStride);
        }
        /// <summary>
        /// Returns the native function's integer result unchanged; channels and both strides are
        /// forwarded as given.
        /// </summary>
        public static unsafe int ImageRotationFunction(byte* inputPtr, int width, int height, int stride, int channels, WelmeFen.BasicFunctions.DalreNo_Enum_RotationType type, int dstStride, byte* dstPtr)
        {
            return WelmeFen.BasicFunctions.DalreNo_Function_ImageRotationFunction(inputPtr, width, height, stride, channels, type, dstStride, dstPtr);
        }
        public static unsafe void DataToColorImage(ushort[] image,
                                                 int width,
                                                 int height,
                                                 int srcStride,
                                                 int dstStride,
                                                 byte top,
                                                 byte* output)
        {
            WelmeFen.BasicFunctions.DalreNo_Function_DataToColorImage(image, width, height, srcStride, dstStride, top, output);
        }
        public static unsafe void ToGrey8Image(ushort[] image,
                                                                int width,
                                                                int height,
                                                                int stride,
                                                                byte* output)
        {
            WelmeFen.BasicFunctions.DalreNo_Function_ToGrey8Image(image, width, height, stride, output);
        }

        /// <summary>
        /// Reads a zero-terminated byte string from the native address s, decodes it as UTF-8, and
        /// writes it both to System.Diagnostics.Trace and to the algorithm log under the "DALRENO"
        /// tag. The scan stops at the first zero byte, so s must point to a terminated string.
        /// </summary>
        internal static unsafe void LogFunction(long s)
        {
            byte* ptr = (byte*)s;
            int length = 0;
            while (ptr[length] != 0) length++;
            byte[] buffer = new byte[length];
            for (int i = 0; i < length; i++)
            {
                buffer[i] = ptr[i];
            }
            string ss = Encoding.UTF8.GetString(buffer);
            System.Diagnostics.Trace.WriteLine(ss);
            AlgorithmLog.WriteInfo(VPModule.Common, "DALRENO", ss);
        }
    }
}

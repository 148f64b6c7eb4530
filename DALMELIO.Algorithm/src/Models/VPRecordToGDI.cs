/*
 * Renders a vision record's image and its result geometry into a GDI+ Bitmap. Convert stores the
 * mode, target size and grey range in fields, then HandleGraphic turns the record image into a
 * bitmap by one of three paths: native LUT colouring of a 16-bit range image, 16-to-8-bit
 * conversion, or the image service. In Display mode the bitmap is resized to fit the target box,
 * and the Graphics transform is scaled so that shapes given in original pixel coordinates land on
 * the resized image. Each result geometry is moved from its named coordinate space into "Pixel"
 * space and drawn by a type-specific method. Pen widths, font sizes and marker sizes are divided
 * by _scale so they keep a fixed size in output pixels. These methods rely on fields set earlier
 * in the same Convert call, so calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows;
using OpenCvSharp;
using OpenCvSharp.Extensions;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;

using DPoint = DALMELIO.Core.DataTypes.DPoint;
using PixelFormat = DALMELIO.Core.PixelFormat;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace DALMELIO.Algorithm.Models
{
    /// <summary>
    /// Holds per-call state in fields rather than passing it between methods, so every drawing
    /// helper reads _scale and _record as set by the current Convert call.
    /// </summary>
    internal class VPRecordToGDI
    {
        /// <summary>
        /// Actual keeps the image at its own size; Display fits it into the requested width and
        /// height and scales the drawing transform to match.
        /// </summary>
        private RecordToBitmapMode _mode;
        private int _width;
        private int _height;
        /// <summary>
        /// Ratio of output pixels to source pixels, computed in HandleGraphic. Sizes meant to look
        /// constant on screen are divided by it: with _scale 0.5, a 6-pixel marker is drawn 12
        /// source units wide.
        /// </summary>
        private float _scale = 1;
        /// <summary>
        /// _min and _max are the 16-bit grey range passed to GenerateLUT when a range image is
        /// coloured through the LUT.
        /// </summary>
        private int _min;
        private int _max = 65535;
        /// <summary>
        /// These three are compared with the arguments of GenerateColorMap; while they match, the
        /// LUT in _colorMap is not regenerated.
        /// </summary>
        private int _mapMin = -1;
        private int _mapMax = -1;
        private int _mapColorNum = -1;
        /// <summary>
        /// Null when the record passed to Convert is not a VPRecord.
        /// </summary>
        private VPRecord _record;
        /// <summary>
        /// Opened on the output bitmap for one HandleGraphic call and disposed before that call
        /// returns.
        /// </summary>
        private Graphics _rootGraphic;
        /// <summary>
        /// One entry per possible 16-bit grey value (0 to 65535). GenerateLUT fills it and
        /// ConvertImage_Gray16ToRGB24 reads it.
        /// </summary>
        private int[] _colorMap = new int[65536];
        /// <summary>
        /// Intended stroke width in output pixels. GetPen divides it by _scale to get the width in
        /// drawing units.
        /// </summary>
        private float _pixelWidth = 1;

        /// <summary>
        /// 求Gray16数据在mim~max之间的LUT参数
        /// </summary>
        /// <param name="min"> in 最小亮度</param>
        /// <param name="max"> in 最大亮度</param>
        /// <param name="lutData"> out 查找表数据</param>
        /// <returns>0:成功  非0:失败</returns>
        [DllImport("Convert16ToRGB.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int GenerateLUT(int min, int max, int[] lutData);

        /// <summary>
        /// 使用生成的LUT将Gray16数据convert为RGB24图像数据
        /// </summary>
        /// <param name="srcImgData"> in 16位灰度源图像数据</param>
        /// <param name="imgW"> in 16位灰度源图像数据宽度</param>
        /// <param name="imgH"> in 16位灰度源图像数据高度</param>
        /// <param name="imgStride"> in 16位灰度源图像数据步幅</param>
        /// <param name="lutData"> in 查找表</param>
        /// <param name="dstImgStride"> in RGB24目标图像数据步幅</param>
        /// <param name="dstImgData"> out RGB24目标图像数据</param>
        /// <returns>0:成功  非0:失败</returns>
        [DllImport("Convert16ToRGB.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int ConvertImage_Gray16ToRGB24(IntPtr srcImgData, int imgW, int imgH, int imgStride, int[] lutData, int dstImgStride, IntPtr dstImgData);

        /// <summary>
        /// In Actual mode the width and height arguments are ignored and the record image's own
        /// size is used. min and max only matter when useLut is true and the image is a 16-bit
        /// range image.
        /// </summary>
        public Bitmap Convert(IVPRecord record, RecordToBitmapMode mode, int width, int height, bool useLut = false, int min = 0, int max = 65535)
        {
            _record = record as VPRecord;
            _mode = mode;
            _min = min;
            _max = max;
            // With the target equal to the image size, _scale comes out as 1 whenever the
            // converted bitmap has the record image's dimensions.
            if (mode == RecordToBitmapMode.Actual)
            {
                _width = record.Image.Width;
                _height = record.Image.Height;
            }
            else
            {
                _width = width;
                _height = height;
            }
            return HandleGraphic(useLut);
        }
        
        /// <summary>
        /// The pipeline order matters. The image is converted to a bitmap, then _scale is computed,
        /// then the image is resized and converted to a colour format, then a Graphics is opened,
        /// and only then are the shapes drawn, because every Draw method reads the _scale set here.
        /// </summary>
        private Bitmap HandleGraphic(bool useLut)
        {
            Bitmap img = null;
            var imageService = ServiceManager.Instance.GetService<IImageService>();
            // A record without an image cannot be rendered, so this throws rather than returning
            // an empty bitmap.
            if (_record.Image == null)
            {
                throw new Exception("UnsupportedRecord");
            }

            // The LUT path maps each 16-bit value to an RGB colour through _colorMap.
            // GenerateColorMap must run before ConvertRangeToBitmap so the table matches _min and
            // _max.
            if (useLut && _record.Image is VPImage16Range range)
            {
                GenerateColorMap(_min, _max, 3);
                img = ConvertRangeToBitmap(range);
            }
            else if (!useLut && _record.Image is VPImage16Range range2)
            {
               
                // Without the LUT, a range image is reduced to 8-bit grey first. The temporary
                // 8-bit image is disposed once the bitmap has been produced from it.
                DALRENOHelper.ConvertImage16To8(_record.Image, out var newImg8);
                img = imageService.VPImageToBitmap(newImg8).Control as Bitmap;
                newImg8.Dispose();
            }
            else
            {
                // Any image that is not a 16-bit range image goes straight through the image
                // service.
                img = imageService.VPImageToBitmap(_record.Image).Control as Bitmap;
            }
            if (img == null)
            {
                throw new Exception("UnsupportedRecord");
            }
            // The smaller of the two ratios keeps the aspect ratio inside the target box. Example:
            // a 2000×1000 image in an 800×600 box gives scaleX 0.4 and scaleY 0.6, so _scale is
            // 0.4 and the new size is 800×400.
            float scaleX = _width / (float)img.Width;
            float scaleY = _height / (float)img.Height;
            _scale = Math.Min(scaleX, scaleY);
            int newWidth = (int)(img.Width * _scale);
            int newHeight = (int)(img.Height * _scale);
            // The ratios are recomputed from the truncated integer size so that the Graphics scale
            // matches the bitmap that was actually produced, not the ideal ratio.
            scaleX = newWidth / (float)img.Width;
            scaleY = newHeight / (float)img.Height;

            // GDI+ cannot create a Graphics on an indexed pixel format, so 8-bit grey bitmaps are
            // converted to 3-channel BGR in both modes before anything is drawn on them.
            if (img.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                Mat src = img.ToMat();
                // The image is resized before the colour conversion, so GRAY2BGR only processes
                // the smaller image.
                if (_mode == RecordToBitmapMode.Display)
                {
                    Mat newResult = new Mat();
                    //图像缩放
                    Cv2.Resize(src, newResult, new OpenCvSharp.Size(newWidth, newHeight), 0, 0);
                    src.Dispose();
                    src = newResult;
                }
                Mat dst = new Mat();
                //灰度转RGB
                Cv2.CvtColor(src, dst, ColorConversionCodes.GRAY2BGR);
                img = dst.ToBitmap();
                //图像分辨率重置
                img.SetResolution(96, 96);
                src.Dispose();
                dst.Dispose();
            }
            else if(_mode == RecordToBitmapMode.Display)
            {
                Mat src = img.ToMat();
                Mat newResult = new Mat();
                //图像缩放
                Cv2.Resize(src, newResult, new OpenCvSharp.Size(newWidth, newHeight), 0, 0);
                src.Dispose();
                Mat newMat = newResult;
                img = newMat.ToBitmap();
                newMat.Dispose();
            }
            
            // In Display mode the Graphics is scaled so that shapes given in original image pixels
            // fall on the resized bitmap. In Actual mode the transform stays the identity.
            if (_mode == RecordToBitmapMode.Display)
            {
                _rootGraphic = Graphics.FromImage(img);
                _rootGraphic.ScaleTransform(scaleX, scaleY);
            }
            else
            {
                _rootGraphic = Graphics.FromImage(img);
            }
            // A null ResultGraphics is allowed and simply yields the image without overlays.
            if (_record.ResultGraphics != null)
            {
                foreach (var displayElement in _record.ResultGraphics)
                {
                    // Each element may live in a different coordinate space, so a separate
                    // transform to "Pixel" space is fetched per element.
                    var transformToPixel = GetTransformToPixel(displayElement.SpaceName);
                    HandleResultElement(_rootGraphic, displayElement, transformToPixel);
                }
            }
            // Flushes the pending drawing and releases the Graphics before the bitmap is returned.
            _rootGraphic.Flush();
            _rootGraphic.Dispose();

            return img;
        }

        /// <summary>
        /// 16位转彩图，画Range用
        /// </summary>
        private Bitmap ConvertRangeToBitmap(VPImage16Range range)
        {
            // The bitmap comes from BitmapPool with the range image's size and a 24-bit RGB
            // format, matching the destination layout that the native call writes.
            var b = BitmapPool.Rent(range.Width, range.Height, PixelFormat.Format24bppRgb).Control as Bitmap;
            BitmapData destBd = b.LockBits(new System.Drawing.Rectangle(0, 0, range.Width, range.Height), ImageLockMode.ReadWrite, b.PixelFormat);
            // If the native conversion throws, the bits are unlocked before the exception is
            // rethrown, so the bitmap is not left locked. On success it is unlocked after the
            // call.
            try
            {
                ConvertImage_Gray16ToRGB24(range.DataPtr, range.Width, range.Height, range.Stride, _colorMap, destBd.Stride, destBd.Scan0);
            }
            catch
            {
                b.UnlockBits(destBd);
                throw;
            }
            b.UnlockBits(destBd);
            return b;
        }

        /// <summary>
        /// colorNum is used only in the comparison with _mapColorNum; GenerateLUT receives only min
        /// and max.
        /// </summary>
        private void GenerateColorMap(int min, int max, int colorNum)
        {
            if (_mapMin == min && _mapMax == max && _mapColorNum == colorNum)
            {
                return;
            }

            // Writes the lookup table into _colorMap in place. The native function's int return
            // code is not checked.
            GenerateLUT(min, max, _colorMap);
        }

        /// <summary>
        /// Asks the record image for the transform from the named space to "Pixel". Geometries are
        /// drawn only after passing through it.
        /// </summary>
        private VPTransform GetTransformToPixel(string spaceName)
        {
            return _record.Image.GetTransform(spaceName, "Pixel");
        }

        /// <summary>
        /// Null shapes and shapes whose CheckIsValid returns false are skipped without drawing
        /// anything.
        /// </summary>
        private void HandleResultElement(Graphics g, VPGeometry shape, VPTransform transformToPixel)
        {
            if (shape == null || !shape.CheckIsValid())
            {
                return;
            }
            // Cases are tested in order, so a shape is drawn by the first pattern it matches. A
            // type matching none of them is silently ignored.
            switch (shape)
            {
                case VPPointRegion displayElement:
                    {
                        DrawPointRegion(g, displayElement, transformToPixel);
                    }
                    break;
                case VPLabel displayElement:
                    {
                        DrawLabel(g, displayElement, transformToPixel);
                    }
                    break;
                case VPCaliperCircularArc displayElement:
                    {
                        DrawCaliperCircularArc(g, displayElement, transformToPixel);
                    }
                    break;
                case VPCaliperLineSegment displayElement:
                    {
                        DrawCaliperLineSegment(g, displayElement, transformToPixel);
                    }
                    break;
                case VPEllipse displayElement:
                    {
                        DrawEllipse(g, displayElement, transformToPixel);
                    }
                    break;
                case VPCircularArc displayElement:
                    {
                        DrawCircularArc(g, displayElement, transformToPixel);
                    }
                    break;
                case VPCircle displayElement:
                    {
                        DrawCircle(g, displayElement, transformToPixel);
                    }
                    break;
                case VPLine displayElement:
                    {
                        DrawLine(g, displayElement, transformToPixel);
                    }
                    break;
                case VPLineSegment displayElement:
                    {
                        DrawLineSegment(g, displayElement, transformToPixel);
                    }
                    break;
                case VPArrow displayElement:
                    {
                        DrawArrow(g, displayElement, transformToPixel);
                    }
                    break;
                case VPCoordinate displayElement:
                    {
                        DrawAxis(g, displayElement, transformToPixel);
                    }
                    break;
                case VPPoint displayElement:
                    {
                        DrawPoint(g, displayElement, transformToPixel);
                    }
                    break;
                case VPRectAffine displayElement:
                    {
                        DrawRectangle(g, displayElement, transformToPixel);
                    }
                    break;
                case VPPolygon displayElement:
                    {
                        DrawPolygon(g, displayElement, transformToPixel);
                    }
                    break;
            }
        }

        /// <summary>
        /// Every Draw method follows the same pattern: transform the geometry to pixel space,
        /// create a scale-corrected pen, draw, and dispose the pen in finally even when drawing
        /// throws.
        /// </summary>
        private void DrawPolygon(Graphics g, VPPolygon geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                // In Edge mode each vertex is drawn as a dot 0.5/_scale units across, which is
                // half an output pixel. The outline itself is not drawn.
                if (geometry.Mode == PolygonMode.Edge)
                {
                    for (int i = 0; i < geometry.Points.Length; i++)
                    {
                        g.DrawEllipse(pen, (float)geometry.Points[i].X, (float)geometry.Points[i].Y,
                            0.5f / _scale, 0.5f / _scale);
                    }
                }
                else
                {
                    // Otherwise the vertices become one closed outline; DrawPolygon joins the last
                    // point back to the first.
                    PointF[] points = new PointF[geometry.Points.Length];
                    for (int i = 0; i < geometry.Points.Length; i++)
                    {
                        points[i] = new PointF((float)geometry.Points[i].X, (float)geometry.Points[i].Y);
                    }
                    g.DrawPolygon(pen,points);
                }
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// MajorAxis and MinorAxis are used as half-lengths: the bounding box spans twice each of
        /// them around the centre.
        /// </summary>
        private void DrawEllipse(Graphics g, VPEllipse geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                float r1 = (float)(geometry.MajorAxis * 2);
                float r2 = (float)(geometry.MinorAxis * 2);
                // The container isolates the translate and rotate calls, so EndContainer restores
                // the Graphics transform for the shapes drawn after this one.
                var gc = g.BeginContainer();
                g.TranslateTransform((float)geometry.CenterX, (float)geometry.CenterY);
                g.RotateTransform((float)geometry.Rotation);
                g.DrawEllipse(pen, (float)(-geometry.MajorAxis), (float)(-geometry.MinorAxis), r1, r2);
                g.EndContainer(gc);
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// The bounding box is truncated to integers. Example: centre X 10.7 and radius 3.2 give x
        /// = (int)7.5 = 7 and a diameter of (int)6.4 = 6.
        /// </summary>
        private void DrawCircle(Graphics g, VPCircle geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                float x = (int)(geometry.CenterX - geometry.Radius);
                float y = (int)(geometry.CenterY - geometry.Radius);
                float r = (int)(geometry.Radius * 2);
                g.DrawEllipse(pen, x, y, r, r);
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// An infinite line is drawn as the chord between its two crossings with a 10000×10000
        /// square anchored at the origin. If TryGetIntersectPoint does not find exactly two
        /// crossings, nothing is drawn.
        /// </summary>
        private void DrawLine(Graphics g, VPLine geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                if (TryGetIntersectPoint(new Point(geometry.X, geometry.Y), geometry.Rotation, new Rect(new System.Windows.Size(10000, 10000)), out var points))
                {
                    g.DrawLine(pen, (float)points[0].X, (float)points[0].Y, (float)points[1].X, (float)points[1].Y);
                }
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Only the segment between its two end points is drawn, with no end markers.
        /// </summary>
        private void DrawLineSegment(Graphics g, VPLineSegment geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                g.DrawLine(pen, (float)geometry.StartX, (float)geometry.StartY, (float)geometry.EndX, (float)geometry.EndY);
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Draws the segment and then Count rectangles, each centred in one of Count equal slices
        /// of the segment and rotated to the segment's direction.
        /// </summary>
        private void DrawCaliperLineSegment(Graphics g, VPCaliperLineSegment geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                g.DrawLine(pen, (float)geometry.StartX, (float)geometry.StartY, (float)geometry.EndX, (float)geometry.EndY);
                // per is half a slice. Example: a 100-unit segment with Count 5 gives per of
                // length 10, so the rectangle centres fall at 10, 30, 50, 70 and 90 along the
                // segment.
                VPVector per = new VPVector(geometry.EndX - geometry.StartX, geometry.EndY - geometry.StartY) / geometry.Count / 2;
                double r = per.Rotation;
                for (int i = 0; i < geometry.Count; i++)
                {
                    var x1 = (float)geometry.StartX + (per.X * (2 * i + 1));
                    var y1 = (float)geometry.StartY + (per.Y * (2 * i + 1));
                    // Each rectangle is drawn about its own centre inside a container, so the
                    // translate and rotate calls do not carry over to the next rectangle.
                    var gc = g.BeginContainer();
                    g.TranslateTransform((float)x1, (float)y1);
                    g.RotateTransform((float)r);
                    g.DrawRectangle(pen, (float)-geometry.RectWidth / 2, (float)-geometry.RectHeight / 2, (float)geometry.RectWidth, (float)geometry.RectHeight);
                    g.EndContainer(gc);
                }
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Draws the arc and then Count rectangles, one centred at the middle angle of each of
        /// Count equal angular slices, placed on the circle.
        /// </summary>
        private void DrawCaliperCircularArc(Graphics g, VPCaliperCircularArc geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                // The arc's bounding square is truncated to integers, just as in DrawCircle.
                var x = (int)(geometry.CenterX - geometry.Radius);
                var y = (int)(geometry.CenterY - geometry.Radius);
                var r = (int)(geometry.Radius * 2);
                Rectangle rect = new Rectangle(x, y, r, r);
                g.DrawArc(pen, rect, (float)geometry.StartAngle, (float)geometry.AngleSpan);
                // spanAngle is half a slice. Example: StartAngle 0, AngleSpan 90 and Count 3 give
                // centre angles of 15, 45 and 75 degrees.
                double spanAngle = geometry.AngleSpan / (geometry.Count) / 2;
                for (int i = 0; i < geometry.Count; i++)
                {
                    // The rectangle centre is Radius along the direction built from angle r0,
                    // measured from the circle centre.
                    var r0 = geometry.StartAngle + spanAngle * (2 * i + 1);
                    VPVector per = new VPVector(r0);
                    per.Normalize();
                    per *= geometry.Radius;
                    var xc = (float)geometry.CenterX + per.X;
                    var yc = (float)geometry.CenterY + per.Y;
                    var gc = g.BeginContainer();
                    g.TranslateTransform((float)xc, (float)yc);
                    // Each rectangle is rotated by r0 − 90 degrees around its own centre.
                    g.RotateTransform((float)(r0 - 90));
                    g.DrawRectangle(pen, (float)-geometry.RectWidth / 2, (float)-geometry.RectHeight / 2,
                        (float)geometry.RectWidth, (float)geometry.RectHeight);
                    g.EndContainer(gc);
                }
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// GDI+ DrawArc takes the start angle and sweep in degrees, and both are passed unchanged
        /// from the geometry.
        /// </summary>
        private void DrawCircularArc(Graphics g, VPCircularArc geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                var x = (int)(geometry.CenterX - geometry.Radius);
                var y = (int)(geometry.CenterY - geometry.Radius);
                var r = (int)(geometry.Radius * 2);
                Rectangle rect = new Rectangle(x, y, r, r);
                g.DrawArc(pen, rect, (float)geometry.StartAngle, (float)geometry.AngleSpan);
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Draws only the arrowhead: two strokes leaving the tip at (X, Y). The shaft is not drawn
        /// here.
        /// </summary>
        private void DrawArrow(Graphics g, VPArrow geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                // The strokes point back from Rotation by ±30 degrees and are 8/_scale units long,
                // which is 8 output pixels.
                double angle = 30;
                double length = 8 / _scale;

                var p1 = new VPVector(geometry.Rotation - 180 + angle);
                p1.Normalize();
                p1 *= length;
                var p2 = new VPVector(geometry.Rotation - 180 - angle);
                p2.Normalize();
                p2 *= length;

                g.DrawLine(pen, (float)geometry.X, (float)geometry.Y, (float)(geometry.X + p1.X), (float)(geometry.Y + p1.Y));
                g.DrawLine(pen, (float)geometry.X, (float)geometry.Y, (float)(geometry.X + p2.X), (float)(geometry.Y + p2.Y));
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Draws an X axis and a Y axis from the origin (X, Y), each crossLen long with an
        /// arrowhead and a text label past its end.
        /// </summary>
        private void DrawAxis(Graphics g, VPCoordinate geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                double angle = 30;
                double length = 8 / _scale;
                // crossLen of 50/_scale keeps each axis 50 output pixels long whatever the zoom.
                double crossLen = 50 / _scale;

                var p1 = new VPVector(geometry.Rotation - 180 + angle);
                p1.Normalize();
                p1 *= length;
                var p2 = new VPVector(geometry.Rotation - 180 - angle);
                p2.Normalize();
                p2 *= length;

                // The Y-axis arrowhead strokes use Rotation − 90 ± 30 degrees, while the X-axis
                // ones use Rotation − 180 ± 30 degrees.
                var p3 = new VPVector(geometry.Rotation - 90 + angle);
                p3.Normalize();
                p3 *= length;
                var p4 = new VPVector(geometry.Rotation - 90 - angle);
                p4.Normalize();
                p4 *= length;

                //旋转矩阵
                VPTransform linearTransform = VPTransform.Identity;
                // The X axis direction comes from RotationX and the Y axis from RotationY, so the
                // two axes can be drawn non-perpendicular.
                linearTransform.Rotate(geometry.RotationX);
                var pointX = new VPVector(crossLen, 0).Transform(linearTransform);
                // Normalising and then rescaling keeps the axis exactly crossLen long, even if the
                // transform changes the vector's length.
                pointX.Normalize();
                pointX *= crossLen;

                linearTransform = VPTransform.Identity;
                linearTransform.Rotate(geometry.RotationY);
                var pointY = new VPVector(0, crossLen).Transform(linearTransform);
                pointY.Normalize();
                pointY *= crossLen;


                // These two strokes are the axis shafts from the origin.
                g.DrawLine(pen, (float)geometry.X, (float)geometry.Y, (float)(geometry.X + pointX.X), (float)(geometry.Y + pointX.Y));
                g.DrawLine(pen, (float)geometry.X, (float)geometry.Y, (float)(geometry.X + pointY.X), (float)(geometry.Y + pointY.Y));

                // The arrowheads are attached at each axis end rather than at the origin.
                g.DrawLine(pen, (float)(geometry.X + pointX.X), (float)(geometry.Y + pointX.Y), (float)(geometry.X + pointX.X + p1.X), (float)(geometry.Y + pointX.Y + p1.Y));
                g.DrawLine(pen, (float)(geometry.X + pointX.X), (float)(geometry.Y + pointX.Y), (float)(geometry.X + pointX.X + p2.X), (float)(geometry.Y + pointX.Y + p2.Y));

                g.DrawLine(pen, (float)(geometry.X + pointY.X), (float)(geometry.Y + pointY.Y), (float)(geometry.X + pointY.X + p3.X), (float)(geometry.Y + pointY.Y + p3.Y));
                g.DrawLine(pen, (float)(geometry.X + pointY.X), (float)(geometry.Y + pointY.Y), (float)(geometry.X + pointY.X + p4.X), (float)(geometry.Y + pointY.Y + p4.Y));

                // Each label sits 8/_scale beyond the axis end on the same ray, and is drawn with
                // the default 12-point font and lime brush.
                this.ExtendLine((float)geometry.X, (float)geometry.Y,
                    (float)(geometry.X + pointX.X), (float)(geometry.Y + pointX.Y),
                    (float)(crossLen + 8 / _scale), out float x, out float y);
                DrawLabel(g, x, y, "X");
                this.ExtendLine((float)geometry.X, (float)geometry.Y,
                    (float)(geometry.X + pointY.X), (float)(geometry.Y + pointY.Y),
                    (float)(crossLen + 8 / _scale), out x, out y);
                DrawLabel(g, x, y, "Y");
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Builds a font and brushes from the label's colours and size, and disposes all of them
        /// after drawing.
        /// </summary>
        private void DrawLabel(Graphics g, VPLabel geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            var brush = GetBrush(geometry.Color);
            var brush2 = GetBrush(geometry.BackColor);
            var font = GetFont("Arial", (float)geometry.FontSize);
            try
            {
                // BackColor becomes the background brush, so the overload fills a box behind the
                // text.
                DrawLabel(g, (float)geometry.X, (float)geometry.Y, geometry.Text, geometry.Alignment, font, brush, brush2);
            }
            finally
            {
                font?.Dispose();
                brush?.Dispose();
                brush2?.Dispose();
                pen?.Dispose();
            }
        }

        /// <summary>
        /// Draws text at (x, y), shifted by the measured text size according to alignment. Without
        /// a brush it uses the shared Brushes.Lime, which is never disposed.
        /// </summary>
        private void DrawLabel(Graphics g, float x, float y, string text, LabelAlignment alignment = LabelAlignment.MiddleCenter, Font font = null, Brush brush = null, Brush background = null)
        {
            // Only a font created here is disposed in finally; a font passed in belongs to the
            // caller.
            var needRelease = font == null;
            if (brush == null)
            {
                brush = Brushes.Lime;
            }
            if (font == null)
            {
                font = GetFont("Arial", 12);
            }
            try
            {
                // Example: text measuring 40×20 with MiddleCenter at (100, 50) is drawn from (80,
                // 40). With BottomLeft it is drawn from (60, 30).
                var size = g.MeasureString(text, font);
                switch (alignment)
                {
                    case LabelAlignment.TopCenter:
                        y -= size.Height / 2;
                        break;
                    case LabelAlignment.BottomCenter:
                        y -= size.Height;
                        break;
                    case LabelAlignment.MiddleLeft:
                        x -= size.Width / 2;
                        break;
                    case LabelAlignment.MiddleCenter:
                        x -= size.Width / 2;
                        y -= size.Height / 2;
                        break;
                    case LabelAlignment.BottomRight:
                        x -= size.Width / 2;
                        y -= size.Height;
                        break;
                    case LabelAlignment.TopLeft:
                        x -= size.Width;
                        break;
                    case LabelAlignment.MiddleRight:
                        x -= size.Width;
                        y -= size.Height / 2;
                        break;
                    case LabelAlignment.BottomLeft:
                        x -= size.Width;
                        y -= size.Height;
                        break;
                    case LabelAlignment.TopRight:
                        break;
                    default:
                        break;

                }
                // The background box is the measured text size at the adjusted position.
                if (background != null)
                {
                    g.FillRectangle(background, new RectangleF(x, y, size.Width, size.Height));
                }
                // A placeholder protects existing "\r\n" pairs while each lone "\r" is expanded to
                // "\r\n". Example: "a\rb\r\nc" becomes "a\r\nb\r\nc". A lone "\n" is left as it
                // is.
                var newText = text.Replace("\r\n", "###%$$$%@@@");
                newText = newText.Replace("\r", "\r\n");
                newText = newText.Replace("###%$$$%@@@", "\r\n");
                g.DrawString(newText, font, brush, x, y);
            }
            finally
            {
                if (needRelease)
                {
                    font?.Dispose();
                }
            }
        }

        /// <summary>
        /// Marker sizes are divided by _scale: the circle is 6 output pixels across and the cross
        /// arms reach 6 pixels each side of the point.
        /// </summary>
        private void DrawPoint(Graphics g, VPPoint geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                float len = 6 / _scale;
                float len1 = 3 / _scale;
                // A mode other than these three draws nothing.
                switch (geometry.Mode)
                {
                    case PointMode.Small:
                        g.DrawEllipse(pen, (float)geometry.X - len1, (float)geometry.Y - len1, len1 * 2, len1 * 2);
                        break;
                    case PointMode.Plus:
                        g.DrawLine(pen, (float)geometry.X - len, (float)geometry.Y, (float)geometry.X + len, (float)geometry.Y);
                        g.DrawLine(pen, (float)geometry.X, (float)geometry.Y + len, (float)geometry.X, (float)geometry.Y - len);
                        break;
                    case PointMode.PlusCircle:
                        g.DrawEllipse(pen, (float)geometry.X - len1, (float)geometry.Y - len1, len1 * 2, len1 * 2);
                        g.DrawLine(pen, (float)geometry.X - len, (float)geometry.Y, (float)geometry.X + len, (float)geometry.Y);
                        g.DrawLine(pen, (float)geometry.X, (float)geometry.Y + len, (float)geometry.X, (float)geometry.Y - len);
                        break;
                }
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// The circle and cross are always drawn; the Width×Height box centred on the point is
        /// drawn only when the mode is not PlusCircle.
        /// </summary>
        private void DrawPointRegion(Graphics g, VPPointRegion geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                float len = 6 / _scale;
                float len1 = 3 / _scale;
                g.DrawEllipse(pen, (float)geometry.X - len1, (float)geometry.Y - len1, len1 * 2, len1 * 2);
                g.DrawLine(pen, (float)geometry.X - len, (float)geometry.Y, (float)geometry.X + len, (float)geometry.Y);
                g.DrawLine(pen, (float)geometry.X, (float)geometry.Y + len, (float)geometry.X, (float)geometry.Y - len);
                if (geometry.Mode != PointRegionMode.PlusCircle)
                {
                    g.DrawRectangle(pen, (float)(geometry.X - geometry.Width / 2), (float)(geometry.Y - geometry.Height / 2),
                        (float)geometry.Width, (float)geometry.Height);
                }
            }
            finally
            {
                pen?.Dispose();
            }
        }


        /// <summary>
        /// Draws the rectangle at (0, 0) in its local frame after multiplying a composed affine
        /// matrix into the Graphics transform. The container undoes that matrix afterwards.
        /// </summary>
        private void DrawRectangle(Graphics g, VPRectAffine geometry, VPTransform transformToPixel)
        {
            geometry = geometry.Transform(transformToPixel);
            var pen = GetPen(geometry.Color, _pixelWidth);
            try
            {
                // The container must be opened before MultiplyTransform so that EndContainer
                // restores the previous transform for the shapes drawn after this one.
                var gc = g.BeginContainer();
                VPTransform parameter = VPTransform.Identity;
                parameter.Translate(-geometry.Width / 2, -geometry.Height / 2);

                VPTransform parameter2 = VPTransform.Identity;
                parameter2.SetMatrixByComponents(geometry.CenterX - geometry.Width / 2,
                    geometry.CenterY - geometry.Height / 2,
                    1, 1, geometry.Rotation, geometry.Rotation + geometry.Skew);

                // The matrix is composed from a half-size shift, then the component matrix built
                // from the corner position, unit scale, rotation and rotation plus skew, and then
                // the opposite half-size shift.
                parameter.Append(parameter2);
                parameter.Translate(geometry.Width / 2, geometry.Height / 2);
                // The VPTransform coefficients are copied in M11, M12, M21, M22, OffsetX, OffsetY
                // order, which is the order the GDI+ Matrix constructor expects.
                Matrix mt = new Matrix((float)parameter.M11, (float)parameter.M12,
                    (float)parameter.M21, (float)parameter.M22, (float)parameter.OffsetX, (float)parameter.OffsetY);
                g.MultiplyTransform(mt);
                g.DrawRectangle(pen, 0, 0, (float)geometry.Width, (float)geometry.Height);
                // Arrow strokes are 8/_scale long, but they are also subject to the rectangle's
                // matrix, so the skew bends them along with the rectangle.
                if (geometry.IsShowArrow)
                {
                    double angle = 30;
                    double length = 8 / _scale;

                    var p1 = new VPVector(-180 + angle);
                    p1.Normalize();
                    p1 *= length;
                    var p2 = new VPVector(-180 - angle);
                    p2.Normalize();
                    p2 *= length;

                    // The arrow strokes are drawn in the rectangle's local frame after
                    // MultiplyTransform, so they start from a fixed point on the edge at y =
                    // 0.
                    g.DrawLine(pen, 0, 0, (float)p1.X, (float)p1.Y);
                    g.DrawLine(pen, 0, 0, (float)p2.X, (float)p2.Y);
                }
                g.EndContainer(gc);
            }
            finally
            {
                pen?.Dispose();
            }
        }

        /// <summary>
        /// The size is divided by _scale and clamped to the range 1 to 1000. Example: size 12 with
        /// _scale 0.4 gives 30.
        /// </summary>
        private Font GetFont(string familyName, float fontSize)
        {
            // Rounding to three decimals and clamping keep the Font constructor from receiving
            // zero, negative or very large sizes.
            float appropriateFontSize = (float)Math.Round(fontSize / _scale, 3);
            if (appropriateFontSize <= 0)
                appropriateFontSize = 1;
            if (appropriateFontSize > 1000)
                appropriateFontSize = 1000;
            return new Font(familyName, appropriateFontSize);
        }

        /// <summary>
        /// Example: _pixelWidth 1 with _scale 0.25 gives a width of 4 drawing units, which becomes
        /// 1 pixel after the Display scale transform.
        /// </summary>
        private Pen GetPen(string color, float w)
        {
            //按图像缩放比例调整，保持线达到实际的线宽
            float appropriateWidth = (float)Math.Round(w / _scale, 3);
            return new Pen(GetColor(color)) { DashStyle = DashStyle.Solid, Width = appropriateWidth };
        }

        /// <summary>
        /// ColorTranslator.FromHtml accepts "#RRGGBB"-style strings and known colour names, and
        /// throws for text it cannot parse.
        /// </summary>
        private System.Drawing.Color GetColor(string color)
        {
            return System.Drawing.ColorTranslator.FromHtml(color);
        }

        /// <summary>
        /// The caller owns the returned brush and must dispose it.
        /// </summary>
        private Brush GetBrush(string color)
        {
            return new SolidBrush(GetColor(color));
        }

        /// <summary>
        /// 求直线与矩形的交点 WPF版，Point坐标系y向下
        /// </summary>
        /// <param name="linePoint">直线上的一点</param>
        /// <param name="lineAngle">直线角度制，y轴向下</param>
        /// <param name="rect"></param>
        /// <param name="pOut"></param>
        /// <returns>有2个交点返回true，pOut里面是2个坐标，否则返回false</returns>
        public static bool TryGetIntersectPoint(Point linePoint, double lineAngle, Rect rect, out Point[] pOut)
        {
            // Collects every crossing of the infinite line with the four edges of rect, and
            // succeeds only when exactly two were found.
            List<Point> pList = new List<Point>();
            // The angle is in degrees and converted to a unit direction (cos, sin). With y
            // pointing down, a positive angle turns clockwise on screen.
            double angleR = lineAngle * Math.PI / 180.0;
            double dx = Math.Cos(angleR);
            double dy = Math.Sin(angleR);

            Point topLeft = new Point(rect.Left, rect.Top);
            Point topRight = new Point(rect.Right, rect.Top);
            Point bottomLeft = new Point(rect.Left, rect.Bottom);
            Point bottomRight = new Point(rect.Right, rect.Bottom);

            // The edges are walked clockwise. A line passing exactly through a corner can meet
            // both edges that share it, which changes the number of points found.
            var lines = new[]
            {
                (topLeft, topRight),
                (topRight, bottomRight),
                (bottomRight, bottomLeft),
                (bottomLeft, topLeft)
            };

            foreach (var (rectP1, rectP2) in lines)
            {
                if (LineIntersectsSegment(linePoint, dx, dy, rectP1, rectP2, out Point intersection))
                {
                    pList.Add(intersection);
                }
            }
            // pOut holds whatever crossings were found, even when the method returns false.
            pOut = pList.ToArray();
            return pOut.Length == 2;
        }

        /// <summary>
        /// Intersects the infinite line p0 + t·(dx, dy) with the segment A + u·(B − A). t may be
        /// any value, but u must lie between 0 and 1.
        /// </summary>
        private static bool LineIntersectsSegment(Point p0, double dx, double dy, Point A, Point B, out Point intersection)
        {
            intersection = new Point();

            double ax = A.X, ay = A.Y;
            double bx = B.X, by = B.Y;

            double sx = bx - ax;
            double sy = by - ay;

            // The denominator is the 2D cross product of the two directions. Near zero means
            // parallel or collinear, and that case is reported as no intersection.
            double denominator = dx * sy - dy * sx;
            if (Math.Abs(denominator) < 1e-10) // 平行或共线
                return false;

            // Both parameters come from Cramer's rule. Example: p0 (0, 5000), angle 0 and the
            // right edge from (10000, 0) to (10000, 10000) give a denominator of 10000, t = 10000
            // and u = 0.5, so the crossing is (10000, 5000).
            double t = ((ax - p0.X) * sy - (ay - p0.Y) * sx) / denominator; // 直线参数
            double u = ((ax - p0.X) * dy - (ay - p0.Y) * dx) / denominator; // 线段参数

            // Crossings beyond either end point of the edge are rejected.
            if (u < 0 || u > 1) // 交点不在线段上
                return false;

            intersection = new Point(p0.X + t * dx, p0.Y + t * dy);
            return true;
        }

        /// <summary>
        /// Returns the point at distance length from (ox, oy) along the direction towards (x1, y1).
        /// Example: origin (0, 0), x1 50, y1 0 and length 58 give (58, 0).
        /// </summary>
        private void ExtendLine(float ox, float oy, float x1, float y1, float length, out float x, out float y)
        {
            float dx = x1 - ox;
            float dy = y1 - oy;
            double len = Math.Sqrt(dx * dx + dy * dy);
            // ratio rescales the direction vector, so the result lies at exactly length from the
            // origin whatever the original distance.
            double ratio = length / len;
            x = (float)(dx * ratio + ox);
            y = (float)(dy * ratio + oy);
        }

        /// <summary>
        /// Does nothing; the Graphics opened by HandleGraphic is already disposed before that
        /// method returns.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

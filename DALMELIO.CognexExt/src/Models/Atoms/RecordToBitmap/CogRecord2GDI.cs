/*
 * Renders a Cognex record into a GDI+ bitmap: first its image, then every graphic found in its
 * sub-records, redrawn with System.Drawing calls. Convert stores the record, mode, size and range
 * in fields; HandleGraphic builds the base bitmap and walks the sub-records; HandleSubRecord and
 * HandleGraphicElement pick a Draw method for each shape type. Shapes in a space other than "#" or
 * "$" are first mapped through GetTransformToPixel, which reads the record's image, so _record
 * must stay set until drawing ends. Pen widths, marker sizes and fonts are divided by the shared
 * _scale, so screen-pixel sizes hold when Target mode scales the canvas.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.ImageProcessing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using FontStyle = System.Drawing.FontStyle;

#pragma warning disable CA1416
namespace DALMELIO.CognexExt.Models.Atoms.RecordToBitmap
{
    /// <summary>
    /// Keeps per-call state in fields, so one instance should serve one Convert call at a time. The
    /// affine tool in _tool is reused across calls and is released by Dispose.
    /// </summary>
    public class CogRecord2GDI
        : IDisposable
    {
        /// <summary>
        /// Factor from image coordinates to output pixels. Convert resets it to 1, and
        /// HandleGraphic recomputes it only on the resized-image path. Every pen, font and marker
        /// size is divided by it.
        /// </summary>
        float _scale = 1;
        int _max = 65535;
        /// <summary>
        /// Target applies _scale as a Graphics transform; Original keeps the image's own size.
        /// </summary>
        RecordToBitmapMode _mode;
        /// <summary>
        /// Requested output box, or the image size in Original mode.
        /// </summary>
        int _width, _height;
        int _min;
        /// <summary>
        /// Reused for every resize, so its input and run parameters are overwritten on each call.
        /// </summary>
        CogAffineTransformTool _tool = new CogAffineTransformTool();
        /// <summary>
        /// Cached LUT parameters that GenerateColorMap compares against to skip rebuilding the
        /// table.
        /// </summary>
        int _mapMin = -1;
        int _mapMax = -1;
        int _mapColorNum = -1;
        /// <summary>
        /// One entry per possible 16-bit pixel value (0 to 65535). The native GenerateLUT fills it
        /// and the native converter reads it.
        /// </summary>
        int[] _colorMap = new int[65536];
        /// <summary>
        /// Set only while Convert runs and cleared afterwards. GetTransformToPixel reads the image
        /// from here while shapes are drawn.
        /// </summary>
        ICogRecord _record;
        Graphics _rootGraphic;
        bool _disposed = false;

        /// <summary>
        /// Native entry point that fills the LUT array for the given min/max range.
        /// </summary>
        [DllImport("Convert16ToRGB.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int GenerateLUT(int min, int max, int[] lutData);

        /// <summary>
        /// Native entry point that writes 24-bit RGB pixels into dstImgData by looking up each
        /// 16-bit source pixel in lutData.
        /// </summary>
        [DllImport("Convert16ToRGB.dll", CallingConvention = CallingConvention.StdCall)]
        static extern int ConvertImage_Gray16ToRGB24(IntPtr srcImgData, int imgW, int imgH, int imgStride, int[] lutData, int dstImgStride, IntPtr dstImgData);

        /// <summary>
        /// min and max only matter when useLut is true and the content is a CogImage16Range. In
        /// that case they set the colour table range. The returned bitmap belongs to the caller.
        /// </summary>
        public Bitmap Convert(ICogRecord record, RecordToBitmapMode mode, int width, int height, bool useLut = false, int min = 0, int max = 65535)
        {
            _record = record;
            _mode = mode;
            // Original mode ignores width and height and takes the image's own size.
            if (mode == RecordToBitmapMode.Original)
            {
                _width = (record.Content as ICogImage).Width;
                _height = (record.Content as ICogImage).Height;
            }
            else
            {
                _width = width;
                _height = height;
            }
            _min = min;
            _max = max;
            // Resetting here means a Convert that takes the LUT path never reuses a scale left
            // over from an earlier resized call.
            _scale = 1;

            // HandleGraphic and every draw helper read _record, so it is set first and cleared
            // only after drawing completes.
            Bitmap target = HandleGraphic(useLut);
            _record = null;

            return target;
        }

        /// <summary>
        /// Builds the base bitmap and then draws every sub-record onto it through one shared
        /// Graphics, which is flushed and disposed at the end.
        /// </summary>
        Bitmap HandleGraphic(bool useLut)
        {
            Bitmap target = null;
            // The LUT path converts the range image at full size in native code. _scale stays 1
            // here, so shapes are drawn at image coordinates even in Target mode.
            if (useLut && _record.Content is CogImage16Range)
            {
                GenerateColorMap(_min, _max, 3);
                target = ConvertRangeToBitmap(_record.Content as CogImage16Range);
            }
            else
            {
                ICogImage img = _record.Content as ICogImage;

                // Any content that is not an ICogImage is rejected before drawing starts.
                if (img == null) // Some unexpected data, not image data
                    throw new Exception("UnsupportedRecord");

                if (_mode == RecordToBitmapMode.Original)
                {
                    target = img.ToBitmap();
                }
                else
                {
                    // Picks the smaller axis ratio so the whole image fits the box with its aspect
                    // kept. Example: a 1600x1000 image into 800x600 gives 0.5 and 0.6, so _scale
                    // is 0.5.
                    float x_scale = _width / (float)img.Width;
                    float y_scale = _height / (float)img.Height;
                    _scale = Math.Min(x_scale, y_scale);
                    // Holding the coordinate-space tree lock while the tool runs serializes with
                    // any other code that locks the same tree object.
                    lock (img.CoordinateSpaceTree)
                    {
                        _tool.InputImage = img;
                        _tool.Region = null;
                        _tool.RunParams.ScalingX = _scale;
                        _tool.RunParams.ScalingY = _scale;
                        _tool.Run();
                    }

                    target = _tool.OutputImage.ToBitmap();
                }
            }
            // In Target mode the canvas scale maps shape coordinates, which are in image pixels,
            // onto the resized bitmap. In the other modes the Graphics is left untransformed.
            if (_mode == RecordToBitmapMode.Target) // If target only the target size, center of bitmap will be the graph center
            {
                _rootGraphic = Graphics.FromImage(target);
                _rootGraphic.ScaleTransform(_scale, _scale);
            }
            else
            {
                _rootGraphic = Graphics.FromImage(target);
            }
            // Only sub-records are walked here; the top-level record supplies the image alone.
            if (_record.SubRecords != null)
            {
                foreach (ICogRecord subRecord in _record.SubRecords)
                {
                    HandleSubRecord(_rootGraphic, subRecord);
                }
            }

            // Flush before Dispose so pending drawing reaches the bitmap before the Graphics is
            // released.
            _rootGraphic.Flush();
            _rootGraphic.Dispose();

            return target;
        }

        /// <summary>
        /// Reads the 16-bit grey pixels of a range image and has the native converter write them,
        /// through _colorMap, into a pooled 24bpp bitmap of the same size.
        /// </summary>
        unsafe Bitmap ConvertRangeToBitmap(CogImage16Range range)
        {
            // The range image's grey pixel data is what gets converted.
            CogImage16Grey img = range.GetPixelData();
            ICogImage16PixelMemory pixelMemory = img.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, img.Width, img.Height);
            ushort* pdata = (ushort*)pixelMemory.Scan0;
            // The bitmap comes from BitmapPool and is handed to the caller through Convert.
            Bitmap bitmap = BitmapPool.Rent(img.Width, img.Height, Core.PixelFormat.Format24bppRgb).Control as Bitmap;
            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, img.Width, img.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
            // The bits are unlocked on both the failure path and the normal path, so a native
            // failure does not leave the bitmap locked.
            try
            {
                ConvertImage_Gray16ToRGB24(pixelMemory.Scan0, img.Width, img.Height, pixelMemory.Stride*2, _colorMap, bitmapData.Stride, bitmapData.Scan0);
            }
            catch
            {
                bitmap.UnlockBits(bitmapData);
                throw;
            }
            bitmap.UnlockBits(bitmapData);
            return bitmap;
        }

        /// <summary>
        /// colorNum is compared against the cache but is not passed to the native call. When all
        /// three values match the cached fields, the existing table is kept.
        /// </summary>
        void GenerateColorMap(int min, int max, int colorNum)
        {
            if (_mapMin == min && _mapMax == max && _mapColorNum == colorNum)
                return;
            GenerateLUT(min, max, _colorMap);
        }

        /// <summary>
        /// Draws one record's graphic content and then recurses into its sub-records, so a whole
        /// record tree lands on the same Graphics. Content of any other type is ignored, but its
        /// sub-records are still visited.
        /// </summary>
        void HandleSubRecord(Graphics g, ICogRecord record)
        {
            switch (record.Content)
            {
                case CogGraphicCollection gc:
                    foreach (object graphic in gc)
                    {
                        // A composite shape is opened one level, and each of its Shapes is drawn
                        // on its own.
                        if (graphic is CogCompositeShape compositeShape)
                        {
                            foreach (ICogGraphicParentChild shape in compositeShape.Shapes)
                            {
                                HandleGraphicElement(g, shape);
                            }
                        }
                        else if(graphic is ICogGraphicParentChild shape)
                        {
                            HandleGraphicElement(g, shape);
                        }
                    }
                    break;
                // Interactive collections are expanded exactly like plain graphic collections.
                case CogGraphicInteractiveCollection gic:
                    foreach (object graphic in gic)
                    {
                        if (graphic is CogCompositeShape compositeShape)
                        {
                            foreach (ICogGraphicParentChild shape in compositeShape.Shapes)
                            {
                                HandleGraphicElement(g, shape);
                            }
                        }
                        else if (graphic is ICogGraphicParentChild shape)
                        {
                            HandleGraphicElement(g, shape);
                        }
                    }
                    break;
                case ICogGraphicParentChild shape:
                    HandleGraphicElement(g, shape);
                    break;
            }
            // Recursion follows SubRecords depth-first, in collection order.
            if(record.SubRecords != null)
            {
                foreach (ICogRecord subRecord in record.SubRecords)
                {
                    HandleSubRecord(g, subRecord);
                }
            }
        }

        /// <summary>
        /// Brings a shape into "#" space when needed, then dispatches on its concrete type. A null
        /// shape, or a type without a case below, draws nothing.
        /// </summary>
        void HandleGraphicElement(Graphics g, ICogGraphicParentChild shape)
        {
            if (shape == null)
                return;
            
            // Only ICogShape instances can be mapped. Other graphics are drawn with their
            // coordinates as they stand.
            if(shape is ICogShape defaultShape)
            {
                string spaceName = GetSpaceName(defaultShape);
                // Shapes already in "#" space, or still "$" after the parent walk, need no
                // mapping.
                if (!"$".Equals(spaceName) && !"#".Equals(spaceName))
                {
                    ICogTransform2D tran = GetTransformToPixel(spaceName);
                    if (tran != null)
                    {
                        // The shape is replaced by a mapped copy in "#" space. If the copy is not
                        // an ICogGraphicParentChild, shape becomes null and nothing is drawn.
                        ICogShape mShape = defaultShape.Map(tran, CogCopyShapeConstants.All);
                        mShape.SelectedSpaceName = "#";
                        shape = mShape as ICogGraphicParentChild;
                    }

                }
            }
            // The first matching case wins, and each shape is drawn with its own colour, width and
            // line style.
            switch (shape)
            {
                case CogPolygon polygon:
                    DrawPolygon(g, polygon);
                    break;
                case CogGeneralContour contour:
                    DrawGeneralContour(g, contour);
                    break;
                case CogRectangle rect:
                    DrawRectangle(g, rect);
                    break;
                case CogPointMarker point:
                    DrawPointMarker(g, point);
                    break;
                case CogRectangleAffine rect:
                    DrawRectangleAffine(g, rect);
                    break;
                case CogCoordinateAxes axes:
                    DrawCoordinateAxes(g, axes);
                    break;
                case CogGraphicLabel label:
                    DrawLabel(g, label);
                    break;
                case CogCircularArc arc:
                    DrawCircularArc(g, arc);
                    break;
                case CogEllipticalArc arc:
                    DrawEllipticalArc(g, arc);
                    break;
                case CogLineSegment line:
                    DrawLineSegment(g, line);
                    break;
                case CogLine line:
                    DrawLine(g, line);
                    break;
                case CogCircle circle:
                    DrawCircle(g, circle);
                    break;
                case CogEllipse ellipse:
                    DrawEllipse(g, ellipse);
                    break;
                case CogEllipticalAnnulusSection eas:
                    DrawElliptialAnnulusSection(g, eas);
                    break;
                case CogCircularAnnulusSection cas:
                    DrawCircularAnnulusSection(g, cas);
                    break;
            }
        }

        /// <summary>
        /// Draws an annulus section in a container translated to its centre: the outer arc at
        /// Radius, the inner arc at Radius*RadialScale, and two radial lines closing the ends at
        /// the start and end angles.
        /// </summary>
        private void DrawCircularAnnulusSection(Graphics g, CogCircularAnnulusSection circularAnnulusSection)
        {
            Pen pen = GetPen(circularAnnulusSection.Color, circularAnnulusSection.LineWidthInScreenPixels, circularAnnulusSection.LineStyle);
            // The rectangle is centred on the origin because the container below moves the origin
            // to the section's centre.
            int diameter = (int)(circularAnnulusSection.Radius * 2);
            Rectangle rect = new Rectangle((int)(-circularAnnulusSection.Radius), (int)(-circularAnnulusSection.Radius), diameter, diameter);

            var gc = g.BeginContainer();
            g.TranslateTransform((float)circularAnnulusSection.CenterX, (float)circularAnnulusSection.CenterY);
            // Cognex angles are in radians, while DrawArc expects degrees; both are measured the
            // same way in the y-down drawing space.
            float startAngle = (float)(circularAnnulusSection.AngleStart * 180 / Math.PI);
            float spanAngle = (float)(circularAnnulusSection.AngleSpan * 180 / Math.PI);
            g.DrawArc(pen, rect, startAngle, spanAngle);

            // The second arc keeps the same centre. Example: Radius 50, RadialScale 0.5 shrinks
            // the diameter from 100 to 50, and the adjust of 25 keeps the box at (-25,-25,50,50).
            diameter = (int)(diameter * circularAnnulusSection.RadialScale);
            int adjustX = (rect.Width - diameter) / 2;
            int adjustY = (rect.Height - diameter) / 2;
            rect = new Rectangle(rect.Left + adjustX, rect.Top + adjustY, diameter, diameter);
            g.DrawArc(pen, rect, startAngle, spanAngle);
            // Joins the two arcs along the start angle, from Radius out to Radius*RadialScale.
            g.DrawLine(pen,
                (float)(circularAnnulusSection.Radius * Math.Cos(circularAnnulusSection.AngleStart)),
                (float)(circularAnnulusSection.Radius * Math.Sin(circularAnnulusSection.AngleStart)),
                (float)(circularAnnulusSection.Radius * circularAnnulusSection.RadialScale * Math.Cos(circularAnnulusSection.AngleStart)),
                (float)(circularAnnulusSection.Radius * circularAnnulusSection.RadialScale * Math.Sin(circularAnnulusSection.AngleStart))
                );
            // Same joining line at the end angle, AngleStart + AngleSpan.
            g.DrawLine(pen,
                (float)(circularAnnulusSection.Radius * Math.Cos(circularAnnulusSection.AngleStart + circularAnnulusSection.AngleSpan)),
                (float)(circularAnnulusSection.Radius * Math.Sin(circularAnnulusSection.AngleStart + circularAnnulusSection.AngleSpan)),
                (float)(circularAnnulusSection.Radius * circularAnnulusSection.RadialScale * Math.Cos(circularAnnulusSection.AngleStart + circularAnnulusSection.AngleSpan)),
                (float)(circularAnnulusSection.Radius * circularAnnulusSection.RadialScale * Math.Sin(circularAnnulusSection.AngleStart + circularAnnulusSection.AngleSpan))
                ) ;
            // Ending the container restores the transform that was active before this shape.
            g.EndContainer(gc);
            pen?.Dispose();
        }

        /// <summary>
        /// Like the circular section, but the container is also rotated and both radii are scaled.
        /// The radial end lines use a converted angle so they meet the ends of the arcs.
        /// </summary>
        private void DrawElliptialAnnulusSection(Graphics g, CogEllipticalAnnulusSection elliptialAnnulusSection)
        {
            Pen pen = GetPen(elliptialAnnulusSection.Color, elliptialAnnulusSection.LineWidthInScreenPixels, elliptialAnnulusSection.LineStyle);
            int diameter_x = (int)(elliptialAnnulusSection.RadiusX * 2);
            int diameter_y = (int)(elliptialAnnulusSection.RadiusY * 2);
            Rectangle rect = new Rectangle((int)(-elliptialAnnulusSection.RadiusX), (int)(-elliptialAnnulusSection.RadiusY), diameter_x, diameter_y);

            var gc = g.BeginContainer();
            g.TranslateTransform((float)elliptialAnnulusSection.CenterX, (float)elliptialAnnulusSection.CenterY);
            // Rotation is in radians and RotateTransform takes degrees.
            g.RotateTransform((float)(elliptialAnnulusSection.Rotation * 180 / Math.PI));
            float startAngle = (float)(elliptialAnnulusSection.AngleStart * 180 / Math.PI);
            float spanAngle = (float)(elliptialAnnulusSection.AngleSpan * 180 / Math.PI);
            g.DrawArc(pen, rect, startAngle, spanAngle);

            diameter_x = (int)(diameter_x * elliptialAnnulusSection.RadialScale);
            diameter_y = (int)(diameter_y * elliptialAnnulusSection.RadialScale);
            int adjustX = (rect.Width - diameter_x) / 2;
            int adjustY = (rect.Height - diameter_y) / 2;
            rect = new Rectangle(rect.Left + adjustX, rect.Top + adjustY, diameter_x, diameter_y);
            g.DrawArc(pen, rect, startAngle, spanAngle);
            // DrawArc places its ends at the true polar angle on the ellipse, but the point
            // (RadiusX cos t, RadiusY sin t) needs the parametric angle t. Since tan θ = RadiusY
            // sin t / (RadiusX cos t), t = atan(tan θ · RadiusX / RadiusY).
            float realAngle = (float)Math.Atan(Math.Tan(elliptialAnnulusSection.AngleStart) * elliptialAnnulusSection.RadiusX / elliptialAnnulusSection.RadiusY);
            // Atan only returns values in (-π/2, π/2), so a start angle past ±π/2 is moved by π
            // into the opposite half where the arc really starts.
            if (elliptialAnnulusSection.AngleStart > Math.PI * 0.5 || elliptialAnnulusSection.AngleStart < -Math.PI * 0.5)
                realAngle = (float)(realAngle + Math.PI);
            g.DrawLine(pen,
                (float)(elliptialAnnulusSection.RadiusX * Math.Cos(realAngle)),
                (float)(elliptialAnnulusSection.RadiusY * Math.Sin(realAngle)),
                (float)(elliptialAnnulusSection.RadiusX * elliptialAnnulusSection.RadialScale * Math.Cos(realAngle)),
                (float)(elliptialAnnulusSection.RadiusY * elliptialAnnulusSection.RadialScale * Math.Sin(realAngle))
                );
            // The end angle, AngleStart + AngleSpan, can pass beyond ±π, so it gets its own range
            // handling.
            var tarAngle = (float)(elliptialAnnulusSection.AngleSpan + elliptialAnnulusSection.AngleStart);
            realAngle = (float)Math.Atan(Math.Tan(tarAngle) * elliptialAnnulusSection.RadiusX / elliptialAnnulusSection.RadiusY);
            // Past ±1.5π the tangent has wrapped back to the right half plane, so the Atan value
            // already points the right way and is kept. Example: 1.75π gives an atan in (-π/2, 0),
            // the same direction as 1.75π - 2π.
            if (tarAngle > Math.PI * 1.5 || tarAngle < -Math.PI * 1.5)
            {
                ;
            }
            else if (tarAngle > Math.PI * 0.5 || tarAngle < -Math.PI * 0.5)
                realAngle = (float)(realAngle + Math.PI);
            g.DrawLine(pen,
                (float)(elliptialAnnulusSection.RadiusX * Math.Cos(realAngle)),
                (float)(elliptialAnnulusSection.RadiusY * Math.Sin(realAngle)),
                (float)(elliptialAnnulusSection.RadiusX * elliptialAnnulusSection.RadialScale * Math.Cos(realAngle)),
                (float)(elliptialAnnulusSection.RadiusY * elliptialAnnulusSection.RadialScale * Math.Sin(realAngle))
                );
            g.EndContainer(gc);
            pen?.Dispose();
        }

        /// <summary>
        /// Draws a rotated ellipse by centring the box on the origin, then translating and rotating
        /// inside a container so the transform is undone afterwards.
        /// </summary>
        void DrawEllipse(Graphics g, CogEllipse ellipse)
        {
            Pen pen = GetPen(ellipse.Color, ellipse.LineWidthInScreenPixels, ellipse.LineStyle);
            int diameter_x = (int)(ellipse.RadiusX * 2);
            int diameter_y = (int)(ellipse.RadiusY * 2);
            Rectangle rect = new Rectangle((int)(-ellipse.RadiusX), (int)(-ellipse.RadiusY), diameter_x, diameter_y);

            var gc = g.BeginContainer();
            // Translate first, then rotate, so the rotation pivots on the ellipse's centre.
            g.TranslateTransform((float)ellipse.CenterX, (float)ellipse.CenterY);
            g.RotateTransform((float)(ellipse.Rotation * 180/Math.PI));
            g.DrawEllipse(pen, rect);
            g.EndContainer(gc);
            pen?.Dispose();
        }

        /// <summary>
        /// Circles need no rotation, so the bounding box is given directly. Each coordinate is
        /// truncated to an int.
        /// </summary>
        void DrawCircle(Graphics g, CogCircle circle)
        {
            Pen pen = GetPen(circle.Color, circle.LineWidthInScreenPixels, circle.LineStyle);
            int left = (int)(circle.CenterX - circle.Radius);
            int top = (int)(circle.CenterY - circle.Radius);
            int wh = (int)(circle.Radius * 2);
            g.DrawEllipse(pen, left, top, wh, wh);
            pen?.Dispose();
        }

        /// <summary>
        /// A CogLine has no ends, so it is clipped to a square from (0,0) to (10000,10000). It is
        /// drawn only when exactly two crossings are found.
        /// </summary>
        void DrawLine(Graphics g, CogLine line)
        {
            Pen pen = GetPen(line.Color, line.LineWidthInScreenPixels, line.LineStyle);
            // Rotation is converted from radians to degrees because TryGetIntersectPoint converts
            // it back.
            if(TryGetIntersectPoint(new Point(line.X, line.Y), line.Rotation * 180 / Math.PI, new Rect(new Size(10000, 10000)), out Point[] pOut))
            {
                g.DrawLine(pen, (float)pOut[0].X, (float)pOut[0].Y, (float)pOut[1].X, (float)pOut[1].Y);
            }
            pen?.Dispose();
        }

        /// <summary>
        /// Draws the segment and, at either end marked Arrow or OneSidedArrow, two strokes at ±45°.
        /// Both arrow kinds are drawn as a two-sided head.
        /// </summary>
        void DrawLineSegment(Graphics g, CogLineSegment lineSegment)
        {
            Pen pen = GetPen(lineSegment.Color, lineSegment.LineWidthInScreenPixels, lineSegment.LineStyle);
            float x_start = (float)lineSegment.StartX;
            float x_end = (float)lineSegment.EndX;
            float y_start = (float)lineSegment.StartY;
            float y_end = (float)lineSegment.EndY;
            g.DrawLine(pen, x_start, y_start, x_end, y_end);
            // The arrow length is in the Graphics' own units and is not divided by _scale, so
            // under Target scaling it changes size with the image.
            double arrowLen = 5.0; // 箭头长度
            double angle = Math.PI / 4; // 箭头角度

            // Each stroke runs back from the tip, along the reversed segment direction, turned by
            // ±angle.
            if (lineSegment.EndPointAdornment == CogLineSegmentAdornmentConstants.Arrow
                || lineSegment.EndPointAdornment == CogLineSegmentAdornmentConstants.OneSidedArrow)
            {
                double direction = Math.Atan2(y_end - y_start, x_end - x_start); // 线段方向角度
                double x1 = x_end - arrowLen * Math.Cos(direction + angle); // 箭头点1的x坐标
                double y1 = y_end - arrowLen * Math.Sin(direction + angle); // 箭头点1的y坐标
                double x2 = x_end - arrowLen * Math.Cos(direction - angle); // 箭头点2的x坐标
                double y2 = y_end - arrowLen * Math.Sin(direction - angle); // 箭头点2的y坐标
                g.DrawLine(pen, (float)x_end, (float)y_end, (float)x2, (float)y2); // 绘制箭头边1
                g.DrawLine(pen, (float)x1, (float)y1, (float)x_end, (float)y_end); // 绘制箭头边2
            }
            // The start arrow reuses the same maths with the direction reversed, pointing from end
            // to start.
            if (lineSegment.StartPointAdornment == CogLineSegmentAdornmentConstants.Arrow ||
                lineSegment.StartPointAdornment == CogLineSegmentAdornmentConstants.OneSidedArrow)
            {
                double direction = Math.Atan2(y_start - y_end, x_start - x_end); // 线段方向角度
                double x1 = x_start - arrowLen * Math.Cos(direction + angle); // 箭头点1的x坐标
                double y1 = y_start - arrowLen * Math.Sin(direction + angle); // 箭头点1的y坐标
                double x2 = x_start - arrowLen * Math.Cos(direction - angle); // 箭头点2的x坐标
                double y2 = y_start - arrowLen * Math.Sin(direction - angle); // 箭头点2的y坐标
                g.DrawLine(pen, (float)x_start, (float)y_start, (float)x2, (float)y2); // 绘制箭头边1
                g.DrawLine(pen, (float)x1, (float)y1, (float)x_start, (float)y_start); // 绘制箭头边2
            }
            pen?.Dispose();
        }

        /// <summary>
        /// Draws an elliptical arc in a container translated to the centre and rotated. The arc
        /// angles are passed to DrawArc unchanged apart from radian-to-degree conversion.
        /// </summary>
        void DrawEllipticalArc(Graphics g, CogEllipticalArc ellipticalArc)
        {
            Pen pen = GetPen(ellipticalArc.Color, ellipticalArc.LineWidthInScreenPixels, ellipticalArc.LineStyle);
            int diameter_x = (int)(ellipticalArc.RadiusX * 2);
            int diameter_y = (int)(ellipticalArc.RadiusY * 2);
            Rectangle rect = new Rectangle((int)(-ellipticalArc.RadiusX), (int)(-ellipticalArc.RadiusY), diameter_x, diameter_y);

            var gc = g.BeginContainer();
            g.TranslateTransform((float)ellipticalArc.CenterX, (float)ellipticalArc.CenterY);
            g.RotateTransform((float)(ellipticalArc.Rotation * 180 / Math.PI));
            g.DrawArc(pen,
                rect,
                (float)(ellipticalArc.AngleStart * 180 / Math.PI),
                (float)(ellipticalArc.AngleSpan * 180 / Math.PI)
                );

            g.EndContainer(gc);

            pen?.Dispose();
        }

        /// <summary>
        /// Circular arcs need no rotation; the arc is drawn on a truncated integer bounding box.
        /// </summary>
        void DrawCircularArc(Graphics g, CogCircularArc circularArc)
        {
            Pen pen = GetPen(circularArc.Color, circularArc.LineWidthInScreenPixels, circularArc.LineStyle);
            int left = (int)(circularArc.CenterX - circularArc.Radius);
            int top = (int)(circularArc.CenterY - circularArc.Radius);
            int wh = (int)(circularArc.Radius * 2);
            Rectangle rect = new Rectangle(left, top, wh, wh);
            g.DrawArc(pen,
                rect,
                (float)(circularArc.AngleStart * 180 / Math.PI),
                (float)(circularArc.AngleSpan * 180 / Math.PI)
                );
            pen?.Dispose();
        }

        /// <summary>
        /// Draws a graphic label, mapping it linearly into "#" space first when needed, with fonts
        /// scaled by ScaleFont and colours from ConvertBrush.
        /// </summary>
        void DrawLabel(Graphics g, CogGraphicLabel label)
        {
            // The cast selects the ICogGraphic overload of GetSpaceName.
            string shapeSpacName = GetSpaceName((ICogGraphic)label);
            // The font is read before mapping, so the original label's font is the one scaled.
            Font font = label.Font;
            if (!"$".Equals(shapeSpacName) && !"#".Equals(shapeSpacName))
            {
                // Only linear transforms are applied. With any other transform, or none, the label
                // keeps its own coordinates.
                if(GetTransformToPixel(shapeSpacName) is CogTransform2DLinear transfrom)
                {
                    label = label.MapLinear(transfrom, CogCopyShapeConstants.All);
                }
            }
            // ScaleFont always returns a new Font, which is disposed below together with both
            // brushes.
            font = ScaleFont(font);
            Brush brush = ConvertBrush(label.Color);
            // A background colour of -1 gives a null brush, and DrawLabel then skips the fill.
            Brush background = ConvertBrush(label.BackgroundColor);
            DrawLabel(g, (float)label.X, (float)label.Y, label.Text, label.Alignment, font, brush, background);
            font?.Dispose();
            brush?.Dispose();
            background?.Dispose();
        }

        /// <summary>
        /// Returns a new Font that the caller owns. When the label's family name is not installed,
        /// Arial is used in its place.
        /// </summary>
        Font ScaleFont(Font font)
        {
            bool contains = false;
            // Font families are matched by name, ignoring case.
            using (InstalledFontCollection fontsCollection = new InstalledFontCollection())
            {
                foreach (FontFamily fontFamily in fontsCollection.Families)
                {
                    if (fontFamily.Name.Equals(font.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        contains = true;
                        break;
                    }
                }
            }
            // In Target mode the size is divided by _scale to undo the canvas scale. Example: 12
            // at _scale 0.5 becomes 24 and renders as 12.
            if (_mode == RecordToBitmapMode.Target)
            {
                if (contains)
                    return GetFont(font.FontFamily, font.Size / _scale, font.Style, font.Unit);
                else
                    return GetFont("Arial", font.Size / _scale, font.Style, font.Unit);
            }
            else
            {
                // Outside Target mode an installed font keeps its size, while the Arial fallback
                // is still divided by _scale.
                if (contains)
                    return GetFont(font.FontFamily, font.Size, font.Style, font.Unit);
                else
                    return GetFont("Arial", font.Size / _scale, font.Style, font.Unit);
            }
        }

        /// <summary>
        /// Draws a contour one segment at a time, each as a straight line with that segment's own
        /// colour, width and style.
        /// </summary>
        void DrawGeneralContour(Graphics g, CogGeneralContour contour)
        {
            int segments = contour.SegmentCount;
            for (int i = 0; i < segments; i++)
            {
                // Each iteration builds a fresh CogLineSegment from the segment iterator at index
                // i.
                CogLineSegment line = contour.CreateSegmentIterator(i).OwnedLineSegmentIterator.CreateLineSegment();
                Pen pen = GetPen(line.Color, line.LineWidthInScreenPixels, line.LineStyle);
                g.DrawLine(pen, (float)line.StartX, (float)line.StartY, (float)line.EndX, (float)line.EndY);
                pen?.Dispose();
            }
        }

        /// <summary>
        /// GDI+ DrawPolygon closes the figure, so the first vertex is not repeated here.
        /// </summary>
        void DrawPolygon(Graphics g, CogPolygon polygon)
        {
            PointF[] points = new PointF[polygon.NumVertices];
            for (int i = 0; i < polygon.NumVertices; i++)
            {
                float x = (float)polygon.GetVertexX(i);
                float y = (float)polygon.GetVertexY(i);
                points[i] = new PointF(x, y);
            }

            Pen pen = GetPen(polygon.Color, polygon.LineWidthInScreenPixels, polygon.LineStyle);
            g.DrawPolygon(pen, points);
            pen?.Dispose();
        }

        /// <summary>
        /// Draws X and Y axis arrows from the origin toward the X and Y corner points, then places
        /// "X" and "Y" labels just beyond each tip.
        /// </summary>
        void DrawCoordinateAxes(Graphics g, CogCoordinateAxes axes)
        {
            axes.GetOriginCornerXCornerY(out double ox, out double oy, out double ax, out double ay, out double cx, out double cy);
            Pen xAxisPen = GetPen(axes.Color, axes.LineWidthInScreenPixels, axes.LineStyle);
            xAxisPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            // The axis length is divided by _scale so it stays the same number of output pixels
            // under Target scaling.
            ExtendLine((float)ox, (float)oy, (float)ax, (float)ay, (float)axes.DisplayedXAxisLength / _scale, out float x, out float y);
            g.DrawLine(xAxisPen, (float)ox, (float)oy, x, y);

            // The Y axis uses DisplayedXAxisLength too, so both arrows have equal length.
            ExtendLine((float)ox, (float)oy, (float)cx, (float)cy, (float)axes.DisplayedXAxisLength / _scale, out x, out y);
            g.DrawLine(xAxisPen, (float)ox, (float)oy, x, y);
            // Labels are placed 15 units past each arrow tip, also divided by _scale.
            ExtendLine((float)ox, (float)oy, (float)ax, (float)ay, (float)(axes.DisplayedXAxisLength + 15) / _scale, out x, out y);
            Font font = ScaleFont(axes.XAxisLabel.Font);
            // Passing a null brush makes DrawLabel use lime text with no background.
            DrawLabel(g, x, y, "X", CogGraphicLabelAlignmentConstants.Default, font , null, null);
            ExtendLine((float)ox, (float)oy, (float)cx, (float)cy, (float)(axes.DisplayedXAxisLength + 15) / _scale, out x, out y);
            DrawLabel(g, x, y, "Y", CogGraphicLabelAlignmentConstants.Default, font, null, null);
            font?.Dispose();
            xAxisPen.EndCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
            xAxisPen?.Dispose();
        }

        /// <summary>
        /// Draws a cross, rotated by the marker's Rotation, and for XPlusCircle also a circle, all
        /// inside a container at the marker's position.
        /// </summary>
        private void DrawPointMarker(Graphics g, CogPointMarker point)
        {
            var gc = g.BeginContainer();
            // The marker's half-size is divided by _scale so it stays constant on screen. Example:
            // size 20 at _scale 0.5 gives arms of 20 units, which render as 10 pixels.
            int pointSize = (int)(point.SizeInScreenPixels / 2 / _scale);
            float x = (float)point.X;
            float y = (float)point.Y;
            Pen pen = GetPen(point.Color, point.LineWidthInScreenPixels, point.LineStyle);
            g.TranslateTransform(x, y);
            g.RotateTransform((float)(point.Rotation * 180 / Math.PI));
            g.DrawLine(pen, 0, -pointSize, 0, pointSize);
            g.DrawLine(pen, -pointSize, 0, pointSize, 0);
            // The circle's diameter equals the half-size, so it covers the middle quarter of the
            // cross's span.
            if (point.GraphicType == CogPointMarkerGraphicTypeConstants.XPlusCircle)
            {
                int radius = pointSize / 2;
                int cx = 0 - radius;
                int cy = 0 - radius;
                int wh = pointSize;
                g.DrawEllipse(pen, cx, cy, wh, wh);
            }
            g.EndContainer(gc);
            pen?.Dispose();
        }

        /// <summary>
        /// Draws an unrotated rectangle around its truncated integer centre. Odd sizes lose a pixel
        /// on the left and top; for example, width 7 spans -3 to 4.
        /// </summary>
        void DrawRectangle(Graphics g, CogRectangle rect)
        {
            var gc = g.BeginContainer();
            int centerX = (int)rect.CenterX;
            int centerY = (int)rect.CenterY;
            int width = (int)rect.Width;
            int height = (int)rect.Height;
            g.TranslateTransform(centerX, centerY);
            Pen pen = GetPen(rect.Color, rect.LineWidthInScreenPixels, rect.LineStyle);
            g.DrawRectangle(pen, new Rectangle(-width / 2, -height / 2, width, height));
            g.EndContainer(gc);
            pen?.Dispose();
        }

        /// <summary>
        /// Draws the rotated rectangle as a closed path through its four corners, then draws any
        /// label children centred below it.
        /// </summary>
        void DrawRectangleAffine(Graphics g, CogRectangleAffine rect)
        {
            // The fifth point repeats the origin corner, so the outline closes back at its start.
            PointF[] points = new PointF[5];
            points[0] = new PointF((float)rect.CornerOriginX, (float)rect.CornerOriginY);
            points[1] = new PointF((float)rect.CornerXX, (float)rect.CornerXY);
            points[2] = new PointF((float)rect.CornerOppositeX, (float)rect.CornerOppositeY);
            points[3] = new PointF((float)rect.CornerYX, (float)rect.CornerYY);
            points[4] = new PointF((float)rect.CornerOriginX, (float)rect.CornerOriginY);
            Pen pen = GetPen(rect.Color, rect.LineWidthInScreenPixels, rect.LineStyle);
            g.DrawPolygon(pen, points);
            // Label children are drawn in a container translated to the rectangle's centre, so
            // their offsets are relative to it.
            if(rect.Children != null && rect.Children.Count > 0)
            {
                var gc = g.BeginContainer();
                g.TranslateTransform((float)rect.CenterX, (float)rect.CenterY);
                // Only CogGraphicLabel children are drawn; a child of any other type is skipped.
                foreach (CogGraphicLabel label in rect.Children.OfType<CogGraphicLabel>())
                {
                    SizeF size = g.MeasureString(label.Text, label.Font);
                    float x = -size.Width / 2;
                    // The label is centred horizontally and shifted down by the vertical distance
                    // between the origin and opposite corners. The label's font is used unscaled.
                    float y = -size.Height / 2 + (float)Math.Abs((rect.CornerOppositeY - rect.CornerOriginY));
                    Brush brush = ConvertBrush(label.Color);
                    Brush background = ConvertBrush(label.BackgroundColor);
                    DrawLabel(g, x, y, label.Text, CogGraphicLabelAlignmentConstants.Default, label.Font, brush, background);
                    brush?.Dispose();
                    background?.Dispose();
                }
                g.EndContainer(gc);
            }
            pen?.Dispose();
        }

        /// <summary>
        /// Resolves a shape's space name: a name other than "$" is returned as it is; "$" is
        /// resolved by walking up through Parent. With no parent, "$" itself is returned.
        /// </summary>
        string GetSpaceName(ICogShape shape)
        {
            // An ICogShape parent calls this overload again; any other ICogGraphic parent goes to
            // the ICogGraphic overload.
            if (!"$".Equals(shape.SelectedSpaceName))
                return shape.SelectedSpaceName;
            else if (shape is ICogGraphicParentChild graphic)
            {
                if (graphic.Parent is ICogShape parent)
                    return GetSpaceName(parent);
            }

            // Reached when the parent is not an ICogShape, so a plain ICogGraphic parent is tried
            // next.
            if (shape is ICogGraphicParentChild graphics)
            {
                if (graphics.Parent is ICogGraphic parent)
                    return GetSpaceName(parent);
            }

            return shape.SelectedSpaceName;
        }

        /// <summary>
        /// Same resolution as the ICogShape overload, for a graphic that is not itself a shape,
        /// such as a label.
        /// </summary>
        string GetSpaceName(ICogGraphic shape)
        {
            if (!"$".Equals(shape.SelectedSpaceName))
                return shape.SelectedSpaceName;
            else if (shape is ICogGraphicParentChild graphic)
            {
                if (graphic.Parent is ICogShape parent)
                    return GetSpaceName(parent);
            }

            if (shape is ICogGraphicParentChild graphics)
            {
                if (graphics.Parent is ICogGraphic parent)
                    return GetSpaceName(parent);
            }

            return shape.SelectedSpaceName;
        }

        /// <summary>
        /// Returns the point at distance length from (ox, oy) toward (x1, y1). Example: origin
        /// (0,0), target (3,4), length 10 gives c = 5, ms = 2, result (6,8). Equal points make c
        /// zero, and the result is not a finite point.
        /// </summary>
        void ExtendLine(float ox, float oy, float x1, float y1, float length, out float x, out float y)
        {
            // calculate length in X and Y
            float a = x1 - ox;
            float b = y1 - oy;

            // calculate hypotenuse
            double c = Math.Sqrt(a * a + b * b);

            // Ratio that stretches the unit direction times c up to the requested length.
            double ms = length / c;

            x = (float)(a * ms + ox);
            y = (float)(b * ms + oy);
        }

        /// <summary>
        /// Draws text anchored at (x, y) according to alignment. The optional brush, background and
        /// font fall back to lime, no fill, and Arial 16.
        /// </summary>
        void DrawLabel(Graphics g, float x, float y, string text, CogGraphicLabelAlignmentConstants alignment = CogGraphicLabelAlignmentConstants.Default, Font font = null, Brush brush = null, Brush background = null)
        {
            // Brushes.Lime is a shared system brush and is never disposed here.
            if (brush == null)
                brush = Brushes.Lime;

            // Only a font created here is disposed at the end; a caller's font stays the caller's
            // to dispose.
            bool fontParamIsNull = font == null;
            if (font == null)
                font = GetFont("Arial", 16);
            SizeF size = g.MeasureString(text, font);
            // The Top and Bottom variants of each alignment move the text the same way, by the
            // full height. Default and any unlisted value leave (x, y) as the text's top-left
            // corner.
            switch (alignment)
            {
                case CogGraphicLabelAlignmentConstants.TopRight:
                case CogGraphicLabelAlignmentConstants.BottomRight:
                    x -= size.Width;
                    y -= size.Height;
                    break;
                case CogGraphicLabelAlignmentConstants.TopCenter:
                case CogGraphicLabelAlignmentConstants.BottomCenter:
                    x -= size.Width / 2;
                    y -= size.Height;
                    break;
                case CogGraphicLabelAlignmentConstants.TopLeft:
                case CogGraphicLabelAlignmentConstants.BottomLeft:
                    y -= size.Height;
                    break;
                case CogGraphicLabelAlignmentConstants.MiddleRight:
                    x -= size.Width;
                    break;
                case CogGraphicLabelAlignmentConstants.MiddleCenter:
                    x -= size.Width / 2;
                    break;
                case CogGraphicLabelAlignmentConstants.MiddleLeft:
                    break;
            }

            // The background box matches the measured text size at the adjusted position.
            if(background != null)
            {
                g.FillRectangle(background, new RectangleF(x, y, size.Width, size.Height));
            }

            g.DrawString(text, font, brush, x, y);
            if(fontParamIsNull)
                font?.Dispose();
        }

        /// <summary>
        /// A colour constant of -1 yields null, and callers treat a null brush as no fill. Any
        /// other value becomes a new SolidBrush that the caller disposes.
        /// </summary>
        Brush ConvertBrush(CogColorConstants c)
        {
            if ((int)c == -1)
                return null;
            return new SolidBrush(ConvertColor(c));
        }

        /// <summary>
        /// Cognex colour constants hold BGR values, so they are converted before Color.FromArgb
        /// reads them.
        /// </summary>
        Color ConvertColor(CogColorConstants c)
        {
            int re = (int)c;
            return System.Drawing.Color.FromArgb(BgrToArgb(re));
        }

        /// <summary>
        /// Swaps the low and third bytes and forces alpha to 0xFF, ignoring the top byte. Example:
        /// 0x000000FF (byte0 = 0xFF) becomes 0xFFFF0000, opaque red.
        /// </summary>
        int BgrToArgb(int abgr)
        {
            byte[] bytes = BitConverter.GetBytes(abgr);
            int argb = bytes[2] |
                          (bytes[1] << 8) |
                          (bytes[0] << 16) |
                          unchecked((int)0xff000000);
            return argb;
        }

        /// <summary>
        /// Cognex colours are converted first and then share the Color overload.
        /// </summary>
        Pen GetPen(CogColorConstants c, float w, CogGraphicLineStyleConstants cogGraphicLineStyle = CogGraphicLineStyleConstants.Normal)
        {
            return GetPen(ConvertColor(c), w, cogGraphicLineStyle);
        }

        Pen GetPen(Color? c, float w, CogGraphicLineStyleConstants cogGraphicLineStyle)
        {
            Pen pen = new Pen(c ?? Color.Lime);
            // The width is divided by _scale so it keeps its screen-pixel width under Target
            // scaling. Example: width 2 at _scale 0.5 becomes 4 and renders as 2 pixels.
            pen.Width = w / _scale;
            // Any line style not listed keeps the pen's default solid dash style.
            switch (cogGraphicLineStyle)
            {
                case CogGraphicLineStyleConstants.Normal:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    break;
                case CogGraphicLineStyleConstants.Dash:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    break;
                case CogGraphicLineStyleConstants.DashDot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
                    break;
                case CogGraphicLineStyleConstants.DashDotDot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
                    break;
                case CogGraphicLineStyleConstants.Dot:
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    break;
            }
            return pen;
        }

        /// <summary>
        /// Each GetFont overload returns a new Font that the caller must dispose.
        /// </summary>
        Font GetFont(string familyName, float fontSize, FontStyle fontStyle, GraphicsUnit unit)
        {
            return new Font(familyName, fontSize, fontStyle, unit);
        }

        Font GetFont(FontFamily fontFamily, float fontSize, FontStyle fontStyle, GraphicsUnit unit)
        {
            return new Font(fontFamily, fontSize, fontStyle, unit);
        }

        Font GetFont(string familyName, float fontSize)
        {
            return new Font(familyName, fontSize);
        }

        /// <summary>
        /// Returns the transform from the given space to "#" space, taken from the record's image.
        /// It returns null when _record is null or not an image.
        /// </summary>
        ICogTransform2D GetTransformToPixel(string from)
        {
            ICogTransform2D transform;
            try
            {
                // "*" and any exception thrown by GetTransform both give a default
                // CogTransform2DLinear, so shapes are still drawn after a lookup failure.
                if (!"*".Equals(from))
                {
                    transform = (_record?.Content as ICogImage)?.GetTransform("#", from);
                }
                else
                {
                    transform = new CogTransform2DLinear();
                }
            }
            catch
            {
                transform = new CogTransform2DLinear();
            }
            return transform;
        }

        /// <summary>
        /// Treats the line as y = m1·x + c1 and the segment as y = m2·x + c2, solves for their
        /// crossing, and accepts it only if it lies within the segment's bounding box.
        /// </summary>
        public static bool TryGetIntersectPoint(Point linePoint, double lineAngle, Point lineSegmentP1, Point lineSegmentP2, out Point pOut)
        {
            // 直线参数
            double m1 = Math.Tan(lineAngle * Math.PI / 180);
            double c1 = linePoint.Y - m1 * linePoint.X;

            // 线段参数
            double x1, y1;
            // A vertical segment has no finite slope, so the line is evaluated directly at its x.
            if (lineSegmentP1.X == lineSegmentP2.X) // 垂直线
            {
                x1 = lineSegmentP1.X;
                y1 = m1 * x1 + c1;

                if (IsPointOnLineSegment(x1, y1, lineSegmentP1, lineSegmentP2))
                {
                    pOut = new Point(x1, y1);
                    return true;
                }
                else
                {
                    pOut = default;
                    return false;
                }
            }

            double m2 = (lineSegmentP2.Y - lineSegmentP1.Y) / (lineSegmentP2.X - lineSegmentP1.X);
            double c2 = lineSegmentP1.Y - m2 * lineSegmentP1.X;

            // 计算交点
            double x = (c1 - c2) / (m2 - m1);
            double y = m1 * x + c1;

            // Equal slopes divide by zero, giving an infinite or NaN x that fails the range check,
            // so parallel lines return false.
            if (IsPointOnLineSegment(x, y, lineSegmentP1, lineSegmentP2))
            {
                pOut = new Point(x, y);
                return true;
            }
            else
            {
                pOut = default;
                return false;
            }
        }

        /// <summary>
        /// A bounding-box test is enough here because the point was already computed on the
        /// segment's line.
        /// </summary>
        private static bool IsPointOnLineSegment(double x, double y, Point p1, Point p2)
        {
            return x >= Math.Min(p1.X, p2.X) && x <= Math.Max(p1.X, p2.X) &&
                   y >= Math.Min(p1.Y, p2.Y) && y <= Math.Max(p1.Y, p2.Y);
        }

        /// <summary>
        /// Collects the crossings of an infinite line with the rectangle's four edges. It returns
        /// true only when exactly two are found, which are then the ends of the visible chord.
        /// </summary>
        public static bool TryGetIntersectPoint(Point linePoint, double lineAngle, Rect rect, out Point[] pOut)
        {
            List<Point> intersections = new List<Point>();
            double angleRad = lineAngle * Math.PI / 180;
            double dx = Math.Cos(angleRad);
            double dy = Math.Sin(angleRad);
            // 计算与矩形的四条边的交点
            Point topLeft = new Point(rect.Left, rect.Top);
            Point topRight = new Point(rect.Right, rect.Top);
            Point bottomLeft = new Point(rect.Left, rect.Bottom);
            Point bottomRight = new Point(rect.Right, rect.Bottom);

            // The edges are listed clockwise, so the two crossings come out in edge order rather
            // than along the line's direction.
            var edges = new[]
            {
                (topLeft, topRight),    // 上
                (topRight, bottomRight), // 右
                (bottomRight, bottomLeft), // 下
                (bottomLeft, topLeft)    // 左
            };

            foreach (var (A, B) in edges)
            {
                if (LineIntersectsSegment(linePoint, dx, dy, A, B, out Point intersection))
                {
                    intersections.Add(intersection);
                }
            }

            pOut = intersections.ToArray();
            // A line that misses the rectangle, or hits any count of crossings other than two,
            // returns false.
            return pOut.Length == 2;
        }

        /// <summary>
        /// Solves p0 + t·(dx, dy) = A + u·(B - A) with 2D cross products. t is left unbounded
        /// because the line is infinite; u must lie in [0, 1] so the crossing is on the edge.
        /// </summary>
        private static bool LineIntersectsSegment(Point p0, double dx, double dy, Point A, Point B, out Point intersection)
        {
            intersection = default;

            double x1 = A.X, y1 = A.Y;
            double x2 = B.X, y2 = B.Y;
            double sx = dx, sy = dy;

            double sdx = x2 - x1;
            double sdy = y2 - y1;

            // This is the cross product of the two directions, and it is zero when they are
            // parallel.
            double denominator = sx * sdy - sy * sdx;

            if (Math.Abs(denominator) < 1e-10)
            {
                return false; // 平行，无交点
            }

            // t and u come from crossing both sides with the edge direction and with the line
            // direction respectively.
            double t = ((x1 - p0.X) * sdy - (y1 - p0.Y) * sdx) / denominator;
            double u = ((x1 - p0.X) * sy - (y1 - p0.Y) * sx) / denominator;

            if (u < 0 || u > 1)
            {
                return false; // 交点在线段之外
            }

            intersection = new Point(
                p0.X + t * sx,
                p0.Y + t * sy
            );

            return true;
        }

        /// <summary>
        /// Standard dispose pattern. SuppressFinalize is called even though no finalizer is shown.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls return early. The affine tool is released and the record and Graphics
        /// references are dropped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            _record = null;
            _rootGraphic = null;
            _tool.Dispose();
            _tool = null;
            _disposed = true;
        }
    }
}
#pragma warning restore CA1416

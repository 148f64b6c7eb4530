/*
 * Converts a Cognex VisionPro record to and from the program's VPRecord model, and saves or loads
 * that record as an XML element. The record can come from an ICogRecord, a VPRecord or XML. From a
 * VPRecord, the constructor builds a CogRecord that holds the image, plus a sub-record of graphics
 * built from the labels, points and affine rectangles. ToVPRecord works the other way. It finds
 * the first image in the record tree, then walks every record, maps each shape into "#" space and
 * sends it by type to a converter that emits geometry tagged "Pixel". Colors convert between
 * "#AARRGGBB" strings and integers with blue in the top byte, and angles convert between radians
 * and degrees.
 */
using Cognex.VisionPro;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.DataTypes;
using System.Collections.Generic;
using Cognex.VisionPro.Implementation;
using DALMELIO.Models.Base.Specific;
using System.Linq;
using System.Xml.Linq;
using System;
using DALMELIO.Algorithm.Wrapper.Record;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Wraps one ICogRecord, held in _control. Every conversion and Serialize read that field.
    /// </summary>
    public class ICogRecordContainer : IICogRecord
    {
        /// <summary>
        /// Name of the XML element that Serialize writes. Deserialize does not check it; it reads
        /// only the element's value.
        /// </summary>
        public const string SegCogRecord = "CogRecord";

        /// <summary>
        /// Is null or an ICogRecord. The Control setter enforces this, but Deserialize assigns the
        /// field directly.
        /// </summary>
        private ICogRecord _control;
        /// <summary>
        /// Goes through the Control setter, so a null record leaves the container empty.
        /// </summary>
        public ICogRecordContainer(ICogRecord record)
        {
            Control = record;
        }
        /// <summary>
        /// A null vpRecord gives an empty container. Otherwise the root record carries the image as
        /// its content, and any result graphics go into one sub-record.
        /// </summary>
        public ICogRecordContainer(VPRecord vpRecord)
        {

            if (vpRecord == null)
            {
                Control = null;
            }
            else
            {
                // The root record is typed for ICogImage, and its content is set on the next lines
                // rather than in the constructor.
                CogRecord record = new CogRecord("CogRecordContainer", typeof(ICogImage), CogRecordUsageConstants.Configuration | CogRecordUsageConstants.Result, true, null, "");
                // The image conversion is done by an ICogService taken from the service locator.
                // That service must be registered before this constructor runs.
                ICogService cogService = ServiceManager.Instance.GetService<ICogService>();
                record.Content = cogService.VPImageToICogImage(vpRecord.Image).Control as ICogImage;
                // With a null or empty graphics list, no sub-record is added. ToVPRecord then
                // finds only the image.
                if (vpRecord.ResultGraphics != null && vpRecord.ResultGraphics.Count > 0)
                {
                    CogGraphicCollection graphics = new CogGraphicCollection();
                    // Only VPLabel, VPPoint and VPRectAffine are converted. Any other geometry
                    // type is skipped and does not appear in the Cognex record.
                    foreach (VPGeometry geometry in vpRecord.ResultGraphics)
                    {
                        if (geometry is VPLabel vpLabel)
                        {
                            graphics.Add(VPLabelToCogLabel(vpLabel));
                        }
                        else if(geometry is VPPoint vpPoint)
                        {
                            graphics.Add(VPPointToCogPoint(vpPoint));
                        }
                        else if(geometry is VPRectAffine vpRectAffine)
                        {
                            graphics.Add(VPRectAffineToCogRectAffine(vpRectAffine));
                        }
                    }
                    // The sub-record takes the VPRecord's name. Its content is the collection that
                    // ConvertToVPGeometry later recognises as a CogGraphicCollection.
                    ICogRecord resultRecord = new CogRecord(vpRecord.Name, typeof(CogGraphicCollection), CogRecordUsageConstants.Configuration | CogRecordUsageConstants.Result, true, graphics, "");
                    record.SubRecords.Add(resultRecord);
                }

                Control = record;
            }
        }

        /// <summary>
        /// Leaves _control null if the element's value does not load as an ICogRecord.
        /// </summary>
        public ICogRecordContainer(XElement xml)
        {
            Deserialize(xml);
        }

        /// <summary>
        /// Exposed as object to satisfy the interface. The setter rejects any non-null value that
        /// is not an ICogRecord with an ArgumentException, and null clears the record.
        /// </summary>
        public object Control
        {
            get { return _control; }
            set
            {
                if (value == null)
                {
                    _control = null;
                    return;
                }
                if (value is ICogRecord cogRecord)
                {
                    _control = cogRecord;
                }
                else
                {
                    throw new ArgumentException("Invalid type");
                }
            }
        }

        /// <summary>
        /// Stores the whole serialized record as the text value of a single "CogRecord" element.
        /// The same option flags must be used in Deserialize to read it back.
        /// </summary>
        public XElement Serialize()
        {
            return new XElement(SegCogRecord, CogSerializerHelper.SaveObjectToString(_control, CogSerializationOptionsConstants.AllButGenericDataDictionary | CogSerializationOptionsConstants.IncludeShortcutBuilders));
        }

        /// <summary>
        /// Uses an 'as' cast, so content that loads as some other type leaves _control null instead
        /// of throwing.
        /// </summary>
        public void Deserialize(XElement xml)
        {
            _control = CogSerializerHelper.LoadObjectFromString(xml.Value, CogSerializationOptionsConstants.AllButGenericDataDictionary | CogSerializationOptionsConstants.IncludeShortcutBuilders) as ICogRecord;
        }

        /// <summary>
        /// Without any image in the record tree, an empty VPRecord with neither image nor graphics
        /// is returned. Otherwise the graphics from every record in the tree are collected against
        /// that single image.
        /// </summary>
        public IVPRecord ToVPRecord()
        {
            VPRecord vpRecord = new VPRecord();
            ICogImage cogImage = GetCogImage(_control);
            // The image is required because every shape is mapped into pixel space through that
            // image's transforms.
            if(cogImage == null)
            {
                return vpRecord;
            }
            vpRecord.SetImage(new ICogImageContainer(cogImage).ToVPImage());
            List<VPGeometry> graphics = new List<VPGeometry>();
            // The list is filled in pre-order: first the root's own content, then each sub-record
            // in turn.
            ConvertToVPGeometry(_control, cogImage, ref graphics);
            vpRecord.AddResultGraphic(graphics);
            return vpRecord;
        }

        /// <summary>
        /// Depth-first search that returns the first ICogImage it finds. A record's own content is
        /// checked before its sub-records, so a root image takes precedence over nested ones.
        /// </summary>
        private ICogImage GetCogImage(ICogRecord cogRecord)
        {
            if(cogRecord == null)
            {
                return null;
            }
            // Content that is not an image, such as a graphic collection, falls through to the
            // sub-record search.
            if(cogRecord.Content is ICogImage cogImage)
            {
                return cogImage;
            }
            // Sub-records are searched in order, and the search stops at the first branch that
            // yields an image.
            foreach(ICogRecord subRecord in cogRecord.SubRecords)
            {
                ICogImage subImage = GetCogImage(subRecord);
                if(subImage != null)
                {
                    return subImage;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends converted geometry from this record's content and then recurses into all
        /// sub-records. Content that is a collection, a single parent-child graphic, or neither is
        /// handled case by case; anything else adds nothing.
        /// </summary>
        private void ConvertToVPGeometry(ICogRecord cogRecord, ICogImage cogImage, ref List<VPGeometry> graphics)
        {
            if(cogRecord == null)
            {
                return;
            }
            object graphicObject = cogRecord.Content;
            if(graphicObject is CogGraphicCollection graphicCollection)
            {
                foreach(object graphic in graphicCollection)
                {
                    // A composite shape is flattened one level, and each of its child shapes is
                    // converted on its own.
                    if(graphic is CogCompositeShape compositeShape)
                    {
                        foreach (ICogGraphicParentChild subGraphic in compositeShape.Shapes)
                        {
                            ConvertGraphic(cogImage, subGraphic, ref graphics);
                        }
                    }
                    else if(graphic is ICogGraphicParentChild parentChildShape)
                    {
                        ConvertGraphic(cogImage, parentChildShape, ref graphics);
                    }
                }
            }
            else if(graphicObject is CogGraphicInteractiveCollection graphicInterCollection)
            {
                // Interactive collections are handled exactly like plain graphic collections.
                foreach (object graphic in graphicInterCollection)
                {
                    if (graphic is CogCompositeShape compositeShape)
                    {
                        foreach (ICogGraphicParentChild subGraphic in compositeShape.Shapes)
                        {
                            ConvertGraphic(cogImage, subGraphic, ref graphics);
                        }
                    }
                    else if (graphic is ICogGraphicParentChild parentChildShape)
                    {
                        ConvertGraphic(cogImage, parentChildShape, ref graphics);
                    }
                }
            }
            else if(graphicObject is ICogGraphicParentChild parentChildShape)
            {
                // The content itself is a single graphic rather than a collection.
                ConvertGraphic(cogImage, parentChildShape, ref graphics);
            }
            // The recursion runs even when this record's own content gave no graphics, so nested
            // results are still reached.
            foreach (ICogRecord subRecord in cogRecord.SubRecords)
            {
                ConvertToVPGeometry(subRecord, cogImage, ref graphics);
            }
        }

        /// <summary>
        /// First brings a shape into "#" space if it is declared elsewhere, then dispatches on its
        /// concrete type. Types with no case, including CogEllipticalAnnulusSection, add nothing.
        /// </summary>
        private void ConvertGraphic(ICogImage image, ICogGraphicParentChild shape, ref List<VPGeometry> graphics)
        {
            if(shape == null)
            {
                return;
            }

            // Only ICogShape instances can be mapped; other parent-child graphics go to the switch
            // unchanged.
            if (shape is ICogShape cogShape)
            {
                string spaceName = GetSpaceName(cogShape);
                // Shapes already in "#" need no mapping. Shapes whose space still resolves to "$"
                // after walking up their parents are also left as they are.
                if(!("$".Equals(spaceName) || "#".Equals(spaceName)))
                {
                    ICogTransform2D transform = GetTransformToPixel(image, spaceName);
                    if(transform != null)
                    {
                        // Map returns a copy in the target space. Setting "#" marks the copy as
                        // pixel coordinates, matching the "Pixel" tag the converters assign.
                        ICogShape mappedShape = cogShape.Map(transform, CogCopyShapeConstants.All);
                        mappedShape.SelectedSpaceName = "#";
                        // If the mapped copy is not an ICogGraphicParentChild, shape becomes null
                        // and the switch adds nothing.
                        shape = mappedShape as ICogGraphicParentChild;
                    }
                }
            }
            
            // Each case hands the shape to a converter that appends one or more entries to
            // graphics.
            switch (shape)
            {
                case CogPolygon cogPolygon:
                    ConvertPolygon(cogPolygon, ref graphics);
                    break;
                case CogGeneralContour cogGeneralContour:
                    ConvertGeneralContour(cogGeneralContour, ref graphics);
                    break;
                case CogRectangle cogRectangle:
                    ConvertRectangle(cogRectangle, ref graphics);
                    break;
                case CogPointMarker cogPointMarker:
                    ConvertPointMarker(cogPointMarker, ref graphics);
                    break;
                case CogRectangleAffine cogRectangleAffine:
                    ConvertRectangleAffine(cogRectangleAffine, ref graphics);
                    break;
                case CogCoordinateAxes cogCoordinateAxes:
                    ConvertCoordinateAxes(cogCoordinateAxes, ref graphics);
                    break;
                case CogGraphicLabel cogGraphicLabel:
                    ConvertLabel(cogGraphicLabel, ref graphics);
                    break;
                case CogCircularArc cogCircularArc:
                    ConvertCircularArc(cogCircularArc, ref graphics);
                    break;
                case CogEllipticalArc cogEllipticalArc:
                    ConvertEllipticalArc(cogEllipticalArc, ref graphics);
                    break;
                case CogLineSegment cogLineSegment:
                    ConvertLineSegment(cogLineSegment, ref graphics);
                    break;
                case CogLine cogLine:
                    ConvertLine(cogLine, ref graphics);
                    break;
                case CogCircle cogCircle:
                    ConvertCircle(cogCircle, ref graphics);
                    break;
                case CogEllipse cogEllipse:
                    ConvertEllipse(cogEllipse, ref graphics);
                    break;
                // Matched only so that this type is explicitly ignored.
                case CogEllipticalAnnulusSection cogEllipticalAnnulusSection:
                    break;
            }
        }

        /// <summary>
        /// Copies the vertices into a DPoint array of the same length, so a polygon with zero
        /// vertices still yields an empty VPPolygon.
        /// </summary>
        private void ConvertPolygon(CogPolygon graphic, ref List<VPGeometry> graphics)
        {
            UnmanagedArray<DPoint> vertices = new UnmanagedArray<DPoint>(graphic.NumVertices);
            for (int i = 0; i < graphic.NumVertices; i++)
            {
                vertices[i] = new DPoint(graphic.GetVertexX(i), graphic.GetVertexY(i));
            }
            VPPolygon polygon = new VPPolygon(vertices);
            // Every converter tags its output "Pixel", because ConvertGraphic has already mapped
            // the coordinates into "#" space.
            polygon.SpaceName = "Pixel";
            polygon.Tip = graphic.TipText;
            polygon.Thickness = graphic.LineWidthInScreenPixels;
            polygon.Color = BgrToArgb((int)graphic.Color);
            polygon.SelectedColor = BgrToArgb((int)graphic.SelectedColor);
            graphics.Add(polygon);
        }

        /// <summary>
        /// Breaks the contour into one VPLineSegment per segment. Each piece repeats the contour's
        /// tip, width and colors, so a contour with five segments adds five entries.
        /// </summary>
        private void ConvertGeneralContour(CogGeneralContour contour, ref List<VPGeometry> graphics)
        {
            for(int i = 0; i < contour.SegmentCount; i++)
            {
                // Each segment is read through its line-segment iterator and taken as a straight
                // line from its start point to its end point.
                CogLineSegment cogLineSegment = contour.CreateSegmentIterator(i).OwnedLineSegmentIterator.CreateLineSegment();
                VPLineSegment vpLineSegment = new VPLineSegment(cogLineSegment.StartX, cogLineSegment.StartY, cogLineSegment.EndX, cogLineSegment.EndY);
                vpLineSegment.SpaceName = "Pixel";
                vpLineSegment.Tip = contour.TipText;
                vpLineSegment.Thickness = contour.LineWidthInScreenPixels;
                vpLineSegment.Color = BgrToArgb((int)contour.Color);
                vpLineSegment.SelectedColor = BgrToArgb((int)contour.SelectedColor);
                graphics.Add(vpLineSegment);
            }
        }

        /// <summary>
        /// An axis-aligned rectangle becomes a VPRectAffine with zero rotation and skew. Its center
        /// and width and height carry over directly.
        /// </summary>
        private void ConvertRectangle(CogRectangle graphic, ref List<VPGeometry> graphics)
        {
            VPRectAffine rectAffine = new VPRectAffine(graphic.CenterX, graphic.CenterY, graphic.Width, graphic.Height, 0, 0);
            rectAffine.SpaceName = "Pixel";
            rectAffine.Tip = graphic.TipText;
            rectAffine.Thickness = graphic.LineWidthInScreenPixels;
            rectAffine.Color = BgrToArgb((int)graphic.Color);
            rectAffine.SelectedColor = BgrToArgb((int)graphic.SelectedColor);
            graphics.Add(rectAffine);
        }

        /// <summary>
        /// Only four marker types are mapped. Any other GraphicType leaves vpPoint.Mode at the
        /// value the VPPoint constructor gives it.
        /// </summary>
        private void ConvertPointMarker(CogPointMarker point, ref List<VPGeometry> graphics)
        {
            VPPoint vpPoint = new VPPoint(point.X, point.Y);
            // Plus maps to Center and X maps to Multi; Cross and Pixel keep their names.
            switch (point.GraphicType)
            {
                case CogPointMarkerGraphicTypeConstants.Cross:
                    vpPoint.Mode = PointMode.Cross;
                    break;
                case CogPointMarkerGraphicTypeConstants.Pixel:
                    vpPoint.Mode = PointMode.Pixel;
                    break;
                case CogPointMarkerGraphicTypeConstants.Plus:
                    vpPoint.Mode = PointMode.Center;
                    break;
                case CogPointMarkerGraphicTypeConstants.X:
                    vpPoint.Mode = PointMode.Multi;
                    break;
            }
            vpPoint.SpaceName = "Pixel";
            vpPoint.Tip = point.TipText;
            vpPoint.Thickness = point.LineWidthInScreenPixels;
            vpPoint.Color = BgrToArgb((int)point.Color);
            vpPoint.SelectedColor = BgrToArgb((int)point.SelectedColor);
            graphics.Add(vpPoint);
        }

        /// <summary>
        /// Emits the rectangle, then one VPLabel for each CogGraphicLabel among its children.
        /// Children of other types are ignored.
        /// </summary>
        private void ConvertRectangleAffine(CogRectangleAffine rect, ref List<VPGeometry> graphics)
        {
            // Rotation goes from radians to degrees, for example Math.PI / 2 becomes 90.
            // SideXLength and SideYLength become width and height.
            VPRectAffine vpRectAffine = new VPRectAffine(rect.CenterX, rect.CenterY, rect.SideXLength, rect.SideYLength,
                                                        rect.Rotation * 180 / Math.PI, rect.Skew);
            vpRectAffine.SpaceName = "Pixel";
            vpRectAffine.Tip = rect.TipText;
            vpRectAffine.Thickness = rect.LineWidthInScreenPixels;
            vpRectAffine.Color = BgrToArgb((int)rect.Color);
            vpRectAffine.SelectedColor = BgrToArgb((int)rect.SelectedColor);
            graphics.Add(vpRectAffine);
            // Labels attached as children would otherwise be lost, because ConvertToVPGeometry
            // only reaches the rectangle itself.
            if(rect.Children != null && rect.Children.Count > 0)
            {
                foreach (CogGraphicLabel child in rect.Children.OfType<CogGraphicLabel>())
                {
                    VPLabel vpLabel = new VPLabel(child.X, child.Y, child.Rotation * 180 / Math.PI, child.Text);
                    switch (child.Alignment)
                    {
                        case CogGraphicLabelAlignmentConstants.BaseLeft:
                            vpLabel.Alignment = LabelAlignment.BaseLeft;
                            break;
                        case CogGraphicLabelAlignmentConstants.BaseCenter:
                            vpLabel.Alignment = LabelAlignment.BaseCenter;
                            break;
                        case CogGraphicLabelAlignmentConstants.BaseRight:
                            vpLabel.Alignment = LabelAlignment.BaseRight;
                            break;
                        case CogGraphicLabelAlignmentConstants.MiddleLeft:
                            vpLabel.Alignment = LabelAlignment.MiddleLeft;
                            break;
                        case CogGraphicLabelAlignmentConstants.MiddleCenter:
                            vpLabel.Alignment = LabelAlignment.MiddleCenter;
                            break;
                        case CogGraphicLabelAlignmentConstants.MiddleRight:
                            vpLabel.Alignment = LabelAlignment.MiddleRight;
                            break;
                        case CogGraphicLabelAlignmentConstants.TopLeft:
                            vpLabel.Alignment = LabelAlignment.TopLeft;
                            break;
                        case CogGraphicLabelAlignmentConstants.TopCenter:
                            vpLabel.Alignment = LabelAlignment.TopCenter;
                            break;
                        case CogGraphicLabelAlignmentConstants.TopRight:
                            vpLabel.Alignment = LabelAlignment.TopRight;
                            break;
                    }
                    vpLabel.SpaceName = "Pixel";
                    vpLabel.Tip = child.TipText;
                    vpLabel.Thickness = child.LineWidthInScreenPixels;
                    vpLabel.Color = BgrToArgb((int)child.Color);
                    vpLabel.SelectedColor = BgrToArgb((int)child.SelectedColor);
                    graphics.Add(vpLabel);
                }
            }
        }

        /// <summary>
        /// Cognex axes carry no scale here, so both scale arguments are fixed at 1.
        /// </summary>
        private void ConvertCoordinateAxes(CogCoordinateAxes axes, ref List<VPGeometry> graphics)
        {
            VPCoordinate coordinate = new VPCoordinate(axes.OriginX, axes.OriginY, axes.Rotation * 180 / Math.PI, axes.Skew, 1d, 1d);
            coordinate.SpaceName = "Pixel";
            coordinate.Tip = axes.TipText;
            coordinate.Thickness = axes.LineWidthInScreenPixels;
            coordinate.Color = BgrToArgb((int)axes.Color);
            coordinate.SelectedColor = BgrToArgb((int)axes.SelectedColor);
            graphics.Add(coordinate);
        }

        /// <summary>
        /// Alignments are mapped name for name. An alignment outside the nine listed keeps the
        /// VPLabel default.
        /// </summary>
        private void ConvertLabel(CogGraphicLabel label, ref List<VPGeometry> graphics)
        {
            VPLabel vpLabel = new VPLabel(label.X, label.Y, label.Rotation * 180 / Math.PI, label.Text);
            switch (label.Alignment)
            {
                case CogGraphicLabelAlignmentConstants.BaseLeft:
                    vpLabel.Alignment = LabelAlignment.BaseLeft;
                    break;
                case CogGraphicLabelAlignmentConstants.BaseCenter:
                    vpLabel.Alignment = LabelAlignment.BaseCenter;
                    break;
                case CogGraphicLabelAlignmentConstants.BaseRight:
                    vpLabel.Alignment = LabelAlignment.BaseRight;
                    break;
                case CogGraphicLabelAlignmentConstants.MiddleLeft:
                    vpLabel.Alignment = LabelAlignment.MiddleLeft;
                    break;
                case CogGraphicLabelAlignmentConstants.MiddleCenter:
                    vpLabel.Alignment = LabelAlignment.MiddleCenter;
                    break;
                case CogGraphicLabelAlignmentConstants.MiddleRight:
                    vpLabel.Alignment = LabelAlignment.MiddleRight;
                    break;
                case CogGraphicLabelAlignmentConstants.TopLeft:
                    vpLabel.Alignment = LabelAlignment.TopLeft;
                    break;
                case CogGraphicLabelAlignmentConstants.TopCenter:
                    vpLabel.Alignment = LabelAlignment.TopCenter;
                    break;
                case CogGraphicLabelAlignmentConstants.TopRight:
                    vpLabel.Alignment = LabelAlignment.TopRight;
                    break;
            }
            vpLabel.SpaceName = "Pixel";
            vpLabel.Tip = label.TipText;
            vpLabel.Thickness = label.LineWidthInScreenPixels;
            vpLabel.Color = BgrToArgb((int)label.Color);
            vpLabel.SelectedColor = BgrToArgb((int)label.SelectedColor);
            graphics.Add(vpLabel);
        }

        /// <summary>
        /// Both the start angle and the span go from radians to degrees, for example a span of
        /// Math.PI becomes 180.
        /// </summary>
        private void ConvertCircularArc(CogCircularArc circularArc, ref List<VPGeometry> graphics)
        {
            VPCircularArc vpCircularArc = new VPCircularArc(circularArc.CenterX, circularArc.CenterY, circularArc.Radius, circularArc.AngleStart * 180 / Math.PI,
                                                            circularArc.AngleSpan * 180 / Math.PI);
            vpCircularArc.SpaceName = "Pixel";
            vpCircularArc.Tip = circularArc.TipText;
            vpCircularArc.Thickness = circularArc.LineWidthInScreenPixels;
            vpCircularArc.Color = BgrToArgb((int)circularArc.Color);
            vpCircularArc.SelectedColor = BgrToArgb((int)circularArc.SelectedColor);
            graphics.Add(vpCircularArc);
        }

        /// <summary>
        /// Rotation, start angle and span are each converted from radians to degrees, while the two
        /// radii pass through unchanged.
        /// </summary>
        private void ConvertEllipticalArc(CogEllipticalArc ellipticalArc, ref List<VPGeometry> graphics)
        {
            VPEllipticalArc vpEllipticalArc = new VPEllipticalArc(ellipticalArc.CenterX, ellipticalArc.CenterY, ellipticalArc.RadiusX, ellipticalArc.RadiusY,
                                                                  ellipticalArc.Rotation * 180 / Math.PI, ellipticalArc.AngleStart * 180 / Math.PI, ellipticalArc.AngleSpan * 180 / Math.PI);
            vpEllipticalArc.SpaceName = "Pixel";
            vpEllipticalArc.Tip = ellipticalArc.TipText;
            vpEllipticalArc.Thickness = ellipticalArc.LineWidthInScreenPixels;
            vpEllipticalArc.Color = BgrToArgb((int)ellipticalArc.Color);
            vpEllipticalArc.SelectedColor = BgrToArgb((int)ellipticalArc.SelectedColor);
            graphics.Add(vpEllipticalArc);
        }

        /// <summary>
        /// The end points are copied as they are, in start-then-end order.
        /// </summary>
        private void ConvertLineSegment(CogLineSegment lineSegment, ref List<VPGeometry> graphics)
        {
            VPLineSegment vpLineSegment = new VPLineSegment(lineSegment.StartX, lineSegment.StartY, lineSegment.EndX, lineSegment.EndY);
            vpLineSegment.SpaceName = "Pixel";
            vpLineSegment.Tip = lineSegment.TipText;
            vpLineSegment.Thickness = lineSegment.LineWidthInScreenPixels;
            vpLineSegment.Color = BgrToArgb((int)lineSegment.Color);
            vpLineSegment.SelectedColor = BgrToArgb((int)lineSegment.SelectedColor);
            // An Arrow or ShortArrow at either end sets a single ShowArrow flag, so which end
            // carries the arrow is not kept.
            if (lineSegment.EndPointAdornment == CogLineSegmentAdornmentConstants.Arrow ||
                lineSegment.EndPointAdornment == CogLineSegmentAdornmentConstants.ShortArrow ||
                lineSegment.StartPointAdornment == CogLineSegmentAdornmentConstants.Arrow ||
                lineSegment.StartPointAdornment == CogLineSegmentAdornmentConstants.ShortArrow)
            {
                vpLineSegment.ShowArrow = true;
            }
            graphics.Add(vpLineSegment);
        }

        /// <summary>
        /// A CogLine is an infinite line given by a point and a direction, so only the point and
        /// the rotation in degrees are passed.
        /// </summary>
        private void ConvertLine(CogLine line, ref List<VPGeometry> graphics)
        {
            VPLine vpLine = new VPLine(line.X, line.Y, line.Rotation * 180 / Math.PI);
            vpLine.SpaceName = "Pixel";
            vpLine.Tip = line.TipText;
            vpLine.Thickness = line.LineWidthInScreenPixels;
            vpLine.Color = BgrToArgb((int)line.Color);
            vpLine.SelectedColor = BgrToArgb((int)line.SelectedColor);
            graphics.Add(vpLine);
        }

        /// <summary>
        /// Center and radius carry over unchanged, in the same units.
        /// </summary>
        private void ConvertCircle(CogCircle circle, ref List<VPGeometry> graphics)
        {
            VPCircle vpCircle = new VPCircle(circle.CenterX, circle.CenterY, circle.Radius);
            vpCircle.SpaceName = "Pixel";
            vpCircle.Tip = circle.TipText;
            vpCircle.Thickness = circle.LineWidthInScreenPixels;
            vpCircle.Color = BgrToArgb((int)circle.Color);
            vpCircle.SelectedColor = BgrToArgb((int)circle.SelectedColor);
            graphics.Add(vpCircle);
        }

        /// <summary>
        /// Radii carry over unchanged, and rotation is converted from radians to degrees.
        /// </summary>
        private void ConvertEllipse(CogEllipse ellipse, ref List<VPGeometry> graphics)
        {
            VPEllipse vpEllipse = new VPEllipse(ellipse.CenterX, ellipse.CenterY, ellipse.RadiusX, ellipse.RadiusY, ellipse.Rotation * 180 / Math.PI);
            vpEllipse.SpaceName = "Pixel";
            vpEllipse.Tip = ellipse.TipText;
            vpEllipse.Thickness = ellipse.LineWidthInScreenPixels;
            vpEllipse.Color = BgrToArgb((int)ellipse.Color);
            vpEllipse.SelectedColor = BgrToArgb((int)ellipse.SelectedColor);
            graphics.Add(vpEllipse);
        }

        /// <summary>
        /// Reads the low byte as red and the high byte as blue, and always emits full alpha. For
        /// example, 0x302010 gives "#FF102030", and 0x0000FF gives "#FFFF0000".
        /// </summary>
        private string BgrToArgb(int bgr)
        {
            int r = (bgr >> 16) & 0xFF;
            int g = (bgr >> 8) & 0xFF;
            int b = bgr & 0xFF;

            // The low byte (variable b) is written first and the high byte (variable r) last,
            // which produces the #AARRGGBB order.
            return string.Format("#FF{0:X2}{1:X2}{2:X2}", b, g, r);
        }

        /// <summary>
        /// The marker is drawn as a single pixel and cannot be dragged. "Pixel" space is written as
        /// "#", and other space names pass through unchanged.
        /// </summary>
        private CogPointMarker VPPointToCogPoint(VPPoint point)
        {
            return new CogPointMarker
            {
                GraphicType = CogPointMarkerGraphicTypeConstants.Pixel,
                X = point.X,
                Y = point.Y,
                SelectedSpaceName = point.SpaceName == "Pixel" ? "#" : point.SpaceName,
                Interactive = true,
                GraphicDOFEnable = CogPointMarkerDOFConstants.None,
                Color = ((CogColorConstants)ArgbToBgr(point.Color)),
                SelectedColor = ((CogColorConstants)ArgbToBgr(point.Color)),
            };
        }

        /// <summary>
        /// Builds a bold 12-point label whose tip text repeats the text. Rotation goes from degrees
        /// back to radians, and the background colors come from BackColor.
        /// </summary>
        private CogGraphicLabel VPLabelToCogLabel(VPLabel vpLabel)
        {
            CogGraphicLabel cogLabel = new CogGraphicLabel
            {
                Text = vpLabel.Text
            };
            // The font family is taken from the label's default font, so only the size and style
            // change.
            cogLabel.Font = new System.Drawing.Font(cogLabel.Font.FontFamily.Name, 12, System.Drawing.FontStyle.Bold);
            cogLabel.GraphicDOFEnable = CogGraphicLabelDOFConstants.None;
            cogLabel.SelectedColor = CogColorConstants.Blue;
            cogLabel.TipText = vpLabel.Text;
            cogLabel.Interactive = true;
            cogLabel.X = vpLabel.X;
            cogLabel.Y = vpLabel.Y;
            // Degrees to radians, for example 90 / 180 * Math.PI gives Math.PI / 2.
            cogLabel.Rotation = vpLabel.Rotation / 180 * Math.PI;
            cogLabel.SelectedSpaceName = vpLabel.SpaceName == "Pixel" ? "#" : vpLabel.SpaceName;
            cogLabel.Color = ((CogColorConstants)ArgbToBgr(vpLabel.Color));
            cogLabel.SelectedColor = ((CogColorConstants)ArgbToBgr(vpLabel.Color));
            cogLabel.BackgroundColor = ((CogColorConstants)ArgbToBgr(vpLabel.BackColor));
            cogLabel.SelectedBackgroundColor = ((CogColorConstants)ArgbToBgr(vpLabel.BackColor));
            return cogLabel;
        }

        /// <summary>
        /// Builds a non-draggable affine rectangle whose line widens to 5 screen pixels when
        /// selected. Rotation and skew are converted from degrees to radians, and "Pixel" becomes
        /// "#".
        /// </summary>
        private CogRectangleAffine VPRectAffineToCogRectAffine(VPRectAffine vpRectAffine)
        {
            return new CogRectangleAffine
            {
                GraphicDOFEnable = CogRectangleAffineDOFConstants.None,
                Interactive = true,
                SelectedLineWidthInScreenPixels = 5,
                CenterX = vpRectAffine.CenterX,
                CenterY = vpRectAffine.CenterY,
                SideXLength = vpRectAffine.Width,
                SideYLength = vpRectAffine.Height,
                Rotation = vpRectAffine.Rotation / 180 * Math.PI, 
                Skew = vpRectAffine.Skew / 180 * Math.PI,   
                SelectedSpaceName = vpRectAffine.SpaceName == "Pixel" ? "#" : vpRectAffine.SpaceName,
                Color = (CogColorConstants)ArgbToBgr(vpRectAffine.Color),
                SelectedColor = (CogColorConstants)ArgbToBgr(vpRectAffine.Color),
            };
        }

        /// <summary>
        /// Parses "#AARRGGBB" into an integer laid out as 0xBBGGRR, the inverse of BgrToArgb. For
        /// example, "#FF102030" gives 0x302010.
        /// </summary>
        private int ArgbToBgr(string argb)
        {
            // Null, empty, a missing '#' or a length other than nine characters throws. A non-hex
            // digit makes int.Parse throw a FormatException.
            if (string.IsNullOrEmpty(argb) || argb[0] != '#' || argb.Length != 9)
            {
                throw new ArgumentException("Invalid color format. Expected format is #AARRGGBB.");
            }

            argb = argb.Substring(1);

            int a = int.Parse(argb.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            int r = int.Parse(argb.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            int g = int.Parse(argb.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            int b = int.Parse(argb.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

            // Alpha is only tested for zero; any non-zero alpha is dropped from the result.
            if (a > 0)
            {
                return (b << 16) | (g << 8) | r;
            }
            else
            {
                // A fully transparent color returns -1, which callers cast straight to
                // CogColorConstants.
                return -1;
            }
        }

        /// <summary>
        /// Gets the transform from the named space to "#" from the image. For "*", or when the
        /// lookup throws, a new CogTransform2DLinear is returned instead, so the result is never
        /// null.
        /// </summary>
        private ICogTransform2D GetTransformToPixel(ICogImage image, string from)
        {
            ICogTransform2D transform = null;
            try
            {
                // "*" is never looked up on the image and always gets the new linear transform.
                if(from != "*")
                {
                    transform = image.GetTransform("#", from);
                }
                else
                {
                    transform = new CogTransform2DLinear();
                }
            }
            catch
            {
                // Any failure falls back to the new linear transform. The shape is then copied and
                // tagged "#" without a lookup from the image.
                transform = new CogTransform2DLinear();
            }
            return transform;
        }

        /// <summary>
        /// Resolves "$" by walking up the parent chain until a space other than "$" is found. If no
        /// parent resolves it, "$" is returned.
        /// </summary>
        private string GetSpaceName(ICogShape shape)
        {
            if (!"$".Equals(shape.SelectedSpaceName))
            {
                return shape.SelectedSpaceName;
            }
            // A parent that is itself a shape is resolved through this overload.
            if (shape is ICogGraphicParentChild shapeParent && shapeParent.Parent is ICogShape parentShape)
            {
                return GetSpaceName(parentShape);
            }
            // A parent that is only a graphic is resolved through the ICogGraphic overload.
            if (shape is ICogGraphicParentChild shapeChild && shapeChild.Parent is ICogGraphic parentGraphic)
            {
                return GetSpaceName(parentGraphic);
            }
            return shape.SelectedSpaceName;
        }

        /// <summary>
        /// Same parent walk as the ICogShape overload, for parents that are not shapes. The two
        /// overloads can call each other while climbing a mixed chain.
        /// </summary>
        private string GetSpaceName(ICogGraphic shape)
        {
            if (!"$".Equals(shape.SelectedSpaceName))
            {
                return shape.SelectedSpaceName;
            }
            if (shape is ICogGraphicParentChild shapeParent && shapeParent.Parent is ICogShape parentShape)
            {
                return GetSpaceName(parentShape);
            }
            if (shape is ICogGraphicParentChild shapeChild && shapeChild.Parent is ICogGraphic parentGraphic)
            {
                return GetSpaceName(parentGraphic);
            }
            return shape.SelectedSpaceName;
        }
    }
}

/*
 * A search region around a point. X and Y are its centre and Width and Height its full extent, as
 * GetBoundingBox shows by subtracting half of each. It serializes all five values as attributes
 * and clones itself. It maps through a 2D transform by moving the centre and rescaling both sizes,
 * without keeping any rotation.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 点找区域
    /// </summary>
    public class VPPointRegion : VPGeometry
    {
        public VPPointRegion()
        {
            X = 0;
            Y = 0;
        }

        /// <summary>
        /// Width and Height are not set here and start at 0.
        /// </summary>
        public VPPointRegion(double x, double y)
        {
            X = x;
            Y = y;
        }

        public virtual double X { get; set; }
        public virtual double Y { get; set; }
        public virtual double Width { get; set; }
        public virtual double Height { get; set; }

        /// <summary>
        /// New instances start at Neighbour, but DoDeserialize falls back to Point when the
        /// attribute is missing.
        /// </summary>
        public PointRegionMode Mode { get; set; } = PointRegionMode.Neighbour;

        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";

        public const string SegMode = "Mode";

        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegX, X);
            xml.SetAttributeValue(SegY, Y);
            xml.SetAttributeValue(SegWidth, Width);
            xml.SetAttributeValue(SegHeight, Height);
            xml.SetAttributeValue(SegMode, Mode);
        }

        protected override void DoDeserialize(XElement xml)
        {
            X = xml.GetAttributeValue(SegX, 0.0);
            Y = xml.GetAttributeValue(SegY, 0.0);
            Width = xml.GetAttributeValue(SegWidth, 0.0);
            Height = xml.GetAttributeValue(SegHeight, 0.0);
            Mode = xml.GetAttributeValue(SegMode, PointRegionMode.Point);
        }

        public override string ToString()
        {
            return $"({X:F3},{Y:F3}),{Width:F3},{Height:F4}";
        }

        protected override VPGeometry DoClone()
        {
            return new VPPointRegion(X, Y) { Width = Width, Height = Height, Mode = this.Mode };
        }

        public VPPointRegion Transform(VPTransform transform)
        {
            transform.Transform(X, Y, out double x, out double y);
            // Each size becomes the length of its axis vector after the transform; for example, a
            // transform that scales x by 2 turns Width 10 into 20. A rotation only changes the
            // vector's direction, so the lengths are unaffected and the angle is dropped.
            double width = transform.Transform(new VPVector(Width, 0)).GetLength();
            double height = transform.Transform(new VPVector(0, Height)).GetLength();

            VPPointRegion region = this.Clone() as VPPointRegion;
            region.X = x;
            region.Y = y;
            region.Width = width;
            region.Height = height;
            return region;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return this.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            // Only the centre moves, to the rectangle's mapped centre; Width and Height keep their
            // previous values.
            transformFormPixel.Transform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2, out double x, out double y);
            X = x;
            Y = y;
        }

        public override VPRect GetBoundingBox()
        {
            // Example: centre (10, 10) with Width 4 and Height 6 gives a box starting at (8, 7) of
            // size 4 by 6.
            return new VPRect(X - Width / 2, Y - Height / 2, Width, Height);
        }

        public override bool CheckIsValid()
        {
            return !double.IsNaN(X) && !double.IsNaN(Y);
        }
    }
}

/*
 * An axis-aligned rectangle stored by its corner with the smallest X and Y plus its Width and
 * Height, serialized as four attributes. Mapping it through a 2D transform cannot keep it
 * axis-aligned. Transform therefore returns a VPRectAffine built from the mapped centre, the
 * mapped edge lengths and the angle of the mapped x direction. FitToRect goes the other way and
 * fills this rectangle from a pixel rectangle and its transform.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 矩形
    /// </summary>
    public class VPRect : VPGeometry
    {
        public VPRect()
        {
            X = 0;
            Y = 0;
            Width = 0;
            Height = 0;
        }

        public VPRect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public override string ToString()
        {
            return $"({X:F3},{Y:F3},{Width:F3},{Height:F3})";
        }

        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";
        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegX, X);
            xml.SetAttributeValue(SegY, Y);
            xml.SetAttributeValue(SegWidth, Width);
            xml.SetAttributeValue(SegHeight, Height);
        }

        protected override void DoDeserialize(XElement xml)
        {
            X = xml.GetAttributeValue(SegX, 0d);
            Y = xml.GetAttributeValue(SegY, 0d);
            Width = xml.GetAttributeValue(SegWidth, 0d);
            Height = xml.GetAttributeValue(SegHeight, 0d);
        }

        protected override VPGeometry DoClone()
        {
            return new VPRect(X, Y, Width, Height);
        }

        public VPRectAffine Transform(VPTransform transform)
        {
            // Example with a transform that scales by 2: the rectangle (0, 0, 4, 2) has centre (2,
            // 1), which maps to (4, 2), with width 8, height 4 and angle 0. Color, SelectedColor
            // and SpaceName carry over, and the result's Skew is 0.
            transform.Transform(X + Width * 0.5, Y + Height * 0.5, out double x, out double y);
            return new VPRectAffine(x, y,
                transform.Transform(new VPVector(Width, 0)).GetLength(),
                transform.Transform(new VPVector(0, Height)).GetLength(),
                transform.Transform(new VPVector(0)).Rotation)
            { Color = this.Color, SelectedColor = this.SelectedColor, SpaceName = this.SpaceName };
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return this.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            double centerX = rect.X + rect.Width / 2;
            double centerY = rect.Y + rect.Height / 2;

            transformFormPixel.Transform(centerX, centerY, out double x, out double y);
            // Sizes are the lengths of the mapped edge vectors, and X and Y are set back from the
            // mapped centre by half of each. Any rotation in the transform is therefore dropped
            // and the result stays axis-aligned.
            Width = transformFormPixel.Transform(new VPVector(rect.Width, 0)).GetLength();
            Height = transformFormPixel.Transform(new VPVector(0, rect.Height)).GetLength();
            X = x - Width / 2;
            Y = y - Height / 2;
        }

        public override VPRect GetBoundingBox()
        {
            return new VPRect(X, Y, Width, Height);
        }

        public override bool CheckIsValid()
        {
            return !double.IsNaN(X) && !double.IsNaN(Y) && !double.IsNaN(Width) && !double.IsNaN(Height);
        }
    }
}

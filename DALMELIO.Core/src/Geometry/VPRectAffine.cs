/*
 * A rotated and skewed rectangle, i.e. a parallelogram, stored by its centre, width, height,
 * rotation angle in degrees and skew angle, with a flag for showing an arrow. Transform maps the
 * centre as a point and the width and height edges as direction vectors, then reads new lengths
 * and angles from them. FitToRect builds the same values from a pixel rectangle and its transform.
 * GetBoundingBox turns the shape into an axis-aligned VPRect.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using System;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Core.Geometry
{
    public class VPRectAffine : VPGeometry
    {
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";
        public const string SegRotation = "Rotation";
        public const string SegSkew = "Skew";
        public const string SegIsShowArrow = "IsShowArrow";

        public VPRectAffine()
        {
            CenterX = 0;
            CenterY = 0;
            Width = 0;
            Height = 0;
            Rotation = 0;
            Skew = 0;
        }

        /// <summary>
        /// Skew defaults to 0, which gives a plain rotated rectangle.
        /// </summary>
        public VPRectAffine(double centerX, double centerY, double width, double height, double rotation, double skew = 0)
        {
            CenterX = centerX;
            CenterY = centerY;
            Width = width;
            Height = height;
            Rotation = rotation;
            Skew = skew;
        }

        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        //旋转角度
        public double Rotation { get; set; }

        //平行四边形低边与旋转方向的偏移角度，往逆时针方向扭曲角度为正
        //扭曲方向为：绕高边逆时针方向
        public double Skew { get; set; }

        public bool IsShowArrow { get; set; }

        public override string ToString()
        {
            return $"({CenterX:F3},{CenterY:F3}),{Width:F3},{Height:F3},{Rotation:F3},{Skew:F3}";
        }

        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegCenterX, CenterX);
            xml.SetAttributeValue(SegCenterY, CenterY);
            xml.SetAttributeValue(SegWidth, Width);
            xml.SetAttributeValue(SegHeight, Height);
            xml.SetAttributeValue(SegRotation, Rotation);
            xml.SetAttributeValue(SegSkew, Skew);
            xml.SetAttributeValue(SegIsShowArrow, IsShowArrow);
        }

        protected override void DoDeserialize(XElement xml)
        {
            CenterX = xml.GetAttributeValue(SegCenterX, 0.0);
            CenterY = xml.GetAttributeValue(SegCenterY, 0.0);
            Width = xml.GetAttributeValue(SegWidth, 0.0);
            Height = xml.GetAttributeValue(SegHeight, 0.0);
            Rotation = xml.GetAttributeValue(SegRotation, 0.0);
            Skew = xml.GetAttributeValue(SegSkew, 0.0);
            this.IsShowArrow = xml.GetAttributeValue(SegIsShowArrow, false);
        }

        protected override VPGeometry DoClone()
        {
            return new VPRectAffine(CenterX, CenterY, Width, Height, Rotation, Skew) { IsShowArrow = this.IsShowArrow };
        }

        public VPRectAffine Transform(VPTransform transform)
        {
            transform.Transform(CenterX, CenterY, out double x, out double y);
            VPRectAffine rect = this.Clone() as VPRectAffine;
            rect.CenterX = x;
            rect.CenterY = y;
            // Each size is the length of its edge direction after the transform, times the
            // absolute size; the height edge points at Rotation + Skew + 90 degrees. Example:
            // Rotation 0, Skew 0 and a transform scaling x by 2 and y by 3 give Width × 2 and
            // Height × 3.
            rect.Width = transform.Transform(new VPVector(Rotation)).GetLength() * Math.Abs(Width);
            rect.Height = transform.Transform(new VPVector(Rotation + Skew + 90)).GetLength() * Math.Abs(Height);
            rect.Rotation = transform.Transform(new VPVector(Rotation)).Rotation;
            // rect.Skew still holds the cloned original here, so this is the same height direction
            // used above.
            double skew = transform.Transform(new VPVector(Rotation + rect.Skew + 90)).Rotation;
            // Skew is recovered relative to the new rotation. In the scaling example the height
            // edge still points at 90 degrees and the width edge at 0, so Skew stays 0.
            rect.Skew = skew - 90 - rect.Rotation;
            return rect;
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
            // The lengths of the mapped edge vectors become the sizes, so the transform's scale is
            // applied.
            Width = transformFormPixel.Transform(new VPVector(rect.Width, 0)).GetLength();
            Height = transformFormPixel.Transform(new VPVector(0, rect.Height)).GetLength();
            CenterX = x;
            CenterY = y;
            // Rotation is the angle of the mapped x axis, and Skew is how far the mapped y axis
            // turns away from square to it. For a pure 30-degree rotation the axes land at 30 and
            // 120 degrees, giving Rotation 30 and Skew 120 - 90 - 30 = 0.
            Rotation = transformFormPixel.Transform(new VPVector(1, 0)).Rotation;
            double skew = transformFormPixel.Transform(new VPVector(0, 1)).Rotation - 90;
            Skew = skew - Rotation;
        }

        public override VPRect GetBoundingBox()
        {
            // Only Rotation is applied to the corners; Skew is not taken into account.
            double rad = Rotation * Math.PI / 180;
            var points = new (double x, double y)[]
            {
                    (-Width / 2,-Height / 2),
                    (Width / 2,-Height / 2),
                    (Width / 2,Height / 2),
                    (-Width / 2,Height / 2),
            };
            double[] x = new double[4];
            double[] y = new double[4];
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            for (int i = 0; i < 4; i++)
            {
                // Rotates each corner about the centre. Example: Width 4, Height 2 and Rotation 90
                // move the corners to (±1, ±2) around the centre, so the box is 2 wide and 4 high.
                x[i] = CenterX + points[i].x * Math.Cos(rad) - points[i].y * Math.Sin(rad);
                y[i] = CenterY + points[i].x * Math.Sin(rad) + points[i].y * Math.Cos(rad);

                minX = Math.Min(minX, x[i]);
                maxX = Math.Max(maxX, x[i]);
                minY = Math.Min(minY, y[i]);
                maxY = Math.Max(maxY, y[i]);
            }
            return new VPRect(minX, minY, maxX - minX, maxY - minY);
        }

        public override bool CheckIsValid()
        {
            return !double.IsNaN(CenterX) && !double.IsNaN(CenterY) && !double.IsNaN(Width) && !double.IsNaN(Height)
                && !double.IsNaN(Rotation) && !double.IsNaN(Skew);
        }
    }
}

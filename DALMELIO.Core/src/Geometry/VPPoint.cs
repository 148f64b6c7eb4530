/*
 * A 2D point geometry with a display mode that supports XML round-tripping, cloning, mapping
 * through a 2D transform, fitting to a rectangle's centre and validity checks. X, Y and Mode are
 * written as attributes and read back with 0 and Cross as the fallbacks. Transform and FitToRect
 * both push coordinates through VPTransform.Transform. Transform returns a new point, while
 * FitToRect overwrites this one.
 */
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 点 
    /// </summary>
    public class VPPoint : VPGeometry
    {
        public VPPoint()
        {
            X = 0;
            Y = 0;
        }

        public VPPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public virtual double X { get; set; }
        public virtual double Y { get; set; }

        public DALMELIO.Core.Geometry.PointMode Mode { get; set; }
        public const string SegMode = "Mode";
        public const string SegX = "X";
        public const string SegY = "Y";

        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegX, X);
            xml.SetAttributeValue(SegY, Y);
            xml.SetAttributeValue(SegMode, Mode);
        }

        protected override void DoDeserialize(XElement xml)
        {
            X = xml.GetAttributeValue(SegX, 0d);
            Y = xml.GetAttributeValue(SegY, 0d);
            Mode = xml.GetAttributeValue(SegMode, DALMELIO.Core.Geometry.PointMode.Cross);
        }

        public override string ToString()
        {
            return $"({X:F3},{Y:F3})";
        }

        protected override VPGeometry DoClone()
        {
            // Only X and Y are copied here and Mode stays at its default, which is why Transform
            // sets Mode afterwards.
            return new VPPoint(X, Y);
        }

        public VPPoint Transform(VPTransform transform)
        {
            VPPoint pointR = Clone() as VPPoint;
            double x, y;
            transform.Transform(X, Y, out x, out y);
            pointR.X = x;
            pointR.Y = y;
            pointR.Mode = this.Mode;
            return pointR;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return this.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            // Takes the centre of the rectangle and maps it through the transform; for example,
            // rect (10, 20, 4, 6) gives (12, 23). The rectangle's size is not used.
            transformFormPixel.Transform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2, out double x, out double y);
            X = x;
            Y = y;
        }

        public override VPRect GetBoundingBox()
        {
            return new VPRect(X, Y, 0, 0);
        }

        public override bool CheckIsValid()
        {
            return !double.IsNaN(X) && !double.IsNaN(Y);
        }
    }
}

/*
 * An elliptical arc with caliper settings attached: a count, a rectangle width and height, and an
 * inside-out flag. The elliptical arc base handles the geometry, and each override calls the base
 * before adding the caliper part. Transform copies every mapped ellipse field onto a clone and
 * maps the rectangle sizes as vector lengths. The circular caliper arc converts itself into this
 * class for affine transforms, so changes here affect both.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 椭圆弧形卡尺几何图形
    /// </summary>
    public class VPCaliperEllipticalArc : VPEllipticalArc
    {
        /// <summary>
        /// These attribute names are the same strings the circular caliper arc uses, so both
        /// classes write the same keys.
        /// </summary>
        public const string SegCount = "Count";
        public const string SegRectWidth = "RectWidth";
        public const string SegRectHeight = "RectHeight";
        public const string SegIsInsideOut = "IsInsideOut";

        #region Properties

        /// <summary>
        /// 卡尺数量
        /// </summary>
        public int Count { get; set; } = 3;

        /// <summary>
        /// 是否采用从内部向外部的投影算法
        /// </summary>
        public bool IsInsideOut { get; set; } = true;
        #endregion

        #region Constructors
        public VPCaliperEllipticalArc()
        {
        }

        public VPCaliperEllipticalArc(double centerX, double centerY, double majorAxis, double minorAxis, double rotation, double startAngle, double angleSpan,
            int count, double rectWidth, double rectHeight, bool isInsideOut)
            : base(centerX, centerY, majorAxis, minorAxis, rotation, startAngle, angleSpan)
        {
            Count = count;
            RectWidth = rectWidth;
            RectHeight = rectHeight;
            IsInsideOut = isInsideOut;
        }
        #endregion

        #region IVpCaliperGeometry
        public double RectWidth { get; set; }
        public double RectHeight { get; set; }
        #endregion

        #region Object Overrides

        public override string ToString()
        {
            // Only the ellipse geometry is printed; the caliper fields are left out.
            return string.Format("({0:F3},{1:F3}),{2:F3},{3:F3},{4:F3},{5:F3},{6:F3}", CenterX, CenterY, MajorAxis, MinorAxis, Rotation, StartAngle, AngleSpan);
        }

        #endregion

        #region - Protected Methods -

        protected override void DoSerialize(ref XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegCount, Count);
            xml.SetAttributeValue(SegRectWidth, RectWidth);
            xml.SetAttributeValue(SegRectHeight, RectHeight);
            xml.SetAttributeValue(SegIsInsideOut, IsInsideOut);
        }

        /// <summary>
        /// A missing Count attribute gives the default of 3.
        /// </summary>
        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            Count = XmlHelper.GetAttributeValue<Int32>(xml, SegCount, 3);
            // A missing rectangle size reads as 0, and a missing IsInsideOut reads as true.
            RectWidth = XmlHelper.GetAttributeValue<Double>(xml, SegRectWidth, 0);
            RectHeight = XmlHelper.GetAttributeValue<Double>(xml, SegRectHeight, 0);
            IsInsideOut = XmlHelper.GetAttributeValue<bool>(xml, SegIsInsideOut, true);
        }

        protected override VPGeometry DoClone()
        {
            return new VPCaliperEllipticalArc(CenterX, CenterY, MajorAxis, MinorAxis, Rotation, StartAngle, AngleSpan, Count, RectWidth, RectHeight, IsInsideOut);
        }
        #endregion

        public VPCaliperEllipticalArc Transform(VPTransform transform)
        {
            // The base maps the center, both axes, the rotation and the angles. Each of these is
            // copied by hand onto a clone, so the result stays this caliper type with its caliper
            // fields.
            var boud = base.Transform(transform);
            var clone = this.Clone() as VPCaliperEllipticalArc;
            clone.CenterX = boud.CenterX;
            clone.CenterY = boud.CenterY;
            clone.MajorAxis = boud.MajorAxis;
            clone.MinorAxis = boud.MinorAxis;
            clone.Rotation = boud.Rotation;
            clone.StartAngle = boud.StartAngle;
            clone.AngleSpan = boud.AngleSpan;
            clone.Count = this.Count;
            // Sizes are mapped as vector lengths. A transform that scales x by 3 and y by 1 turns
            // RectWidth 4 into 12 and leaves RectHeight 5 at 5.
            clone.RectWidth = transform.Transform(new VPVector(this.RectWidth, 0)).GetLength();
            clone.RectHeight = transform.Transform(new VPVector(0, this.RectHeight)).GetLength();
            return clone;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            // An ellipse already covers any affine mapping, so the affine path is the same as
            // Transform.
            return Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            base.FitToRect(rect, transformFormPixel);
            // Fitting works the same way as in the other calipers. A rect 200 wide with Count 4
            // gives 200 / 4 / 2 = 25 pixels before the length is converted.
            RectWidth = transformFormPixel.Transform(new VPVector(rect.Width / Count / 2, 0)).GetLength();
            RectHeight = transformFormPixel.Transform(new VPVector(0, rect.Height)).GetLength();
        }

        public override bool CheckIsValid()
        {
            // For the rectangle sizes only NaN fails; the ellipse checks come from the base.
            return !double.IsNaN(RectWidth) && !double.IsNaN(RectHeight) && base.CheckIsValid();
        }
    }
}

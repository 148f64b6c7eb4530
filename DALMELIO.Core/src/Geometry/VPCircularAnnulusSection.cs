/*
 * A section of a circular ring, described as an arc plus RadialScale, a radius ratio. The base
 * class handles the arc. This class only adds RadialScale to the string form, the XML attributes,
 * cloning and the validity check. Transform passes RadialScale through unchanged.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 圆环截面形 几何图形，可用于工具圆子，不可用于图像分割
    /// </summary>
    public class VPCircularAnnulusSection : VPCircularArc
    {
        public const string SegRadialScale = "RadialScale";

        #region - Constructors -

        public VPCircularAnnulusSection()
        {
            // 0.5 is also the value used when the XML attribute is missing.
            RadialScale = 0.5;
        }

        public VPCircularAnnulusSection(double centerX, double centerY,
            double radius, double startAngle, double angleSpan, double radialScale)
            : base(centerX, centerY, radius, startAngle, angleSpan)
        {
            RadialScale = radialScale;
        }
        #endregion

        /// <summary>
        /// 半径比，0-1开闭区间
        /// </summary>
        public double RadialScale { get; set; }

        #region Object Overrides

        public override string ToString()
        {
            return string.Format("({0:F3},{1:F3}),{2:F3},{3:F3},{4:F3},{5:F3}", CenterX, CenterY, Radius, StartAngle, AngleSpan, RadialScale);
        }
        #endregion

        #region - Protected Methods -

        protected override void DoSerialize(ref XElement xml)
        {
            // The base center, radius and angles are written first, then RadialScale.
            base.DoSerialize(ref xml);
            xml.SetAttributeValue(SegRadialScale, RadialScale);
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            RadialScale = XmlHelper.GetAttributeValue<double>(xml, SegRadialScale, 0.5);
        }

        protected override VPGeometry DoClone()
        {
            return new VPCircularAnnulusSection(CenterX, CenterY, Radius, StartAngle, AngleSpan, RadialScale);
        }
        #endregion

        public VPCircularAnnulusSection Transform(VPTransform transform)
        {
            var boud = base.Transform(transform);
            // RadialScale is a ratio, so it is kept as it is, while the center, radius and angles
            // come from the mapped arc. The result is built new rather than cloned.
            return new VPCircularAnnulusSection(boud.CenterX, boud.CenterY, boud.Radius, boud.StartAngle, boud.AngleSpan, RadialScale);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            // Fitting is left entirely to the arc, so RadialScale keeps its current value.
            base.FitToRect(rect, transformFormPixel);
        }

        public override bool CheckIsValid()
        {
            // A NaN RadialScale fails; the arc and circle checks follow in the base.
            return !double.IsNaN(RadialScale) && base.CheckIsValid();
        }
    }
}

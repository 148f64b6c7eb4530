/*
 * Describes a circular arc by adding start angle and angle span RefItems to RefCircle's centre and
 * radius. Each override calls the RefCircle version first, so the circle items are created,
 * written or read before the two angle items. DoToGeometry resolves all five values into a
 * VPCircularArc. The caliper and annulus classes derive from this one and append their own items
 * in turn.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefCircularArc : RefCircle
    {
        public const string SegStartAngle = "StartAngle";
        public const string SegAngleSpan = "AngleSpan";
        public RefItem<double> StartAngle { get; private set; }
        public RefItem<double> AngleSpan { get; private set; }

        public RefCircularArc(IReferencable referencable) : base(referencable)
        {
        }

        protected override void CreateRefItem()
        {
            base.CreateRefItem();
            StartAngle = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            // A new arc starts at 0 and spans 90.
            StartAngle.CustomValue = 0.0;
            AngleSpan = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            AngleSpan.CustomValue = 90.0;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.Add(new XElement(SegStartAngle, StartAngle.Serialize()));
            xml.Add(new XElement(SegAngleSpan, AngleSpan.Serialize()));
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // Both angle children must be present. Compatible types are reassigned after loading
            // because the XML holds none, and the lists match those CreateRefItem gives new items.
            StartAngle = Referencable.CreateRefItem(xml.Element(SegStartAngle).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            AngleSpan = Referencable.CreateRefItem(xml.Element(SegAngleSpan).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            StartAngle.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            AngleSpan.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
        }

        protected override VPGeometry DoToGeometry()
        {
            double centerX = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterX));
            double centerY = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterY));
            double r = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Radius));
            // Angles are passed through as resolved, with no normalisation here, so a span of 450
            // reaches VPCircularArc unchanged.
            double startAngle = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(StartAngle));
            double angleSpan = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(AngleSpan));
            return new VPCircularArc(centerX, centerY, r, startAngle, angleSpan);
        }

        public override bool IsValid()
        {
            // The circle checks run first, and any failing item ends the evaluation.
            return base.IsValid() && Referencable.ValidateRefItem(StartAngle) && Referencable.ValidateRefItem(AngleSpan);
        }
    }
}

/*
 * Describes a sector of a ring. It extends RefCircularArc's centre, radius and angles with a
 * radial scale RefItem and turns them all into a VPCircularAnnulusSection. Defaults or XML build
 * the items, the base class handles its own items first in every override, and DoToGeometry
 * resolves each value.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefCircularAnnulusSection : RefCircularArc
    {
        public const string SegRadialScale = "RadialScale";
        public RefItem<double> RadialScale { get; private set; }
        public RefCircularAnnulusSection(IReferencable referencable) : base(referencable)
        {
        }

        protected override void CreateRefItem()
        {
            base.CreateRefItem();
            // A new section starts with a radial scale of 0.5.
            RadialScale = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            RadialScale.CustomValue = 0.5;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.Add(new XElement(SegRadialScale, RadialScale.Serialize()));
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // The compatible type list is passed straight to CreateRefItem instead of being
            // assigned to CompatibleTypes afterwards. The RadialScale child must exist, or the
            // chained Element call throws.
            RadialScale = Referencable.CreateRefItem(xml.Element(SegRadialScale).Element(RefItemBase.SegRefItem), new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) }) as RefItem<double>;
        }
        protected override VPGeometry DoToGeometry()
        {
            double centerX = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterX));
            double centerY = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterY));
            double r = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Radius));
            double startAngle = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(StartAngle));
            double angleSpan = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(AngleSpan));
            double radialScale = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(RadialScale));
            // Every value is resolved on its own through Referencable, the inherited ones
            // included, rather than being taken from the base class's geometry.
            return new VPCircularAnnulusSection(centerX, centerY, r, startAngle, angleSpan, radialScale);
        }

        public override bool IsValid()
        {
            return base.IsValid() && Referencable.ValidateRefItem(RadialScale);
        }
    }
}

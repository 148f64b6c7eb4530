/*
 * Describes a circle by three RefItems: centre X, centre Y and radius. Each can hold its own
 * number or refer to other data through Referencable. CreateRefItem builds them with defaults for
 * a new shape, DoDeserialize replaces them with items read from XML, DoSerialize writes each as a
 * named child element, and DoToGeometry resolves them into a VPCircle. RefCircularArc and the
 * classes built on it call these methods first, so the circle items lead their XML and their
 * validity checks.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefCircle : RefGeometryBase
    {
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegRadius = "Radius";

        public RefItem<double> CenterX { get; private set; }
        public RefItem<double> CenterY { get; private set; }
        public RefItem<double> Radius { get; private set; }

        public RefCircle(IReferencable referencable) : base(referencable)
        {
        }

        protected override void CreateRefItem()
        {
            // Sources of any of these numeric types may be bound, including ulong. A new circle
            // defaults to centre (50, 50) and radius 50, so it touches both axes.
            CenterX = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            CenterX.CustomValue = 50.0;
            CenterY = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            CenterY.CustomValue = 50.0;
            Radius = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Radius.CustomValue = 50.0;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            xml.Add(new XElement(SegCenterX, CenterX.Serialize()));
            xml.Add(new XElement(SegCenterY, CenterY.Serialize()));
            xml.Add(new XElement(SegRadius, Radius.Serialize()));
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement xml)
        {
            // Each child element must be present. xml.Element returns null for a missing name, and
            // the chained Element call then throws NullReferenceException.
            CenterX = Referencable.CreateRefItem(xml.Element(SegCenterX).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            CenterY = Referencable.CreateRefItem(xml.Element(SegCenterY).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            Radius = Referencable.CreateRefItem(xml.Element(SegRadius).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            // The same lists that CreateRefItem gives new items.
            CenterX.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            CenterY.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            Radius.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
        }
        protected override VPGeometry DoToGeometry()
        {
            double centerX = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterX));
            double centerY = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterY));
            double r = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Radius));
            return new VPCircle(centerX, centerY, r);
        }

        public override bool IsValid()
        {
            // All three items are checked with a short-circuit &&. Subclasses add their own checks
            // after calling this.
            return Referencable.ValidateRefItem(CenterX) && Referencable.ValidateRefItem(CenterY) && Referencable.ValidateRefItem(Radius);
        }
    } 
}

/*
 * Describes a coordinate frame. RefPointR contributes position X, Y and rotation, and this class
 * adds X and Y scale and a skew, each as a RefItem that may hold its own value or point at other
 * data. CreateRefItem sets defaults for a new frame, DoDeserialize rebuilds the items from XML,
 * DoSerialize writes them as named children after the base ones, and DoToGeometry resolves all six
 * values into a VPCoordinate. Every override calls the base version first.
 */
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefCoordinate : RefPointR
    {
        public const string SegScaleX = "ScaleX";
        public const string SegScaleY = "ScaleY";
        public const string SegSkew = "Skew";
        public RefItem<double> ScaleX { get; private set; }
        public RefItem<double> ScaleY { get; private set; }
        public RefItem<double> Skew { get; private set; }
        public RefCoordinate(IReferencable referencable) : base(referencable)
        {
        }

        protected override void CreateRefItem()
        {
            base.CreateRefItem();
            // A new frame starts with both scales at 1 and skew at 0.
            ScaleX = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong)  });
            ScaleX.CustomValue = 1.0;
            ScaleY = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong)  });
            ScaleY.CustomValue = 1.0;
            Skew = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Skew.CustomValue = 0.0;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.Add(new XElement(SegScaleX, ScaleX.Serialize()));
            xml.Add(new XElement(SegScaleY, ScaleY.Serialize()));
            xml.Add(new XElement(SegSkew, Skew.Serialize()));
        }

        protected override void DoDeserialize(System.Xml.Linq.XElement xml)
        {
            base.DoDeserialize(xml);
            // The three children must be present and hold RefItem<double>. Otherwise null is
            // stored, and the CompatibleTypes lines below throw NullReferenceException.
            ScaleX = Referencable.CreateRefItem(xml.Element(SegScaleX).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            ScaleY = Referencable.CreateRefItem(xml.Element(SegScaleY).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            Skew = Referencable.CreateRefItem(xml.Element(SegSkew).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            ScaleX.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            ScaleY.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            Skew.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
        }
        protected override VPGeometry DoToGeometry()
        {
            // X, Y and Rotation are inherited from RefPointR and are resolved here alongside the
            // added items.
            double x = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(X));
            double y = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Y));
            double rotation = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Rotation));
            double scaleX = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(ScaleX));
            double scaleY = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(ScaleY));
            double skew = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Skew));
            // VPCoordinate takes skew before the two scales, which differs from the order the
            // values are read in above. Swapping these arguments would silently mix skew and
            // scale.
            return new VPCoordinate(x, y, rotation, skew, scaleX, scaleY);
        }

        public override bool IsValid()
        {
            // The position and rotation checks from the base class run first.
            return base.IsValid() && Referencable.ValidateRefItem(ScaleX) && Referencable.ValidateRefItem(ScaleY) && Referencable.ValidateRefItem(Skew);
        }
    }
}

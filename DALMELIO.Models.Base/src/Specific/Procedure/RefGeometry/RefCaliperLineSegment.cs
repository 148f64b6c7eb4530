/*
 * Describes a caliper laid along a straight segment. Start and end points come from
 * RefLineSegment, and this class adds a rectangle count and a rectangle width and height. These
 * are RefItems that can hold their own values or point at other data, plus a mirror flag kept as a
 * plain bool. CreateRefItem gives a new object its defaults, DoDeserialize rebuilds the items from
 * XML, DoSerialize writes them out, and DoToGeometry resolves them into a VPCaliperLineSegment.
 * Each override runs the base version first, so the inherited endpoint items are handled before
 * the added ones.
 */
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefCaliperLineSegment : RefLineSegment
    {
        public const string SegCount = "Count";
        public const string SegRectWidth = "RectWidth";
        public const string SegRectHeight = "RectHeight";
        public const string SegCaliperMirror = "CaliperMirror";
        public RefItem<int> Count { get; private set; }
        public RefItem<double> RectWidth { get; private set; }
        public RefItem<double> RectHeight { get; private set; }
        /// <summary>
        /// This is not a RefItem, so it cannot be bound to referenced data. It is stored as an
        /// attribute on the geometry element rather than as a child element.
        /// </summary>
        public bool CaliperMirror { get; set; }
        public RefCaliperLineSegment(IReferencable referencable) : base(referencable)
        {
        }

        protected override void CreateRefItem()
        {
            base.CreateRefItem();
            // Count takes integer sources only. A new caliper defaults to 5 rectangles of 10 by
            // 80.
            Count = Referencable.CreateRefItem<int>(new List<System.Type>() { typeof(int), typeof(short), typeof(long), typeof(uint), typeof(ushort) });
            Count.CustomValue = 5;
            RectWidth = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) });
            RectWidth.CustomValue = 10.0;
            RectHeight = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) });
            RectHeight.CustomValue = 80.0;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.Add(new XElement(SegCount, Count.Serialize()));
            xml.Add(new XElement(SegRectWidth, RectWidth.Serialize()));
            xml.Add(new XElement(SegRectHeight, RectHeight.Serialize()));
            xml.SetAttributeValue(SegCaliperMirror, CaliperMirror);
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // Each named child must be present and hold a RefItem of the right generic type;
            // otherwise the result is null and the CompatibleTypes assignment throws. The type
            // lists are restored here because the XML does not carry them.
            Count = Referencable.CreateRefItem(xml.Element(SegCount).Element(RefItemBase.SegRefItem), null) as RefItem<int>;
            Count.CompatibleTypes = new List<System.Type> { typeof(int), typeof(short), typeof(long), typeof(uint), typeof(ushort) };
            RectWidth = Referencable.CreateRefItem(xml.Element(SegRectWidth).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            RectWidth.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) };
            RectHeight = Referencable.CreateRefItem(xml.Element(SegRectHeight).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            RectHeight.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) };
            // False is passed as the fallback, so XML written without the mirror attribute loads
            // unmirrored.
            CaliperMirror = XmlHelper.GetAttributeValue(xml, SegCaliperMirror, false);
        }
        protected override VPGeometry DoToGeometry()
        {
            double x1 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(StartX));
            double y1 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(StartY));
            double x2 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(EndX));
            double y2 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(EndY));
            // The value is truncated toward zero after conversion to double, so a resolved 7.8
            // yields 7 rectangles.
            int count = (int)Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Count));
            double width = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(RectWidth));
            double height = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(RectHeight));
            VPCaliperLineSegment caliper = new VPCaliperLineSegment(x1, y1, x2, y2, count, width, height);
            // This is set after construction because the VPCaliperLineSegment constructor takes no
            // mirror argument.
            caliper.CaliperMirror = CaliperMirror;
            return caliper;
        }

        public override bool IsValid()
        {
            // CaliperMirror has no check here because it is a plain flag rather than a reference.
            return base.IsValid() && Referencable.ValidateRefItem(Count)
                && Referencable.ValidateRefItem(RectWidth)
                && Referencable.ValidateRefItem(RectHeight);
        }
    }
}

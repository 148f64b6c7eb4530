/*
 * Describes a caliper laid along a circular arc as a set of editable parameters. It inherits
 * centre, radius, start angle and span from RefCircularArc and adds a rectangle count, a rectangle
 * width and height, and an inside-out flag. Each of these is a RefItem that either carries its own
 * value or points at other data through Referencable. CreateRefItem builds the items with defaults
 * for a new object, DoDeserialize rebuilds them from XML instead, DoSerialize writes them back,
 * and DoToGeometry resolves every item into a VPCaliperCircularArc. Each override calls the base
 * version first, so the inherited items are handled before the four added here.
 */
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefCaliperCircularArc : RefCircularArc
    {
        /// <summary>
        /// These are child element names in the XML. xml.Element returns the first match by name,
        /// so these names must not coincide with any name the base classes write.
        /// </summary>
        public const string SegCount = "Count";
        public const string SegRectWidth = "RectWidth";
        public const string SegRectHeight = "RectHeight";
        public const string SegIsInsideOut = "IsInsideOut";
        public RefItem<int> Count { get; private set; }
        public RefItem<double> RectWidth { get; private set; }
        public RefItem<double> RectHeight { get; private set; }
        public RefItem<bool> IsInsideOut { get; private set; }
        public RefCaliperCircularArc(IReferencable referencable) : base(referencable)
        {
        }

        protected override void CreateRefItem()
        {
            base.CreateRefItem();
            // Count accepts only integer source types, so float or double data cannot be bound to
            // it. A new caliper defaults to 5 rectangles, each 10 wide and 80 high, with
            // inside-out on.
            Count = Referencable.CreateRefItem<int>(new List<System.Type>() { typeof(int), typeof(short), typeof(long), typeof(uint), typeof(ushort) });
            Count.CustomValue = 5;
            RectWidth = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) });
            RectWidth.CustomValue = 10.0;
            RectHeight = Referencable.CreateRefItem<double>(new List<System.Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) });
            RectHeight.CustomValue = 80.0;
            IsInsideOut = Referencable.CreateRefItem<bool>(new List<System.Type>() {  typeof(bool ) });
            IsInsideOut.CustomValue = true;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.Add(new XElement(SegCount, Count.Serialize()));
            xml.Add(new XElement(SegRectWidth, RectWidth.Serialize()));
            xml.Add(new XElement(SegRectHeight, RectHeight.Serialize()));
            xml.Add(new XElement(SegIsInsideOut, IsInsideOut.Serialize()));
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // Each named child must exist and hold a RefItem of the matching generic type. A
            // missing element, or an as-cast that yields null, makes the following CompatibleTypes
            // assignment throw NullReferenceException. The XML carries no compatible types, so
            // they are reassigned here with the same lists CreateRefItem uses.
            Count = Referencable.CreateRefItem(xml.Element(SegCount).Element(RefItemBase.SegRefItem), null) as RefItem<int>;
            Count.CompatibleTypes = new List<System.Type> { typeof(int), typeof(short), typeof(long), typeof(uint), typeof(ushort) };
            RectWidth = Referencable.CreateRefItem(xml.Element(SegRectWidth).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            RectWidth.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) };
            RectHeight = Referencable.CreateRefItem(xml.Element(SegRectHeight).Element(RefItemBase.SegRefItem), null) as RefItem<double>;
            RectHeight.CompatibleTypes = new List<System.Type> { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort) };
            IsInsideOut = Referencable.CreateRefItem(xml.Element(SegIsInsideOut).Element(RefItemBase.SegRefItem), null) as RefItem<bool>;
            IsInsideOut.CompatibleTypes = new List<System.Type> { typeof(bool) };
        }
        protected override VPGeometry DoToGeometry()
        {
            double centerX = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterX));
            double centerY = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterY));
            double r = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Radius));
            double startAngle = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(StartAngle));
            double angleSpan = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(AngleSpan));
            // The value is resolved as a double and then truncated toward zero. A bound value of
            // 5.9 gives 5 rectangles, and -0.5 gives 0.
            int count=(int)Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Count));
            double width = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(RectWidth));
            double height = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(RectHeight));
            // The value is unboxed directly rather than converted, so the resolved value must be a
            // boxed bool. Any other type throws InvalidCastException.
            bool isInsideOut = (bool)Referencable.GetReferencedDataOrCustomValue(IsInsideOut);
            return new VPCaliperCircularArc(centerX, centerY, r, startAngle, angleSpan, count, width, height, isInsideOut);
        }

        public override bool IsValid()
        {
            // The && chain short-circuits, so the first invalid item stops the checks. The base
            // part covers centre, radius and both angles.
            return base.IsValid() && Referencable.ValidateRefItem(Count)
                && Referencable.ValidateRefItem(RectWidth)
                && Referencable.ValidateRefItem(RectHeight)
                && Referencable.ValidateRefItem(IsInsideOut);
        }
    }
}

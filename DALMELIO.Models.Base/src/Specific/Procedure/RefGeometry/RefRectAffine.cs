/*
 * Describes an affine rectangle whose center, size, rotation and skew are each a RefItem<double>.
 * Each item either references data or falls back to a custom value, resolved through the
 * IReferencable passed in. CreateRefItem sets up the six items with numeric compatible types and
 * defaults, and DoSerialize and DoDeserialize store each item in its own child element.
 * DoToGeometry resolves all six into a VPRectAffine, and IsValid asks the referencable to validate
 * every item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefRectAffine : RefGeometryBase
    {
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";
        public const string SegRotation = "Rotation";
        public const string SegSkew = "Skew";
        public const string SegIsShowArrow = "IsShowArrow";

        public RefRectAffine(IReferencable referencable)
            : base(referencable)
        {
        }

        /// <summary>
        /// Set by CreateRefItem or replaced by DoDeserialize; the private setters keep other code
        /// from swapping the items.
        /// </summary>
        public RefItem<double> CenterX { get; private set; }
        public RefItem<double> CenterY { get; private set; }
        public RefItem<double> Width { get; private set; }
        public RefItem<double> Height { get; private set; }
        public RefItem<double> Rotation { get; private set; }
        public RefItem<double> Skew { get; private set; }

        /// <summary>
        /// Copied onto the VPRectAffine built by DoToGeometry and stored as an XML attribute.
        /// </summary>
        public bool IsShowArrow { get; set; }

        /// <summary>
        /// Default rectangle: center (50, 50), width and height 100, rotation and skew 0. Each item
        /// accepts referenced values of type int, double, short, long, uint, float, ushort or
        /// ulong.
        /// </summary>
        protected override void CreateRefItem()
        {
            CenterX = Referencable.CreateRefItem<double>(new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            CenterX.CustomValue = 50d;
            CenterY = Referencable.CreateRefItem<double>(new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            CenterY.CustomValue = 50d;
            Width = Referencable.CreateRefItem<double>(new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Width.CustomValue = 100d;
            Height = Referencable.CreateRefItem<double>(new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Height.CustomValue = 100;
            Rotation = Referencable.CreateRefItem<double>(new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Rotation.CustomValue = 0;
            Skew = Referencable.CreateRefItem<double>(new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Skew.CustomValue = 0;
        }

        /// <summary>
        /// Each item's XML goes inside an element named after its field; IsShowArrow is an
        /// attribute on the root.
        /// </summary>
        protected override void DoSerialize(ref XElement xml)
        {
            xml.Add(new XElement(SegCenterX, CenterX.Serialize()));
            xml.Add(new XElement(SegCenterY, CenterY.Serialize()));
            xml.Add(new XElement(SegWidth, Width.Serialize()));
            xml.Add(new XElement(SegHeight, Height.Serialize()));
            xml.Add(new XElement(SegRotation, Rotation.Serialize()));
            xml.Add(new XElement(SegSkew, Skew.Serialize()));
            xml.SetAttributeValue(SegIsShowArrow, IsShowArrow);
        }

        /// <summary>
        /// Each field element must exist and hold a RefItem child that creates a
        /// RefItem&lt;double&gt;. A missing element throws, and any other item type becomes null
        /// through as and then fails when CompatibleTypes is set below.
        /// </summary>
        protected override void DoDeserialize(XElement xml)
        {
            CenterX = Referencable.CreateRefItem(xml.Element(SegCenterX).Element("RefItem"), null) as RefItem<double>;
            CenterY = Referencable.CreateRefItem(xml.Element(SegCenterY).Element("RefItem"), null) as RefItem<double>;
            Width = Referencable.CreateRefItem(xml.Element(SegWidth).Element("RefItem"), null) as RefItem<double>;
            Height = Referencable.CreateRefItem(xml.Element(SegHeight).Element("RefItem"), null) as RefItem<double>;
            Rotation = Referencable.CreateRefItem(xml.Element(SegRotation).Element("RefItem"), null) as RefItem<double>;
            Skew = Referencable.CreateRefItem(xml.Element(SegSkew).Element("RefItem"), null) as RefItem<double>;

            IsShowArrow = XmlHelper.GetAttributeValue<bool>(xml, SegIsShowArrow, false);

            // Reapplies the same eight numeric types as CreateRefItem, so loaded and newly created
            // items accept the same inputs; changing one list means changing both.
            CenterX.CompatibleTypes = new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            CenterY.CompatibleTypes = new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            Width.CompatibleTypes = new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            Height.CompatibleTypes = new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            Rotation.CompatibleTypes = new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            Skew.CompatibleTypes = new List<Type>() { typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
        }

        protected override VPGeometry DoToGeometry()
        {
            double x = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterX));
            double y = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(CenterY));
            double width = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Width));
            double height = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Height));
            double rotation = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Rotation));
            double skew = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Skew));

            return new VPRectAffine(x, y, width, height, rotation, skew) { IsShowArrow = this.IsShowArrow };
        }

        /// <summary>
        /// Checks the items in field order and stops at the first one that fails validation.
        /// </summary>
        public override bool IsValid()
        {
            return Referencable.ValidateRefItem(CenterX)
                && Referencable.ValidateRefItem(CenterY)
                && Referencable.ValidateRefItem(Width)
                && Referencable.ValidateRefItem(Height)
                && Referencable.ValidateRefItem(Rotation)
                && Referencable.ValidateRefItem(Skew);
        }
    }
}

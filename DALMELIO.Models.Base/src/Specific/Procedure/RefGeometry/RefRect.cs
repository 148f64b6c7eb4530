/*
 * Describes a rectangle through four RefItem<double> values (X, Y, Width, Height) resolved through
 * the IReferencable given to the constructor. CreateRefItem sets up new items with defaults and
 * the accepted numeric types. DoSerialize and DoDeserialize save and rebuild the items under named
 * XML elements. DoToGeometry resolves them into a VPRect, and IsValid checks all four items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    /// <summary>
    /// Rectangle with its X and Y position plus Width and Height. The defaults are 50, 50, 100,
    /// 100.
    /// </summary>
    public class RefRect : RefGeometryBase
    {

        /// <summary>
        /// Only SegWidth and SegHeight are used when saving and loading. X and Y are written and
        /// read as the literals "X" and "Y", which must stay equal to these constants.
        /// </summary>
        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";



        /// <summary>
        /// Does nothing itself. The four items are created by the CreateRefItem and DoDeserialize
        /// overrides.
        /// </summary>
        public RefRect(IReferencable referencable) : base(referencable)
        {

        }

        /// <summary>
        /// The private setters keep replacement of these items inside CreateRefItem and
        /// DoDeserialize.
        /// </summary>
        public RefItem<double> X { get; private set; }

        public RefItem<double> Y { get; private set; }

        public RefItem<double> Width { get; private set; }

        public RefItem<double> Height { get; private set; }

        /// <summary>
        /// Every item gets a separate new list of the same eight numeric types, so later edits to
        /// one item's CompatibleTypes leave the others untouched.
        /// </summary>
        protected override void CreateRefItem()
        {
            X = Referencable.CreateRefItem<double>(new List<Type>()
            {
                 typeof(int), typeof(double), typeof(short), typeof(long),
                   typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });

            X.CustomValue = 50.0;

            Y = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            Y.CustomValue = 50.0;


            Width = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            Width.CustomValue = 100.0;

            Height = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            Height.CustomValue = 100.0;
        }

        /// <summary>
        /// Uses the same four element names as RefPointRegion but writes no Mode. Each element
        /// wraps the item's own Serialize output, and DoDeserialize reads that back through a
        /// RefItem child.
        /// </summary>
        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            xml.Add(new XElement("X", X.Serialize()));
            xml.Add(new XElement("Y", Y.Serialize()));
            xml.Add(new XElement(SegWidth, Width.Serialize()));
            xml.Add(new XElement(SegHeight, Height.Serialize()));
        }

        /// <summary>
        /// Each element is required, and a stored item that is not RefItem&lt;double&gt; becomes
        /// null and throws in the assignments below.
        /// </summary>
        protected override void DoDeserialize(XElement xml)
        {
            // The factory gets null for the type list here. The numeric lists are assigned in the
            // steps after all four items exist.
            X = Referencable.CreateRefItem(xml.Element("X").Element("RefItem"), null) as RefItem<double>;

            Y = Referencable.CreateRefItem(xml.Element("Y").Element("RefItem"), null) as RefItem<double>;

            Width = Referencable.CreateRefItem(xml.Element(SegWidth).Element("RefItem"), null) as RefItem<double>;

            Height = Referencable.CreateRefItem(xml.Element(SegHeight).Element("RefItem"), null) as RefItem<double>;

            // The same lists that CreateRefItem gives new items.
            X.CompatibleTypes = new System.Collections.Generic.List<Type>()
                        {
                            typeof(int), typeof(double), typeof(short), typeof(long),
                              typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
                        };
            Y.CompatibleTypes = new System.Collections.Generic.List<Type>()
                        {
                            typeof(int), typeof(double), typeof(short), typeof(long),
                              typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
                        };

            Width.CompatibleTypes = new System.Collections.Generic.List<Type>()
                        {
                            typeof(int), typeof(double), typeof(short), typeof(long),
                              typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
                        };
            Height.CompatibleTypes = new System.Collections.Generic.List<Type>()
                        {
                            typeof(int), typeof(double), typeof(short), typeof(long),
                              typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
                        };
        }

        /// <summary>
        /// Values go to VPRect unchanged, so Width and Height are not checked for sign or zero.
        /// </summary>
        protected override VPGeometry DoToGeometry()
        {
            double x = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(X));
            double y = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Y));
            double w = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Width));
            double h = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Height));

            return new VPRect(x, y, w, h);
        }

        /// <summary>
        /// The checks stop at the first item that fails validation, so the remaining items are not
        /// checked.
        /// </summary>
        public override bool IsValid()
        {
            return Referencable.ValidateRefItem(X)
                        && Referencable.ValidateRefItem(Y)
                        && Referencable.ValidateRefItem(Width)
                        && Referencable.ValidateRefItem(Height);
        }
    }
}

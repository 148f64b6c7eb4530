/*
 * Describes a line segment through four RefItem<double> coordinates whose values are resolved
 * through the IReferencable passed to the constructor. CreateRefItem builds fresh items with their
 * defaults and accepted numeric types, and DoSerialize writes each item under its own named
 * element. DoDeserialize rebuilds all four from those elements and then restores the same type
 * lists. DoToGeometry turns the resolved values into a VPLineSegment, and IsValid asks the
 * IReferencable to check every item.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    /// <summary>
    /// Line segment from (StartX, StartY) to (EndX, EndY). The defaults are (50, 50) to (100, 100).
    /// </summary>
    public class RefLineSegment : RefGeometryBase
    {
        /// <summary>
        /// Only forwards to RefGeometryBase. The coordinate items are not created here but in the
        /// CreateRefItem and DoDeserialize overrides.
        /// </summary>
        public RefLineSegment(IReferencable referencable) : base(referencable)
        {

        }

        /// <summary>
        /// DoSerialize and DoDeserialize share these element names. Renaming one changes the saved
        /// format, and files written under the old name then fail to load because the name lookup
        /// returns null.
        /// </summary>
        public const string SegStartX = "StartX";
        public const string SegStartY = "StartY";
        public const string SegEndX = "EndX";
        public const string SegEndY = "EndY";

        /// <summary>
        /// The private setters mean the four items are replaced only by CreateRefItem and
        /// DoDeserialize, and each of those sets all four.
        /// </summary>
        public RefItem<double> StartX { get; private set; }

        public RefItem<double> StartY { get; private set; }

        public RefItem<double> EndX { get; private set; }

        public RefItem<double> EndY { get; private set; }

        /// <summary>
        /// Each coordinate accepts the same eight numeric source types, ulong included, and gets
        /// its own new list, so changing one item's CompatibleTypes does not affect the others.
        /// </summary>
        protected override void CreateRefItem()
        {
            StartX = Referencable.CreateRefItem<double>(new List<Type>()
            {
                 typeof(int), typeof(double), typeof(short), typeof(long),
                   typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });

            StartX.CustomValue = 50.0;

            StartY = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            StartY.CustomValue = 50.0;
            EndX = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            EndX.CustomValue = 100.0;
            EndY = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            EndY.CustomValue = 100.0;
        }

        /// <summary>
        /// Elements are found by name on load, not by position, so this order only decides how the
        /// XML reads. Each element holds the item's own Serialize output, which DoDeserialize reads
        /// back through its RefItem child.
        /// </summary>
        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            xml.Add(new XElement(SegStartX, StartX.Serialize()));
            xml.Add(new XElement(SegStartY, StartY.Serialize()));
            xml.Add(new XElement(SegEndX, EndX.Serialize()));
            xml.Add(new XElement(SegEndY, EndY.Serialize()));
        }

        /// <summary>
        /// Every coordinate element must be present, or the chained Element call throws.
        /// </summary>
        protected override void DoDeserialize(XElement xml)
        {
            // If a stored RefItem is not RefItem<double>, the "as" cast leaves the property null,
            // and the CompatibleTypes assignment below throws.
            StartX = Referencable.CreateRefItem(xml.Element(SegStartX).Element("RefItem"), null) as RefItem<double>;
            StartY = Referencable.CreateRefItem(xml.Element(SegStartY).Element("RefItem"), null) as RefItem<double>;
            EndX = Referencable.CreateRefItem(xml.Element(SegEndX).Element("RefItem"), null) as RefItem<double>;
            EndY = Referencable.CreateRefItem(xml.Element(SegEndY).Element("RefItem"), null) as RefItem<double>;

            // The same lists that CreateRefItem gives new items.
            StartX.CompatibleTypes = new System.Collections.Generic.List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            };
            StartY.CompatibleTypes = new System.Collections.Generic.List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            };

            EndX.CompatibleTypes = new System.Collections.Generic.List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            };
            EndY.CompatibleTypes = new System.Collections.Generic.List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            };
        }

        protected override VPGeometry DoToGeometry()
        {
            double x0 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(StartX));
            double y0 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(StartY));
            double x1 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(EndX));
            double y1 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(EndY));


            // The points go to VPLineSegment unchanged, so an equal start and end give a
            // zero-length segment without any check.
            return new VPLineSegment(x0, y0, x1, y1);
        }

        /// <summary>
        /// The checks stop at the first item that fails, so later items are not validated once one
        /// is invalid.
        /// </summary>
        public override bool IsValid()
        {
            return Referencable.ValidateRefItem(StartX)
                        && Referencable.ValidateRefItem(StartY)
                        && Referencable.ValidateRefItem(EndX)
                        && Referencable.ValidateRefItem(EndY);
        }
    }
}

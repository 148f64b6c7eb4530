/*
 * Describes a rectangular region of points made of four RefItem<double> values (X, Y, Width,
 * Height) resolved through the given IReferencable, plus a plain PointRegionMode that is not a
 * reference. CreateRefItem builds new items with defaults, and DoSerialize writes the four items
 * and the Mode. DoDeserialize rebuilds the items, restores their numeric type lists and reads Mode
 * back with a fallback. DoToGeometry resolves the items into a VPPointRegion carrying the Mode,
 * and IsValid checks only the four items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    /// <summary>
    /// Rectangular point region with a sampling Mode. Mode is saved as a child element, not as an
    /// attribute.
    /// </summary>
    public class RefPointRegion : RefGeometryBase
    {

        /// <summary>
        /// DoSerialize and DoDeserialize use the literals "X" and "Y" rather than SegX and SegY, so
        /// a rename must change both the constants and those literals.
        /// </summary>
        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";


        /// <summary>
        /// Used as the element name when saving, and as both the element name and the attribute
        /// name when loading.
        /// </summary>
        public const string SegMode = "Mode";
        /// <summary>
        /// Starts as Raster for a new region. DoDeserialize always assigns Mode, so this
        /// initializer never decides the value of a loaded region.
        /// </summary>
        public PointRegionMode Mode { get; set; } = PointRegionMode.Raster;

        public RefPointRegion(IReferencable referencable) : base(referencable)
        {

        }

        public RefItem<double> X { get; private set; }

        public RefItem<double> Y { get; private set; }

        public RefItem<double> Width { get; private set; }

        public RefItem<double> Height { get; private set; }

        /// <summary>
        /// All four items default to 50, so a new region is 50 by 50 at (50, 50), unlike RefRect's
        /// 100 by 100. Each item gets its own list of the eight numeric types.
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
            Width.CustomValue = 50.0;

            Height = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            Height.CustomValue = 50.0;
        }

        /// <summary>
        /// The element order is X, Y, Width, Height, Mode. Loading looks each one up by name, so
        /// the order carries no meaning.
        /// </summary>
        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            xml.Add(new XElement("X", X.Serialize()));
            xml.Add(new XElement("Y", Y.Serialize()));
            xml.Add(new XElement(SegWidth, Width.Serialize()));
            xml.Add(new XElement(SegHeight, Height.Serialize()));
            // Mode is written as its enum name text, which DoDeserialize parses back with
            // Enum.TryParse.
            xml.Add(new XElement(SegMode, Mode));
        }

        /// <summary>
        /// A stored item that is not RefItem&lt;double&gt; becomes null through the "as" cast and
        /// throws at its CompatibleTypes assignment below.
        /// </summary>
        protected override void DoDeserialize(XElement xml)
        {
            X = Referencable.CreateRefItem(xml.Element("X").Element("RefItem"), null) as RefItem<double>;

            Y = Referencable.CreateRefItem(xml.Element("Y").Element("RefItem"), null) as RefItem<double>;

            // Width and Height elements are required, or the chained Element call throws.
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

            // This Enum.TryParse overload is case-sensitive. Element text "Raster" yields Raster,
            // while "raster" fails and moves on to the attribute, and then to None.
            XElement xmlMode = xml.Element(SegMode);
            PointRegionMode mode;
            // The child element is tried first. If it is missing or unparsable, a Mode attribute
            // is read, and otherwise Mode falls back to None rather than the Raster default.
            Mode = xmlMode != null && Enum.TryParse(xmlMode.Value, out mode)
                ? mode
                : xml.GetAttributeValue(SegMode, PointRegionMode.None);
        }

        protected override VPGeometry DoToGeometry()
        {
            // A referenced value that cannot be converted to double throws here. A null value
            // becomes 0.
            double x = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(X));
            double y = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Y));
            double w = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Width));
            double h = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Height));

            // Width, Height and Mode are set through the initializer after VPPointRegion is built
            // from x and y. None of them is range-checked here.
            return new VPPointRegion(x, y) { Width = w, Height = h, Mode = Mode };
        }

        /// <summary>
        /// Mode is not part of validation, and the checks stop at the first invalid item.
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

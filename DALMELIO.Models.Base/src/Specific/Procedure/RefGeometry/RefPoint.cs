/*
 * Models a point whose X and Y are reference items that accept several numeric types, and turns
 * them into a VPPoint. New points get both items from CreateRefItem. Reloaded points rebuild them
 * from the X and Y child elements and then reset their compatible types. The class is also the
 * base of the rotated point, which chains to each of these methods.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefPoint : RefGeometryBase
    {
        public RefPoint(IReferencable referencable) : base(referencable)
        {

        }

        public const string SegX = "X";
        public const string SegY = "Y";

        public RefItem<double> X { get; private set; }

        public RefItem<double> Y { get; private set; }

        protected override void CreateRefItem()
        {
            X = Referencable.CreateRefItem<double>(new List<Type>()
            {
                 typeof(int), typeof(double), typeof(short), typeof(long),
                   typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });

            // When both items resolve to their custom values, a new point becomes (50, 50).
            X.CustomValue = 50.0;

            Y = Referencable.CreateRefItem<double>(new List<Type>()
            {
                typeof(int), typeof(double), typeof(short), typeof(long),
                  typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });
            Y.CustomValue = 50.0;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            // The element names X and Y written here are the ones DoDeserialize looks up, and a
            // subclass appends its own children after them.
            xml.Add(new XElement("X", X.Serialize()));
            xml.Add(new XElement("Y", Y.Serialize()));
        }

        protected override void DoDeserialize(XElement xml)
        {
            X = Referencable.CreateRefItem(xml.Element("X").Element("RefItem"), null) as RefItem<double>;

            Y = Referencable.CreateRefItem(xml.Element("Y").Element("RefItem"), null) as RefItem<double>;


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
        }

        protected override VPGeometry DoToGeometry()
        {
            double x = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(X));
            double y = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Y));

            return new VPPoint(x, y);
        }

        public override bool IsValid()
        {


            return Referencable.ValidateRefItem(X)
                        && Referencable.ValidateRefItem(Y);
        }
    }


}

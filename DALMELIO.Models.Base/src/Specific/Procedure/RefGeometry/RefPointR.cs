/*
 * Extends the point with a rotation item and builds a VPPointR from X, Y and that rotation. Every
 * override calls the point version first, so X and Y are created, written, read and validated
 * before Rotation. In the stored XML, the R element follows X and Y.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Models.Base.Specific.Procedure.RefGeometry
{
    public class RefPointR : RefPoint
    {
        public RefPointR(IReferencable referencable) : base(referencable)
        {

        }

        public const string SegR = "R";


        public RefItem<double> Rotation { get; private set; }

        protected override void CreateRefItem()
        {
            base.CreateRefItem();

            Rotation = Referencable.CreateRefItem<double>(new List<Type>()
            {
                 typeof(int), typeof(double), typeof(short), typeof(long),
                   typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
            });

            // A new rotated point starts unrotated, at the (50, 50) set by the point version.
            Rotation.CustomValue = 0;
        }

        protected override void DoSerialize(ref System.Xml.Linq.XElement xml)
        {
            base.DoSerialize(ref xml);
            xml.Add(new XElement("R", Rotation.Serialize()));
        }

        protected override void DoDeserialize(XElement xml)
        {
            base.DoDeserialize(xml);
            // Rotation is rebuilt from the RefItem inside the R child after the base reads X and
            // Y, then given the same numeric type list as a new item.
            Rotation = Referencable.CreateRefItem(xml.Element("R").Element("RefItem"), null) as RefItem<double>;

            Rotation.CompatibleTypes = new System.Collections.Generic.List<Type>()
                        {
                            typeof(int), typeof(double), typeof(short), typeof(long),
                              typeof(uint), typeof(float), typeof(ushort), typeof(ulong)
                        };
        }

        protected override VPGeometry DoToGeometry()
        {
            double x0 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(X));
            double y0 = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Y));
            double r = Convert.ToDouble(Referencable.GetReferencedDataOrCustomValue(Rotation));



            return new VPPointR(x0, y0, r);
        }

        public override bool IsValid()
        {


            // Rotation is checked only when X and Y pass, because && stops at the first failing
            // item.
            return base.IsValid()
                        && Referencable.ValidateRefItem(Rotation);
        }
    }
}

/*
 * An arrow is a position plus a direction angle, both kept by the base point class. Cloning
 * rebuilds it from X, Y and Rotation. Both transform methods map the position as a point and the
 * direction as a vector.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    public class VPArrow : VPPointR
    {
        #region - Constructors -

        public VPArrow()
        {
        }

        public VPArrow(double x, double y, double r)
            : base(x, y, r)
        {
        }
        #endregion

        #region - Protected Methods -

        protected override VPGeometry DoClone()
        {
            return new VPArrow(X, Y, Rotation);
        }
        #endregion

        public VPArrow Transform(VPTransform transform)
        {
            double newX, newY;
            transform.Transform(X, Y, out newX, out newY);

            var transformed = Clone() as VPArrow;
            transformed.X = newX;
            transformed.Y = newY;
            // The angle becomes a direction vector, is mapped, and is read back as an angle, so a
            // scale changes the position but not the direction.
            transformed.Rotation = transform.Transform(new VPVector(this.Rotation)).Rotation;

            return transformed;
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return Transform(transform);
        }
    }
}

/*
 * Represents a 3D plane as one point on it plus a normal vector, and supports XML round-tripping,
 * cloning and mapping through a 3D transform. DoSerialize nests each part's own Serialize() output
 * under a Point or Normal child. DoDeserialize reads each part back through the SegVPGeometry
 * child that this output is expected to carry. Transform maps the point and the normal separately
 * and puts both on a clone.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 3D 平面
    /// </summary>
    public class VPPlane3D : VPGeometry3D
    {
        public VPPlane3D()
        {
            Point = new VPPoint3D();
            Normal = new VPVector3D();
        }

        /// <summary>
        /// Assigns the given normal directly, while the point-and-normal constructor below clones
        /// both arguments; the point here is built from the three coordinates.
        /// </summary>
        public VPPlane3D(double x, double y, double z, VPVector3D normal)
        {
            Point = new VPPoint3D(x, y, z);
            Normal = normal;
        }

        public VPPlane3D(VPPoint3D point, VPVector3D normal)
        {
            Point = point.Clone() as VPPoint3D;
            Normal = normal.Clone() as VPVector3D;
        }

        public VPPoint3D Point { get; set; }
        public VPVector3D Normal { get; set; }

        public override string ToString()
        {
            return $"({Point.X:F3},{Point.Y:F3},{Point.Z:F3}),({Normal.X:F3},{Normal.Y:F3},{Normal.Z:F3})";
        }

        public const string SegPoint = "Point";
        public const string SegNormal = "Normal";
        protected override void DoSerialize(ref XElement xml)
        {
            xml.Add(new XElement(SegPoint, Point.Serialize()));
            xml.Add(new XElement(SegNormal, Normal.Serialize()));
        }

        protected override void DoDeserialize(XElement xml)
        {
            // Both children must be present: a missing Point or Normal element makes Element
            // return null, and the chained call then throws.
            var p = xml.Element(SegPoint).Element(SegVPGeometry);
            Point = new VPPoint3D();
            Point.Deserialize(p);

            var n = xml.Element(SegNormal).Element(SegVPGeometry);
            Normal = new VPVector3D();
            Normal.Deserialize(n);
        }

        protected override VPGeometry3D DoClone()
        {
            return new VPPlane3D(Point, Normal);
        }

        public VPPlane3D Transform(VPTransform3D transform)
        {
            // Fresh copies are handed to the transform, so this plane's own Point and Normal
            // objects are left as they were.
            VPPoint3D point = transform.Transform(new VPPoint3D(Point.X, Point.Y, Point.Z));
            VPVector3D normal = transform.Transform(new VPVector3D(Normal.X, Normal.Y, Normal.Z));

            VPPlane3D plan = Clone() as VPPlane3D;
            plan.Point = point;
            plan.Normal = normal;
            return plan;
        }
    }
}

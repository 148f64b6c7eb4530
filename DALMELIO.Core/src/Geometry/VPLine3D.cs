/*
 * A 3D line given by a point on it and a direction vector named Normal. The point and the vector
 * are full geometry objects of their own. In XML, each one's serialized form is nested under a
 * Point or Normal element, and reading rebuilds fresh objects from those elements. Cloning and
 * Transform give the new line its own copies, so later edits to one line do not reach another.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 3维空间的直线
    /// </summary>
    public class VPLine3D : VPGeometry3D
    {
        public const string SegPoint = "Point";
        public const string SegNormal = "Normal";

        #region - Constructor -

        public VPLine3D()
        {
            Point = new VPPoint3D();
            Normal = new VPVector3D();
        }

        public VPLine3D(double x, double y, double z, VPVector3D normal)
        {
            Point = new VPPoint3D(x, y, z);
            // This constructor keeps the given normal instance itself and builds the point new,
            // whereas the point-and-vector constructor copies both.
            Normal = normal;
        }

        public VPLine3D(VPPoint3D point, VPVector3D normal)
        {
            Point = point.Clone() as VPPoint3D;
            Normal = normal.Clone() as VPVector3D;
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// 直线经过的某一点
        /// </summary>
        public VPPoint3D Point { get; set; }

        /// <summary>
        /// 直线的法线向量
        /// </summary>
        public VPVector3D Normal { get; set; }
        #endregion

        #region - Object Overrides -

        public override string ToString()
        {
            return string.Format("({0:F3},{1:F3},{2:F3}),({3:F3},{4:F3},{5:F3})", Point.X, Point.Y, Point.Z, Normal.X, Normal.Y, Normal.Z);
        }
        #endregion

        #region - Protected Methods -

        protected override void DoSerialize(ref XElement xml)
        {
            // Each child is wrapped in its own named element so that the two serialized geometries
            // can be told apart when reading.
            xml.Add(new XElement(SegPoint, this.Point.Serialize()));
            xml.Add(new XElement(SegNormal, this.Normal.Serialize()));
        }

        protected override void DoDeserialize(XElement xml)
        {
            // Both named children must be present. Element returns null for a missing name, and
            // the chained call then throws a NullReferenceException.
            var pointXml = xml.Element(SegPoint).Element(SegVPGeometry);
            this.Point = new VPPoint3D();
            this.Point.Deserialize(pointXml);

            var normalXml = xml.Element(SegNormal).Element(SegVPGeometry);
            this.Normal = new VPVector3D();
            this.Normal.Deserialize(normalXml);
        }

        protected override VPGeometry3D DoClone()
        {
            // The constructor clones the point and the normal, so the copy shares no objects with
            // this line.
            VPLine3D line = new VPLine3D(this.Point, this.Normal);
            return line;
        }

        public VPLine3D Transform(VPTransform3D transform)
        {
            // Fresh copies are passed to the transform, so this line's own point and vector are
            // never handed over.
            var point = transform.Transform(new VPPoint3D(this.Point.X, this.Point.Y, this.Point.Z));
            var vertor = transform.Transform(new VPVector3D(this.Normal.X, this.Normal.Y, this.Normal.Z));
            var line = this.Clone() as VPLine3D;
            line.Point = point;
            line.Normal = vertor;
            return line;
        }
        #endregion
    }
}

/*
 * Holds the outcome of a pyramid calibration: an index, a mirror flag, a 3D transform and a list
 * of 3D intersection points. It stores them in a PyramidCalibrationResult child element beneath
 * the base result fields. The constructor sets the transform to identity and the list to empty,
 * and DoDeserialize reads into those existing objects.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public class PyramidCalibrationResult : VPToolResultOutputBase
    {
        private const string SegPyramidCalibrationResult = "PyramidCalibrationResult";
        private const string SegIndex = "Index";
        private const string SegMirror = "Mirror";
        private const string SegTransform3D = "Transform3D";
        private const string SegIntersectionPoints = "IntersectionPoints";
        private const string SegPoint = "Point";
        public PyramidCalibrationResult()
        {
            Index = 0;
            Mirror = false;
            Transform3D = DALMELIO.Core.Geometry.VPTransform3D.Identity;
            IntersectionPoints = new List<VPPoint3D>();
        }

        public int Index { get; set; }

        public bool Mirror { get; set; }

        public VPTransform3D Transform3D { get; set; }

        public List<VPPoint3D> IntersectionPoints { get; set; }

        protected override void DoDeserialize(XElement element)
        {
            base.DoDeserialize(element);
            var ele = element.Element(SegPyramidCalibrationResult);
            this.Index = XmlHelper.GetAttributeValue<int>(ele, SegIndex, 0);
            this.Mirror = XmlHelper.GetAttributeValue<bool>(ele, SegMirror, false);
            // Deserializes into the existing Transform3D object. The Transform3D element must
            // exist and contain a VPTransform3D child.
            this.Transform3D.Deserialize(ele.Element(SegTransform3D).Element("VPTransform3D"));
            // The list is cleared first, so loading replaces the points. A missing or empty
            // IntersectionPoints element leaves the list empty.
            this.IntersectionPoints.Clear();
            var points = ele.Element(SegIntersectionPoints);
            if (points != null && points.HasElements)
            {
                // Only children named Point are read, and each is expected to wrap a VPGeometry3D
                // element.
                foreach (var p in points.Elements(SegPoint))
                {
                    VPPoint3D point3D = new VPPoint3D();
                    point3D.Deserialize(p.Element("VPGeometry3D"));
                    this.IntersectionPoints.Add(point3D);
                }
            }
        }

        protected override void DoSerialize(XElement element)
        {
            base.DoSerialize(element);
            var ele = new XElement(SegPyramidCalibrationResult);
            ele.SetAttributeValue(SegIndex, this.Index);
            ele.SetAttributeValue(SegMirror, this.Mirror);
            // Each value is wrapped in a named element, under the same names DoDeserialize looks
            // for.
            ele.Add(new XElement(SegTransform3D, this.Transform3D.Serialize()));
            var points = new XElement(SegIntersectionPoints);
            foreach (var p in this.IntersectionPoints)
            {
                points.Add(new XElement(SegPoint, p.Serialize()));
            }
            ele.Add(points);
            element.Add(ele);
        }
    }
}

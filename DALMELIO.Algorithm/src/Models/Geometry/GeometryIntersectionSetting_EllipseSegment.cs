/*
 * Computes where a referenced line segment meets a referenced ellipse on an image and exposes the
 * number of points plus up to two points, with their coordinates, as outputs of the owning
 * algorithm. Active sets up the seven outputs. GetIntersection reads both references, converts
 * them into the image's space, runs the intersection tool in segment-ellipse mode and writes every
 * output by name. CreateResultRecord later draws the inputs kept by that run. The XML methods
 * store the segment reference after the ellipse data, and RemoveReference releases both
 * references.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using WelmeFen;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Algorithm.Wrapper.Record;
using System.Xml.Linq;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryIntersectionSetting_EllipseSegment : GeometryIntersectionSetting_EllipseWithSomething
    {
        public RefItem<VPLineSegment> RefSegment { get; set; }


        public bool ShowInputSegment { get; set; } = true;
        /// <summary>
        /// Holds the segment converted into the image's space by the last GetIntersection run.
        /// CreateResultRecord draws this value.
        /// </summary>
        public VPLineSegment segment;
        /// <summary>
        /// Element name around the segment reference in XML. DoSerialize and DoDeserialize must
        /// agree on it, or a saved segment reference will not load.
        /// </summary>
        private string segSegment = "Segment";

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var record = base.CreateResultRecord(image);
            var list = new List<VPGeometry> { };
            if (ShowInputEllipse)
            {
                list.Add(ellipse);
            }
            // Whether the segment is drawn depends only on this flag, which DoDeserialize loads
            // from the ShowInputSegment attribute.
            if (ShowInputSegment)
            {
                list.Add(segment);
            }
            if (list.Count > 0)
            {
                record.AddResultGraphic(list);
            }

            return record;
        }

        public GeometryIntersectionSetting_EllipseSegment(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
                   : base(atomAlgo, atomAlgoSetting)
        {
            this.RefSegment = _atomAlgoSetting.CreateRefItem<VPLineSegment>();
        }

        public override void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            base.GetResultInfo(out intersectionResult, out othersResult);

            // The intersection text comes from the base class unchanged, while the other text is
            // cleared to an empty string.
            othersResult = "";
        }


        public override void GetIntersection(VPImage image)
        {
            // NaN is written before anything can fail, so P1X to P2Y never hold the previous run's
            // coordinates after a throw or a short result.
            P1X = double.NaN;
            P1Y = double.NaN;
            P2X = double.NaN;
            P2Y = double.NaN;
            ellipse = _atomAlgoSetting.GetReferencedData(this.RefEllipse);
            segment = _atomAlgoSetting.GetReferencedData(this.RefSegment);
            if (ellipse == null || segment == null)
            {
                throw new Exception("line is null or circle is null");
            }
            // Both inputs are moved into the image's coordinate space first. The as casts produce
            // null when the result has another type.
            ellipse = GeometryHelper.TransGeometrySpaceName(ellipse, image, null) as VPEllipse;
            segment = GeometryHelper.TransGeometrySpaceName(segment, image, null) as VPLineSegment;
            mTool.Intersection(image, DalreNo_Enum_FeatureIntersection_Type.SegmentEllipse, segment, ellipse, out string strErr2, out VPPoint[] points2);
            // The previous run's list is emptied in place before the new one is assigned, so any
            // other holder of that list sees it empty.
            ResultPoints?.Clear();
            // Null slots returned by the tool are filtered out. For example, one point followed by
            // one null yields a count of 1: the first point and its X and Y are published, and the
            // second set is reset to null and NaN.
            this.ResultPoints = points2.Where(x => x != null).ToList();
            ResultPoints.Foreach(x => x.SpaceName = image.CurrentSpaceName);
            // The count is published every time. The first and second point outputs are reset
            // to null and NaN when that many points do not exist.
            _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_COUNT, ResultPoints.Count);
            if (ResultPoints.Count > 0)
            {
                var p = ResultPoints[0];
                this.P1X = p.X;
                this.P1Y = p.Y;
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1, p);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1X, p.X);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1Y, p.Y);
            }
            else
            {
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1, null);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1X, double.NaN);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION1Y, double.NaN);
            }
            if (ResultPoints.Count > 1)
            {
                var p = ResultPoints[1];
                this.P2X = p.X;
                this.P2Y = p.Y;
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2, p);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2X, p.X);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2Y, p.Y);
            }
            else
            {
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2, null);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2X, double.NaN);
                _atomAlgo.ChangeOutputValueByName(CONST_OUTPUT_NAME_INTERSECTION2Y, double.NaN);
            }
        }
        public override void Active()
        {
            // Clearing first leaves exactly these seven outputs. Their names are the keys
            // GetIntersection uses when it writes results, so renaming one breaks the other.
            _atomAlgo.ClearOutputItems();
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_COUNT, false, typeof(int), "10");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION1, false, typeof(VPPoint), "42");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION2, false, typeof(VPPoint), "43");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION1X, false, typeof(double), "44");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION1Y, false, typeof(double), "45");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION2X, false, typeof(double), "46");
            _atomAlgo.AddOutputItemWithId(CONST_OUTPUT_NAME_INTERSECTION2Y, false, typeof(double), "47");

            _atomAlgo.SetOperatorItemEnable_OnlyInputNames(new List<string>() {
                 CONST_OUTPUT_NAME_INTERSECTION1X,CONST_OUTPUT_NAME_INTERSECTION1Y,CONST_OUTPUT_NAME_INTERSECTION2X,CONST_OUTPUT_NAME_INTERSECTION2Y
            }, "EllipseSegment", new List<string>() {
            CONST_OUTPUT_NAME_COUNT
        });
        }
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // If the Segment child is absent, Element returns null and the chained call throws a
            // NullReferenceException.
            var refItem = ele.Element(segSegment).Element("RefItem");
            this.RefSegment.Deserialize(refItem);
            // True is passed as the fallback when the attribute is missing.
            this.ShowInputSegment = ele.GetAttributeValue("ShowInputSegment", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(segSegment, this.RefSegment.Serialize()));
            ele.SetAttributeValue("ShowInputSegment", this.ShowInputSegment);
            return ele;
        }
        public override void RemoveReference()
        {
            // The base method is not called, so the ellipse reference is released here along with
            // the segment reference.
            _atomAlgoSetting.RemoveReference(this.RefEllipse);
            _atomAlgoSetting.RemoveReference(this.RefSegment);
        }


    }
}

/*
 * Intersects a referenced circle with a referenced line on an image and publishes up to two
 * intersection points as outputs of the owning algorithm. Active registers the seven outputs.
 * GetIntersection resolves both references, converts them into the image's space, runs the
 * intersection tool and writes the count and point values under the same output names.
 * CreateResultRecord then draws the inputs that GetIntersection stored. The line reference is
 * saved in XML next to what the base class writes, and RemoveReference releases both references.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public class GeometryIntersectionSetting_CircleLine : GeometryIntersectionSetting_CircleWithSomething
    {
        public RefItem<VPLine> RefLine { get; set; }


        public bool ShowInputLine { get; set; } = true;
        /// <summary>
        /// Holds the line after conversion into the image's space by the last GetIntersection run.
        /// CreateResultRecord draws whatever value that run left here.
        /// </summary>
        public VPLine line;
        /// <summary>
        /// XML element name that wraps the line reference. DoSerialize writes it and DoDeserialize
        /// reads it, so both must use the same text or saved data will not load.
        /// </summary>
        private string segLine = "Line";

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var record = base.CreateResultRecord(image);
            var list = new List<VPGeometry> { };
            if (ShowInputCircle)
            {
                list.Add(circle1);
            }
            if (ShowInputLine)
            {
                list.Add(line);
            }
            if (list.Count > 0)
            {
                record.AddResultGraphic(list);
            }

            return record;
        }

      
        public GeometryIntersectionSetting_CircleLine(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
                   : base(atomAlgo, atomAlgoSetting)
        {
            this.RefLine = _atomAlgoSetting.CreateRefItem<VPLine>();
        }

        public override void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            base.GetResultInfo(out intersectionResult, out othersResult);

            // Keeps the intersection text from the base class and blanks the other text, so
            // callers get only the intersection part.
            othersResult = "";
        }


        public override void GetIntersection(VPImage image)
        {
            // The coordinates start as NaN so that a throw below, or a run with fewer than two
            // points, never leaves the previous run's values in P1X to P2Y.
            P1X = double.NaN;
            P1Y = double.NaN;
            P2X = double.NaN;
            P2Y = double.NaN;
            circle1 = _atomAlgoSetting.GetReferencedData(this.RefCircle);
            line = _atomAlgoSetting.GetReferencedData(this.RefLine);
            if (circle1 == null || line == null)
            {
                throw new Exception("line is null or circle is null");
            }
            circle1 = GeometryHelper.TransGeometrySpaceName(circle1, image, null) as VPCircle;
            line = GeometryHelper.TransGeometrySpaceName(line, image, null) as VPLine;
            mTool.Intersection(image, DalreNo_Enum_FeatureIntersection_Type.LineCircle, line, circle1, out string strErr2, out VPPoint[] points2);
            // Empties the old list object in place before a new list replaces it, so any other
            // holder of the old list sees it empty.
            ResultPoints?.Clear();
            // Null slots from the tool are dropped, so the count covers real points only. For
            // example, an array holding one point and one null gives a count of 1: the first
            // outputs are filled and the second are reset to null and NaN.
            this.ResultPoints = points2.Where(x => x != null).ToList();
            ResultPoints.Foreach(x => x.SpaceName = image.CurrentSpaceName);
            // The count is always published, even when it is zero. The outputs of a point that
            // does not exist are reset to null and NaN.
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
            // Clearing first means exactly these seven outputs exist after the call. Their names
            // must match the ones GetIntersection writes by name.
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
            }, "CircleLine", new List<string>() {
            CONST_OUTPUT_NAME_COUNT
        });
        }
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The Line child must exist. Element returns null for a missing name, and the chained
            // call then throws a NullReferenceException.
            var refItem = ele.Element(segLine).Element("RefItem");
            this.RefLine.Deserialize(refItem);
            this.ShowInputLine = ele.GetAttributeValue("ShowInputLine", true);
        }

        public override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(new XElement(segLine, this.RefLine.Serialize()));
            ele.SetAttributeValue("ShowInputLine", this.ShowInputLine);
            return ele;
        }
        public override void RemoveReference()
        {
            // This override does not call the base version, so it releases the circle reference
            // itself as well as the line.
            _atomAlgoSetting.RemoveReference(this.RefCircle);
            _atomAlgoSetting.RemoveReference(this.RefLine);
        }

    }
}

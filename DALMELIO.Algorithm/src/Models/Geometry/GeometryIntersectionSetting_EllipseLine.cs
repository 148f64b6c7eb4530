/*
 * Finds where a referenced line crosses a referenced ellipse on an image and exposes the count and
 * up to two crossing points as outputs of the owning algorithm. Active defines the seven outputs.
 * GetIntersection resolves the ellipse and line references, converts both into the image's space,
 * calls the intersection tool in line-ellipse mode and then sets each output by name.
 * CreateResultRecord draws the stored inputs, the XML methods add the line reference after the
 * ellipse data, and RemoveReference drops both references.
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
    public class GeometryIntersectionSetting_EllipseLine : GeometryIntersectionSetting_EllipseWithSomething
    {
        public RefItem<VPLine> RefLine { get; set; }


        public bool ShowInputLine { get; set; } = true;
        /// <summary>
        /// Set by GetIntersection to the line converted into the image's space. CreateResultRecord
        /// reuses it, so the drawn line is the one from the latest run.
        /// </summary>
        public VPLine line;
        /// <summary>
        /// Name of the XML element that holds the line reference. The serialize and deserialize
        /// paths both depend on this exact text.
        /// </summary>
        private string segLine = "Line";

        public override VPRecord CreateResultRecord(VPImage image)
        {
            var record = base.CreateResultRecord(image);
            var list = new List<VPGeometry> { };
            if (ShowInputEllipse)
            {
                list.Add(ellipse);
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

        public GeometryIntersectionSetting_EllipseLine(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
                   : base(atomAlgo, atomAlgoSetting)
        {
            this.RefLine = _atomAlgoSetting.CreateRefItem<VPLine>();
        }

        public override void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            base.GetResultInfo(out intersectionResult, out othersResult);

            // The base class fills both strings. Only the intersection text survives, and the
            // other is replaced with an empty string.
            othersResult = "";
        }


        public override void GetIntersection(VPImage image)
        {
            // Setting the coordinates to NaN up front keeps stale values from an earlier run out
            // of P1X to P2Y if this run throws or finds fewer points.
            P1X = double.NaN;
            P1Y = double.NaN;
            P2X = double.NaN;
            P2Y = double.NaN;
            ellipse = _atomAlgoSetting.GetReferencedData(this.RefEllipse);
            line = _atomAlgoSetting.GetReferencedData(this.RefLine);
            if (ellipse == null || line == null)
            {
                throw new Exception("line is null or circle is null");
            }
            // The as casts give null when the converted geometry is not of the expected type.
            ellipse = GeometryHelper.TransGeometrySpaceName(ellipse, image, null) as VPEllipse;
            line = GeometryHelper.TransGeometrySpaceName(line, image, null) as VPLine;
            mTool.Intersection(image, DalreNo_Enum_FeatureIntersection_Type.LineEllipse, line, ellipse, out string strErr2, out VPPoint[] points2);
            // The list object from the last run is emptied in place and then replaced, so code
            // still holding that old list finds it empty.
            ResultPoints?.Clear();
            // Removing null entries makes the count match the real points. An array of two nulls,
            // for example, gives a count of 0, and both point outputs are then reset to null and
            // NaN.
            this.ResultPoints = points2.Where(x => x != null).ToList();
            ResultPoints.Foreach(x => x.SpaceName = image.CurrentSpaceName);
            // The count goes out on every run. The outputs of a missing point are reset to null
            // and NaN.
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
            // After this call the output list holds exactly these seven items. The names used here
            // are the keys GetIntersection writes to, so both places must change together.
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
            }, "EllipseLine", new List<string>() {
            CONST_OUTPUT_NAME_COUNT
        });
        }
        public override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // A missing Line child makes Element return null, and the chained Element call then
            // throws a NullReferenceException.
            var refItem = ele.Element(segLine).Element("RefItem");
            this.RefLine.Deserialize(refItem);
            // True is the fallback passed for a missing attribute.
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
            // The base version is not called here, so this method releases the ellipse reference
            // as well as its own line reference.
            _atomAlgoSetting.RemoveReference(this.RefEllipse);
            _atomAlgoSetting.RemoveReference(this.RefLine);
        }


    }
}

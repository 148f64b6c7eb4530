/*
 * Base class for settings that compute geometry intersections inside an algorithm step. A
 * subclass's GetIntersection fills ResultPoints, and GetResultInfo and CreateResultRecord then
 * turn those points into display text and a drawable record. The owning step and its setting are
 * kept in public fields, so subclasses can resolve referenced inputs through them and publish
 * outputs. The base persists only the ShowIntersection flag, and subclasses add their own data to
 * the same XML element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Geometry;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public abstract class GeometryIntersectionSettingBase
    {
        public const string CONST_OUTPUT_NAME_GEOMETRY = "Geometry";
        public const string CONST_OUTPUT_NAME_COUNT = "IntersectionCount";


        /// <summary>
        /// Owning setting, which subclasses use to create, resolve and remove their input
        /// references.
        /// </summary>
        public AtomAlgoSettingBase _atomAlgoSetting;
        public AtomAlgoSpecBase _atomAlgo;

        public abstract void Active();
        public abstract void RemoveReference();

        protected GeometryIntersectionTool mTool = new GeometryIntersectionTool();

        public bool ShowIntersection { get; set; } = true;

        public const string SegGeometrySetting = "GeometryIntersectionSetting";

        public List<VPPoint> ResultPoints { get; set; } = new List<VPPoint>();

        public GeometryIntersectionSettingBase(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
        {
            _atomAlgoSetting = atomAlgoSetting;
            // The as-cast leaves _atomAlgo null when the given step is not an AtomAlgoSpecBase,
            // and any later output call through it would then fail.
            _atomAlgo = atomAlgo as AtomAlgoSpecBase;
        }

        /// <summary>
        /// Does nothing here; a subclass must override this to refill ResultPoints before results
        /// are read.
        /// </summary>
        public virtual void GetIntersection(VPImage image)
        {
        }

        public virtual void GetResultInfo(out string intersectionResult, out string othersResult)
        {
            intersectionResult = "";
            othersResult = "";

            // Each label key is the fixed prefix plus the index IndexOf finds, so the second point
            // looks up "...Intersection1". A null point prints empty X and Y, and othersResult
            // stays empty in the base.
            foreach (VPPoint point in ResultPoints)
            {
                intersectionResult += string.Format("{0}\r\nX : {1:N3}  Y : {2:N3}", TranslateHelper.Translate("Atom.Algorithm2D.GeometryIntersection.Result.Intersection" + ResultPoints.IndexOf(point).ToString()), point?.X, point?.Y) + "\n";
            }
        }

        public virtual VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord mRecord = new VPRecord() { Name = "Result" };
            mRecord.SetImage(image);
            if (ShowIntersection)
            {
                List<VPGeometry> mGeometries = new List<VPGeometry>();
                // Recolours the shared point objects in place, so the colour stays on them after
                // the record is built.
                ResultPoints.ForEach(x => { if (x is not null) x.Color = "#ffd9b611"; });
                mGeometries.AddRange(ResultPoints);
                // A graphic is added only when there is at least one point; otherwise the record
                // holds just the image.
                if (mGeometries.Count > 0)
                {
                    mRecord.AddResultGraphic(mGeometries);
                }
            }
            return mRecord;
        }

        public virtual void DoDeserialize(XElement ele)
        {
            // A missing attribute reads as true.
            ShowIntersection = XmlHelper.GetAttributeValue(ele, "ShowIntersection", true);
        }

        public virtual XElement DoSerialize()
        {
            // DoDeserialize reads whatever element it is given and does not check that it carries
            // this name.
            XElement ele = new XElement(SegGeometrySetting);
            ele.SetAttributeValue("ShowIntersection", ShowIntersection);

            return ele;
        }
    }
}

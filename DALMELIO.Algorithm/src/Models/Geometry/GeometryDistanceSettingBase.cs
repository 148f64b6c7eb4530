/*
 * Base for settings that measure a distance between geometries. It keeps the owning setting and
 * algorithm, the numeric result, the shapes prepared for drawing and a show flag. Active registers
 * the single Distance output. DoSerialize creates the root element that subclasses extend.
 * GetResultInfo and CreateResultRecord present DistanceNumber and the prepared line.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Geometry;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public abstract class GeometryDistanceSettingBase
    {
        #region Prefix
        /// <summary>
        /// Name of the root XML element that DoSerialize creates and that subclasses add their
        /// segments to.
        /// </summary>
        public const string SegGeometrySetting = "GeometryDistanceSetting";
        /// <summary>
        /// Distance
        /// </summary>
        public const string ConstOutput_Distance = "Distance";
        #endregion

        #region _atomSetting
        public AtomAlgoSettingBase _atomAlgoSetting;
        #endregion

        #region atomAlgo
        /// <summary>
        /// Set by a cast in the constructor, so it is null when the algorithm passed in is not an
        /// AtomAlgoSpecBase.
        /// </summary>
        public AtomAlgoSpecBase _atomAlgo;
        #endregion

        #region Result
        /// <summary>
        /// Measured distance, which GetResultInfo shows with three decimals.
        /// </summary>
        public double DistanceNumber { get; set; }
        #endregion

        #region Setting
        public bool ShowDistance { get; set; } = true;
        #endregion

        #region Temp Geometry for show
        /// <summary>
        /// Shapes prepared for drawing. CreateResultRecord only recolors the line, and only when
        /// ShowDistance is set.
        /// </summary>
        public VPPoint Point_forShow_1;
        public VPPoint Point_forShow_2;
        public VPLineSegment DistanceLine_forShow;
        #endregion


        // -----------------------------------------------------

        #region CheckOutReference
        /// <summary>
        /// 移除參照
        /// </summary>
        public abstract void RemoveReference();
        #endregion


        #region mTool
        /// <summary>
        /// Each setting gets its own tool instance.
        /// </summary>
        protected GeometryDistanceTool mTool = new();
        #endregion

        #region Constructor
        public GeometryDistanceSettingBase(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting)
        {
            _atomAlgoSetting = atomAlgoSetting;
            _atomAlgo = atomAlgo as AtomAlgoSpecBase;
        }
        #endregion

        #region CheckOutReference
        public abstract void CheckOutReference();
        #endregion

        #region GetDistance
        /// <summary>
        /// The base implementation does nothing.
        /// </summary>
        public virtual void GetDistance(VPImage imageGroup)
        {

        }
        #endregion

        #region DoDeserialize
        public virtual void DoDeserialize(XElement ele)
        {
            // Falls back to true when the attribute is missing.
            ShowDistance = XmlHelper.GetAttributeValue(ele, "ShowDistance", true);
        }
        #endregion

        #region Active
        public virtual void Active()
        {
            _atomAlgo.ClearOutputItems();
            // Clears earlier outputs and registers only the Distance output, typed double, under a
            // fixed id string.
            _atomAlgo.AddOutputItemWithId(ConstOutput_Distance, false, typeof(double), "11");
        }
        #endregion

        #region DoSerialize
        public virtual XElement DoSerialize()
        {
            // A new root element is made on each call, and derived DoSerialize methods add their
            // segments to it.
            XElement ele = new XElement(SegGeometrySetting);
            ele.SetAttributeValue("ShowDistance", ShowDistance);

            return ele;
        }
        #endregion

        public virtual void GetResultInfo(out string distanceResult, out string othersResult)
        {
            distanceResult = "";
            othersResult = "";

            // The label comes from a translation key, and othersResult stays empty.
            distanceResult += $"{"Atom.Algorithm2D.GeometryDistance.Result.Distance".Translate()} : {DistanceNumber:N3}";
        }

        public virtual VPRecord CreateResultRecord(VPImage image)
        {
            VPRecord record = new VPRecord()
            {
                Name = "Result",
            };

            // The record carries the image. The distance line gets a fixed color string only when
            // it exists and ShowDistance is set.
            record.SetImage(image);

            if (ShowDistance && DistanceLine_forShow != null)
            {
                DistanceLine_forShow.Color = "#ffd9b611";
            }

            return record;
        }
    }
}

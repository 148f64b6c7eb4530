/*
 * Abstract base for distance settings whose first operand is a point. It owns the point reference
 * and its visibility flag, and it adds both to the serialized form of GeometryDistanceSettingBase.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Geometry;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Geometry
{
    public abstract class GeometryDistancePointToSomthing : GeometryDistanceSettingBase
    {
        #region Prefix

        private const string segPoint = "Point";

        #endregion

        #region Geometry

        /// <summary>
        /// Public field for the input point. This class never assigns it.
        /// </summary>
        public VPPoint inputPoint;

        #endregion

        #region Reference
        public RefItem<VPPoint> RefPoint { get; set; }
        #endregion

        #region Point-Show
        public bool ShowInputPoint = true;
        #endregion



        #region Constructor
        public GeometryDistancePointToSomthing(AtomAlgoBase atomAlgo, AtomAlgoSettingBase atomAlgoSetting) : base(atomAlgo, atomAlgoSetting)
        {
            // Created through the owning setting so that RemoveReference can return it to the same
            // setting.
            RefPoint = atomAlgoSetting.CreateRefItem<VPPoint>();
        }
        #endregion

        public override void RemoveReference()
        {
            _atomAlgoSetting.RemoveReference(RefPoint);
        }

        #region Serializer
        public override void DoDeserialize(XElement ele)
        {
            // Calls the base first so that ShowDistance is restored along with the point
            // reference.
            base.DoDeserialize(ele);

            // A missing Point segment makes Element return null, and the chained call then throws.
            var RefPointEle = ele.Element(segPoint).Element("RefItem");

            RefPoint.Deserialize(RefPointEle);
            ShowInputPoint = XmlHelper.GetAttributeValue(ele, "ShowInputPoint", true);
        }
        public override XElement DoSerialize()
        {
            // Adds the Point segment and the ShowInputPoint attribute to the base element,
            // matching what DoDeserialize reads.
            var ele = base.DoSerialize();

            ele.Add(new XElement(segPoint, RefPoint.Serialize()));
            ele.SetAttributeValue("ShowInputPoint", ShowInputPoint);

            return ele;
        }
        #endregion
    }
}

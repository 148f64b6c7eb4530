/*
 * Stores one manually entered point as a name plus X and Y references that accept double, int,
 * float or long values, resolved through the owning setting. GetPoint turns them into a VPPoint
 * labelled with a given coordinate space, and Validate checks both references. Serialize and
 * Deserialize store the point as a ManuPoint element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Models.FindFit
{
    /// <summary>
    /// 手动输入的点。
    /// </summary>
    public class ManuPoint
    {
        /// <summary>
        /// The owning setting creates, resolves and validates the X and Y references, and every
        /// method depends on it.
        /// </summary>
        private IAtomInputSetting _setting;

        #region 序列化段

        private const string SegName = "Name";
        private const string SegX = "X";
        private const string SegY = "Y";
        private const string SegManuPoint = "ManuPoint";

        #endregion

        /// <summary>
        /// 名称。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// X坐标。
        /// </summary>
        public RefItem<double> X { get; set; }

        /// <summary>
        /// Y坐标。
        /// </summary>
        public RefItem<double> Y { get; set; }

        public ManuPoint(XElement element, AtomAlgoSettingBase setting)
        {
            _setting = setting;
            Deserialize(element);
        }

        public ManuPoint(AtomAlgoSettingBase setting)
        {
            _setting = setting;
            // Name is left unset by this constructor.
            X = _setting.CreateRefItem<double>(new List<Type> { typeof(double), typeof(int), typeof(float), typeof(long) });
            Y = _setting.CreateRefItem<double>(new List<Type> { typeof(double), typeof(int), typeof(float), typeof(long) });
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegManuPoint);
            ele.SetAttributeValue(SegName, Name);
            ele.Add(new XElement(SegX, X.Serialize()));
            ele.Add(new XElement(SegY, Y.Serialize()));
            return ele;
        }

        public void Deserialize(XElement element)
        {
            Name = XmlHelper.GetAttributeValue(element, SegName, string.Empty);
            // X and Y are recreated before loading, so any previous references are replaced. The X
            // and Y elements must each contain a RefItem child, or a null reference is thrown.
            X = _setting.CreateRefItem<double>(new List<Type> { typeof(double), typeof(int), typeof(float), typeof(long) });
            Y = _setting.CreateRefItem<double>(new List<Type> { typeof(double), typeof(int), typeof(float), typeof(long) });
            X.Deserialize(element.Element(SegX).Element("RefItem"));
            Y.Deserialize(element.Element(SegY).Element("RefItem"));
        }

        public VPPoint GetPoint(string spaceName)
        {
            // Values are resolved as doubles and only tagged with spaceName; no coordinate
            // transform is applied.
            VPPoint point = new VPPoint
            {
                X = _setting.GetReferencedData<double>(X),
                Y = _setting.GetReferencedData<double>(Y),
                SpaceName = spaceName,
            };
            return point;
        }

        public bool Validate()
        {
            // Y is checked only when X is valid, and the point is valid only if both are.
            return _setting.ValidateRefItem(X) && _setting.ValidateRefItem(Y);
        }
    }
}

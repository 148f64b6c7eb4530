/*
 * Provides the settings shared by the fit operators: where input points come from, either
 * references to other outputs or manually typed points, the two lists for those sources, and
 * whether inlier and outlier points are drawn. GetName gives out unique default names for new list
 * entries. DoSerialize and DoDeserialize store the mode and flags as attributes and each list as a
 * child element with one entry element per item. Derived settings call these base methods before
 * adding their own data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.FindFit
{
    /// <summary>
    /// 拟合算子输入设置基类。
    /// </summary>
    public abstract class AtomFitSettingBase : AtomAlgoSettingSpecBase
    {
        #region 序列化段

        private const string SegInputPointMode = "InputPointMode";
        private const string SegParameter = "Parameter";
        private const string SegRefPoints = "RefPoints";
        private const string SegManuPoints = "ManuPoints";
        private const string SegShowInLinePoints = "ShowInLinePoints";
        private const string SegShowOutLinePoints = "ShowOutLinePoints";
        private const string SegSinglePoint = "SinglePoint";
        private const string SegName = "Name";
        private const string SegX = "X";
        private const string SegY = "Y";

        #endregion

        /// <summary>
        /// Allowed result types for a point reference: a single VPPoint or a List&lt;VPPoint&gt;,
        /// the two shapes AtomFitCircle.DoRun accepts. The same list instance is assigned to every
        /// deserialized reference.
        /// </summary>
        private readonly List<Type> _refPointsType = new List<Type> { typeof(VPPoint), typeof(List<VPPoint>) };

        /// <summary>
        /// 输入点模式。
        /// </summary>
        public InputPointMode InputPointMode { get; set; }

        /// <summary>
        /// 引用的点列表。
        /// </summary>
        public List<RefInputItem> RefPoints { get; set; } = new List<RefInputItem>();

        /// <summary>
        /// 手动输入的点列表。
        /// </summary>
        public List<ManuPoint> ManuPoints { get; set; } = new List<ManuPoint>();

        /// <summary>
        /// 是否显示内点。
        /// </summary>
        public bool ShowInLinePoints { get; set; } = true;

        /// <summary>
        /// 是否显示外点。
        /// </summary>
        public bool ShowOutLinePoints { get; set; } = true;

        /// <summary>
        /// 初始化一个拟合算子输入设置基类。
        /// </summary>
        /// <param name="atom">算子。</param>
        public AtomFitSettingBase(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// 获取名称。
        /// </summary>
        /// <param name="isRefPoint">是否引用点。</param>
        /// <returns>返回名称。</returns>
        public string GetName(bool isRefPoint)
        {
            List<string> currentNames = new List<string>();
            // Only the list that matches isRefPoint is checked, so a reference and a manual point
            // can end up with the same name.
            if (isRefPoint)
            {
                currentNames = RefPoints.Select(x => x.Name).ToList();
            }
            else
            {
                currentNames = ManuPoints.Select(x => x.Name).ToList();
            }

            string name;
            // Returns the first name of the form Data_n, counting from 1, that the chosen list
            // does not use. For example, with Data_1 and Data_3 present it returns Data_2, and
            // with an empty list it returns Data_1. The loop ends because the list is finite.
            int index = 1;
            do
            {
                name = $"Data_{index}";
                index++;
            } while (currentNames.Contains(name));

            return name;
        }

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            // The mode and display flags go in attributes. Both lists always get a container
            // element, even when they are empty.
            ele.SetAttributeValue(SegInputPointMode, InputPointMode);
            ele.SetAttributeValue(SegShowInLinePoints, ShowInLinePoints);
            ele.SetAttributeValue(SegShowOutLinePoints, ShowOutLinePoints);

            XElement refPointsEle = new XElement(SegRefPoints);
            foreach (RefInputItem item in RefPoints)
            {
                refPointsEle.Add(item.Serialize());
            }
            ele.Add(refPointsEle);

            XElement manuPointsEle = new XElement(SegManuPoints);
            foreach (ManuPoint item in ManuPoints)
            {
                manuPointsEle.Add(item.Serialize());
            }
            ele.Add(manuPointsEle);

            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Absent attributes fall back to Manual mode and to showing both inlier and outlier
            // points.
            InputPointMode = XmlHelper.GetAttributeValue(ele, SegInputPointMode, InputPointMode.Manual);
            ShowInLinePoints = XmlHelper.GetAttributeValue(ele, SegShowInLinePoints, true);
            ShowOutLinePoints = XmlHelper.GetAttributeValue(ele, SegShowOutLinePoints, true);

            XElement refPointsEle = ele.Element(SegRefPoints);
            // The list is cleared and rebuilt only when the element exists and has children. A
            // missing or empty element leaves the current RefPoints unchanged rather than emptying
            // them.
            if (refPointsEle != null && refPointsEle.HasElements)
            {
                RefPoints.Clear();
                foreach (XElement item in refPointsEle.Elements())
                {
                    RefInputItem refItem = CreateRefInputItem(item);
                    // Each loaded reference is limited to the two point types in _refPointsType.
                    refItem.CompatibleTypes = _refPointsType;
                    RefPoints.Add(refItem);
                }
            }

            XElement manuPointsEle = ele.Element(SegManuPoints);
            // Follows the same rule as the references: the manual list is replaced only when saved
            // entries exist. Each ManuPoint is built with this setting so it can resolve its own X
            // and Y references.
            if (manuPointsEle != null && manuPointsEle.HasElements)
            {
                ManuPoints.Clear();
                foreach (XElement item in manuPointsEle.Elements())
                {
                    ManuPoints.Add(new ManuPoint(item, this));
                }
            }
        }
    }
}

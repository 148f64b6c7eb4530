/*
 * Holds the result values that a PMAlignConfirm atom reads: a count, center X and Y, angle, scale,
 * score and a contour model. Each value is a RefItem that can point at another data source, and
 * each is saved under a fixed XML element name. The constructor creates every item. DoSerialize
 * appends each item's own serialized output, wrapped in its segment element, after the base
 * content. DoDeserialize reads the items back in the same order after the base content, and any
 * segment that is missing leaves its item exactly as the constructor made it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.PMAlign;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Algorithm.Models.PMAlignConfirm {
    // PMAlignConfirm原子的Setting
    public class AtomPMAlignConfirmSetting : AtomAlgoSettingSpecBase {
        // 节点名定义
        public const string SegCount = "Count";
        /// <summary>
        /// These names, together with SegCount above, are used both to write the elements in
        /// DoSerialize and to find them in DoDeserialize. Renaming one means settings saved earlier
        /// silently lose that value, because the lookup returns null and the item is skipped.
        /// </summary>
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegAngle = "Angle";
        public const string SegScale = "Scale";
        public const string SegScore = "Score";
        public const string SegContourModel = "ContourModel";

        // Result
        public DALMELIO.Models.Base.Specific.Procedure.RefItem<int> Count { get; set; }
        public DALMELIO.Models.Base.Specific.Procedure.RefItem<double> CenterX { get; set; }
        public DALMELIO.Models.Base.Specific.Procedure.RefItem<double> CenterY { get; set; }
        public DALMELIO.Models.Base.Specific.Procedure.RefItem<double> Angle { get; set; }
        public DALMELIO.Models.Base.Specific.Procedure.RefItem<double> Scale { get; set; }
        public DALMELIO.Models.Base.Specific.Procedure.RefItem<double> Score { get; set; }
        public DALMELIO.Models.Base.Specific.Procedure.RefItem<ContourModel> ContourModel { get; set; }

        public AtomPMAlignConfirmSetting(AtomPMAlignConfirm atom) :
            base(atom) {

            // 初始化基本支持的类型列表
            Count = CreateRefItem<int>(null);
            // Each of the five double items accepts the same nine numeric source types, so a byte,
            // int or ulong output can be referenced where a double is expected. Count and
            // ContourModel are created with null instead of a list.
            CenterX = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            CenterY = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Angle = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Scale = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            Score = CreateRefItem<double>(new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) });
            ContourModel = CreateRefItem<ContourModel>(null);

        }

        protected override XElement DoSerialize() {
            // The base content is written first and each RefItem's output is nested inside its
            // segment element. DoDeserialize depends on this shape, because it reads a child named
            // "RefItem" from each segment.
            var ele = base.DoSerialize();

            ele.Add((new XElement(SegCount, Count.Serialize())));
            ele.Add((new XElement(SegCenterX, CenterX.Serialize())));
            ele.Add((new XElement(SegCenterY, CenterY.Serialize())));
            ele.Add((new XElement(SegAngle, Angle.Serialize())));
            ele.Add((new XElement(SegScale, Scale.Serialize())));
            ele.Add((new XElement(SegScore, Score.Serialize())));
            ele.Add((new XElement(SegContourModel, ContourModel.Serialize())));

            return ele;
        }

        protected override void DoDeserialize(XElement ele) {
            // The base content is read first, in the same order DoSerialize writes it.
            base.DoDeserialize(ele);

            var segCount = ele.Element(SegCount);
            // The child is passed exactly as XElement.Element returns it, which is null when the
            // segment holds no "RefItem" child.
            if (segCount != null) Count.Deserialize(segCount.Element("RefItem"));

            var segCenterX = ele.Element(SegCenterX);
            if (segCenterX != null) {
                // CompatibleTypes is assigned after Deserialize, so any list restored from the
                // saved data is replaced by the fixed numeric list. This only happens when the
                // segment exists.
                CenterX.Deserialize(segCenterX.Element("RefItem"));
                // 这里给一组可兼容的类型列表，防止特定情况下，没有可选的兼容类型
                CenterX.CompatibleTypes = new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            }

            var segCenterY = ele.Element(SegCenterY);
            if (segCenterY != null) {
                CenterY.Deserialize(segCenterY.Element("RefItem"));
                // 这里给一组可兼容的类型列表，防止特定情况下，没有可选的兼容类型
                CenterY.CompatibleTypes = new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            }

            var segAngle = ele.Element(SegAngle);
            if (segAngle != null) {
                Angle.Deserialize(segAngle.Element("RefItem"));
                // 这里给一组可兼容的类型列表，防止特定情况下，没有可选的兼容类型
                Angle.CompatibleTypes = new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            }

            var segScale = ele.Element(SegScale);
            if (segScale != null) {
                Scale.Deserialize(segScale.Element("RefItem"));
                // 这里给一组可兼容的类型列表，防止特定情况下，没有可选的兼容类型
                Scale.CompatibleTypes = new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            }

            var segScore = ele.Element(SegScore);
            if (segScore != null) {
                Score.Deserialize(segScore.Element("RefItem"));
                // 这里给一组可兼容的类型列表，防止特定情况下，没有可选的兼容类型
                Score.CompatibleTypes = new List<Type> { typeof(byte), typeof(int), typeof(double), typeof(short), typeof(long), typeof(uint), typeof(float), typeof(ushort), typeof(ulong) };
            }

            var segContourModel = ele.Element(SegContourModel);
            // ContourModel gets no compatible-type list here, which matches its null list in the
            // constructor.
            if (segContourModel != null) ContourModel.Deserialize(segContourModel.Element("RefItem"));

        }

    }

}

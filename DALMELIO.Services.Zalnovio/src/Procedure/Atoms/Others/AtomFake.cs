/*
 * Stands in for a step whose stored XML cannot be loaded as its normal type. The fake keeps a copy
 * of the raw element and writes that copy back unchanged on Serialize, so saving does not lose the
 * data. Deserialization errors are logged instead of thrown. Validation always marks the step as
 * an error with the setting's ErrorMessage, and the group-load path shows the translated key next
 * to the custom name.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Others
{
    /// <summary>
    /// 反序列化时，如果版本不支持，使用此类替代的步骤
    /// </summary>
    public class AtomFake : AtomBase, IAtomFake, IFake
    {
        /// <summary>
        /// Created in CreateSetting and also assigned to Setting, so both refer to the same object.
        /// </summary>
        public AtomSettingFake mySetting { get; set; }

        public override IAtom Clone()
        {
            return null;

        }

        protected override void CreateSetting()
        {
            mySetting = new AtomSettingFake();
            Setting = mySetting;
        }

        public override XElement Serialize()
        {
            // Returns the stored source element, not XML built from the current state.
            return mySetting.SourceXelement;
        }

        public override void Deserialize(XElement ele)
        {
            try
            {
                // Errors are only logged. If base deserialization throws, the raw XML is still
                // kept in SourceXelement so Serialize can write it back.
                base.Deserialize(ele);
                //这种方式要在派生的类重新new出来，不能直接引用父类的引用
                mySetting.SourceXelement = XElement.Parse(ele.ToString());
            }
            catch (Exception ex)
            {
                // The exception is only logged. Reparsing the element's text still stores a
                // separate copy of the raw XML.
                Logger.WriteLineError(ex.ToString());
                mySetting.SourceXelement = XElement.Parse(ele.ToString());
            }
        }

        /// <summary>
        /// Stores a separate copy of the group element, then builds the display name from the CName
        /// attribute and the translated Key attribute. For example, CName "Step" with a key that
        /// translates to "K" gives "Step (K)". A missing key falls back to "Auto.Fake".
        /// </summary>
        public override void GroupAtomDeserialize(XElement ele)
        {
            base.GroupAtomDeserialize(ele);
            mySetting.SourceXelement = XElement.Parse(ele.ToString());
            string myCName = XmlHelper.GetAttributeValue<string>(ele, SegCName, "");
            var myKey = TranslateHelper.Translate(XmlHelper.GetAttributeValue(ele, SegKey, "Auto.Fake"), true, false);
            this.CustomizedName = myCName + " (" + myKey + ")";
        }

        /// <summary>
        /// 覆盖以下父类方法是为了使用此类的sopros，避免在反序列化时的访问越界错误
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserializeOutputItems(XElement ele)
        {
            try
            {
                // The output-id counter is reset before loading, and each loaded item's Id is then
                // registered, so ids come only from the stored items. Any failure is logged, and
                // the outputs stay as far as loading got.
                this.ClearOutputItems();
                _idOutputItem = 0;
                this._outputItems.Deserialize(ele.Element("OutputItems"));
                foreach (var item in this._outputItems.Items)
                {
                    this.SetOutputItemId(item.Id);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"FakeAtom DoDeserializeOutputItems {ex}");
            }
        }

        /// <summary>
        /// Whatever the base check decides, the status is set to Error and an error build message
        /// is added. The base result is still returned.
        /// </summary>
        public override bool Validate()
        {
            bool valid = base.Validate();
            this.Status = AtomStatus.Error;
            AppendBuildMessage("0x004301B1", mySetting.ErrorMessage, InfoType.Error);
            return valid;
        }


    }

    /// <summary>
    /// Keeps no settings of its own: it reads nothing and writes an empty setting element. It
    /// carries the error text and the raw XML for AtomFake.
    /// </summary>
    public class AtomSettingFake : AtomInputSettingBase
    {



        protected override void DoDeserialize(XElement ele)
        {
           
        }

        protected override XElement DoSerialize()
        {
            return new XElement(SegSetting);
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; } = "";
        /// <summary>
        /// 此项目的原始XML数据
        /// </summary>
        public XElement SourceXelement { get; set; }
    }
}

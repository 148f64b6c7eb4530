/*
 * Builds HalconRecord overlays for a procedure step. Each run puts together a background image,
 * display texts, HObjects and the contents of other records, all taken from references held in
 * AtomHalconRecordCreatorSetting, and publishes the result as the ResultRecord output. The setting
 * holds three background references, and SelectedBackgroundMode picks one of them. It also holds
 * three lists of ref items, and the HDisplay*RefItem classes write and read their XML.
 * CreateSetting must run before any record is built, because every creation path reads mySetting.
 * DoRun calls CreateResultRecord, then passes the record to ChangeOutputValueByName under the same
 * constant that SetDefaultOutputItems registered.
 */
using HalconDotNet;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.HalconTools.Models.Base;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.HalconTools.Models
{
    public class AtomHalconRecordCreator : AtomHalconBase, IAtomHalcon
    {
        /// <summary>
        /// SetDefaultOutputItems and DoRun both use this output name, so the value DoRun sets goes
        /// to the item that was registered; both must keep the same string.
        /// </summary>
        public const string CONST_OUTPUT_RESULT_RECORD = "ResultRecord";
        /// <summary>
        /// ResultHRecord holds the full overlay from the last CreateResultRecord call, while
        /// CurrentHRecord holds only the background from the last CreateCurrentRecord call.
        /// </summary>
        public HalconRecord ResultHRecord { get; set; }
        public HalconRecord CurrentHRecord { get; set; }
        /// <summary>
        /// Typed view of the setting. CreateSetting assigns it together with the base Setting
        /// property, so both point at the same object. It stays null until CreateSetting has run.
        /// </summary>
        public AtomHalconRecordCreatorSetting mySetting = null;
        public override IAtom Clone()
        {
            var atom = new AtomHalconRecordCreator();
            // DoClone from the base class fills the fresh instance; this override only supplies
            // the concrete type.
            DoClone(atom);
            return atom;
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // Registers the ResultRecord output, typed IHalconRecord, after the base outputs have
            // been added.
            AddOutputItem(CONST_OUTPUT_RESULT_RECORD, true, typeof(IHalconRecord), CONST_OUTPUT_RESULT_RECORD);
        }

        /// <summary>
        /// Starting point for every record: picks one background source by SelectedBackgroundMode.
        /// It returns an empty record when the mode matches none of the three branches, or when the
        /// reference resolves to null or to data of another type, since the as casts then yield
        /// null.
        /// </summary>
        private HalconRecord CreateBaseRecord()
        {
            HalconRecord hRecord = new HalconRecord();
            if (mySetting.SelectedBackgroundMode == BackgroundMode.VPImageMode)
            {
                //设置背景图
                var bg = mySetting.GetReferencedData(mySetting.RefBackgroundVPImage) as VPImage;
                if (bg != null)
                {
                    // A VPImage is converted to a Halcon image first; the other two modes already
                    // hold Halcon data and are stored directly.
                    var h = VPHalconHelper.PraseVpImageToHImage(bg);
                    hRecord.SetImage(h);
                }
            }
            else if (mySetting.SelectedBackgroundMode == BackgroundMode.HImageMode)
            {
                //设置背景图
                var bg = mySetting.GetReferencedData(mySetting.RefBackgroundHImage) as HObject;
                if (bg != null)
                {
                    hRecord.SetImage(bg);
                }
            }
            else if (mySetting.SelectedBackgroundMode == BackgroundMode.RecordMode)
            {
                //设置背景图
                var bg = mySetting.GetReferencedData(mySetting.RefBackgroundRecord) as HalconRecord;
                if (bg != null)
                {
                    // The background record brings its overlays along, so its objects and texts
                    // come first in the new lists. The new record holds the same Image object as
                    // the background record, and HalconRecord.Dispose disposes Image, so disposing
                    // either record disposes the image the other still refers to.
                    hRecord.SetImage(bg.Image);
                    hRecord.DisplayObjects.AddRange(bg.DisplayObjects);
                    hRecord.DisplayTexts.AddRange(bg.DisplayTexts);
                }
            }
            return hRecord;
        }

        /// <summary>
        /// Builds only the background; unlike CreateResultRecord, it reads none of the text,
        /// HObject or record lists.
        /// </summary>
        public override IHalconRecord CreateCurrentRecord()
        {

            CurrentHRecord = null;

            CurrentHRecord = CreateBaseRecord();

            return CurrentHRecord;
        }

        /// <summary>
        /// Builds the complete overlay in a fixed order: background, then configured texts, then
        /// HObjects, then the objects and texts of each referenced record. Example: a background
        /// record with 2 objects, one resolved HObject item and one referenced record with 3
        /// objects give DisplayObjects 6 entries in that order.
        /// </summary>
        public override IHalconRecord CreateResultRecord()
        {
            ResultHRecord = null;

            ResultHRecord = CreateBaseRecord();


            foreach (var item in mySetting.InputRefText)
            {
                HalconDiplayText text = new HalconDiplayText();
                // A reference that is not a string gives null Text, and the text is still added;
                // this loop has no null check, unlike the two below.
                text.Text = mySetting.GetReferencedData(item.RefTextContent) as string;
                // Unboxing to double throws InvalidCastException when the reference holds another
                // type, and NullReferenceException when it resolves to null, so row and column
                // must resolve to boxed doubles.
                text.Row = (double)mySetting.GetReferencedData(item.RefRow);
                text.Column = (double)mySetting.GetReferencedData(item.RefCol);
                text.CoordSystem = item.CoordSystem;
                text.Color = item.Color;
                text.FontSize = item.FontSize;
                text.FontFamily = item.FontFamily;
                text.FontStyle = item.FontStyle;
                text.DispBox = item.DispBox;
                text.BoxColor = item.BoxColor;
                ResultHRecord.DisplayTexts.Add(text);
            }

            foreach (var item in mySetting.InputRefHObjects)
            {
                HalconDisplyObject obj = new HalconDisplyObject();
                var referencedData = mySetting.GetReferencedData(item.RefObjectItem) as HObject;
                // Unresolved or non-HObject references are skipped, so the object count can be
                // lower than the number of items.
                if (referencedData != null)
                {
                    obj.DispHObject = referencedData;
                    obj.Color = item.Color;
                    ResultHRecord.DisplayObjects.Add(obj);
                }
            }

            foreach (var item in mySetting.InputRefRecord)
            {
                HalconRecord record = mySetting.GetReferencedData(item.RefRecordItem) as HalconRecord;
                // Records that fail to resolve are skipped; a resolved record adds all of its
                // objects and texts after the ones already present.
                if (record != null)
                {
                    ResultHRecord.DisplayObjects.AddRange(record.DisplayObjects);
                    ResultHRecord.DisplayTexts.AddRange(record.DisplayTexts);
                }
            }

            return ResultHRecord;
        }


        protected override void CreateSetting()
        {
            mySetting = new AtomHalconRecordCreatorSetting(this);
            // Setting receives the same instance, so mySetting and the base property stay one
            // object.
            Setting = mySetting;
        }

        protected override AtomStatus DoRun()
        {
            // The output is set before base.DoRun runs, and the status that base.DoRun returns
            // becomes the run's result.
            var record = CreateResultRecord();
            ChangeOutputValueByName(CONST_OUTPUT_RESULT_RECORD, record);
            return base.DoRun();
        }
    }
    /// <summary>
    /// 添加叠加图元件的对应算子（也可以说是理解为界面数据显示的算子）
    /// </summary>
    public class AtomHalconRecordCreatorSetting : AtomInputSettingBase
    {

        //可以根据项目进行配置，形成HalconRecordCreator
        //设置叠加图元素的模式列表，通过模式列表设置参数，设置参数的值，创建HalconRecord.
        const string SegSelectedBackgroundMode = "SelectedBackgroundMode";
        /// <summary>
        /// These strings are the element and attribute names of the saved XML. DoSerialize writes
        /// them and DoDeserialize reads them, so renaming one makes settings saved earlier fail to
        /// load.
        /// </summary>
        const string SegRefBackgroundHImage = "BackgroundHImage";


        const string SegRefBackgroundVPImage = "RefBackgroundVPImage";
        const string SegRefBackgroundRecord = "RefBackgroundRecord";
        const string SegInputRefHObjects = "InputRefHObjects";
        const string SegInputRefText = "InputRefText";
        const string SegInputRefRecord = "InputRefRecord";
        /// <summary>
        /// Back-reference to the owning atom, set once in the constructor.
        /// </summary>
        public AtomHalconRecordCreator _atom;
        /// <summary>
        /// 当前选择的工具模式
        /// </summary>
        public BackgroundMode SelectedBackgroundMode;

        /// <summary>
        /// CreateBaseRecord reads only the reference that matches SelectedBackgroundMode; all three
        /// are kept and serialized regardless.
        /// </summary>
        public RefItemBase RefBackgroundHImage;
        public RefItemBase RefBackgroundVPImage;
        public RefItemBase RefBackgroundRecord;

        /// <summary>
        /// Each list starts empty and grows through the Create* methods or DoDeserialize;
        /// CreateResultRecord walks them in list order.
        /// </summary>
        public List<HDisplayObjectRefItem> InputRefHObjects = new List<HDisplayObjectRefItem>();

        public List<HDisplayTextRefItem> InputRefText = new List<HDisplayTextRefItem>();

        public List<HDisplayRecordRefItem> InputRefRecord = new List<HDisplayRecordRefItem>();


        public AtomHalconRecordCreatorSetting(AtomHalconRecordCreator atom)
        {
            _atom = atom;
            // These types match the casts in CreateBaseRecord: HObject, IVPImage (cast to VPImage
            // there) and IHalconRecord (cast to HalconRecord).
            RefBackgroundHImage = CreateRefItem(typeof(HObject));          
            RefBackgroundVPImage = CreateRefItem(typeof(IVPImage));
            RefBackgroundRecord = CreateRefItem(typeof(IHalconRecord));
        }

        public HDisplayObjectRefItem CreateRefHObject()
        {
            // Each Create* method adds the new item to its list before returning it, so the caller
            // edits an item that is already part of the setting.
            var item = new HDisplayObjectRefItem(this);
            InputRefHObjects.Add(item);
            return item;
        }


        public HDisplayTextRefItem CreateRefText()
        {
            var item = new HDisplayTextRefItem(this);
            InputRefText.Add(item);
            return item;
        }

        public HDisplayRecordRefItem CreateRefRecord()
        {
            var item = new HDisplayRecordRefItem(this);
            InputRefRecord.Add(item);
            return item;
        }

        public void DeleteRefHObject(HDisplayObjectRefItem item)
        {
            // Every ref item the entry created is passed to RemoveReference before the entry
            // leaves the list; a text entry has three such items.
            RemoveReference(item.RefObjectItem);
            InputRefHObjects.Remove(item);
        }
        public void DeleteRefText(HDisplayTextRefItem item)
        {
            RemoveReference(item.RefTextContent);
            RemoveReference(item.RefRow);
            RemoveReference(item.RefCol);
            InputRefText.Remove(item);

        }
        public void DeleteRefRecord(HDisplayRecordRefItem item)
        {
            RemoveReference(item.RefRecordItem);
            InputRefRecord.Remove(item);

        }

        protected override void DoDeserialize(XElement ele)
        {
            // VPImageMode is passed as the fallback value for the mode attribute.
            SelectedBackgroundMode = ele.GetAttributeValue(SegSelectedBackgroundMode, BackgroundMode.VPImageMode);
            // XContainer.Element returns null for a missing name, so a setting that lacks any of
            // the six sections read here throws NullReferenceException.
            RefBackgroundHImage.Deserialize(ele.Element(SegRefBackgroundHImage).Element("RefItem"));
            RefBackgroundVPImage.Deserialize(ele.Element(SegRefBackgroundVPImage).Element("RefItem"));
            RefBackgroundRecord.Deserialize(ele.Element(SegRefBackgroundRecord).Element("RefItem"));
            // Items are appended to the existing lists, which are not cleared first.
            foreach (XElement ele1 in ele.Element(SegInputRefHObjects).Elements())
            {
                HDisplayObjectRefItem item = new HDisplayObjectRefItem(this, ele1);
                InputRefHObjects.Add(item);
            }
            foreach (XElement ele1 in ele.Element(SegInputRefText).Elements())
            {
                HDisplayTextRefItem item = new HDisplayTextRefItem(this, ele1);
                InputRefText.Add(item);
            }
            foreach (XElement ele1 in ele.Element(SegInputRefRecord).Elements())
            {
                HDisplayRecordRefItem item = new HDisplayRecordRefItem(this, ele1);
                InputRefRecord.Add(item);
            }
        }

        protected override XElement DoSerialize()
        {
            // Layout: a Setting root with the mode attribute, then three wrapper elements each
            // holding one serialized background ref, then three list containers whose children the
            // item classes write. DoDeserialize reads back this exact shape and looks for a
            // RefItem child inside each wrapper.
            XElement ele = new XElement("Setting");
            ele.Add(new XAttribute(SegSelectedBackgroundMode, SelectedBackgroundMode.ToString()));
            ele.Add(new XElement(SegRefBackgroundHImage, RefBackgroundHImage.Serialize()));
            ele.Add(new XElement(SegRefBackgroundVPImage, RefBackgroundVPImage.Serialize()));
            ele.Add(new XElement(SegRefBackgroundRecord, RefBackgroundRecord.Serialize()));

            XElement eleInputRefHObjects = new XElement(SegInputRefHObjects);
            XElement eleInputRefText = new XElement(SegInputRefText);
            XElement eleInputRefRecord = new XElement(SegInputRefRecord);

            foreach (HDisplayObjectRefItem item in InputRefHObjects)
            {
                eleInputRefHObjects.Add(item.Serialize());
            }
            foreach (HDisplayTextRefItem item in InputRefText)
            {
                eleInputRefText.Add(item.Serialize());
            }
            foreach (HDisplayRecordRefItem item in InputRefRecord)
            {
                eleInputRefRecord.Add(item.Serialize());
            }
            // Containers are added even when empty, because DoDeserialize reads each of them
            // without a null check.
            ele.Add(eleInputRefHObjects);
            ele.Add(eleInputRefText);
            ele.Add(eleInputRefRecord);
            return ele;
        }
    }

    /// <summary>
    /// Settings for one overlay text: three ref items resolved at run time for content, row and
    /// column, plus fixed styling that CreateResultRecord copies into a HalconDiplayText.
    /// </summary>
    public class HDisplayTextRefItem
    {
        const string SegSetting = "Text";
        const string SegSettingContent = "RefTextContent";
        const string SegSettingCol = "RefCol";
        const string SegSettingRow = "RefRow";
        const string SegSettingCoordSystem = "CoordSystem";
        const string SegSettingColor = "Color";
        const string SegSettingFontSize = "FontSize";
        const string SegSettingFontFamily = "FontFamily";
        const string SegSettingFontStyle = "FontStyle";
        const string SegSettingDispBox = "DispBox";
        const string SegSettingBoxColor = "BoxColor";
        const string SegSettingDispShadow = "DispShadow";
        public RefItemBase RefTextContent { get; set; }
        public RefItemBase RefRow { get; set; }
        public RefItemBase RefCol { get; set; }
        /// <summary>
        /// These defaults equal those of HalconDiplayText and the fallback values passed in
        /// Deserialize.
        /// </summary>
        public string CoordSystem { get; set; } = VPHalconHelper.MessageCoordSystemList[1];
        public string Color { get; set; } = VPHalconHelper.HalconColorList[0];

        public int FontSize { get; set; } = 11;
        public string FontFamily { get; set; } = "微软雅黑";
        public string FontStyle { get; set; } = VPHalconHelper.FontStyle[0];
        public bool DispBox { get; set; }
        public string BoxColor { get; set; } = VPHalconHelper.HalconColorList[1];

        public bool DispShadow { get; set; }

        public HDisplayTextRefItem(AtomInputSettingBase setting)
        {
            RefTextContent = setting.CreateRefItem(typeof(string));
            // The content ref starts with the custom value "Text", the same as the default Text of
            // HalconDiplayText.
            RefTextContent.CustomValue = SegSetting;
            RefRow = setting.CreateRefItem(typeof(double));
            RefCol = setting.CreateRefItem(typeof(double));
        }

        public HDisplayTextRefItem(AtomInputSettingBase setting, XElement ele)
        {
            Deserialize(setting, ele);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.Add(new XElement(SegSettingContent, RefTextContent.Serialize()));
            // RefRow is written under the RefCol element and RefCol under RefRow, and Deserialize
            // reads with the same pairing, so each ref returns to its own property; Serialize and
            // Deserialize must change together.
            ele.Add(new XElement(SegSettingCol, RefRow.Serialize()));
            ele.Add(new XElement(SegSettingRow, RefCol.Serialize()));
            ele.SetAttributeValue(SegSettingCoordSystem, CoordSystem);
            ele.SetAttributeValue(SegSettingColor, Color);
            ele.SetAttributeValue(SegSettingFontSize, FontSize);
            ele.SetAttributeValue(SegSettingFontFamily, FontFamily);
            ele.SetAttributeValue(SegSettingFontStyle, FontStyle);
            ele.SetAttributeValue(SegSettingDispBox, DispBox);
            ele.SetAttributeValue(SegSettingBoxColor, BoxColor);
            ele.SetAttributeValue(SegSettingDispShadow, DispShadow);
            return ele;
        }

        public void Deserialize(AtomInputSettingBase setting, XElement ele)
        {
            // Refs are rebuilt through the XElement overload of CreateRefItem, so this constructor
            // path never uses the typed overload.
            RefTextContent = setting.CreateRefItem(ele.Element(SegSettingContent).Element("RefItem"));
            RefRow = setting.CreateRefItem(ele.Element(SegSettingCol).Element("RefItem"));
            RefCol = setting.CreateRefItem(ele.Element(SegSettingRow).Element("RefItem"));
            CoordSystem = ele.GetAttributeValue(SegSettingCoordSystem, VPHalconHelper.MessageCoordSystemList[1]);
            Color = ele.GetAttributeValue(SegSettingColor, VPHalconHelper.HalconColorList[0]);
            FontSize = ele.GetAttributeValue(SegSettingFontSize, 11);
            FontFamily = ele.GetAttributeValue(SegSettingFontFamily, "微软雅黑");
            FontStyle = ele.GetAttributeValue(SegSettingFontStyle, VPHalconHelper.FontStyle[0]);
            DispBox = ele.GetAttributeValue(SegSettingDispBox, false);
            BoxColor = ele.GetAttributeValue(SegSettingBoxColor, VPHalconHelper.HalconColorList[1]);
            DispShadow = ele.GetAttributeValue(SegSettingDispShadow, false);
        }
    }

    /// <summary>
    /// Settings for one HObject overlay: a ref resolved at run time plus a color. Description is
    /// saved and loaded, but CreateResultRecord does not read it.
    /// </summary>
    public class HDisplayObjectRefItem
    {
        const string SegSetting = "Object";
        const string SegSettingObject = "RefObjectItem";
        const string SegSettingColor = "Color";
        const string SegSettingDescription = "Description";

        public RefItemBase RefObjectItem { get; set; }
        public string Color { get; set; } = VPHalconHelper.HalconColorList[0];

        public string Description { get; set; } = "HObject";

        public HDisplayObjectRefItem(AtomInputSettingBase setting)
        {
            RefObjectItem = setting.CreateRefItem(typeof(HObject));
        }

        public HDisplayObjectRefItem(AtomInputSettingBase setting, XElement ele)
        {
            Deserialize(setting, ele);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.Add(new XElement(SegSettingObject, RefObjectItem.Serialize()));
            ele.SetAttributeValue(SegSettingColor, Color);
            ele.SetAttributeValue(SegSettingDescription, Description);
            return ele;
        }

        public void Deserialize(AtomInputSettingBase setting, XElement ele)
        {
            RefObjectItem = setting.CreateRefItem(ele.Element(SegSettingObject).Element("RefItem"));
            Color = ele.GetAttributeValue(SegSettingColor, VPHalconHelper.HalconColorList[0]);
            Description = ele.GetAttributeValue(SegSettingDescription, "HObject");
        }
    }

    /// <summary>
    /// Settings for including another record, whose objects and texts CreateResultRecord appends to
    /// the result.
    /// </summary>
    public class HDisplayRecordRefItem
    {
        const string SegSetting = "Record";
        const string SegSettingRecord = "RefRecordItem";
        const string SegSettingDescription = "Description";

        public RefItemBase RefRecordItem { get; set; }

        public string Description { get; set; } = "Record";

        public HDisplayRecordRefItem(AtomInputSettingBase setting)
        {
            RefRecordItem = setting.CreateRefItem(typeof(IHalconRecord));
        }

        public HDisplayRecordRefItem(AtomInputSettingBase setting, XElement ele)
        {
            Deserialize(setting, ele);
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.Add(new XElement(SegSettingRecord, RefRecordItem.Serialize()));
            ele.SetAttributeValue(SegSettingDescription, Description);
            return ele;
        }

        public void Deserialize(AtomInputSettingBase setting, XElement ele)
        {
            RefRecordItem = setting.CreateRefItem(ele.Element(SegSettingRecord).Element("RefItem"));
            // The fallback reuses SegSetting, whose value equals the property's default
            // Description.
            Description = ele.GetAttributeValue(SegSettingDescription, SegSetting);
        }
    }
}

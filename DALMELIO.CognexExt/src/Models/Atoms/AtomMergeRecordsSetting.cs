/*
 * Defines RecordInfo, which pairs a record reference with a UseImage flag, and the setting that
 * keeps an ordered list of these for AtomMergeRecords. AddRecordInfo and RemoveRecordInfo keep the
 * list and the base setting's references in step: adding creates the reference through
 * CreateRefItem, and removing releases it through RemoveReference. DoSerialize writes a
 * RecordInfos element with one RecordInfo child per entry, each holding the RefItem XML and a
 * UseImage attribute, and DoDeserialize reads the entries back in document order.
 */
using Cognex.VisionPro;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// Plain holder for one merge source; the merge atom reads Record to resolve the input and
    /// UseImage to decide whether its image becomes the output content.
    /// </summary>
    public class RecordInfo
    {
        public RecordInfo(RefItem<ICogRecord> record, bool useImage)
        {
            this.Record = record;
            this.UseImage = useImage;
        }
        public RefItem<ICogRecord> Record { get; set; }
        public bool UseImage { get; set; }
    }

    /// <summary>
    /// AtomMergeRecords的输入参数类。
    /// </summary>
    public class AtomMergeRecordsSetting : AtomInputSettingBase
    {

        #region 成员变量

        /// <summary>
        /// 合并的源
        /// </summary>
        private const string SegRecordInfos = "RecordInfos";
        private const string SegRecordInfo = "RecordInfo";
        private const string SegUseImage = "UseImage";

        /// <summary>
        /// 合并的源
        /// </summary>
        private List<RecordInfo> _recordInfos = new List<RecordInfo>();
        #endregion

        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomMergeRecordsSetting()
        {

        }

        #region 公共属性

        /// <summary>
        /// records
        /// </summary>
        public List<RecordInfo> RecordInfos
        {
            get
            {
                return _recordInfos;
            }
            set
            {
                _recordInfos = value;
            }
        }

        /// <summary>
        /// Each new entry gets a reference created by this setting and UseImage false. It is
        /// appended at the end of the list, which is also the merge order, and returned so the
        /// caller can configure it.
        /// </summary>
        public RecordInfo AddRecordInfo()
        {
            RecordInfo recordInfo = new RecordInfo(null,false);
            recordInfo.Record = this.CreateRefItem<ICogRecord>();
            recordInfo.UseImage = false;
            _recordInfos.Add(recordInfo);
            return recordInfo;
        }

        /// <summary>
        /// RecordInfo does not override Equals, so Contains matches only the same instance. An
        /// entry not in the list is ignored, and its reference is left alone.
        /// </summary>
        public void RemoveRecordInfo(RecordInfo recordInfo)
        {
            if (_recordInfos.Contains(recordInfo))
            {
                _recordInfos.Remove(recordInfo);
                this.RemoveReference(recordInfo.Record);
            }
        }

        #endregion

        #region 重写方法

        /// <summary>
        /// Entries are appended to whatever the list already holds; it is not cleared first.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            // A "RecordInfos" element is required, since Elements is called on its result. Every
            // child element is read, whatever its name.
            foreach (XElement eleRecordInfos in ele.Element(SegRecordInfos).Elements())
            {
                RecordInfo recordInfo = new RecordInfo(null,false);
                recordInfo.Record = this.CreateRefItem(eleRecordInfos.Element("RefItem")) as RefItem<ICogRecord>;
                // A missing UseImage attribute throws NullReferenceException. bool.Parse accepts
                // the "true"/"false" text that DoSerialize writes.
                recordInfo.UseImage = bool.Parse(eleRecordInfos.Attribute(SegUseImage).Value);
                _recordInfos.Add(recordInfo);
            }

        }

        protected override XElement DoSerialize()
        {
            XElement result = new XElement("Setting");
            XElement eleRecordInfos = new XElement(SegRecordInfos);
            result.Add(eleRecordInfos);
            foreach (RecordInfo recordInfo in _recordInfos)
            {
                XElement ele = new XElement(SegRecordInfo);
                eleRecordInfos.Add(ele);
                ele.Add(recordInfo.Record.Serialize());
                // The flag is stored as an attribute beside the RefItem child, the layout
                // DoDeserialize expects.
                ele.SetAttributeValue(SegUseImage, recordInfo.UseImage);
            }
            return result;
        }
        #endregion
    }
}

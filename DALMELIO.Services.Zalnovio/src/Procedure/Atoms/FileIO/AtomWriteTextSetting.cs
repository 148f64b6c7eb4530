/*
 * Holds the settings for writing a text file: references for the folder, file name and content,
 * and a write mode. DoSerialize writes each reference inside its own named element and the mode as
 * an attribute. DoDeserialize reads that same layout back.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    using System.Xml.Linq;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;

    /// <summary>
    /// 文本文件写入设置
    /// </summary>
    public class AtomWriteTextSetting : AtomInputSettingBase
    {
        // 文件夹
        private const string SegFolder = "Folder";
        // 文件名
        private const string SegFileName = "FileName";
        // 内容
        private const string SegContent = "Content";
        // 写入方式
        private const string SegMode = "Mode";

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomWriteTextSetting()
        {
            // A new setting appends to existing files; this default only holds until DoDeserialize
            // runs.
            this.Mode = FileWriteModeEnum.Append;
            this.Folder = this.CreateRefItem<string>();
            this.FileName = this.CreateRefItem<string>();
            this.Content = this.CreateRefItem<string>();
        }

        /// <summary>
        /// 文件夹
        /// </summary>
        public RefItem<string> Folder { get; }

        /// <summary>
        /// 文件名
        /// </summary>
        public RefItem<string> FileName { get; }

        /// <summary>
        /// 文件内容
        /// </summary>
        public RefItem<string> Content { get; }

        /// <summary>
        /// 写入方式
        /// </summary>
        public FileWriteModeEnum Mode { get; set; }

        /// <summary>
        /// 解析配置节点
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            // Each reference is read from the RefItem child of its named element. A missing
            // Folder, FileName or Content element throws.
            this.Folder.Deserialize(ele.Element(AtomWriteTextSetting.SegFolder).Element("RefItem"));
            this.FileName.Deserialize(ele.Element(AtomWriteTextSetting.SegFileName).Element("RefItem"));
            this.Content.Deserialize(ele.Element(AtomWriteTextSetting.SegContent).Element("RefItem"));
            // A missing Mode attribute is read as CreateNew, not as the Append that the
            // constructor sets.
            this.Mode = XmlHelper.GetAttributeValue(ele, AtomWriteTextSetting.SegMode, FileWriteModeEnum.CreateNew);
        }

        /// <summary>
        /// 生成配置节点
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            var ele = new XElement(AtomWriteTextSetting.SegSetting);
            // Each reference is wrapped in an element named after its field, which is where
            // DoDeserialize looks for it.
            ele.Add(new XElement(AtomWriteTextSetting.SegFolder, this.Folder.Serialize()));
            ele.Add(new XElement(AtomWriteTextSetting.SegFileName, this.FileName.Serialize()));
            ele.Add(new XElement(AtomWriteTextSetting.SegContent, this.Content.Serialize()));
            // The mode is stored as an attribute of the Setting element; DoDeserialize reads it
            // back from that attribute.
            ele.SetAttributeValue(AtomWriteTextSetting.SegMode, this.Mode);
            return ele;
        }
    }
}

/*
 * Holds the settings for writing CSV data: references for the folder, file name and content, an
 * ordered list of header references, a write mode and an end character. DoSerialize writes each
 * reference inside its own named element, together with the mode and end-character attributes and
 * a Headers element. DoDeserialize reads that same layout back. CsvSaveFolder turns the folder
 * reference into a full path, and the constructor creates the default folder on disk. ConstStrings
 * lists the end-character choices: empty, CR, LF and CRLF.
 */
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    using DALMELIO.Core;
    using DALMELIO.Core.Collections;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Procedure;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Csv写入设置
    /// </summary>
    public class AtomWriteCsvSetting : AtomInputSettingBase
    {
        #region 字段

        // 文件夹
        private const string SegFolder = "Folder";
        // 文件名
        private const string SegFileName = "FileName";
        // 内容
        private const string SegContent = "Content";
        // 写入方式
        private const string SegMode = "Mode";
        // 表头列表
        private const string SegHeaders = "Headers";
        // 结束符
        private const string SegEndChar = "EndChar";

        // 表头列表集合
        private NotificationList<RefItem<string>> _headers;

        #endregion

        #region 属性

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
        /// 表头列表
        /// </summary>
        public IReadableList<RefItem<string>> Headers { get { return _headers; } }

        /// <summary>
        /// 结束符
        /// </summary>
        public string EndChar { get; set; }

        #endregion

        #region 事件

        // 表头列表变化
        public event CollectionChangedEventHandler<RefItem<string>> HeadersChanged;

        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public AtomWriteCsvSetting()
        {
            // The default folder is a relative name, so CsvSaveFolder resolves it under the ZALNOVIO
            // folder unless it contains a drive colon.
            this.Folder = this.CreateRefItem<string>();
            // Folder must have its value before CsvSaveFolder is read on the next line, because
            // that property resolves Folder.
            this.Folder.CustomValue = "CSV";
            // Building a setting has a side effect on disk: the resolved CSV folder is created if
            // it is missing.
            if (!System.IO.Directory.Exists(CsvSaveFolder))
            {
                System.IO.Directory.CreateDirectory(CsvSaveFolder);
            }
          
            this.FileName = this.CreateRefItem<string>();
            this.Content = this.CreateRefItem<string>();
            // OnHeadersChanged is passed as the header list's change callback, so list changes are
            // raised as HeadersChanged.
            this._headers = new NotificationList<RefItem<string>>(this.OnHeadersChanged, 4);

            // A new setting writes no end character and appends to existing files.
            this.EndChar = string.Empty;
            this.Mode = FileWriteModeEnum.Append;
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 表头列表变化
        /// </summary>
        private void OnHeadersChanged(object sender, CollectionChangedArgs<RefItem<string>> e)
        {
            this.HeadersChanged?.Invoke(this, e);
        }

        #endregion

        #region 公开方法

        /// <summary>
        /// 描述的字符串值集合
        /// </summary>
        public static readonly StringTool.ConstStringValueInfo[] ConstStrings =
        {
            new StringTool.ConstStringValueInfo(string.Empty, "StringEmpty", "StringEmpty"),
            new StringTool.ConstStringValueInfo("\r", @"CR (\r)", "StringCR"),
            new StringTool.ConstStringValueInfo("\n", @"LF (\n)", "StringLF"),
            new StringTool.ConstStringValueInfo("\r\n", @"CRLF (\r\n)", "StringCRLF"),
        };

        /// <summary>
        /// 解析配置节点
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            // Headers are cleared first, so loading a setting again replaces the header list
            // instead of adding to it.
            this._headers.Clear();
            // Each reference is read from the RefItem child of its named element, matching the
            // layout written by DoSerialize.
            this.Folder.Deserialize(ele.Element(AtomWriteCsvSetting.SegFolder).Element("RefItem"));
            this.FileName.Deserialize(ele.Element(AtomWriteCsvSetting.SegFileName).Element("RefItem"));
            this.Content.Deserialize(ele.Element(AtomWriteCsvSetting.SegContent).Element("RefItem"));
            // A missing Mode attribute is read as CreateNew, not as the Append that the
            // constructor sets.
            this.Mode = XmlHelper.GetAttributeValue(ele, AtomWriteCsvSetting.SegMode, FileWriteModeEnum.CreateNew);
            // A missing EndChar attribute is read as null, not as the empty string that the
            // constructor sets.
            this.EndChar = XmlHelper.GetAttributeValue<string>(ele, AtomWriteCsvSetting.SegEndChar, null);

            // Every child of Headers is read in document order, so the header order is kept.
            foreach (var header in ele.Element(AtomWriteCsvSetting.SegHeaders).Elements())
            {
                // A child that does not produce a RefItem<string> is skipped instead of being
                // added as a header.
                var refItem = this.CreateRefItem(header) as RefItem<string>;
                if (refItem != null)
                {
                    this._headers.Add(refItem);
                }
            }
        }

        /// <summary>
        /// 生成配置节点
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            var ele = new XElement(AtomWriteCsvSetting.SegSetting);
            // Each reference is wrapped in an element named after its field, which is where
            // DoDeserialize looks for it.
            ele.Add(new XElement(AtomWriteCsvSetting.SegFolder, this.Folder.Serialize()));
            ele.Add(new XElement(AtomWriteCsvSetting.SegFileName, this.FileName.Serialize()));
            ele.Add(new XElement(AtomWriteCsvSetting.SegContent, this.Content.Serialize()));
            // Mode and EndChar are stored as attributes of the Setting element, not as child
            // elements.
            ele.SetAttributeValue(AtomWriteCsvSetting.SegMode, this.Mode);
            ele.SetAttributeValue(AtomWriteCsvSetting.SegEndChar, this.EndChar);

            // Headers are written in list order, and DoDeserialize reads them back in that same
            // order.
            var elem = new XElement(AtomWriteCsvSetting.SegHeaders);
            foreach (var header in this._headers)
            {
                elem.Add(header.Serialize());
            }

            ele.Add(elem);
            return ele;
        }
        #endregion

        /// <summary>
        /// 添加表头
        /// </summary>
        public void AddHeader()
        {
            // A new header starts as a reference item created by this setting; the list change
            // raises HeadersChanged.
            var refItem = this.CreateRefItem<string>();
            this._headers.Add(refItem);
        }

        /// <summary>
        /// 删除表头
        /// </summary>
        public void RemoveHeader(RefItem<string> refItem)
        {
            // Removing a header also raises HeadersChanged through the list callback.
            _headers.Remove(refItem);
        }
        /// <summary>
        /// Csv保存文件夹完整路径
        /// </summary>
        public string CsvSaveFolder
        {
            get
            {
                var folder = GetReferencedData<string>(Folder);

                // Any colon is treated as an absolute path, for example "D:\\Out" is returned
                // unchanged, while "CSV" becomes ZalnovioFolder\\CSV.
                if (folder.ToString().Contains(":"))
                {
                    return folder.ToString();
                }

                // The relative value is joined to the application folder that the IZalnovioService
                // from ServiceManager reports.
                return Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, folder.ToString());
            }
        }
    }
}

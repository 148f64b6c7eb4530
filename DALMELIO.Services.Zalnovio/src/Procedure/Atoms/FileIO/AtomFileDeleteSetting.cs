/*
 * Holds the configuration of a file-deletion step and converts it to and from an XML setting
 * element. Folder, Filter, RetentionDays, MaxNum and AvailableSize are reference items created in
 * the constructor. Each is stored as a child element that wraps the item's own serialized form.
 * The flags, the two enums and DiskName are stored as attributes on the setting element.
 * DoSerialize and DoDeserialize must agree on every name, so the Seg constants and the literal
 * names together form the saved format.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 删除文件配置
    /// </summary>
    public class AtomFileDeleteSetting : AtomInputSettingBase
    {
        /// <summary>
        /// These XML names are shared by DoSerialize and DoDeserialize, so changing one changes the
        /// stored format. Settings saved under the previous name would then no longer be found.
        /// </summary>
        private const string SegFolder = "Folder";
        private const string SegIgnoreError = "IsIgnoreError";
        private const string SegFilter = "Filter";
        private const string SegRetentionDays = "RetentionDays";
        private const string SegIsInludeSubDirectory = "IsInludeSubDirectory";
        /// <summary>
        /// 支持的文件过滤器
        /// </summary>
        public static readonly string[] Filters = new[]
        {
           "*.bmp",
           "*.jpg",
           "*.txt",
           "*.csv",
           "*.json",
           "*.*"
        };

        /// <summary>
        /// Every reference item is created here, before any deserialization, so DoDeserialize can
        /// call Deserialize on the existing items instead of allocating new ones.
        /// </summary>
        public AtomFileDeleteSetting( )
        {
            Folder = CreateRefItem<string>( );
            Filter = CreateRefItem<string>( );
            RetentionDays = CreateRefItem<int>( );
            MaxNum = CreateRefItem<int>( );
            AvailableSize = CreateRefItem<double>( );
        }
        /// <summary>
        /// 文件夹
        /// </summary>
        public RefItem<string> Folder { get; }
        /// <summary>
        /// 过滤器
        /// </summary>
        public RefItem<string> Filter { get; }
        /// <summary>
        /// 保留天数
        /// </summary>
        public RefItem<int> RetentionDays { get; }

        /// <summary>
        /// 是否包含子目录
        /// </summary>
        public bool IsInludeSubDirectory { get; set; }
        /// <summary>
        /// 磁盘名称
        /// </summary>
        public string DiskName { get; set; } = "C";
        /// <summary>
        /// 是否忽略错误
        /// </summary>
        public bool IsIgnoreError { get; set; }
        /// <summary>
        /// 删除方式
        /// </summary>
        public DeleteRuleEnum DeleteRule { get; set; }
        /// <summary>
        /// 删除时间
        /// </summary>
        public DeleteTimeEnum DeleteTime { get; set; }
        /// <summary>
        /// 磁盘最大数据量
        /// </summary>
        public RefItem<int> MaxNum { get; set; }
        /// <summary>
        /// 磁盘可用空间
        /// </summary>
        public RefItem<double> AvailableSize { get; set; }

        protected override void DoDeserialize( XElement ele )
        {
            // Folder, Filter and RetentionDays are required elements. If any of them is absent,
            // Element returns null and the chained call throws a NullReferenceException.
            Folder.Deserialize( ele.Element( SegFolder ).Element( RefItemBase.SegRefItem ) );
            Filter.Deserialize( ele.Element( SegFilter ).Element( RefItemBase.SegRefItem ) );
            RetentionDays.Deserialize( ele.Element( SegRetentionDays ).Element( RefItemBase.SegRefItem ) );
            IsInludeSubDirectory = XmlHelper.GetAttributeValue<bool>(ele, SegIsInludeSubDirectory);
            IsIgnoreError = XmlHelper.GetAttributeValue<bool>( ele, SegIgnoreError );
            // The third argument for DeleteRule, DeleteTime and DiskName is the default passed to
            // XmlHelper. DiskName passes its current value, which is "C" on a fresh instance.
            DeleteRule = XmlHelper.GetAttributeValue<DeleteRuleEnum>(ele, "DeleteRule",DeleteRuleEnum.Time);
            DeleteTime = XmlHelper.GetAttributeValue<DeleteTimeEnum>(ele, "DeleteTime",DeleteTimeEnum.Day);
            DiskName = XmlHelper.GetAttributeValue<string>(ele, "DiskName", DiskName);
            // MaxNum and AvailableSize are optional on input. The null-conditional calls yield
            // null when the element is missing, and the matching item is then left untouched.
            var maxn = ele.Element("MaxNum")?.Element(RefItemBase.SegRefItem);
            var size = ele.Element("AvailableSize")?.Element(RefItemBase.SegRefItem);
            if (maxn is not null)
                MaxNum.Deserialize(maxn);
            if(size is not null)
                AvailableSize.Deserialize(size);

        }

        protected override XElement DoSerialize( )
        {
            // Both optional items are always written here, so a setting saved by this method reads
            // back through DoDeserialize with every element present.
            var ele = new XElement( SegSetting );
            ele.Add( new XElement( SegFolder, Folder.Serialize( ) ) );
            ele.Add( new XElement( SegFilter, Filter.Serialize( ) ) );
            ele.Add( new XElement( SegRetentionDays, RetentionDays.Serialize( ) ) );
            ele.SetAttributeValue( SegIgnoreError, IsIgnoreError );
            ele.SetAttributeValue( SegIsInludeSubDirectory, IsInludeSubDirectory );
            ele.SetAttributeValue("DeleteRule",DeleteRule );
            ele.SetAttributeValue("DeleteTime",DeleteTime);
            ele.SetAttributeValue("DiskName", DiskName);
            ele.Add(new XElement("MaxNum", MaxNum.Serialize()));
            ele.Add(new XElement("AvailableSize", AvailableSize.Serialize()));
            return ele;
        }
    }
}

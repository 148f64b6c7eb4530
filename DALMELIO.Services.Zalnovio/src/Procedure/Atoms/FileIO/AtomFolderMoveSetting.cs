/*
 * Extends the shared move settings with the source folder, stored as a Folder element after the
 * elements written by the base class.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 移动文件夹
    /// </summary>
    public class AtomFolderMoveSetting : AtomFileMoveSettingBase
    {
        private const string SegFolder = "Folder";
        public AtomFolderMoveSetting( )
        {
            Folder = CreateRefItem<string>( );
        }
        /// <summary>
        /// 源目录路径
        /// </summary>
        public RefItem<string> Folder { get; }
        protected override void DoDeserialize( XElement ele )
        {
            // The base reads the target folder, mode and overwrite flag first. The Folder element
            // is required.
            base.DoDeserialize( ele );
            Folder.Deserialize( ele.Element( SegFolder ).Element( RefItemBase.SegRefItem ) );
        }

        protected override XElement DoSerialize( )
        {
            // The base element already holds TargetFolder and the Mode and IsOverWrite attributes.
            var r = base.DoSerialize( );
            r.Add(new XElement(SegFolder, Folder.Serialize()));
            return r;
        }
    }
}

/*
 * Extends the shared move settings with the source file path, stored as a FilePath element next to
 * the elements written by the base class.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.FileIO
{
    /// <summary>
    /// 移动文件
    /// </summary>
    public class AtomFileMoveSetting : AtomFileMoveSettingBase
    {
        private const string SegFilePath = "FilePath";

        public AtomFileMoveSetting( )
        {
            FilePath = CreateRefItem<string>( );
        }
        /// <summary>
        /// 源文件路径
        /// </summary>
        public RefItem<string> FilePath { get; }

        protected override void DoDeserialize( XElement ele )
        {
            // The base reads TargetFolder, Mode and IsOverWrite first. FilePath is required, and a
            // missing element throws.
            base.DoDeserialize( ele );
            FilePath.Deserialize( ele.Element( SegFilePath ).Element( RefItemBase.SegRefItem ) );
        }
        protected override XElement DoSerialize( )
        {
            var e = base.DoSerialize( );
            e.Add( new XElement( SegFilePath, FilePath.Serialize( ) ) );
            return e;
        }
    }
}

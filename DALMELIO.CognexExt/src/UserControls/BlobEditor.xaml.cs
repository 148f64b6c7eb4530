/*
 * Hosts a Cognex blob edit control drawn white-on-black text, exposed read-only through
 * EditorControl, with one shared static instance for reuse.
 */
using System.Windows;
using System.Windows.Forms.Integration;

namespace DALMELIO.CognexExt.UserControls
{
    /// <summary>
    /// BlobEditor.xaml 的交互逻辑
    /// </summary>
    public partial class BlobEditor
    {
        public BlobEditor()
        {
            InitializeComponent();
            this._editor.BackColor = System.Drawing.Color.White;
            this._editor.ForeColor = System.Drawing.Color.Black;
        }
        /// <summary>
        /// Built once when the type is first used; every caller of this property gets the same
        /// editor.
        /// </summary>
        public static BlobEditor InstanceUsedByAtomSetPin { get; } = new BlobEditor();

        public Cognex.VisionPro.Blob.CogBlobEditV2 EditorControl
        {
            get
            {
                return _editor;
            }
        }
    }
}

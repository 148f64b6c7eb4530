using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    /// <summary>
    /// Edits a pin's blob parameters in the shared blob editor of the set-pin screens
    /// (BlobEditor.InstanceUsedByAtomSetPin), which it holds while it is open.
    /// </summary>
    public class BlobConfigForm : Form
    {
        private readonly ElementHost _host = new ElementHost { Dock = DockStyle.Fill };

        public BlobConfigForm()
        {
            ClientSize = new Size(900, 650);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(_host);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _host.Child = BlobEditor.InstanceUsedByAtomSetPin;
        }

        // The editor is shared, so it is let go for the next form that shows it.
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _host.Child = null;
            base.OnFormClosed(e);
        }
    }
}

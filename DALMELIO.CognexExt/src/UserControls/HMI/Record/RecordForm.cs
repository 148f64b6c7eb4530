using System.Windows.Forms;

namespace DALMELIO.CognexExt.UserControls.HMI.Record
{
    /// <summary>
    /// The form a record display cell opens its display in: the display goes into Panel, which
    /// fills the form.
    /// </summary>
    public class RecordForm : Form
    {
        public RecordForm()
        {
            Panel = new Panel { Dock = DockStyle.Fill };
            Controls.Add(Panel);
        }

        public Panel Panel { get; }
    }
}

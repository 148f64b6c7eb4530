/*
 * Edits a PlaneEstimatorTool inside the VisionPro tool edit frame and shows its plane fit results.
 * Values move in both directions. InitializeFromSubject and SubjectValuesChanged copy subject
 * state into the tabs, and the control event handlers write user edits back. Most handlers first
 * check for a null subject and for SubjectInUse. The point grid is what gets edited: each add,
 * delete or changed cell rebuilds a fresh marker list from every row and assigns it to
 * Subject.Points. Where the control writes values it has just read from the subject, it detaches
 * the matching handlers first. Tilt and rotation switch units according to their button captions.
 */
#region Using directives

using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using StringLookup = LookupStrings.StringLookup;
using PlaneEstimation;

#endregion

namespace ELLEVEL
{
    /// <summary>
    /// User interface associated with the PlaneEstimatorTool. This user interface is used
    /// as part of the end user interface presented to the runtime operator.
    /// </summary>
    [ToolboxItem(true)]
    public class PlaneEstimatorEditV2 : CogToolEditControlBaseV2
    {
        /// <summary>
        /// Bit masks tested against CogChangedEventArgs.StateFlags in SubjectValuesChanged; each
        /// constant must stay a distinct single power of two so the AND tests stay independent.
        /// </summary>
        private const long StateFlagsInputImageChanged = 32;
        private const long StateFlagsEsimatedPlaneChanged = 64;
        private const long StateFlagsDataGridViewChanged = 128;
        /// <summary>
        /// Only this flag makes num_x and num_y reread Neighthoodx and Neighthoody on their own.
        /// SetupSettingsTab also rereads both whenever any flag is nonzero.
        /// </summary>
        private const long StateFlagsGuidedPointChanged = 256;

        /// <summary>
        /// These are created and laid out in InitializeComponent. The read-only tb_ boxes on the
        /// result tab are written by SetupResultTab and by the two unit toggle handlers.
        /// </summary>
        TabPage tpgResult;
        TextBox tb_usedpoints;
        Label label9;
        GroupBox groupBox1;
        Button bt_rotation;
        Button bt_tilt;
        GroupBox groupBox2;
        TextBox tb_z;
        Label label4;
        TextBox tb_y;
        Label label3;
        TextBox tb_x;
        Label label2;
        Label label5;
        TextBox tb_rotation;
        Label label7;
        TextBox tb_offset;
        TextBox tb_tilt;
        Label label6;
        TextBox tb_rms;
        Label label1;
        private TabPage tpgfit;
        private ComboBox cb_fittechnique;
        private NumericUpDown num_param;
        private Label label_param;
        private Label label13;
        private TabPage tpggraphic;
        private GroupBox groupBox6;
        private CheckBox cb_points;
        private GroupBox groupBox5;
        private CheckBox checkBox1;
        private NumericUpDown num_param2;
        private Label label_param2;
        private GroupBox groupBox3;
        private Panel panel1;
        private DataGridView dataGridView1;
        private Button bt_add;
        private Button bt_delete;
        private GroupBox groupBox4;
        private NumericUpDown num_y;
        private Label label12;
        private NumericUpDown num_x;
        private Label label11;
        private ComboBox cb_zmethod;
        private Label label10;
        private DataGridViewTextBoxColumn X;
        private DataGridViewTextBoxColumn Y;
        /// <summary>
        /// Holds the cell text captured when an edit starts. CellEndEdit compares against it to
        /// detect a real change and restores it when the new text does not parse. A single field
        /// serves every cell because the grid edits one cell at a time.
        /// </summary>
        private string oldvalue = "";
        private Panel panel2;
        private Panel panel3;
        private ComboBox comboBox_spaceName;
        private Label label8;
        /// <summary>
        /// Disposed together with the control when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The base edit control receives false. After the designer layout is built, the base
        /// toolbar's tbbElectric button is hidden.
        /// </summary>
        public PlaneEstimatorEditV2() : base(false)
        {
            InitializeComponent();
            this.tbbElectric.Visible = false;
        }

        /// <summary>
        /// Gets or sets the subject for this interface (Subject is a PlaneEstimatorTool).
        /// Subject can be null, so the user interface must support this case.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new PlaneEstimatorTool Subject
        {
            // Returns null when no subject is set, and also when the base subject is not a
            // PlaneEstimatorTool, because the as cast yields null.
            get
            {
                return GetSubject() as PlaneEstimatorTool;
            }
            set
            {
                SetSubject(value);
            }
        }

        /// <summary>
        /// This method initialize the user interface to use the new subject (PlaneEstimatorTool).
        /// It is called by the base edit control for the derived class to initialize its
        /// user interface to use the new subject.
        /// </summary>
        protected override void InitializeFromSubject()
        {
            base.InitializeFromSubject();

            // Setting control values here raises their change handlers when a value actually
            // changes. Those handlers write the values back to the subject unless it is in use.
            SetupSettingsTab();
            SetupPointsTab();
            SetupResultTab();
            this.SetupbEnable();
            // Runs after SetupPointsTab, so it reads the rows just written and assigns a new
            // marker list to Subject.Points. Each initialization therefore replaces the subject's
            // markers with fresh ones carrying drag handlers.
            this.UpdateDataGridView();
            // Runs last so the space list reflects the current input image. It can show a message
            // box when the subject's space name is not in that image's tree.
            this.UpdateSpaceNameCombox();
        }

        /// <summary>
        /// Catchs all notifications from the Subject.
        /// </summary>
        protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
        {
            base.SubjectValuesChanged(sender, e);

            // Any nonzero flag set refreshes the settings tab, so settings redraw even for changes
            // that match none of the specific masks below.
            if (e.StateFlags != 0)
            {
                // Rewriting the settings controls can raise their change handlers. Those write the
                // same subject values back when the subject is not in use.
                SetupSettingsTab();
            }
            // The child space names come from the input image's coordinate space tree, so a new
            // image needs a rebuilt list.
            if ((e.StateFlags & StateFlagsInputImageChanged) != 0)
                UpdateSpaceNameCombox();
            if ((e.StateFlags & StateFlagsDataGridViewChanged) != 0)
            {
                SetupPointsTab();
            }
            if ((e.StateFlags & StateFlagsGuidedPointChanged) != 0)
            {
                // The handler is detached while the value is written back so the update coming
                // from the subject does not echo straight back into Subject.Neighthoodx as a fresh
                // user edit.
                this.num_x.ValueChanged -= new EventHandler(num_x_ValueChanged);
                this.num_x.Value = Subject.Neighthoodx;
                this.num_x.ValueChanged += new EventHandler(num_x_ValueChanged);

                // Same detach and reattach as for num_x, so writing Neighthoody from the subject
                // does not re-enter num_y_ValueChanged.
                this.num_y.ValueChanged -= new EventHandler(num_y_ValueChanged);
                this.num_y.Value = Subject.Neighthoody;
                this.num_y.ValueChanged += new EventHandler(num_y_ValueChanged);
            }
            if ((e.StateFlags & StateFlagsEsimatedPlaneChanged) != 0)
            {
                SetupResultTab();
            }
        }

        /// <summary>
        /// Enables or disables the editing controls when SubjectInUse changes.
        /// </summary>
        protected override void SubjectInUseChanged()
        {
            base.SubjectInUseChanged();
            // bEnable is true only when a subject exists and is not in use. comboBox_spaceName is
            // not among the controls it drives.
            Boolean bEnable = false;
            if (Subject != null)
                if (!base.SubjectInUse)
                    bEnable = true;

            this.bt_add.Enabled = bEnable;
            if (Subject != null)
            {
                // Delete stays disabled while the subject holds three points or fewer, so the list
                // cannot be shrunk below three through this button.
                this.bt_delete.Enabled = (bEnable && (Subject.Points.Count > 3));
            }
            else
                this.bt_delete.Enabled = bEnable;
            this.dataGridView1.Enabled = bEnable;
            this.cb_zmethod.Enabled = bEnable;
            this.num_x.Enabled = bEnable;
            this.num_y.Enabled = bEnable;
            this.cb_fittechnique.Enabled = bEnable;
            this.num_param.Enabled = bEnable;
            this.num_param2.Enabled = bEnable;
            this.cb_points.Enabled = bEnable;
        }


        /// <summary>
        /// Populate Space Name Combobox
        /// </summary>
        private void UpdateSpaceNameCombox()
        {
            // With no subject or no input image, the list is emptied and disabled, so a space name
            // can be picked only while an image is present.
            if (Subject != null && Subject.InputImage != null)
            {
                // The handler is removed while the list is rebuilt and the selection set, so
                // clearing and refilling items does not write a space name back to the subject; it
                // is re-attached at the end of this branch.
                comboBox_spaceName.SelectedIndexChanged -= comboBox_spaceName_SelectedIndexChanged;
                comboBox_spaceName.Enabled = true;
                this.comboBox_spaceName.Items.Clear();
                // Indices 0, 1 and 2 always hold these three fixed entries, whatever the image
                // contains.
                this.comboBox_spaceName.Items.Add(StringLookup.tE1kD1vbB(278));
                this.comboBox_spaceName.Items.Add(StringLookup.tE1kD1vbB(306));
                this.comboBox_spaceName.Items.Add(StringLookup.tE1kD1vbB(330));
                // Child spaces are read from the input image's coordinate space tree; the root
                // name returned by the same lookup is skipped in the loop so it is not listed
                // twice after the three fixed entries.
                CogStringCollection names = Subject.InputImage.CoordinateSpaceTree.AllChildNames(StringLookup.tE1kD1vbB(20), CogSpaceTreePathnameConstants.RelativePath, false);

                if (names != null && names.Count > 0)
                {
                    foreach (string s in names)
                    {
                        if (s != StringLookup.tE1kD1vbB(20))
                        {
                            this.comboBox_spaceName.Items.Add(s);
                        }
                    }
                }
                string v = Subject.PointSpaceName;
                // The first three items map to fixed space names in the order used by
                // comboBox_spaceName_SelectedIndexChanged; both methods must keep the same
                // index-to-name mapping.
                if (v == StringLookup.tE1kD1vbB(194))
                    comboBox_spaceName.SelectedIndex = 0;
                else if (v == StringLookup.tE1kD1vbB(46))
                    comboBox_spaceName.SelectedIndex = 1;
                else if (v == StringLookup.tE1kD1vbB(20))
                    comboBox_spaceName.SelectedIndex = 2;
                else
                {
                    bool bfind = false;
                    // Search starts at index 3 because indices 0 to 2 hold the fixed entries; if
                    // no listed name matches, a message is shown and the selection is left as it
                    // is.
                    for (int i = 3; i < comboBox_spaceName.Items.Count; i++)
                    {
                        if (comboBox_spaceName.Items[i].ToString() == v)
                        {
                            comboBox_spaceName.SelectedIndex = i;
                            bfind = true;
                            break;
                        }
                    }
                    if (!bfind)
                        MessageBox.Show(StringLookup.tE1kD1vbB(352));
                }
                // Every detach at the top of this branch is paired with this reattach, so the
                // handler ends up attached once.
                comboBox_spaceName.SelectedIndexChanged += comboBox_spaceName_SelectedIndexChanged;
            }
            else
            {
                // If clearing raises SelectedIndexChanged, the handler sees index -1 with no
                // selected item and writes nothing to the subject.
                this.comboBox_spaceName.Items.Clear();
                comboBox_spaceName.Enabled = false;
            }
        }


        /// <summary>
        /// Enables the editing controls and selects the first tab page.
        /// </summary>
        private void SetupbEnable()
    {
        // Enables controls without checking SubjectInUse or the point count. Called after
        // SetupPointsTab, it leaves bt_delete enabled even with three or fewer points until
        // SubjectInUseChanged or SetupPointsTab runs again.
        AssertSafe();

        bt_add.Enabled = true;
        bt_delete.Enabled = true;
        dataGridView1.Enabled = true;
        cb_zmethod.Enabled = true;
        num_x.Enabled = true;
        num_y.Enabled = true;
        tabControl.SelectedIndex = 0;
    }

    /// <summary>
    /// Updated the user interface on the "Settings" tab page.
    /// </summary>
    private void SetupSettingsTab()
    {
        AssertSafe();
        if (Subject != null)
        {
            // The enum's integer value becomes the combo index directly, so cb_zmethod's three
            // items must line up with ZLookMethod values 0 to 2. A changed index raises
            // cb_zmethod_SelectedIndexChanged, which also sets groupBox4's visibility.
            this.cb_zmethod.SelectedIndex = (int)Subject.Zlookmethod;
            // NumericUpDown.Value throws when given a value outside Minimum and Maximum. The
            // subject's neighbourhood sizes must lie within 1 to 100000 for num_x and num_y, and
            // the Param values within the ranges set on num_param and num_param2.
            this.num_x.Value = Convert.ToDecimal(Subject.Neighthoodx);
            this.num_y.Value = Convert.ToDecimal(Subject.Neighthoody);
            // A changed index raises cb_fittechnique_SelectedIndexChanged, which shows or hides
            // the parameter controls for that technique.
            this.cb_fittechnique.SelectedIndex = (int)Subject.Operator.Robustfittechnique;
            this.num_param.Value = Convert.ToDecimal(Subject.Operator.Param);
            this.num_param2.Value = Convert.ToDecimal(Subject.Operator.Param2);
            this.cb_points.Checked = Subject.Operator.DisplayPoints;
        }
        else
        {
            // These are the defaults with no subject. Every change handler returns early on a null
            // subject, so nothing is written back.
            this.cb_zmethod.SelectedIndex = 0;
            this.num_x.Value = 5;
            this.num_y.Value = 5;
            this.cb_fittechnique.SelectedIndex = 0;
            this.num_param.Value = 1;
                this.num_param2.Value = 0;
                cb_points.Checked = true;
        }
    }

    /// <summary>
    /// Updated the user interface on the "Points" tab page.
    /// </summary>
    private void SetupPointsTab()
    {
        AssertSafe();
            // Clearing and adding rows in code does not raise CellEndEdit, so this refresh does
            // not by itself push points to the subject.
            if (Subject != null && Subject.Points != null)
        {              
            // Rows are rebuilt from Subject.Points with delete enabled only above three points,
            // matching the rule in SubjectInUseChanged.
            this.bt_delete.Enabled = (Subject.Points.Count > 3);

            this.dataGridView1.Rows.Clear();
            for (int i = 0; i < Subject.Points.Count; i++)
            {
                // Add stores each coordinate as text formatted with a shared format string. A
                // later UpdateDataGridView parses that text, so points carry only the precision
                // that format keeps.
                Add(Subject.Points[i].X, Subject.Points[i].Y);
            }
        }
        else
        {
            this.bt_delete.Enabled = false;
            this.dataGridView1.Rows.Clear();

        }
    }
        /// <summary>
        /// Updated the user interface on the "Result" tab page.
        /// </summary>
        private void SetupResultTab()
        {
            AssertSafe();
            // Every link of the result chain must be non-null. Otherwise the numeric boxes are
            // emptied, and tilt and rotation get a fixed lookup string.
            if (Subject != null && Subject.Result != null && Subject.Result.Plane != null)
            {
                // All numeric results use one format string, taken from the same lookup entry.
                this.tb_rms.Text = Subject.Result.RMS.ToString(StringLookup.tE1kD1vbB(390));
                this.tb_usedpoints.Text = Subject.Result.PointsNum.ToString();
                this.tb_x.Text = Subject.Result.Plane.Normal.X.ToString(StringLookup.tE1kD1vbB(390));
                this.tb_y.Text = Subject.Result.Plane.Normal.Y.ToString(StringLookup.tE1kD1vbB(390));
                this.tb_z.Text = Subject.Result.Plane.Normal.Z.ToString(StringLookup.tE1kD1vbB(390));
                this.tb_offset.Text = Subject.Result.Plane.Offset.ToString(StringLookup.tE1kD1vbB(390));
                // The button caption decides the unit: when it equals the string also set as its
                // initial caption the stored radian value is shown converted to degrees, otherwise
                // it is shown as is.
                if (this.bt_tilt.Text == StringLookup.tE1kD1vbB(398))
                    this.tb_tilt.Text = CogMisc.RadToDeg(Subject.Result.Tilt).ToString(StringLookup.tE1kD1vbB(390));
                else
                    this.tb_tilt.Text = Subject.Result.Tilt.ToString(StringLookup.tE1kD1vbB(390));
                if (this.bt_rotation.Text == StringLookup.tE1kD1vbB(398))
                    this.tb_rotation.Text = CogMisc.RadToDeg(Subject.Result.Roation).ToString(StringLookup.tE1kD1vbB(390));
                else
                    this.tb_rotation.Text = Subject.Result.Roation.ToString(StringLookup.tE1kD1vbB(390));
            }
            else
            {
                this.tb_rms.Text = "";
                this.tb_usedpoints.Text = "";
                this.tb_x.Text = "";
                this.tb_y.Text = "";
                this.tb_z.Text = "";
                this.tb_offset.Text = "";
                // The text placed in tb_tilt here is what bt_tilt_Click tries to parse if clicked
                // before any result exists. When parsing fails, only the caption changes.
                this.tb_tilt.Text = StringLookup.tE1kD1vbB(200);
                this.tb_rotation.Text = StringLookup.tE1kD1vbB(200);
            }
        }


        /// <summary>
        /// Appends one grid row of two text cells, X then Y, formatted with the shared format
        /// string; UpdateDataGridView reads cells 0 and 1 in the same order.
        /// </summary>
        private void Add(double x, double y)
        {
            DataGridViewRow dr = new DataGridViewRow();
            DataGridViewTextBoxCell cell = new DataGridViewTextBoxCell();
            cell.Value = x.ToString(StringLookup.tE1kD1vbB(408));
            dr.Cells.Add(cell);
            DataGridViewTextBoxCell cell1 = new DataGridViewTextBoxCell();
            cell1.Value = y.ToString(StringLookup.tE1kD1vbB(408));
            dr.Cells.Add(cell1);
            // This only appends to the grid. The subject sees the point when the caller then runs
            // UpdateDataGridView, as bt_add_Click_1 does.
            dataGridView1.Rows.Add(dr);
        }

        private void dataGridView1_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Reads CurrentCell rather than the event's indices; when an edit begins, the current
            // cell is the one being edited.
            this.oldvalue = Convert.ToString(dataGridView1.CurrentCell.Value);

        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            // Compares against the text captured at CellBeginEdit so that an edit that leaves the
            // text unchanged does not rebuild the point list.
            string newvalue = Convert.ToString(dataGridView1.CurrentCell.Value);
            if (this.oldvalue != newvalue)
            {
                // TryParse is used only as a validity check here; the parsed value itself is
                // discarded, and UpdateDataGridView parses the cells again.
                double value = 0.0;
                if (!double.TryParse(newvalue, out value))
                {
                    // Text that does not parse as a double is put back to the value it held before
                    // the edit.
                    dataGridView1.CurrentCell.Value = oldvalue;
                }
                // The rebuild is queued with BeginInvoke so it runs after the grid has finished
                // ending the edit, rather than inside the CellEndEdit handler.
                dataGridView1.BeginInvoke(new Action(() =>
                {
                    UpdateDataGridView();
                }
                ));
            }
        }

        /// <summary>
        /// Rebuilds the whole point list from the grid and hands it to the subject, so the grid
        /// rows are the source for Subject.Points after every add, delete or edit. A cell that
        /// fails to parse becomes 0 because TryParse sets its out value to 0 on failure.
        /// </summary>
        private void UpdateDataGridView()
        {
            // With no subject, the grid is left as it is and nothing is pushed.
            if (Subject == null) return;
            List<CogPointMarker> points = new List<CogPointMarker>();
            List<CogRectangle> recs = new List<CogRectangle>();

            // Example: rows (10, 20) and (30, 40) become two markers at those coordinates with tip
            // texts 0 and 1. A row holding text that does not parse yields a marker at 0 on that
            // axis.
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                double x, y;
                double.TryParse(Convert.ToString(dataGridView1.Rows[i].Cells[0].Value), out x);
                double.TryParse(Convert.ToString(dataGridView1.Rows[i].Cells[1].Value), out y);
                CogPointMarker p = new CogPointMarker();
                p.Interactive = true;
                // Markers are interactive with every degree of freedom enabled, so they can be
                // dragged on the display. The drag handler attached below then reports the move to
                // the subject.
                p.GraphicDOFEnable = CogPointMarkerDOFConstants.All;
                p.GraphicType = CogPointMarkerGraphicTypeConstants.PlusLine;
                p.X = x;
                p.Y = y;
                // The tip text is the row index, so marker 0 matches grid row 0.
                p.TipText = i.ToString();
                p.SelectedColor = CogColorConstants.Blue;
                p.Color = CogColorConstants.Green;
                p.SelectedLineWidthInScreenPixels = 5;
                p.LineWidthInScreenPixels = 5;
                p.SizeInScreenPixels = 10;
                // Uses the fixed lookup entry that UpdateSpaceNameCombox maps to index 0, not
                // Subject.PointSpaceName.
                p.SelectedSpaceName = StringLookup.tE1kD1vbB(194);
                // Each new marker reports drag ends to the subject, so points moved on the image
                // reach the tool directly.
                p.DraggingStopped += new CogDraggingStoppedEventHandler(Subject.PointDraggingStoped);
                points.Add(p);
            }
            // Assigns a new list; markers from the previous list are not reused.
            Subject.Points = points;
        }

        /// <summary>
        /// Toggles the caption between two units and converts the number already shown in place; if
        /// the text box does not parse, only the caption changes. Example: 90 shown in degrees
        /// becomes about 1.5708 in radians.
        /// </summary>
        private void bt_tilt_Click(object sender, EventArgs e)
        {
            double v;
            bool bok = double.TryParse(this.tb_tilt.Text, out v);
            // A caption equal to the initial one means degrees are shown. The click switches to
            // the other caption and converts the shown number to radians.
            if (this.bt_tilt.Text == StringLookup.tE1kD1vbB(398))
            {
                this.bt_tilt.Text = StringLookup.tE1kD1vbB(416);
                if (bok)
                {
                    this.tb_tilt.Text = CogMisc.DegToRad(v).ToString(StringLookup.tE1kD1vbB(390));
                }
            }
            else
            {
                this.bt_tilt.Text = StringLookup.tE1kD1vbB(398);
                if (bok)
                {
                    this.tb_tilt.Text = CogMisc.RadToDeg(v).ToString(StringLookup.tE1kD1vbB(390));
                }
            }
        }

        /// <summary>
        /// Same toggle as bt_tilt_Click, applied to tb_rotation. The two buttons keep independent
        /// captions, so tilt and rotation can show different units at once.
        /// </summary>
        private void bt_rotation_Click(object sender, EventArgs e)
        {
            double v;
            bool bok = double.TryParse(this.tb_rotation.Text, out v);
            if (this.bt_rotation.Text == StringLookup.tE1kD1vbB(398))
            {
                this.bt_rotation.Text = StringLookup.tE1kD1vbB(416);
                if (bok)
                {
                    this.tb_rotation.Text = CogMisc.DegToRad(v).ToString(StringLookup.tE1kD1vbB(390));
                }
            }
            else
            {
                this.bt_rotation.Text = StringLookup.tE1kD1vbB(398);
                if (bok)
                {
                    this.tb_rotation.Text = CogMisc.RadToDeg(v).ToString(StringLookup.tE1kD1vbB(390));
                }
            }
        }

        /// <summary>
        /// Appends a point at (0, 0) and then pushes the full row list to the subject, so the new
        /// point reaches the tool at once.
        /// </summary>
        private void bt_add_Click(object sender, EventArgs e)
        {
            Add(0, 0);
            UpdateDataGridView();
        }

        /// <summary>
        /// MultiSelect is false with full-row selection, so at most one row is removed per click.
        /// The three-point limit is kept only through bt_delete's enabled state, not here.
        /// </summary>
        private void bt_delete_Click(object sender, EventArgs e)
        {
            foreach (System.Windows.Forms.DataGridViewRow i in dataGridView1.SelectedRows)
            {
                this.dataGridView1.Rows.Remove(i);
            }
            UpdateDataGridView();
        }

        private void cb_zmethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The neighbourhood group is shown only for Z lookup methods with index 1 or higher;
            // index 0 hides it.
            this.groupBox4.Visible = false;
            if (this.cb_zmethod.SelectedIndex >= 1)
            {
                this.groupBox4.Visible = true;
            }
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            // The combo index is cast straight to ZLookMethod, so item order in cb_zmethod must
            // match the enum order.
            Subject.Zlookmethod = (ZLookMethod)this.cb_zmethod.SelectedIndex;

        }

        /// <summary>
        /// The decimal is rounded to an int. num_x has a minimum of 1 and shows no decimal places,
        /// so the subject receives whole numbers of 1 or more.
        /// </summary>
        private void num_x_ValueChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            Subject.Neighthoodx = Convert.ToInt32(this.num_x.Value);
        }

        /// <summary>
        /// Same conversion as num_x_ValueChanged, written to Neighthoody with the same 1 to 100000
        /// range.
        /// </summary>
        private void num_y_ValueChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            Subject.Neighthoody = Convert.ToInt32(this.num_y.Value);
        }

        private void cb_fittechnique_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 shows only the first parameter, indices 2 and up show only the second, and
            // index 0 shows neither.
            label_param.Visible = false;
            num_param.Visible = false;
            label_param2.Visible = false;
            num_param2.Visible = false;
            if (cb_fittechnique.SelectedIndex == 1)
            {
                label_param.Visible = true;
                num_param.Visible = true;
            }
            else if (cb_fittechnique.SelectedIndex >= 2)
            {
                label_param2.Visible = true;
                num_param2.Visible = true;
            }
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            // The combo index is cast straight to RobustFitTechnique, so item order in
            // cb_fittechnique must match the enum order.
            Subject.Operator.Robustfittechnique = (RobustFitTechnique)this.cb_fittechnique.SelectedIndex;
        }

        /// <summary>
        /// num_param allows 0 to 100000 with four decimal places, and the decimal is converted to
        /// double for the operator.
        /// </summary>
        private void num_param_ValueChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            Subject.Operator.Param = Convert.ToDouble(this.num_param.Value);
        }

        /// <summary>
        /// Writes straight to the operator's display flag, so the point display follows the check
        /// box as soon as it is toggled.
        /// </summary>
        private void cb_points_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            Subject.Operator.DisplayPoints = cb_points.Checked;

        }


        /// <summary>
        /// num_param2 is limited to 0 through 1 with four decimal places.
        /// </summary>
        private void num_param2_ValueChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            Subject.Operator.Param2 = Convert.ToDouble(this.num_param2.Value);
        }

        /// <summary>
        /// Reapplies SetupbEnable, which also switches back to the first tab page.
        /// </summary>
        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            this.SetupbEnable();
        }

        private void cogTrackingCollectionEditV21_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This is the Click handler InitializeComponent wires to bt_add, with the same steps as
        /// bt_add_Click.
        /// </summary>
        private void bt_add_Click_1(object sender, EventArgs e)
        {
            Add(0, 0);
            UpdateDataGridView();
        }

        /// <summary>
        /// Remembers the index of the first removed row so that, after the list is rebuilt,
        /// selection moves to that position or to the last row if the list became shorter. Example:
        /// removing row 4 of 5 leaves 4 rows and selects the new last row, index 3.
        /// </summary>
        private void bt_delete_Click_1(object sender, EventArgs e)
        {
            int rowIndex = -1;
            foreach (System.Windows.Forms.DataGridViewRow i in dataGridView1.SelectedRows)
            {
                if (rowIndex == -1)
                    rowIndex = i.Index;
                this.dataGridView1.Rows.Remove(i);
            }
            // Runs before the reselection, so the subject receives the shortened list even when no
            // row remains.
            UpdateDataGridView();
            if (dataGridView1.Rows.Count > 0 && rowIndex > -1)
            {
                if (dataGridView1.Rows.Count <= rowIndex)
                    rowIndex = dataGridView1.Rows.Count - 1;
                dataGridView1.Rows[rowIndex].Selected = true;
            }
        }

        /// <summary>
        /// This is the CellBeginEdit handler InitializeComponent wires to the grid. It keeps the
        /// pre-edit text for dataGridView1_CellEndEdit_1.
        /// </summary>
        private void dataGridView1_CellBeginEdit_1(object sender, DataGridViewCellCancelEventArgs e)
        {
            this.oldvalue = Convert.ToString(dataGridView1.CurrentCell.Value);
        }

        /// <summary>
        /// This is the wired CellEndEdit handler, with the same steps as dataGridView1_CellEndEdit.
        /// Example: typing abc over 12.5 restores 12.5 and still queues a rebuild, which reparses
        /// the restored text.
        /// </summary>
        private void dataGridView1_CellEndEdit_1(object sender, DataGridViewCellEventArgs e)
        {
            if (Subject == null) return;
            if (this.SubjectInUse) return;
            string newvalue = Convert.ToString(dataGridView1.CurrentCell.Value);
            if (this.oldvalue != newvalue)
            {
                double value = 0.0;
                if (!double.TryParse(newvalue, out value))
                {
                    dataGridView1.CurrentCell.Value = oldvalue;
                }
                dataGridView1.BeginInvoke(new Action(() =>
                {
                    UpdateDataGridView();
                }
                ));
            }
        }

        private void cb_zmethod_SelectedIndexChanged_1(object sender, EventArgs e)
        {

        }
        private void tpgSettings_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Unlike the other handlers this writes the space name even while the subject is in use;
        /// it is only guarded against a null subject.
        /// </summary>
        private void comboBox_spaceName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Subject == null) return;
            // Index -1 with no selected item writes nothing. Indices 3 and up write the displayed
            // child space name unchanged.
            if (comboBox_spaceName.SelectedIndex == 0)
                Subject.PointSpaceName = StringLookup.tE1kD1vbB(194);
            else if (comboBox_spaceName.SelectedIndex == 1)
                Subject.PointSpaceName = StringLookup.tE1kD1vbB(46);
            else if (comboBox_spaceName.SelectedIndex == 2)
                Subject.PointSpaceName = StringLookup.tE1kD1vbB(20);
            else if (comboBox_spaceName.SelectedItem != null)
                Subject.PointSpaceName = (comboBox_spaceName.SelectedItem.ToString());

        }

        /// <summary>
        /// components is disposed only when disposing is true; base.Dispose then runs for the base
        /// control in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers. It adds the fit, graphic and result tabs to
        /// the base tabControl beside its settings tab, and places the point grid, Z method and
        /// space name controls on that settings tab. The combo item lists set the index orders cast
        /// to ZLookMethod and RobustFitTechnique. Both unit buttons start with the caption
        /// SetupResultTab treats as degrees, and the grid allows one full-row selection with no
        /// user-added rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlaneEstimatorEditV2));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.tpgResult = new TabPage();
            this.tb_usedpoints = new TextBox();
            this.label9 = new Label();
            this.groupBox1 = new GroupBox();
            this.bt_rotation = new Button();
            this.bt_tilt = new Button();
            this.groupBox2 = new GroupBox();
            this.tb_z = new TextBox();
            this.label4 = new Label();
            this.tb_y = new TextBox();
            this.label3 = new Label();
            this.tb_x = new TextBox();
            this.label2 = new Label();
            this.label5 = new Label();
            this.tb_rotation = new TextBox();
            this.label7 = new Label();
            this.tb_offset = new TextBox();
            this.tb_tilt = new TextBox();
            this.label6 = new Label();
            this.tb_rms = new TextBox();
            this.label1 = new Label();
            this.tpgfit = new TabPage();
            this.cb_fittechnique = new ComboBox();
            this.num_param2 = new NumericUpDown();
            this.label_param2 = new Label();
            this.num_param = new NumericUpDown();
            this.label_param = new Label();
            this.label13 = new Label();
            this.tpggraphic = new TabPage();
            this.groupBox6 = new GroupBox();
            this.cb_points = new CheckBox();
            this.groupBox5 = new GroupBox();
            this.checkBox1 = new CheckBox();
            this.groupBox3 = new GroupBox();
            this.panel1 = new Panel();
            this.dataGridView1 = new DataGridView();
            this.X = new DataGridViewTextBoxColumn();
            this.Y = new DataGridViewTextBoxColumn();
            this.bt_add = new Button();
            this.bt_delete = new Button();
            this.groupBox4 = new GroupBox();
            this.num_y = new NumericUpDown();
            this.label12 = new Label();
            this.num_x = new NumericUpDown();
            this.label11 = new Label();
            this.cb_zmethod = new ComboBox();
            this.label10 = new Label();
            this.panel2 = new Panel();
            this.panel3 = new Panel();
            this.comboBox_spaceName = new ComboBox();
            this.label8 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.sbpIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusCode)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProcessingTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tpgSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            this.tpgResult.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tpgfit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_param2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_param)).BeginInit();
            this.tpggraphic.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_y)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_x)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // sbrStatus
            // 
            this.sbrStatus.Location = new Point(0, 623);
            this.sbrStatus.Size = new Size(1214, 34);
            // 
            // tbrButtons
            // 
            this.tbrButtons.Size = new Size(1214, 28);
            // 
            // sbpStatusMessage
            // 
            this.sbpStatusMessage.Width = 959;
            // 
            // imlButtons
            // 
            this.imlButtons.ImageStream = ((ImageListStreamer)(resources.GetObject(StringLookup.tE1kD1vbB(426))));
            this.imlButtons.Images.SetKeyName(0, "");
            this.imlButtons.Images.SetKeyName(1, "");
            this.imlButtons.Images.SetKeyName(2, "");
            this.imlButtons.Images.SetKeyName(3, "");
            this.imlButtons.Images.SetKeyName(4, "");
            this.imlButtons.Images.SetKeyName(5, "");
            this.imlButtons.Images.SetKeyName(6, "");
            this.imlButtons.Images.SetKeyName(7, "");
            this.imlButtons.Images.SetKeyName(8, "");
            this.imlButtons.Images.SetKeyName(9, "");
            this.imlButtons.Images.SetKeyName(10, "");
            // 
            // mCogRecordsDisplay
            // 
            this.mCogRecordsDisplay.Size = new Size(710, 595);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tpgfit);
            this.tabControl.Controls.Add(this.tpggraphic);
            this.tabControl.Controls.Add(this.tpgResult);
            this.tabControl.Size = new Size(500, 595);
            this.tabControl.Controls.SetChildIndex(this.tpgResult, 0);
            this.tabControl.Controls.SetChildIndex(this.tpggraphic, 0);
            this.tabControl.Controls.SetChildIndex(this.tpgfit, 0);
            this.tabControl.Controls.SetChildIndex(this.tpgSettings, 0);
            // 
            // tpgSettings
            // 
            this.tpgSettings.Controls.Add(this.comboBox_spaceName);
            this.tpgSettings.Controls.Add(this.label8);
            this.tpgSettings.Controls.Add(this.groupBox3);
            this.tpgSettings.Controls.Add(this.groupBox4);
            this.tpgSettings.Controls.Add(this.cb_zmethod);
            this.tpgSettings.Controls.Add(this.label10);
            this.tpgSettings.Location = new Point(4, 28);
            this.tpgSettings.Size = new Size(492, 563);
            this.tpgSettings.Text = StringLookup.tE1kD1vbB(474);
            this.tpgSettings.Click += new EventHandler(this.tpgSettings_Click);
            // 
            // lblControlState
            // 
            this.lblControlState.Location = new Point(6, 587);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Size = new Size(1214, 595);
            this.mainSplitContainer.SplitterDistance = 500;
            // 
            // tpgResult
            // 
            this.tpgResult.BackColor = SystemColors.Control;
            this.tpgResult.Controls.Add(this.panel2);
            this.tpgResult.Controls.Add(this.groupBox1);
            this.tpgResult.Location = new Point(4, 28);
            this.tpgResult.Name = StringLookup.tE1kD1vbB(482);
            this.tpgResult.Size = new Size(492, 563);
            this.tpgResult.TabIndex = 1;
            this.tpgResult.Text = StringLookup.tE1kD1vbB(504);
            // 
            // tb_usedpoints
            // 
            this.tb_usedpoints.Location = new Point(141, 46);
            this.tb_usedpoints.Name = StringLookup.tE1kD1vbB(512);
            this.tb_usedpoints.ReadOnly = true;
            this.tb_usedpoints.Size = new Size(101, 28);
            this.tb_usedpoints.TabIndex = 1;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(12, 51);
            this.label9.Name = StringLookup.tE1kD1vbB(542);
            this.label9.Size = new Size(125, 18);
            this.label9.TabIndex = 0;
            this.label9.Text = StringLookup.tE1kD1vbB(558);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.bt_rotation);
            this.groupBox1.Controls.Add(this.bt_tilt);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.tb_rotation);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.tb_offset);
            this.groupBox1.Controls.Add(this.tb_tilt);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Location = new Point(22, 114);
            this.groupBox1.Name = StringLookup.tE1kD1vbB(576);
            this.groupBox1.Size = new Size(344, 223);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = StringLookup.tE1kD1vbB(598);
            // 
            // bt_rotation
            // 
            this.bt_rotation.Location = new Point(229, 186);
            this.bt_rotation.Name = StringLookup.tE1kD1vbB(612);
            this.bt_rotation.Size = new Size(75, 23);
            this.bt_rotation.TabIndex = 2;
            this.bt_rotation.Text = StringLookup.tE1kD1vbB(398);
            this.bt_rotation.UseVisualStyleBackColor = true;
            this.bt_rotation.Click += new EventHandler(this.bt_rotation_Click);
            // 
            // bt_tilt
            // 
            this.bt_tilt.Location = new Point(229, 159);
            this.bt_tilt.Name = StringLookup.tE1kD1vbB(638);
            this.bt_tilt.Size = new Size(75, 23);
            this.bt_tilt.TabIndex = 2;
            this.bt_tilt.Text = StringLookup.tE1kD1vbB(398);
            this.bt_tilt.UseVisualStyleBackColor = true;
            this.bt_tilt.Click += new EventHandler(this.bt_tilt_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tb_z);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.tb_y);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.tb_x);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Location = new Point(25, 36);
            this.groupBox2.Name = StringLookup.tE1kD1vbB(656);
            this.groupBox2.Size = new Size(170, 103);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = StringLookup.tE1kD1vbB(678);
            // 
            // tb_z
            // 
            this.tb_z.Location = new Point(64, 74);
            this.tb_z.Name = StringLookup.tE1kD1vbB(686);
            this.tb_z.ReadOnly = true;
            this.tb_z.Size = new Size(100, 28);
            this.tb_z.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(28, 80);
            this.label4.Name = StringLookup.tE1kD1vbB(698);
            this.label4.Size = new Size(26, 18);
            this.label4.TabIndex = 0;
            this.label4.Text = StringLookup.tE1kD1vbB(714);
            // 
            // tb_y
            // 
            this.tb_y.Location = new Point(64, 47);
            this.tb_y.Name = StringLookup.tE1kD1vbB(722);
            this.tb_y.ReadOnly = true;
            this.tb_y.Size = new Size(100, 28);
            this.tb_y.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(28, 53);
            this.label3.Name = StringLookup.tE1kD1vbB(734);
            this.label3.Size = new Size(26, 18);
            this.label3.TabIndex = 0;
            this.label3.Text = StringLookup.tE1kD1vbB(750);
            // 
            // tb_x
            // 
            this.tb_x.Location = new Point(64, 20);
            this.tb_x.Name = StringLookup.tE1kD1vbB(758);
            this.tb_x.ReadOnly = true;
            this.tb_x.Size = new Size(100, 28);
            this.tb_x.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(28, 26);
            this.label2.Name = StringLookup.tE1kD1vbB(770);
            this.label2.Size = new Size(26, 18);
            this.label2.TabIndex = 0;
            this.label2.Text = StringLookup.tE1kD1vbB(786);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(210, 36);
            this.label5.Name = StringLookup.tE1kD1vbB(794);
            this.label5.Size = new Size(53, 18);
            this.label5.TabIndex = 0;
            this.label5.Text = StringLookup.tE1kD1vbB(810);
            // 
            // tb_rotation
            // 
            this.tb_rotation.Location = new Point(89, 188);
            this.tb_rotation.Name = StringLookup.tE1kD1vbB(820);
            this.tb_rotation.ReadOnly = true;
            this.tb_rotation.Size = new Size(100, 28);
            this.tb_rotation.TabIndex = 1;
            this.tb_rotation.TextAlign = HorizontalAlignment.Right;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(29, 191);
            this.label7.Name = StringLookup.tE1kD1vbB(846);
            this.label7.Size = new Size(53, 18);
            this.label7.TabIndex = 0;
            this.label7.Text = StringLookup.tE1kD1vbB(862);
            // 
            // tb_offset
            // 
            this.tb_offset.Location = new Point(212, 56);
            this.tb_offset.Name = StringLookup.tE1kD1vbB(872);
            this.tb_offset.ReadOnly = true;
            this.tb_offset.Size = new Size(100, 28);
            this.tb_offset.TabIndex = 1;
            // 
            // tb_tilt
            // 
            this.tb_tilt.Location = new Point(89, 161);
            this.tb_tilt.Name = StringLookup.tE1kD1vbB(894);
            this.tb_tilt.ReadOnly = true;
            this.tb_tilt.Size = new Size(100, 28);
            this.tb_tilt.TabIndex = 1;
            this.tb_tilt.TextAlign = HorizontalAlignment.Right;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(29, 164);
            this.label6.Name = StringLookup.tE1kD1vbB(912);
            this.label6.Size = new Size(53, 18);
            this.label6.TabIndex = 0;
            this.label6.Text = StringLookup.tE1kD1vbB(928);
            // 
            // tb_rms
            // 
            this.tb_rms.Location = new Point(142, 6);
            this.tb_rms.Name = StringLookup.tE1kD1vbB(938);
            this.tb_rms.ReadOnly = true;
            this.tb_rms.Size = new Size(100, 28);
            this.tb_rms.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(10, 11);
            this.label1.Name = StringLookup.tE1kD1vbB(954);
            this.label1.Size = new Size(125, 18);
            this.label1.TabIndex = 0;
            this.label1.Text = StringLookup.tE1kD1vbB(970);
            // 
            // tpgfit
            // 
            this.tpgfit.Controls.Add(this.cb_fittechnique);
            this.tpgfit.Controls.Add(this.num_param2);
            this.tpgfit.Controls.Add(this.label_param2);
            this.tpgfit.Controls.Add(this.num_param);
            this.tpgfit.Controls.Add(this.label_param);
            this.tpgfit.Controls.Add(this.label13);
            this.tpgfit.Location = new Point(4, 28);
            this.tpgfit.Name = StringLookup.tE1kD1vbB(1000);
            this.tpgfit.Size = new Size(492, 563);
            this.tpgfit.TabIndex = 2;
            this.tpgfit.Text = StringLookup.tE1kD1vbB(1016);
            this.tpgfit.UseVisualStyleBackColor = true;
            // 
            // cb_fittechnique
            // 
            this.cb_fittechnique.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_fittechnique.FormattingEnabled = true;
            this.cb_fittechnique.Items.AddRange(new object[] {
            StringLookup.tE1kD1vbB(1024),
            StringLookup.tE1kD1vbB(1046),
            StringLookup.tE1kD1vbB(1072),
            StringLookup.tE1kD1vbB(1110)});
            this.cb_fittechnique.Location = new Point(22, 43);
            this.cb_fittechnique.Name = StringLookup.tE1kD1vbB(1150);
            this.cb_fittechnique.Size = new Size(199, 26);
            this.cb_fittechnique.TabIndex = 6;
            this.cb_fittechnique.SelectedIndexChanged += new EventHandler(this.cb_fittechnique_SelectedIndexChanged);
            // 
            // num_param2
            // 
            this.num_param2.DecimalPlaces = 4;
            this.num_param2.Location = new Point(116, 128);
            this.num_param2.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.num_param2.Name = StringLookup.tE1kD1vbB(1184);
            this.num_param2.Size = new Size(105, 28);
            this.num_param2.TabIndex = 3;
            this.num_param2.TextAlign = HorizontalAlignment.Right;
            this.num_param2.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.num_param2.ValueChanged += new EventHandler(this.num_param2_ValueChanged);
            // 
            // label_param2
            // 
            this.label_param2.AutoSize = true;
            this.label_param2.Location = new Point(27, 131);
            this.label_param2.Name = StringLookup.tE1kD1vbB(1208);
            this.label_param2.Size = new Size(125, 18);
            this.label_param2.TabIndex = 4;
            this.label_param2.Text = StringLookup.tE1kD1vbB(1236);
            // 
            // num_param
            // 
            this.num_param.DecimalPlaces = 4;
            this.num_param.Location = new Point(116, 86);
            this.num_param.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.num_param.Name = StringLookup.tE1kD1vbB(1254);
            this.num_param.Size = new Size(105, 28);
            this.num_param.TabIndex = 3;
            this.num_param.TextAlign = HorizontalAlignment.Right;
            this.num_param.Value = new decimal(new int[] { 5, 0, 0, 0 });
            this.num_param.ValueChanged += new EventHandler(this.num_param_ValueChanged);
            // 
            // label_param
            // 
            this.label_param.AutoSize = true;
            this.label_param.Location = new Point(27, 93);
            this.label_param.Name = StringLookup.tE1kD1vbB(1276);
            this.label_param.Size = new Size(98, 18);
            this.label_param.TabIndex = 4;
            this.label_param.Text = StringLookup.tE1kD1vbB(1302);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(20, 19);
            this.label13.Name = StringLookup.tE1kD1vbB(1320);
            this.label13.Size = new Size(125, 18);
            this.label13.TabIndex = 5;
            this.label13.Text = StringLookup.tE1kD1vbB(1338);
            // 
            // tpggraphic
            // 
            this.tpggraphic.Controls.Add(this.groupBox6);
            this.tpggraphic.Controls.Add(this.groupBox5);
            this.tpggraphic.Location = new Point(4, 28);
            this.tpggraphic.Name = StringLookup.tE1kD1vbB(1356);
            this.tpggraphic.Size = new Size(492, 563);
            this.tpggraphic.TabIndex = 3;
            this.tpggraphic.Text = StringLookup.tE1kD1vbB(1380);
            this.tpggraphic.UseVisualStyleBackColor = true;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.cb_points);
            this.groupBox6.Location = new Point(13, 139);
            this.groupBox6.Name = StringLookup.tE1kD1vbB(1388);
            this.groupBox6.Size = new Size(455, 106);
            this.groupBox6.TabIndex = 0;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = StringLookup.tE1kD1vbB(1410);
            // 
            // cb_points
            // 
            this.cb_points.AutoSize = true;
            this.cb_points.Location = new Point(24, 29);
            this.cb_points.Name = StringLookup.tE1kD1vbB(1418);
            this.cb_points.Size = new Size(124, 22);
            this.cb_points.TabIndex = 0;
            this.cb_points.Text = StringLookup.tE1kD1vbB(1440);
            this.cb_points.UseVisualStyleBackColor = true;
            this.cb_points.CheckedChanged += new EventHandler(this.cb_points_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.checkBox1);
            this.groupBox5.Location = new Point(13, 13);
            this.groupBox5.Name = StringLookup.tE1kD1vbB(1454);
            this.groupBox5.Size = new Size(455, 106);
            this.groupBox5.TabIndex = 0;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = StringLookup.tE1kD1vbB(1476);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = CheckState.Checked;
            this.checkBox1.Enabled = false;
            this.checkBox1.Location = new Point(24, 20);
            this.checkBox1.Name = StringLookup.tE1kD1vbB(1484);
            this.checkBox1.Size = new Size(124, 22);
            this.checkBox1.TabIndex = 0;
            this.checkBox1.Text = StringLookup.tE1kD1vbB(1440);
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.panel1);
            this.groupBox3.Location = new Point(9, 19);
            this.groupBox3.Name = StringLookup.tE1kD1vbB(1506);
            this.groupBox3.Size = new Size(279, 372);
            this.groupBox3.TabIndex = 12;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = StringLookup.tE1kD1vbB(1528);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.bt_add);
            this.panel1.Controls.Add(this.bt_delete);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(3, 24);
            this.panel1.Name = StringLookup.tE1kD1vbB(1550);
            this.panel1.Size = new Size(273, 348);
            this.panel1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font(StringLookup.tE1kD1vbB(1566), 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeight = 40;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
            this.X,
            this.Y});
            this.dataGridView1.Location = new Point(2, 3);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = StringLookup.tE1kD1vbB(1574);
            this.dataGridView1.RowHeadersWidth = 25;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new Size(245, 292);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dataGridView1_CellBeginEdit_1);
            this.dataGridView1.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit_1);
            // 
            // X
            // 
            this.X.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.X.DefaultCellStyle = dataGridViewCellStyle2;
            this.X.FillWeight = 50F;
            this.X.HeaderText = StringLookup.tE1kD1vbB(1604);
            this.X.MinimumWidth = 8;
            this.X.Name = StringLookup.tE1kD1vbB(1614);
            this.X.Resizable = DataGridViewTriState.True;
            // 
            // Y
            // 
            this.Y.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.Y.DefaultCellStyle = dataGridViewCellStyle3;
            this.Y.FillWeight = 50F;
            this.Y.HeaderText = StringLookup.tE1kD1vbB(1620);
            this.Y.MinimumWidth = 8;
            this.Y.Name = StringLookup.tE1kD1vbB(1630);
            this.Y.Resizable = DataGridViewTriState.True;
            // 
            // bt_add
            // 
            this.bt_add.Image = Properties.Resources._1;
            this.bt_add.Location = new Point(4, 3);
            this.bt_add.Name = StringLookup.tE1kD1vbB(1636);
            this.bt_add.Size = new Size(44, 38);
            this.bt_add.TabIndex = 0;
            this.bt_add.UseVisualStyleBackColor = true;
            this.bt_add.Click += new EventHandler(this.bt_add_Click_1);
            // 
            // bt_delete
            // 
            this.bt_delete.Image = Properties.Resources._2;
            this.bt_delete.Location = new Point(49, 3);
            this.bt_delete.Name = StringLookup.tE1kD1vbB(1652);
            this.bt_delete.Size = new Size(48, 38);
            this.bt_delete.TabIndex = 0;
            this.bt_delete.UseVisualStyleBackColor = true;
            this.bt_delete.Click += new EventHandler(this.bt_delete_Click_1);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.num_y);
            this.groupBox4.Controls.Add(this.label12);
            this.groupBox4.Controls.Add(this.num_x);
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Location = new Point(10, 452);
            this.groupBox4.Name = StringLookup.tE1kD1vbB(1674);
            this.groupBox4.Size = new Size(200, 76);
            this.groupBox4.TabIndex = 11;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = StringLookup.tE1kD1vbB(1696);
            // 
            // num_y
            // 
            this.num_y.Location = new Point(84, 47);
            this.num_y.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.num_y.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.num_y.Name = StringLookup.tE1kD1vbB(1714);
            this.num_y.Size = new Size(105, 28);
            this.num_y.TabIndex = 0;
            this.num_y.TextAlign = HorizontalAlignment.Right;
            this.num_y.Value = new decimal(new int[] { 5, 0, 0, 0 });
            this.num_y.ValueChanged += new EventHandler(this.num_y_ValueChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(24, 52);
            this.label12.Name = StringLookup.tE1kD1vbB(1728);
            this.label12.Size = new Size(26, 18);
            this.label12.TabIndex = 1;
            this.label12.Text = StringLookup.tE1kD1vbB(750);
            // 
            // num_x
            // 
            this.num_x.Location = new Point(84, 20);
            this.num_x.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.num_x.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.num_x.Name = StringLookup.tE1kD1vbB(1746);
            this.num_x.Size = new Size(105, 28);
            this.num_x.TabIndex = 0;
            this.num_x.TextAlign = HorizontalAlignment.Right;
            this.num_x.Value = new decimal(new int[] { 5, 0, 0, 0 });
            this.num_x.ValueChanged += new EventHandler(this.num_x_ValueChanged);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(24, 25);
            this.label11.Name = StringLookup.tE1kD1vbB(1760);
            this.label11.Size = new Size(26, 18);
            this.label11.TabIndex = 1;
            this.label11.Text = StringLookup.tE1kD1vbB(786);
            // 
            // cb_zmethod
            // 
            this.cb_zmethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_zmethod.FormattingEnabled = true;
            this.cb_zmethod.Items.AddRange(new object[] {
            StringLookup.tE1kD1vbB(1778),
            StringLookup.tE1kD1vbB(1790),
            StringLookup.tE1kD1vbB(1802)});
            this.cb_zmethod.Location = new Point(9, 417);
            this.cb_zmethod.Name = StringLookup.tE1kD1vbB(1810);
            this.cb_zmethod.Size = new Size(278, 26);
            this.cb_zmethod.TabIndex = 10;
            this.cb_zmethod.SelectedIndexChanged += new EventHandler(this.cb_zmethod_SelectedIndexChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(7, 394);
            this.label10.Name = StringLookup.tE1kD1vbB(1834);
            this.label10.Size = new Size(107, 18);
            this.label10.TabIndex = 9;
            this.label10.Text = StringLookup.tE1kD1vbB(1852);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label9);
            this.panel2.Controls.Add(this.tb_usedpoints);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.tb_rms);
            this.panel2.Location = new Point(22, 23);
            this.panel2.Name = StringLookup.tE1kD1vbB(1870);
            this.panel2.Size = new Size(252, 85);
            this.panel2.TabIndex = 3;
            // 
            // panel3
            // 
            this.panel3.AutoScroll = true;
            this.panel3.Controls.Add(this.dataGridView1);
            this.panel3.Location = new Point(4, 42);
            this.panel3.Name = StringLookup.tE1kD1vbB(1886);
            this.panel3.Size = new Size(266, 298);
            this.panel3.TabIndex = 1;
            // 
            // comboBox_spaceName
            // 
            this.comboBox_spaceName.FormattingEnabled = true;
            this.comboBox_spaceName.Location = new Point(297, 41);
            this.comboBox_spaceName.Name = StringLookup.tE1kD1vbB(1902);
            this.comboBox_spaceName.Size = new Size(185, 26);
            this.comboBox_spaceName.TabIndex = 14;
            this.comboBox_spaceName.SelectedIndexChanged += new EventHandler(this.comboBox_spaceName_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(294, 23);
            this.label8.Name = StringLookup.tE1kD1vbB(1942);
            this.label8.Size = new Size(116, 18);
            this.label8.TabIndex = 13;
            this.label8.Text = StringLookup.tE1kD1vbB(1958);
            // 
            // PlaneEstimatorEditV2
            // 
            this.Name = StringLookup.tE1kD1vbB(1974);
            this.Size = new Size(1214, 657);
            ((System.ComponentModel.ISupportInitialize)(this.sbpIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusCode)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpStatusMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpProcessingTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sbpTotalTime)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tpgSettings.ResumeLayout(false);
            this.tpgSettings.PerformLayout();
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            this.tpgResult.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tpgfit.ResumeLayout(false);
            this.tpgfit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_param2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_param)).EndInit();
            this.tpggraphic.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.num_y)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.num_x)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Binds a FindCircleMinMaxPointTool subject to three tabs: the sort axis on the settings tab,
 * overlay checkboxes on the output tab, and read-only min and max X/Y boxes on the result tab.
 * Values flow in from the subject through SetupSettingsTab and SetupResultTab, which run on
 * initialization and on subject change events. Values flow back out through the CheckedChanged
 * handlers, and each handler writes only when a subject is attached and not in use.
 * SubjectInUseChanged disables the display checkboxes under the same condition.
 */
using Cognex.VisionPro;
using System;
using ELLEVEL;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ELLEVEL
{
	/// <summary>
	/// Editor for FindCircleMinMaxPointTool: sort axis, point overlays and the min/max coordinates.
	/// </summary>
	public class FindCircleMinMaxPointToolEditV2 : CogToolEditControlBaseV2
	{
		private IContainer components;

		private GroupBox groupBox1;

		private CogRadioButton SortY_cRB;

		private CogRadioButton SortX_cRB;

		private TabPage tabPage1;

		private TabPage tabPage2;

		private GroupBox groupBox2;

		private CogCheckBox DisplayMaxValue_cCB;

		private CogCheckBox DisplayMinValue_cCB;

		private GroupBox groupBox6;

		private CogCheckBox DisplayInputUsedPoint_CB;

		private GroupBox groupBox5;

		private Panel panel2;

		private TextBox MaxYValue_tB;

		private Label label5;

		private Panel panel1;

		private TextBox MaxXValue_tB;

		private Label label6;

		private GroupBox groupBox7;

		private Panel panel4;

		private TextBox MinYValue_tB;

		private Label label7;

		private Panel panel3;

		private TextBox MinXValue_tB;

		private Label label8;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FindCircleMinMaxPointTool Subject
		{
			get
			{
				// The cast yields null when no subject is attached or the subject is of another
				// type, which is why the setup methods and handlers check Subject for null before
				// using it.
				return GetSubject() as FindCircleMinMaxPointTool;
			}
			set
			{
				SetSubject(value);
			}
		}

		[ToolboxItem(true)]
		public FindCircleMinMaxPointToolEditV2()
			: base(false)
		{
			// The controls exist only after InitializeComponent, so it has to run before the
			// Enabled assignments below.
			InitializeComponent();
			((Control)SortX_cRB).Enabled = true;
			((Control)SortY_cRB).Enabled = true;
			((Control)DisplayInputUsedPoint_CB).Enabled = true;
			((Control)DisplayMinValue_cCB).Enabled = true;
			((Control)DisplayMaxValue_cCB).Enabled = true;
			// The electric button is hidden for this editor.
			tbbElectric.Visible = false;
		}

		protected override void InitializeFromSubject()
		{
			// Settings are loaded before results so both tabs reflect the same subject.
			base.InitializeFromSubject();
			SetupSettingsTab();
			SetupResultTab();
		}

		protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
		{
			base.SubjectValuesChanged(sender, e);
			// Any nonzero state flag resyncs the settings controls, not just setting changes.
			if (e.StateFlags != 0L)
			{
				SetupSettingsTab();
			}
			// Only bit 0x400 refreshes the result boxes, so other changes leave the last numbers
			// shown.
			if ((e.StateFlags & FindCircleMinMaxPointTool.SfResult) != 0L)
			{
				SetupResultTab();
			}
		}

		protected override void SubjectInUseChanged()
		{
			base.SubjectInUseChanged();
			bool enabled = false;
			// Display options are editable only when a subject is attached and it is not in use;
			// otherwise all three checkboxes are disabled.
			if (Subject != null && !base.SubjectInUse)
			{
				enabled = true;
			}
			((Control)DisplayInputUsedPoint_CB).Enabled = enabled;
			((Control)DisplayMinValue_cCB).Enabled = enabled;
			((Control)DisplayMaxValue_cCB).Enabled = enabled;
		}

		/// <summary>
		/// Assigning Checked raises the matching CheckedChanged handler whenever the value actually
		/// changes, and that handler then writes the same value back to the subject if it is not in
		/// use.
		/// </summary>
		private void SetupSettingsTab()
		{
			AssertSafe();
			if (Subject != null)
			{
				((CheckBox)DisplayInputUsedPoint_CB).Checked = Subject.DisplayUsedPoint;
				((CheckBox)DisplayMinValue_cCB).Checked = Subject.DisplayMinPoint;
				((CheckBox)DisplayMaxValue_cCB).Checked = Subject.DisplayMaxPoint;
				((RadioButton)SortX_cRB).Checked = Subject.Operator.SortX;
				((RadioButton)SortY_cRB).Checked = !Subject.Operator.SortX;
			}
		}

		private void SetupResultTab()
		{
			AssertSafe();
			// With no result the boxes keep their previous text rather than being cleared.
			if (Subject != null && Subject.Result != null)
			{
				// Values show one decimal, for example 12.345 becomes "12.3".
				MinXValue_tB.Text = Subject.Result.MinX.ToString("f1");
				MinYValue_tB.Text = Subject.Result.MinY.ToString("f1");
				MaxXValue_tB.Text = Subject.Result.MaxX.ToString("f1");
				MaxYValue_tB.Text = Subject.Result.MaxY.ToString("f1");
			}
		}

		/// <summary>
		/// When the user picks Y, this handler also fires as X loses its check, writing SortX false
		/// just as the Y handler does.
		/// </summary>
		private void SortX_cRB_CheckedChanged(object sender, EventArgs e)
		{
			// Writes are skipped while the subject is in use, so a change made then stays only in
			// the control until the next resync.
			if (Subject != null && !base.SubjectInUse)
			{
				Subject.Operator.SortX = (((RadioButton)SortX_cRB).Checked ? true : false);
			}
		}

		private void SortY_cRB_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject != null && !base.SubjectInUse)
			{
				// SortY unchecked means SortX true, so both radio handlers write the same single
				// flag and stay consistent whichever fires.
				Subject.Operator.SortX = !((RadioButton)SortY_cRB).Checked;
			}
		}

		private void DisplayInputUsedPoint_CB_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject != null && !base.SubjectInUse)
			{
				// Each display flag maps directly onto its own checkbox, and no other subject
				// state is touched.
				Subject.DisplayUsedPoint = (((CheckBox)DisplayInputUsedPoint_CB).Checked ? true : false);
			}
		}

		private void DisplayMinValue_cCB_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject != null && !base.SubjectInUse)
			{
				Subject.DisplayMinPoint = (((CheckBox)DisplayMinValue_cCB).Checked ? true : false);
			}
		}

		private void DisplayMaxValue_cCB_CheckedChanged(object sender, EventArgs e)
		{
			if (Subject != null && !base.SubjectInUse)
			{
				Subject.DisplayMaxPoint = (((CheckBox)DisplayMaxValue_cCB).Checked ? true : false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The components container is released only on an explicit dispose, not during
			// finalization.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended on the containers before their properties are set and resumed at the
		/// end, so positions are applied in one pass. The designer defaults check SortX, Min and
		/// Max until InitializeFromSubject overwrites them. The three SetChildIndex(…, 0) calls run
		/// in the order tabPage2, tabPage1, tpgSettings, which leaves tpgSettings first, tabPage1
		/// second and tabPage2 third.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindCircleMinMaxPointToolEditV2));
			groupBox1 = new System.Windows.Forms.GroupBox();
			SortY_cRB = new Cognex.VisionPro.CogRadioButton();
			SortX_cRB = new Cognex.VisionPro.CogRadioButton();
			tabPage1 = new System.Windows.Forms.TabPage();
			groupBox2 = new System.Windows.Forms.GroupBox();
			DisplayMaxValue_cCB = new Cognex.VisionPro.CogCheckBox();
			DisplayMinValue_cCB = new Cognex.VisionPro.CogCheckBox();
			groupBox6 = new System.Windows.Forms.GroupBox();
			DisplayInputUsedPoint_CB = new Cognex.VisionPro.CogCheckBox();
			tabPage2 = new System.Windows.Forms.TabPage();
			groupBox5 = new System.Windows.Forms.GroupBox();
			panel2 = new System.Windows.Forms.Panel();
			MaxYValue_tB = new System.Windows.Forms.TextBox();
			label5 = new System.Windows.Forms.Label();
			panel1 = new System.Windows.Forms.Panel();
			MaxXValue_tB = new System.Windows.Forms.TextBox();
			label6 = new System.Windows.Forms.Label();
			groupBox7 = new System.Windows.Forms.GroupBox();
			panel4 = new System.Windows.Forms.Panel();
			MinYValue_tB = new System.Windows.Forms.TextBox();
			label7 = new System.Windows.Forms.Label();
			panel3 = new System.Windows.Forms.Panel();
			MinXValue_tB = new System.Windows.Forms.TextBox();
			label8 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)sbpIcon).BeginInit();
			((System.ComponentModel.ISupportInitialize)sbpStatusCode).BeginInit();
			((System.ComponentModel.ISupportInitialize)sbpStatusMessage).BeginInit();
			((System.ComponentModel.ISupportInitialize)sbpProcessingTime).BeginInit();
			((System.ComponentModel.ISupportInitialize)sbpTotalTime).BeginInit();
			((System.Windows.Forms.Control)tabControl).SuspendLayout();
			((System.Windows.Forms.Control)tpgSettings).SuspendLayout();
			((System.ComponentModel.ISupportInitialize)mainSplitContainer).BeginInit();
			((System.Windows.Forms.SplitContainer)mainSplitContainer).Panel1.SuspendLayout();
			((System.Windows.Forms.SplitContainer)mainSplitContainer).Panel2.SuspendLayout();
			((System.Windows.Forms.SplitContainer)mainSplitContainer).SuspendLayout();
			groupBox1.SuspendLayout();
			tabPage1.SuspendLayout();
			groupBox2.SuspendLayout();
			groupBox6.SuspendLayout();
			tabPage2.SuspendLayout();
			groupBox5.SuspendLayout();
			panel2.SuspendLayout();
			panel1.SuspendLayout();
			groupBox7.SuspendLayout();
			panel4.SuspendLayout();
			panel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			((System.Windows.Forms.Control)this).SuspendLayout();
			((System.Windows.Forms.Control)sbrStatus).Location = new System.Drawing.Point(0, 564);
			((Control)sbrStatus).Size = new System.Drawing.Size(676, 17);
			((Control)tbrButtons).Size = new System.Drawing.Size(676, 28);
			sbpStatusMessage.Width = 429;
			imlButtons.ImageStream = (System.Windows.Forms.ImageListStreamer)resources.GetObject("imlButtons.ImageStream");
			imlButtons.Images.SetKeyName(0, "");
			imlButtons.Images.SetKeyName(1, "");
			imlButtons.Images.SetKeyName(2, "");
			imlButtons.Images.SetKeyName(3, "");
			imlButtons.Images.SetKeyName(4, "");
			imlButtons.Images.SetKeyName(5, "");
			imlButtons.Images.SetKeyName(6, "");
			imlButtons.Images.SetKeyName(7, "");
			imlButtons.Images.SetKeyName(8, "");
			imlButtons.Images.SetKeyName(9, "");
			imlButtons.Images.SetKeyName(10, "");
			imlButtons.Images.SetKeyName(11, "");
			((Control)mCogRecordsDisplay).Size = new System.Drawing.Size(183, 536);
			((Control)tabControl).Controls.Add(tabPage1);
			((Control)tabControl).Controls.Add(tabPage2);
			((Control)tabControl).Size = new System.Drawing.Size(489, 536);
			((Control)tabControl).Controls.SetChildIndex(tabPage2, 0);
			((Control)tabControl).Controls.SetChildIndex(tabPage1, 0);
			((Control)tabControl).Controls.SetChildIndex((Control)(object)tpgSettings, 0);
			((Control)tpgSettings).Controls.Add(groupBox1);
			((Control)tpgSettings).Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			((Control)tpgSettings).Size = new System.Drawing.Size(481, 510);
			((Control)lblControlState).Location = new System.Drawing.Point(8, 356);
			((Control)mainSplitContainer).Size = new System.Drawing.Size(676, 536);
			groupBox1.Controls.Add((Control)(object)SortY_cRB);
			groupBox1.Controls.Add((Control)(object)SortX_cRB);
			groupBox1.Dock = DockStyle.Top;
			groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			groupBox1.Location = new System.Drawing.Point(0, 10);
			groupBox1.Name = "groupBox1";
			groupBox1.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			groupBox1.Size = new System.Drawing.Size(481, 49);
			groupBox1.TabIndex = 6;
			groupBox1.TabStop = false;
			groupBox1.Text = "检测顺序";
			((Control)SortY_cRB).Dock = DockStyle.Left;
			SortY_cRB.Electric = false;
			((Control)SortY_cRB).Location = new System.Drawing.Point(99, 17);
			((Control)SortY_cRB).Name = "SortY_cRB";
			SortY_cRB.Path = null;
			SortY_cRB.ShowToolTips = false;
			((Control)SortY_cRB).Size = new System.Drawing.Size(129, 29);
			SortY_cRB.Subject = null;
			((Control)SortY_cRB).TabIndex = 5;
			((Control)SortY_cRB).Text = "按照Y轴排序";
			SortY_cRB.ToolTipText = null;
			((ButtonBase)SortY_cRB).UseVisualStyleBackColor = true;
			SortY_cRB.Value = null;
			SortY_cRB.CheckedChanged += SortY_cRB_CheckedChanged;
			((RadioButton)SortX_cRB).Checked = true;
			((Control)SortX_cRB).Dock = DockStyle.Left;
			SortX_cRB.Electric = false;
			((Control)SortX_cRB).Location = new System.Drawing.Point(13, 17);
			((Control)SortX_cRB).Name = "SortX_cRB";
			((Control)SortX_cRB).Padding = new System.Windows.Forms.Padding(20, 0, 0, 0);
			SortX_cRB.Path = null;
			SortX_cRB.ShowToolTips = false;
			((Control)SortX_cRB).Size = new System.Drawing.Size(86, 29);
			SortX_cRB.Subject = null;
			((Control)SortX_cRB).TabIndex = 0;
			((RadioButton)SortX_cRB).TabStop = true;
			((Control)SortX_cRB).Text = "按照X轴排序";
			SortX_cRB.ToolTipText = null;
			((ButtonBase)SortX_cRB).UseVisualStyleBackColor = true;
			SortX_cRB.Value = null;
			SortX_cRB.CheckedChanged += SortX_cRB_CheckedChanged;
			tabPage1.Controls.Add(groupBox2);
			tabPage1.Controls.Add(groupBox6);
			((Control)tabPage1).Location = new System.Drawing.Point(4, 22);
			tabPage1.Name = "tabPage1";
			tabPage1.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
			tabPage1.Size = new System.Drawing.Size(481, 510);
			((Control)tabPage1).TabIndex = 1;
			tabPage1.Text = "输出";
			tabPage1.UseVisualStyleBackColor = true;
			groupBox2.Controls.Add((Control)(object)DisplayMaxValue_cCB);
			groupBox2.Controls.Add((Control)(object)DisplayMinValue_cCB);
			groupBox2.Dock = DockStyle.Top;
			groupBox2.Location = new System.Drawing.Point(3, 59);
			groupBox2.Name = "groupBox2";
			groupBox2.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			groupBox2.Size = new System.Drawing.Size(475, 102);
			groupBox2.TabIndex = 8;
			groupBox2.TabStop = false;
			groupBox2.Text = "显示图形";
			DisplayMaxValue_cCB.BitFlag = null;
			((CheckBox)DisplayMaxValue_cCB).Checked = true;
			DisplayMaxValue_cCB.CheckedValue = 1;
			((CheckBox)DisplayMaxValue_cCB).CheckState = System.Windows.Forms.CheckState.Checked;
			((Control)DisplayMaxValue_cCB).Dock = DockStyle.Top;
			DisplayMaxValue_cCB.Electric = false;
			((Control)DisplayMaxValue_cCB).Location = new System.Drawing.Point(13, 45);
			((Control)DisplayMaxValue_cCB).Name = "DisplayMaxValue_cCB";
			((Control)DisplayMaxValue_cCB).Padding = new System.Windows.Forms.Padding(10, 2, 0, 0);
			DisplayMaxValue_cCB.Path = null;
			DisplayMaxValue_cCB.ShowToolTips = false;
			((Control)DisplayMaxValue_cCB).Size = new System.Drawing.Size(459, 28);
			DisplayMaxValue_cCB.Subject = null;
			((Control)DisplayMaxValue_cCB).TabIndex = 1;
			((Control)DisplayMaxValue_cCB).Text = "最大值点";
			DisplayMaxValue_cCB.ToolTipText = null;
			DisplayMaxValue_cCB.UnCheckedValue = 0;
			((ButtonBase)DisplayMaxValue_cCB).UseVisualStyleBackColor = true;
			((CheckBox)DisplayMaxValue_cCB).CheckedChanged += DisplayMaxValue_cCB_CheckedChanged;
			DisplayMinValue_cCB.BitFlag = null;
			((CheckBox)DisplayMinValue_cCB).Checked = true;
			DisplayMinValue_cCB.CheckedValue = 1;
			((CheckBox)DisplayMinValue_cCB).CheckState = System.Windows.Forms.CheckState.Checked;
			((Control)DisplayMinValue_cCB).Dock = DockStyle.Top;
			DisplayMinValue_cCB.Electric = false;
			((Control)DisplayMinValue_cCB).Location = new System.Drawing.Point(13, 17);
			((Control)DisplayMinValue_cCB).Name = "DisplayMinValue_cCB";
			((Control)DisplayMinValue_cCB).Padding = new System.Windows.Forms.Padding(10, 2, 0, 0);
			DisplayMinValue_cCB.Path = null;
			DisplayMinValue_cCB.ShowToolTips = false;
			((Control)DisplayMinValue_cCB).Size = new System.Drawing.Size(459, 28);
			DisplayMinValue_cCB.Subject = null;
			((Control)DisplayMinValue_cCB).TabIndex = 0;
			((Control)DisplayMinValue_cCB).Text = "最小值点";
			DisplayMinValue_cCB.ToolTipText = null;
			DisplayMinValue_cCB.UnCheckedValue = 0;
			((ButtonBase)DisplayMinValue_cCB).UseVisualStyleBackColor = true;
			((CheckBox)DisplayMinValue_cCB).CheckedChanged += DisplayMinValue_cCB_CheckedChanged;
			groupBox6.Controls.Add((Control)(object)DisplayInputUsedPoint_CB);
			groupBox6.Dock = DockStyle.Top;
			groupBox6.Location = new System.Drawing.Point(3, 10);
			groupBox6.Name = "groupBox6";
			groupBox6.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			groupBox6.Size = new System.Drawing.Size(475, 49);
			groupBox6.TabIndex = 7;
			groupBox6.TabStop = false;
			groupBox6.Text = "显示图形";
			DisplayInputUsedPoint_CB.BitFlag = null;
			DisplayInputUsedPoint_CB.CheckedValue = 1;
			((Control)DisplayInputUsedPoint_CB).Dock = DockStyle.Top;
			DisplayInputUsedPoint_CB.Electric = false;
			((Control)DisplayInputUsedPoint_CB).Location = new System.Drawing.Point(13, 17);
			((Control)DisplayInputUsedPoint_CB).Name = "DisplayInputUsedPoint_CB";
			((Control)DisplayInputUsedPoint_CB).Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
			DisplayInputUsedPoint_CB.Path = null;
			DisplayInputUsedPoint_CB.ShowToolTips = false;
			((Control)DisplayInputUsedPoint_CB).Size = new System.Drawing.Size(459, 24);
			DisplayInputUsedPoint_CB.Subject = null;
			((Control)DisplayInputUsedPoint_CB).TabIndex = 0;
			((Control)DisplayInputUsedPoint_CB).Text = "输入点";
			DisplayInputUsedPoint_CB.ToolTipText = null;
			DisplayInputUsedPoint_CB.UnCheckedValue = 0;
			((ButtonBase)DisplayInputUsedPoint_CB).UseVisualStyleBackColor = true;
			((CheckBox)DisplayInputUsedPoint_CB).CheckedChanged += DisplayInputUsedPoint_CB_CheckedChanged;
			tabPage2.Controls.Add(groupBox5);
			tabPage2.Controls.Add(groupBox7);
			((Control)tabPage2).Location = new System.Drawing.Point(4, 22);
			tabPage2.Name = "tabPage2";
			tabPage2.Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
			tabPage2.Size = new System.Drawing.Size(481, 510);
			((Control)tabPage2).TabIndex = 2;
			tabPage2.Text = "结果";
			tabPage2.UseVisualStyleBackColor = true;
			groupBox5.Controls.Add(panel2);
			groupBox5.Controls.Add(panel1);
			groupBox5.Dock = DockStyle.Top;
			groupBox5.Location = new System.Drawing.Point(3, 113);
			groupBox5.Name = "groupBox5";
			groupBox5.Padding = new System.Windows.Forms.Padding(13, 13, 3, 3);
			groupBox5.Size = new System.Drawing.Size(475, 93);
			groupBox5.TabIndex = 9;
			groupBox5.TabStop = false;
			groupBox5.Text = "最大值";
			panel2.Controls.Add(MaxYValue_tB);
			panel2.Controls.Add(label5);
			panel2.Dock = DockStyle.Top;
			panel2.Location = new System.Drawing.Point(13, 52);
			panel2.Name = "panel2";
			panel2.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			panel2.Size = new System.Drawing.Size(459, 26);
			panel2.TabIndex = 9;
			MaxYValue_tB.BackColor = System.Drawing.SystemColors.Control;
			MaxYValue_tB.Dock = DockStyle.Left;
			MaxYValue_tB.Location = new System.Drawing.Point(47, 2);
			MaxYValue_tB.Name = "MaxYValue_tB";
			MaxYValue_tB.ReadOnly = true;
			MaxYValue_tB.Size = new System.Drawing.Size(151, 21);
			MaxYValue_tB.TabIndex = 10;
			MaxYValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			label5.AutoSize = true;
			label5.Dock = DockStyle.Left;
			label5.Location = new System.Drawing.Point(2, 2);
			label5.Name = "label5";
			label5.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			label5.Size = new System.Drawing.Size(45, 17);
			label5.TabIndex = 6;
			label5.Text = "Y轴：";
			panel1.Controls.Add(MaxXValue_tB);
			panel1.Controls.Add(label6);
			panel1.Dock = DockStyle.Top;
			panel1.Location = new System.Drawing.Point(13, 27);
			panel1.Name = "panel1";
			panel1.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			panel1.Size = new System.Drawing.Size(459, 25);
			panel1.TabIndex = 8;
			MaxXValue_tB.BackColor = System.Drawing.SystemColors.Control;
			MaxXValue_tB.Dock = DockStyle.Left;
			MaxXValue_tB.Location = new System.Drawing.Point(47, 2);
			MaxXValue_tB.Name = "MaxXValue_tB";
			MaxXValue_tB.ReadOnly = true;
			MaxXValue_tB.Size = new System.Drawing.Size(151, 21);
			MaxXValue_tB.TabIndex = 9;
			MaxXValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			label6.AutoSize = true;
			label6.Dock = DockStyle.Left;
			label6.Location = new System.Drawing.Point(2, 2);
			label6.Name = "label6";
			label6.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			label6.Size = new System.Drawing.Size(45, 17);
			label6.TabIndex = 8;
			label6.Text = "X轴：";
			groupBox7.Controls.Add(panel4);
			groupBox7.Controls.Add(panel3);
			groupBox7.Dock = DockStyle.Top;
			groupBox7.Location = new System.Drawing.Point(3, 10);
			groupBox7.Name = "groupBox7";
			groupBox7.Padding = new System.Windows.Forms.Padding(13, 13, 3, 3);
			groupBox7.Size = new System.Drawing.Size(475, 103);
			groupBox7.TabIndex = 8;
			groupBox7.TabStop = false;
			groupBox7.Text = "最小值";
			panel4.Controls.Add(MinYValue_tB);
			panel4.Controls.Add(label7);
			panel4.Dock = DockStyle.Top;
			panel4.Location = new System.Drawing.Point(13, 54);
			panel4.Name = "panel4";
			panel4.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			panel4.Size = new System.Drawing.Size(459, 28);
			panel4.TabIndex = 5;
			MinYValue_tB.BackColor = System.Drawing.SystemColors.Control;
			MinYValue_tB.Dock = DockStyle.Left;
			MinYValue_tB.Location = new System.Drawing.Point(47, 2);
			MinYValue_tB.Name = "MinYValue_tB";
			MinYValue_tB.ReadOnly = true;
			MinYValue_tB.Size = new System.Drawing.Size(151, 21);
			MinYValue_tB.TabIndex = 5;
			MinYValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			label7.AutoSize = true;
			label7.Dock = DockStyle.Left;
			label7.Location = new System.Drawing.Point(2, 2);
			label7.Name = "label7";
			label7.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			label7.Size = new System.Drawing.Size(45, 17);
			label7.TabIndex = 4;
			label7.Text = "Y轴：";
			panel3.Controls.Add(MinXValue_tB);
			panel3.Controls.Add(label8);
			panel3.Dock = DockStyle.Top;
			panel3.Location = new System.Drawing.Point(13, 27);
			panel3.Name = "panel3";
			panel3.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			panel3.Size = new System.Drawing.Size(459, 27);
			panel3.TabIndex = 4;
			MinXValue_tB.BackColor = System.Drawing.SystemColors.Control;
			MinXValue_tB.Dock = DockStyle.Left;
			MinXValue_tB.Location = new System.Drawing.Point(47, 2);
			MinXValue_tB.Name = "MinXValue_tB";
			MinXValue_tB.ReadOnly = true;
			MinXValue_tB.Size = new System.Drawing.Size(151, 21);
			MinXValue_tB.TabIndex = 3;
			MinXValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			label8.AutoSize = true;
			label8.Dock = DockStyle.Left;
			label8.Location = new System.Drawing.Point(2, 2);
			label8.Name = "label8";
			label8.Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			label8.Size = new System.Drawing.Size(45, 17);
			label8.TabIndex = 2;
			label8.Text = "X轴：";
			((ContainerControl)this).AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
			((ContainerControl)this).AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			((Control)this).Name = "FindCircleMinMaxPointToolEditV2";
			((Control)this).Size = new System.Drawing.Size(676, 581);
			((System.ComponentModel.ISupportInitialize)sbpIcon).EndInit();
			((System.ComponentModel.ISupportInitialize)sbpStatusCode).EndInit();
			((System.ComponentModel.ISupportInitialize)sbpStatusMessage).EndInit();
			((System.ComponentModel.ISupportInitialize)sbpProcessingTime).EndInit();
			((System.ComponentModel.ISupportInitialize)sbpTotalTime).EndInit();
			((Control)tabControl).ResumeLayout(false);
			((Control)tpgSettings).ResumeLayout(false);
			((System.Windows.Forms.SplitContainer)mainSplitContainer).Panel1.ResumeLayout(false);
			((System.Windows.Forms.SplitContainer)mainSplitContainer).Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)mainSplitContainer).EndInit();
			((System.Windows.Forms.SplitContainer)mainSplitContainer).ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			groupBox2.ResumeLayout(false);
			groupBox6.ResumeLayout(false);
			tabPage2.ResumeLayout(false);
			groupBox5.ResumeLayout(false);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			groupBox7.ResumeLayout(false);
			panel4.ResumeLayout(false);
			panel4.PerformLayout();
			panel3.ResumeLayout(false);
			panel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this).EndInit();
			((Control)this).ResumeLayout(false);
			((Control)this).PerformLayout();
		}
	}
}

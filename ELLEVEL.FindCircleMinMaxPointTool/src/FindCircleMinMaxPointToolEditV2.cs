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
			if ((e.StateFlags & 0x400) != 0L)
			{
				SetupResultTab();
			}
		}

		protected override void SubjectInUseChanged()
		{
			base.SubjectInUseChanged();
			bool flag = false;
			// Display options are editable only when a subject is attached and it is not in use;
			// otherwise all three checkboxes are disabled.
			if (Subject != null && !base.SubjectInUse)
			{
				flag = true;
			}
			((Control)DisplayInputUsedPoint_CB).Enabled = flag;
			((Control)DisplayMinValue_cCB).Enabled = flag;
			((Control)DisplayMaxValue_cCB).Enabled = flag;
		}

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
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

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
			((System.Windows.Forms.Control)groupBox1).SuspendLayout();
			((System.Windows.Forms.Control)tabPage1).SuspendLayout();
			((System.Windows.Forms.Control)groupBox2).SuspendLayout();
			((System.Windows.Forms.Control)groupBox6).SuspendLayout();
			((System.Windows.Forms.Control)tabPage2).SuspendLayout();
			((System.Windows.Forms.Control)groupBox5).SuspendLayout();
			((System.Windows.Forms.Control)panel2).SuspendLayout();
			((System.Windows.Forms.Control)panel1).SuspendLayout();
			((System.Windows.Forms.Control)groupBox7).SuspendLayout();
			((System.Windows.Forms.Control)panel4).SuspendLayout();
			((System.Windows.Forms.Control)panel3).SuspendLayout();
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
			((Control)tabControl).Controls.Add((Control)(object)tabPage1);
			((Control)tabControl).Controls.Add((Control)(object)tabPage2);
			((Control)tabControl).Size = new System.Drawing.Size(489, 536);
			((Control)tabControl).Controls.SetChildIndex((Control)(object)tabPage2, 0);
			((Control)tabControl).Controls.SetChildIndex((Control)(object)tabPage1, 0);
			((Control)tabControl).Controls.SetChildIndex((Control)(object)tpgSettings, 0);
			((Control)tpgSettings).Controls.Add((Control)(object)groupBox1);
			((Control)tpgSettings).Padding = new System.Windows.Forms.Padding(0, 10, 0, 0);
			((Control)tpgSettings).Size = new System.Drawing.Size(481, 510);
			((Control)lblControlState).Location = new System.Drawing.Point(8, 356);
			((Control)mainSplitContainer).Size = new System.Drawing.Size(676, 536);
			((Control)groupBox1).Controls.Add((Control)(object)SortY_cRB);
			((Control)groupBox1).Controls.Add((Control)(object)SortX_cRB);
			((Control)groupBox1).Dock = DockStyle.Top;
			((Control)groupBox1).Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
			((Control)groupBox1).Location = new System.Drawing.Point(0, 10);
			((Control)groupBox1).Name = "groupBox1";
			((Control)groupBox1).Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			((Control)groupBox1).Size = new System.Drawing.Size(481, 49);
			((Control)groupBox1).TabIndex = 6;
			groupBox1.TabStop = false;
			((Control)groupBox1).Text = "检测顺序";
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
			((Control)tabPage1).Controls.Add((Control)(object)groupBox2);
			((Control)tabPage1).Controls.Add((Control)(object)groupBox6);
			((Control)tabPage1).Location = new System.Drawing.Point(4, 22);
			((Control)tabPage1).Name = "tabPage1";
			((Control)tabPage1).Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
			((Control)tabPage1).Size = new System.Drawing.Size(481, 510);
			((Control)tabPage1).TabIndex = 1;
			((Control)tabPage1).Text = "输出";
			tabPage1.UseVisualStyleBackColor = true;
			((Control)groupBox2).Controls.Add((Control)(object)DisplayMaxValue_cCB);
			((Control)groupBox2).Controls.Add((Control)(object)DisplayMinValue_cCB);
			((Control)groupBox2).Dock = DockStyle.Top;
			((Control)groupBox2).Location = new System.Drawing.Point(3, 59);
			((Control)groupBox2).Name = "groupBox2";
			((Control)groupBox2).Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			((Control)groupBox2).Size = new System.Drawing.Size(475, 102);
			((Control)groupBox2).TabIndex = 8;
			groupBox2.TabStop = false;
			((Control)groupBox2).Text = "显示图形";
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
			((Control)groupBox6).Controls.Add((Control)(object)DisplayInputUsedPoint_CB);
			((Control)groupBox6).Dock = DockStyle.Top;
			((Control)groupBox6).Location = new System.Drawing.Point(3, 10);
			((Control)groupBox6).Name = "groupBox6";
			((Control)groupBox6).Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			((Control)groupBox6).Size = new System.Drawing.Size(475, 49);
			((Control)groupBox6).TabIndex = 7;
			groupBox6.TabStop = false;
			((Control)groupBox6).Text = "显示图形";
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
			((Control)tabPage2).Controls.Add((Control)(object)groupBox5);
			((Control)tabPage2).Controls.Add((Control)(object)groupBox7);
			((Control)tabPage2).Location = new System.Drawing.Point(4, 22);
			((Control)tabPage2).Name = "tabPage2";
			((Control)tabPage2).Padding = new System.Windows.Forms.Padding(3, 10, 3, 3);
			((Control)tabPage2).Size = new System.Drawing.Size(481, 510);
			((Control)tabPage2).TabIndex = 2;
			((Control)tabPage2).Text = "结果";
			tabPage2.UseVisualStyleBackColor = true;
			((Control)groupBox5).Controls.Add((Control)(object)panel2);
			((Control)groupBox5).Controls.Add((Control)(object)panel1);
			((Control)groupBox5).Dock = DockStyle.Top;
			((Control)groupBox5).Location = new System.Drawing.Point(3, 113);
			((Control)groupBox5).Name = "groupBox5";
			((Control)groupBox5).Padding = new System.Windows.Forms.Padding(13, 13, 3, 3);
			((Control)groupBox5).Size = new System.Drawing.Size(475, 93);
			((Control)groupBox5).TabIndex = 9;
			groupBox5.TabStop = false;
			((Control)groupBox5).Text = "最大值";
			((Control)panel2).Controls.Add((Control)(object)MaxYValue_tB);
			((Control)panel2).Controls.Add((Control)(object)label5);
			((Control)panel2).Dock = DockStyle.Top;
			((Control)panel2).Location = new System.Drawing.Point(13, 52);
			((Control)panel2).Name = "panel2";
			((Control)panel2).Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			((Control)panel2).Size = new System.Drawing.Size(459, 26);
			((Control)panel2).TabIndex = 9;
			((Control)MaxYValue_tB).BackColor = System.Drawing.SystemColors.Control;
			((Control)MaxYValue_tB).Dock = DockStyle.Left;
			((Control)MaxYValue_tB).Location = new System.Drawing.Point(47, 2);
			((Control)MaxYValue_tB).Name = "MaxYValue_tB";
			MaxYValue_tB.ReadOnly = true;
			((Control)MaxYValue_tB).Size = new System.Drawing.Size(151, 21);
			((Control)MaxYValue_tB).TabIndex = 10;
			MaxYValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			((Control)label5).AutoSize = true;
			((Control)label5).Dock = DockStyle.Left;
			((Control)label5).Location = new System.Drawing.Point(2, 2);
			((Control)label5).Name = "label5";
			((Control)label5).Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			((Control)label5).Size = new System.Drawing.Size(45, 17);
			((Control)label5).TabIndex = 6;
			((Control)label5).Text = "Y轴：";
			((Control)panel1).Controls.Add((Control)(object)MaxXValue_tB);
			((Control)panel1).Controls.Add((Control)(object)label6);
			((Control)panel1).Dock = DockStyle.Top;
			((Control)panel1).Location = new System.Drawing.Point(13, 27);
			((Control)panel1).Name = "panel1";
			((Control)panel1).Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			((Control)panel1).Size = new System.Drawing.Size(459, 25);
			((Control)panel1).TabIndex = 8;
			((Control)MaxXValue_tB).BackColor = System.Drawing.SystemColors.Control;
			((Control)MaxXValue_tB).Dock = DockStyle.Left;
			((Control)MaxXValue_tB).Location = new System.Drawing.Point(47, 2);
			((Control)MaxXValue_tB).Name = "MaxXValue_tB";
			MaxXValue_tB.ReadOnly = true;
			((Control)MaxXValue_tB).Size = new System.Drawing.Size(151, 21);
			((Control)MaxXValue_tB).TabIndex = 9;
			MaxXValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			((Control)label6).AutoSize = true;
			((Control)label6).Dock = DockStyle.Left;
			((Control)label6).Location = new System.Drawing.Point(2, 2);
			((Control)label6).Name = "label6";
			((Control)label6).Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			((Control)label6).Size = new System.Drawing.Size(45, 17);
			((Control)label6).TabIndex = 8;
			((Control)label6).Text = "X轴：";
			((Control)groupBox7).Controls.Add((Control)(object)panel4);
			((Control)groupBox7).Controls.Add((Control)(object)panel3);
			((Control)groupBox7).Dock = DockStyle.Top;
			((Control)groupBox7).Location = new System.Drawing.Point(3, 10);
			((Control)groupBox7).Name = "groupBox7";
			((Control)groupBox7).Padding = new System.Windows.Forms.Padding(13, 13, 3, 3);
			((Control)groupBox7).Size = new System.Drawing.Size(475, 103);
			((Control)groupBox7).TabIndex = 8;
			groupBox7.TabStop = false;
			((Control)groupBox7).Text = "最小值";
			((Control)panel4).Controls.Add((Control)(object)MinYValue_tB);
			((Control)panel4).Controls.Add((Control)(object)label7);
			((Control)panel4).Dock = DockStyle.Top;
			((Control)panel4).Location = new System.Drawing.Point(13, 54);
			((Control)panel4).Name = "panel4";
			((Control)panel4).Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			((Control)panel4).Size = new System.Drawing.Size(459, 28);
			((Control)panel4).TabIndex = 5;
			((Control)MinYValue_tB).BackColor = System.Drawing.SystemColors.Control;
			((Control)MinYValue_tB).Dock = DockStyle.Left;
			((Control)MinYValue_tB).Location = new System.Drawing.Point(47, 2);
			((Control)MinYValue_tB).Name = "MinYValue_tB";
			MinYValue_tB.ReadOnly = true;
			((Control)MinYValue_tB).Size = new System.Drawing.Size(151, 21);
			((Control)MinYValue_tB).TabIndex = 5;
			MinYValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			((Control)label7).AutoSize = true;
			((Control)label7).Dock = DockStyle.Left;
			((Control)label7).Location = new System.Drawing.Point(2, 2);
			((Control)label7).Name = "label7";
			((Control)label7).Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			((Control)label7).Size = new System.Drawing.Size(45, 17);
			((Control)label7).TabIndex = 4;
			((Control)label7).Text = "Y轴：";
			((Control)panel3).Controls.Add((Control)(object)MinXValue_tB);
			((Control)panel3).Controls.Add((Control)(object)label8);
			((Control)panel3).Dock = DockStyle.Top;
			((Control)panel3).Location = new System.Drawing.Point(13, 27);
			((Control)panel3).Name = "panel3";
			((Control)panel3).Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
			((Control)panel3).Size = new System.Drawing.Size(459, 27);
			((Control)panel3).TabIndex = 4;
			((Control)MinXValue_tB).BackColor = System.Drawing.SystemColors.Control;
			((Control)MinXValue_tB).Dock = DockStyle.Left;
			((Control)MinXValue_tB).Location = new System.Drawing.Point(47, 2);
			((Control)MinXValue_tB).Name = "MinXValue_tB";
			MinXValue_tB.ReadOnly = true;
			((Control)MinXValue_tB).Size = new System.Drawing.Size(151, 21);
			((Control)MinXValue_tB).TabIndex = 3;
			MinXValue_tB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			((Control)label8).AutoSize = true;
			((Control)label8).Dock = DockStyle.Left;
			((Control)label8).Location = new System.Drawing.Point(2, 2);
			((Control)label8).Name = "label8";
			((Control)label8).Padding = new System.Windows.Forms.Padding(10, 5, 0, 0);
			((Control)label8).Size = new System.Drawing.Size(45, 17);
			((Control)label8).TabIndex = 2;
			((Control)label8).Text = "X轴：";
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
			((Control)groupBox1).ResumeLayout(false);
			((Control)tabPage1).ResumeLayout(false);
			((Control)groupBox2).ResumeLayout(false);
			((Control)groupBox6).ResumeLayout(false);
			((Control)tabPage2).ResumeLayout(false);
			((Control)groupBox5).ResumeLayout(false);
			((Control)panel2).ResumeLayout(false);
			((Control)panel2).PerformLayout();
			((Control)panel1).ResumeLayout(false);
			((Control)panel1).PerformLayout();
			((Control)groupBox7).ResumeLayout(false);
			((Control)panel4).ResumeLayout(false);
			((Control)panel4).PerformLayout();
			((Control)panel3).ResumeLayout(false);
			((Control)panel3).PerformLayout();
			((System.ComponentModel.ISupportInitialize)this).EndInit();
			((Control)this).ResumeLayout(false);
			((Control)this).PerformLayout();
		}
	}
}

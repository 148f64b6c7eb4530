using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using ELLEVEL.Properties;

namespace ELLEVEL;

[ToolboxItem(true)]
public class RadToDegToolEditV2 : CogToolEditControlBaseV2
{
	private const string DegreeModeText = "[unreadable 1]";

	private const string InputModeText = "[unreadable 2]";

	private const string ValueFormat = "[unreadable 3]";

	private const string NoResultText = "[unreadable 4]";

	private Label result_angle;

	private Label label1;

	private Button degToAngle_bt;

	private TextBox RadToDeg_tB;

	private IContainer components = null;

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RadToDegTool Subject
	{
		get
		{
			return GetSubject() as RadToDegTool;
		}
		set
		{
			SetSubject(value);
		}
	}

	public RadToDegToolEditV2()
		: base(false)
	{
		InitializeComponent();
		tbbElectric.Visible = false;
	}

	protected override void InitializeFromSubject()
	{
		base.InitializeFromSubject();
		SetupSettingsTab();
		SetupResultTab();
	}

	protected override void SubjectValuesChanged(object sender, CogChangedEventArgs e)
	{
		base.SubjectValuesChanged(sender, e);
		if (e.StateFlags != 0L)
		{
			SetupSettingsTab();
		}
		if ((e.StateFlags & RadToDegTool.SfResult) != 0L)
		{
			SetupResultTab();
		}
	}

	protected override void SubjectInUseChanged()
	{
		base.SubjectInUseChanged();
	}

	private void SetupSettingsTab()
	{
		AssertSafe();
	}

	private void SetupResultTab()
	{
		AssertSafe();
		if (Subject != null && Subject.Result != null)
		{
			RadToDeg_tB.Text = ((degToAngle_bt.Text == DegreeModeText) ? Subject.Result.Degree.ToString(ValueFormat) : Subject.InputAngle.ToString(ValueFormat));
		}
		else
		{
			result_angle.Text = NoResultText;
		}
	}

	private void degToAngle_bt_Click(object sender, EventArgs e)
	{
		if (degToAngle_bt.Text == DegreeModeText)
		{
			degToAngle_bt.Text = InputModeText;
			RadToDeg_tB.Text = Subject.InputAngle.ToString(ValueFormat);
		}
		else if (degToAngle_bt.Text == InputModeText)
		{
			degToAngle_bt.Text = DegreeModeText;
			RadToDeg_tB.Text = Subject.Result.Degree.ToString(ValueFormat);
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
		ComponentResourceManager resources = new ComponentResourceManager(typeof(RadToDegToolEditV2));
		label1 = new Label();
		result_angle = new Label();
		RadToDeg_tB = new TextBox();
		degToAngle_bt = new Button();
		((ISupportInitialize)sbpIcon).BeginInit();
		((ISupportInitialize)sbpStatusCode).BeginInit();
		((ISupportInitialize)sbpStatusMessage).BeginInit();
		((ISupportInitialize)sbpProcessingTime).BeginInit();
		((ISupportInitialize)sbpTotalTime).BeginInit();
		tabControl.SuspendLayout();
		tpgSettings.SuspendLayout();
		((ISupportInitialize)mainSplitContainer).BeginInit();
		mainSplitContainer.Panel1.SuspendLayout();
		mainSplitContainer.Panel2.SuspendLayout();
		mainSplitContainer.SuspendLayout();
		((ISupportInitialize)this).BeginInit();
		SuspendLayout();
		sbrStatus.Location = new Point(0, 408);
		sbrStatus.Size = new Size(489, 17);
		tbrButtons.Size = new Size(489, 28);
		sbpStatusMessage.Width = 242;
		imlButtons.ImageStream = (ImageListStreamer)resources.GetObject("[unreadable]");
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
		mCogRecordsDisplay.Dock = DockStyle.None;
		mCogRecordsDisplay.Location = new Point(215, 22);
		mCogRecordsDisplay.Size = new Size(26, 284);
		mCogRecordsDisplay.Visible = false;
		tabControl.Size = new Size(460, 380);
		tpgSettings.Controls.Add(degToAngle_bt);
		tpgSettings.Controls.Add(RadToDeg_tB);
		tpgSettings.Controls.Add(result_angle);
		tpgSettings.Controls.Add(label1);
		tpgSettings.Size = new Size(452, 354);
		tpgSettings.Text = "[unreadable]";
		lblControlState.Location = new Point(8, 385);
		mainSplitContainer.Size = new Size(489, 380);
		mainSplitContainer.SplitterDistance = 460;
		label1.AutoSize = true;
		label1.Font = new Font("[unreadable]", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
		label1.Location = new Point(16, 42);
		label1.Name = "[unreadable]";
		label1.Size = new Size(56, 16);
		label1.TabIndex = 0;
		label1.Text = "[unreadable]";
		result_angle.AutoSize = true;
		result_angle.Font = new Font("[unreadable]", 12f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
		result_angle.Location = new Point(16, 92);
		result_angle.Name = "[unreadable]";
		result_angle.Size = new Size(24, 16);
		result_angle.TabIndex = 1;
		result_angle.Text = "[unreadable]";
		RadToDeg_tB.BackColor = SystemColors.Control;
		RadToDeg_tB.Location = new Point(65, 41);
		RadToDeg_tB.Name = "[unreadable]";
		RadToDeg_tB.Size = new Size(83, 21);
		RadToDeg_tB.TabIndex = 2;
		RadToDeg_tB.TextAlign = HorizontalAlignment.Right;
		degToAngle_bt.Location = new Point(154, 40);
		degToAngle_bt.Name = "[unreadable]";
		degToAngle_bt.Size = new Size(47, 23);
		degToAngle_bt.TabIndex = 3;
		degToAngle_bt.Text = DegreeModeText;
		degToAngle_bt.UseVisualStyleBackColor = true;
		degToAngle_bt.Click += degToAngle_bt_Click;
		Name = "[unreadable]";
		Size = new Size(489, 425);
		((ISupportInitialize)sbpIcon).EndInit();
		((ISupportInitialize)sbpStatusCode).EndInit();
		((ISupportInitialize)sbpStatusMessage).EndInit();
		((ISupportInitialize)sbpProcessingTime).EndInit();
		((ISupportInitialize)sbpTotalTime).EndInit();
		tabControl.ResumeLayout(false);
		tpgSettings.ResumeLayout(false);
		tpgSettings.PerformLayout();
		mainSplitContainer.Panel1.ResumeLayout(false);
		mainSplitContainer.Panel2.ResumeLayout(false);
		((ISupportInitialize)mainSplitContainer).EndInit();
		mainSplitContainer.ResumeLayout(false);
		((ISupportInitialize)this).EndInit();
		ResumeLayout(false);
		PerformLayout();
	}
}

namespace LanlaZa.UI
{
	partial class SCircleRegion
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mainPnl = new System.Windows.Forms.Panel();
			this.ExtraDetailPnl = new System.Windows.Forms.TableLayoutPanel();
			this.DetailPnl = new System.Windows.Forms.TableLayoutPanel();
			this.label2 = new System.Windows.Forms.Label();
			this.UseRotateReferCB = new System.Windows.Forms.CheckBox();
			this.RotateLineReferenceCordLabel = new System.Windows.Forms.Label();
			this.UseRotateReferCordLabel = new System.Windows.Forms.Label();
			this.UseYCordReferLabel = new System.Windows.Forms.Label();
			this.UseXCordReferLabel = new System.Windows.Forms.Label();
			this.InnerRadiusTb = new ValidationTextBox();
			this.InnerAndOuterRadiusLabel = new System.Windows.Forms.Label();
			this.SweepAngleTb = new ValidationTextBox();
			this.SweepAngleLabel = new System.Windows.Forms.Label();
			this.StartAngleTb = new ValidationTextBox();
			this.StartAngleLabel = new System.Windows.Forms.Label();
			this.ZEndTb = new ValidationTextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.ZStartTb = new ValidationTextBox();
			this.ZRangLabel = new System.Windows.Forms.Label();
			this.OuterRadiusTb = new ValidationTextBox();
			this.CenterYTb = new ValidationTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.CenterXTb = new ValidationTextBox();
			this.CenterLabel = new System.Windows.Forms.Label();
			this.UseXCordReferCB = new System.Windows.Forms.CheckBox();
			this.UseYCordReferCB = new System.Windows.Forms.CheckBox();
			this.titleTPnl = new System.Windows.Forms.TableLayoutPanel();
			this.toggleBtn = new System.Windows.Forms.Button();
			this.TitleLabel = new System.Windows.Forms.Label();
			this.mainPnl.SuspendLayout();
			this.DetailPnl.SuspendLayout();
			this.titleTPnl.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainPnl
			// 
			this.mainPnl.AutoSize = true;
			this.mainPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mainPnl.Controls.Add(this.ExtraDetailPnl);
			this.mainPnl.Controls.Add(this.DetailPnl);
			this.mainPnl.Controls.Add(this.titleTPnl);
			this.mainPnl.Location = new System.Drawing.Point(0, 0);
			this.mainPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.mainPnl.MinimumSize = new System.Drawing.Size(320, 0);
			this.mainPnl.Name = "mainPnl";
			this.mainPnl.Size = new System.Drawing.Size(320, 480);
			this.mainPnl.TabIndex = 20;
			// 
			// ExtraDetailPnl
			// 
			this.ExtraDetailPnl.ColumnCount = 2;
			this.ExtraDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
			this.ExtraDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
			this.ExtraDetailPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.ExtraDetailPnl.Location = new System.Drawing.Point(0, 300);
			this.ExtraDetailPnl.Margin = new System.Windows.Forms.Padding(0);
			this.ExtraDetailPnl.Name = "ExtraDetailPnl";
			this.ExtraDetailPnl.RowCount = 6;
			this.ExtraDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.ExtraDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.ExtraDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.ExtraDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.ExtraDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.ExtraDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.ExtraDetailPnl.Size = new System.Drawing.Size(320, 180);
			this.ExtraDetailPnl.TabIndex = 20;
			// 
			// DetailPnl
			// 
			this.DetailPnl.AutoSize = true;
			this.DetailPnl.ColumnCount = 5;
			this.DetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
			this.DetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.DetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.DetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
			this.DetailPnl.Controls.Add(this.label2, 3, 5);
			this.DetailPnl.Controls.Add(this.UseRotateReferCB, 1, 2);
			this.DetailPnl.Controls.Add(this.RotateLineReferenceCordLabel, 0, 3);
			this.DetailPnl.Controls.Add(this.UseRotateReferCordLabel, 0, 2);
			this.DetailPnl.Controls.Add(this.UseYCordReferLabel, 0, 1);
			this.DetailPnl.Controls.Add(this.UseXCordReferLabel, 0, 0);
			this.DetailPnl.Controls.Add(this.InnerRadiusTb, 1, 5);
			this.DetailPnl.Controls.Add(this.InnerAndOuterRadiusLabel, 0, 5);
			this.DetailPnl.Controls.Add(this.SweepAngleTb, 1, 8);
			this.DetailPnl.Controls.Add(this.SweepAngleLabel, 0, 8);
			this.DetailPnl.Controls.Add(this.StartAngleTb, 1, 7);
			this.DetailPnl.Controls.Add(this.StartAngleLabel, 0, 7);
			this.DetailPnl.Controls.Add(this.ZEndTb, 4, 6);
			this.DetailPnl.Controls.Add(this.label3, 3, 6);
			this.DetailPnl.Controls.Add(this.ZStartTb, 1, 6);
			this.DetailPnl.Controls.Add(this.ZRangLabel, 0, 6);
			this.DetailPnl.Controls.Add(this.OuterRadiusTb, 4, 5);
			this.DetailPnl.Controls.Add(this.CenterYTb, 4, 4);
			this.DetailPnl.Controls.Add(this.label1, 3, 4);
			this.DetailPnl.Controls.Add(this.CenterXTb, 1, 4);
			this.DetailPnl.Controls.Add(this.CenterLabel, 0, 4);
			this.DetailPnl.Controls.Add(this.UseXCordReferCB, 1, 0);
			this.DetailPnl.Controls.Add(this.UseYCordReferCB, 1, 1);
			this.DetailPnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.DetailPnl.Location = new System.Drawing.Point(0, 30);
			this.DetailPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.DetailPnl.Name = "DetailPnl";
			this.DetailPnl.RowCount = 9;
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.DetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.DetailPnl.Size = new System.Drawing.Size(320, 270);
			this.DetailPnl.TabIndex = 18;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label2.Location = new System.Drawing.Point(230, 150);
			this.label2.Margin = new System.Windows.Forms.Padding(0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(20, 30);
			this.label2.TabIndex = 26;
			this.label2.Text = ",";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// UseRotateReferCB
			// 
			this.UseRotateReferCB.AutoSize = true;
			this.UseRotateReferCB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UseRotateReferCB.Location = new System.Drawing.Point(163, 63);
			this.UseRotateReferCB.Name = "UseRotateReferCB";
			this.UseRotateReferCB.Size = new System.Drawing.Size(24, 24);
			this.UseRotateReferCB.TabIndex = 25;
			this.UseRotateReferCB.Text = "checkBox2";
			this.UseRotateReferCB.UseVisualStyleBackColor = true;
			// 
			// RotateLineReferenceCordLabel
			// 
			this.RotateLineReferenceCordLabel.Location = new System.Drawing.Point(0, 90);
			this.RotateLineReferenceCordLabel.Margin = new System.Windows.Forms.Padding(0);
			this.RotateLineReferenceCordLabel.Name = "RotateLineReferenceCordLabel";
			this.RotateLineReferenceCordLabel.Size = new System.Drawing.Size(160, 30);
			this.RotateLineReferenceCordLabel.TabIndex = 24;
			this.RotateLineReferenceCordLabel.Text = "RotateReferCord";
			this.RotateLineReferenceCordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// UseRotateReferCordLabel
			// 
			this.UseRotateReferCordLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UseRotateReferCordLabel.Location = new System.Drawing.Point(0, 60);
			this.UseRotateReferCordLabel.Margin = new System.Windows.Forms.Padding(0);
			this.UseRotateReferCordLabel.Name = "UseRotateReferCordLabel";
			this.UseRotateReferCordLabel.Size = new System.Drawing.Size(160, 30);
			this.UseRotateReferCordLabel.TabIndex = 23;
			this.UseRotateReferCordLabel.Text = "UseRotateReferCord";
			this.UseRotateReferCordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// UseYCordReferLabel
			// 
			this.UseYCordReferLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UseYCordReferLabel.Location = new System.Drawing.Point(0, 30);
			this.UseYCordReferLabel.Margin = new System.Windows.Forms.Padding(0);
			this.UseYCordReferLabel.Name = "UseYCordReferLabel";
			this.UseYCordReferLabel.Size = new System.Drawing.Size(160, 30);
			this.UseYCordReferLabel.TabIndex = 20;
			this.UseYCordReferLabel.Text = "UseYCordRefer";
			this.UseYCordReferLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// UseXCordReferLabel
			// 
			this.UseXCordReferLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UseXCordReferLabel.Location = new System.Drawing.Point(0, 0);
			this.UseXCordReferLabel.Margin = new System.Windows.Forms.Padding(0);
			this.UseXCordReferLabel.Name = "UseXCordReferLabel";
			this.UseXCordReferLabel.Size = new System.Drawing.Size(160, 30);
			this.UseXCordReferLabel.TabIndex = 19;
			this.UseXCordReferLabel.Text = "UseXCordRefer";
			this.UseXCordReferLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// InnerRadiusTb
			// 
			this.DetailPnl.SetColumnSpan(this.InnerRadiusTb, 2);
			this.InnerRadiusTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InnerRadiusTb.Location = new System.Drawing.Point(160, 153);
			this.InnerRadiusTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.InnerRadiusTb.MaxCheck = false;
			this.InnerRadiusTb.MaxEqualValid = true;
			this.InnerRadiusTb.MaxValue = 0D;
			this.InnerRadiusTb.MinCheck = false;
			this.InnerRadiusTb.MinEqualValid = true;
			this.InnerRadiusTb.MinValue = 0D;
			this.InnerRadiusTb.Name = "InnerRadiusTb";
			this.InnerRadiusTb.Size = new System.Drawing.Size(70, 27);
			this.InnerRadiusTb.TabIndex = 18;
			// 
			// InnerAndOuterRadiusLabel
			// 
			this.InnerAndOuterRadiusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.InnerAndOuterRadiusLabel.Location = new System.Drawing.Point(0, 150);
			this.InnerAndOuterRadiusLabel.Margin = new System.Windows.Forms.Padding(0);
			this.InnerAndOuterRadiusLabel.Name = "InnerAndOuterRadiusLabel";
			this.InnerAndOuterRadiusLabel.Size = new System.Drawing.Size(160, 30);
			this.InnerAndOuterRadiusLabel.TabIndex = 17;
			this.InnerAndOuterRadiusLabel.Text = "Inner,Outer Radius (pixel)";
			this.InnerAndOuterRadiusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SweepAngleTb
			// 
			this.DetailPnl.SetColumnSpan(this.SweepAngleTb, 4);
			this.SweepAngleTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SweepAngleTb.Location = new System.Drawing.Point(160, 243);
			this.SweepAngleTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.SweepAngleTb.MaxCheck = false;
			this.SweepAngleTb.MaxEqualValid = true;
			this.SweepAngleTb.MaxValue = 0D;
			this.SweepAngleTb.MinCheck = false;
			this.SweepAngleTb.MinEqualValid = true;
			this.SweepAngleTb.MinValue = 0D;
			this.SweepAngleTb.Name = "SweepAngleTb";
			this.SweepAngleTb.Size = new System.Drawing.Size(160, 27);
			this.SweepAngleTb.TabIndex = 16;
			// 
			// SweepAngleLabel
			// 
			this.SweepAngleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.SweepAngleLabel.Location = new System.Drawing.Point(0, 240);
			this.SweepAngleLabel.Margin = new System.Windows.Forms.Padding(0);
			this.SweepAngleLabel.Name = "SweepAngleLabel";
			this.SweepAngleLabel.Size = new System.Drawing.Size(160, 30);
			this.SweepAngleLabel.TabIndex = 15;
			this.SweepAngleLabel.Text = "SweepAngle";
			this.SweepAngleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// StartAngleTb
			// 
			this.DetailPnl.SetColumnSpan(this.StartAngleTb, 4);
			this.StartAngleTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.StartAngleTb.Location = new System.Drawing.Point(160, 213);
			this.StartAngleTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.StartAngleTb.MaxCheck = false;
			this.StartAngleTb.MaxEqualValid = true;
			this.StartAngleTb.MaxValue = 0D;
			this.StartAngleTb.MinCheck = false;
			this.StartAngleTb.MinEqualValid = true;
			this.StartAngleTb.MinValue = 0D;
			this.StartAngleTb.Name = "StartAngleTb";
			this.StartAngleTb.Size = new System.Drawing.Size(160, 27);
			this.StartAngleTb.TabIndex = 14;
			// 
			// StartAngleLabel
			// 
			this.StartAngleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.StartAngleLabel.Location = new System.Drawing.Point(0, 210);
			this.StartAngleLabel.Margin = new System.Windows.Forms.Padding(0);
			this.StartAngleLabel.Name = "StartAngleLabel";
			this.StartAngleLabel.Size = new System.Drawing.Size(160, 30);
			this.StartAngleLabel.TabIndex = 13;
			this.StartAngleLabel.Text = "StartAngle";
			this.StartAngleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ZEndTb
			// 
			this.ZEndTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ZEndTb.Location = new System.Drawing.Point(250, 183);
			this.ZEndTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.ZEndTb.MaxCheck = false;
			this.ZEndTb.MaxEqualValid = true;
			this.ZEndTb.MaxValue = 0D;
			this.ZEndTb.MinCheck = false;
			this.ZEndTb.MinEqualValid = true;
			this.ZEndTb.MinValue = 0D;
			this.ZEndTb.Name = "ZEndTb";
			this.ZEndTb.Size = new System.Drawing.Size(70, 27);
			this.ZEndTb.TabIndex = 12;
			// 
			// label3
			// 
			this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label3.Location = new System.Drawing.Point(230, 180);
			this.label3.Margin = new System.Windows.Forms.Padding(0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(20, 30);
			this.label3.TabIndex = 11;
			this.label3.Text = "-";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ZStartTb
			// 
			this.DetailPnl.SetColumnSpan(this.ZStartTb, 2);
			this.ZStartTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ZStartTb.Location = new System.Drawing.Point(160, 183);
			this.ZStartTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.ZStartTb.MaxCheck = false;
			this.ZStartTb.MaxEqualValid = true;
			this.ZStartTb.MaxValue = 0D;
			this.ZStartTb.MinCheck = false;
			this.ZStartTb.MinEqualValid = true;
			this.ZStartTb.MinValue = 0D;
			this.ZStartTb.Name = "ZStartTb";
			this.ZStartTb.Size = new System.Drawing.Size(70, 27);
			this.ZStartTb.TabIndex = 10;
			// 
			// ZRangLabel
			// 
			this.ZRangLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ZRangLabel.Location = new System.Drawing.Point(0, 180);
			this.ZRangLabel.Margin = new System.Windows.Forms.Padding(0);
			this.ZRangLabel.Name = "ZRangLabel";
			this.ZRangLabel.Size = new System.Drawing.Size(160, 30);
			this.ZRangLabel.TabIndex = 3;
			this.ZRangLabel.Text = "Z Range (mm)";
			this.ZRangLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// OuterRadiusTb
			// 
			this.OuterRadiusTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.OuterRadiusTb.Location = new System.Drawing.Point(250, 153);
			this.OuterRadiusTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.OuterRadiusTb.MaxCheck = false;
			this.OuterRadiusTb.MaxEqualValid = true;
			this.OuterRadiusTb.MaxValue = 0D;
			this.OuterRadiusTb.MinCheck = false;
			this.OuterRadiusTb.MinEqualValid = true;
			this.OuterRadiusTb.MinValue = 0D;
			this.OuterRadiusTb.Name = "OuterRadiusTb";
			this.OuterRadiusTb.Size = new System.Drawing.Size(70, 27);
			this.OuterRadiusTb.TabIndex = 4;
			// 
			// CenterYTb
			// 
			this.CenterYTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CenterYTb.Location = new System.Drawing.Point(250, 123);
			this.CenterYTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.CenterYTb.MaxCheck = false;
			this.CenterYTb.MaxEqualValid = true;
			this.CenterYTb.MaxValue = 0D;
			this.CenterYTb.MinCheck = false;
			this.CenterYTb.MinEqualValid = true;
			this.CenterYTb.MinValue = 0D;
			this.CenterYTb.Name = "CenterYTb";
			this.CenterYTb.Size = new System.Drawing.Size(70, 27);
			this.CenterYTb.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Location = new System.Drawing.Point(230, 120);
			this.label1.Margin = new System.Windows.Forms.Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(20, 30);
			this.label1.TabIndex = 5;
			this.label1.Text = ",";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CenterXTb
			// 
			this.DetailPnl.SetColumnSpan(this.CenterXTb, 2);
			this.CenterXTb.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CenterXTb.Location = new System.Drawing.Point(160, 123);
			this.CenterXTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.CenterXTb.MaxCheck = false;
			this.CenterXTb.MaxEqualValid = true;
			this.CenterXTb.MaxValue = 0D;
			this.CenterXTb.MinCheck = false;
			this.CenterXTb.MinEqualValid = true;
			this.CenterXTb.MinValue = 0D;
			this.CenterXTb.Name = "CenterXTb";
			this.CenterXTb.Size = new System.Drawing.Size(70, 27);
			this.CenterXTb.TabIndex = 6;
			// 
			// CenterLabel
			// 
			this.CenterLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CenterLabel.Location = new System.Drawing.Point(0, 120);
			this.CenterLabel.Margin = new System.Windows.Forms.Padding(0);
			this.CenterLabel.Name = "CenterLabel";
			this.CenterLabel.Size = new System.Drawing.Size(160, 30);
			this.CenterLabel.TabIndex = 1;
			this.CenterLabel.Text = "Center (pixel)";
			this.CenterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// UseXCordReferCB
			// 
			this.UseXCordReferCB.AutoSize = true;
			this.UseXCordReferCB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UseXCordReferCB.Location = new System.Drawing.Point(163, 3);
			this.UseXCordReferCB.Name = "UseXCordReferCB";
			this.UseXCordReferCB.Size = new System.Drawing.Size(24, 24);
			this.UseXCordReferCB.TabIndex = 21;
			this.UseXCordReferCB.Text = "checkBox1";
			this.UseXCordReferCB.UseVisualStyleBackColor = true;
			// 
			// UseYCordReferCB
			// 
			this.UseYCordReferCB.AutoSize = true;
			this.UseYCordReferCB.Dock = System.Windows.Forms.DockStyle.Fill;
			this.UseYCordReferCB.Location = new System.Drawing.Point(163, 33);
			this.UseYCordReferCB.Name = "UseYCordReferCB";
			this.UseYCordReferCB.Size = new System.Drawing.Size(24, 24);
			this.UseYCordReferCB.TabIndex = 22;
			this.UseYCordReferCB.Text = "checkBox2";
			this.UseYCordReferCB.UseVisualStyleBackColor = true;
			// 
			// titleTPnl
			// 
			this.titleTPnl.ColumnCount = 2;
			this.titleTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.titleTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.titleTPnl.Controls.Add(this.toggleBtn, 1, 0);
			this.titleTPnl.Controls.Add(this.TitleLabel, 0, 0);
			this.titleTPnl.Dock = System.Windows.Forms.DockStyle.Top;
			this.titleTPnl.Location = new System.Drawing.Point(0, 0);
			this.titleTPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.titleTPnl.Name = "titleTPnl";
			this.titleTPnl.RowCount = 1;
			this.titleTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.titleTPnl.Size = new System.Drawing.Size(320, 30);
			this.titleTPnl.TabIndex = 18;
			// 
			// toggleBtn
			// 
			this.toggleBtn.BackColor = System.Drawing.SystemColors.Control;
			this.toggleBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toggleBtn.FlatAppearance.BorderSize = 0;
			this.toggleBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.toggleBtn.Location = new System.Drawing.Point(280, 0);
			this.toggleBtn.Margin = new System.Windows.Forms.Padding(0);
			this.toggleBtn.Name = "toggleBtn";
			this.toggleBtn.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.toggleBtn.Size = new System.Drawing.Size(40, 30);
			this.toggleBtn.TabIndex = 1;
			this.toggleBtn.Text = "...";
			this.toggleBtn.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.toggleBtn.UseVisualStyleBackColor = false;
			// 
			// TitleLabel
			// 
			this.TitleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TitleLabel.Location = new System.Drawing.Point(0, 0);
			this.TitleLabel.Margin = new System.Windows.Forms.Padding(0);
			this.TitleLabel.Name = "TitleLabel";
			this.TitleLabel.Size = new System.Drawing.Size(280, 30);
			this.TitleLabel.TabIndex = 0;
			this.TitleLabel.Text = "Region";
			this.TitleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SCircleRegion
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.mainPnl);
			this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
			this.Name = "SCircleRegion";
			this.Size = new System.Drawing.Size(322, 483);
			this.mainPnl.ResumeLayout(false);
			this.mainPnl.PerformLayout();
			this.DetailPnl.ResumeLayout(false);
			this.DetailPnl.PerformLayout();
			this.titleTPnl.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.Panel mainPnl;
		private System.Windows.Forms.TableLayoutPanel DetailPnl;
		private ValidationTextBox ZEndTb;
		private System.Windows.Forms.Label label3;
		private ValidationTextBox ZStartTb;
		private System.Windows.Forms.Label ZRangLabel;
		private ValidationTextBox OuterRadiusTb;
		private ValidationTextBox CenterYTb;
		private System.Windows.Forms.Label label1;
		private ValidationTextBox CenterXTb;
		private System.Windows.Forms.Label CenterLabel;
		private System.Windows.Forms.TableLayoutPanel titleTPnl;
		private System.Windows.Forms.Button toggleBtn;
		private System.Windows.Forms.Label TitleLabel;
		private System.Windows.Forms.TableLayoutPanel ExtraDetailPnl;
		private ValidationTextBox SweepAngleTb;
		private System.Windows.Forms.Label SweepAngleLabel;
		private ValidationTextBox StartAngleTb;
		private System.Windows.Forms.Label StartAngleLabel;
		private ValidationTextBox InnerRadiusTb;
		private System.Windows.Forms.Label InnerAndOuterRadiusLabel;
		private System.Windows.Forms.Label UseXCordReferLabel;
		private System.Windows.Forms.Label UseYCordReferLabel;
		private System.Windows.Forms.CheckBox UseXCordReferCB;
		private System.Windows.Forms.CheckBox UseYCordReferCB;
		private System.Windows.Forms.Label UseRotateReferCordLabel;
		private System.Windows.Forms.Label RotateLineReferenceCordLabel;
		private System.Windows.Forms.CheckBox UseRotateReferCB;
		private System.Windows.Forms.Label label2;
	}
}

namespace BraveTro
{
    public partial class MPDisplayer3D
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mGlControl = new OpenTK.GLControl();
            this.SettingsExpandBtn = new System.Windows.Forms.Button();
            this.RotationGbp = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.RotationSwingRbt = new System.Windows.Forms.RadioButton();
            this.RotationZRbt = new System.Windows.Forms.RadioButton();
            this.RotationOffRbt = new System.Windows.Forms.RadioButton();
            this.RotateAmplitudeScb = new System.Windows.Forms.HScrollBar();
            this.RotateSpeedScb = new System.Windows.Forms.HScrollBar();
            this.AmpLbl = new System.Windows.Forms.Label();
            this.SpdLbl = new System.Windows.Forms.Label();
            this.PolygonGb = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.PolygonFillRbt = new System.Windows.Forms.RadioButton();
            this.PolygonPointRbt = new System.Windows.Forms.RadioButton();
            this.PolygonLineRbt = new System.Windows.Forms.RadioButton();
            this.TextureModeGb = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TextureImageChannelCbx = new System.Windows.Forms.ComboBox();
            this.TextureMixedRbt = new System.Windows.Forms.RadioButton();
            this.TextureGrayRbt = new System.Windows.Forms.RadioButton();
            this.TextureColorDepthRbt = new System.Windows.Forms.RadioButton();
            this.ChannelLbl = new System.Windows.Forms.Label();
            this.UseNormCkb = new System.Windows.Forms.CheckBox();
            this.SetRangeBtn = new System.Windows.Forms.Button();
            this.MaxLbl = new System.Windows.Forms.Label();
            this.RangeMaxTbx = new System.Windows.Forms.TextBox();
            this.MinLbl = new System.Windows.Forms.Label();
            this.RangeMinTbx = new System.Windows.Forms.TextBox();
            this.RotateTmr = new System.Windows.Forms.Timer(this.components);
            this.Display3DSettingsTbc = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.ColorsGb = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.Stop5Lbl = new System.Windows.Forms.Label();
            this.ColorStop5Lbl = new System.Windows.Forms.Label();
            this.ColorTooHighLbl = new System.Windows.Forms.Label();
            this.ColorStop4Lbl = new System.Windows.Forms.Label();
            this.ColorStop3Lbl = new System.Windows.Forms.Label();
            this.ColorStop2Lbl = new System.Windows.Forms.Label();
            this.TooHighLbl = new System.Windows.Forms.Label();
            this.Stop4Lbl = new System.Windows.Forms.Label();
            this.Stop3Lbl = new System.Windows.Forms.Label();
            this.Stop2Lbl = new System.Windows.Forms.Label();
            this.ColorStop1Lbl = new System.Windows.Forms.Label();
            this.Stop1Lbl = new System.Windows.Forms.Label();
            this.ColorStop0Lbl = new System.Windows.Forms.Label();
            this.ColorTooLowLbl = new System.Windows.Forms.Label();
            this.TooLowLbl = new System.Windows.Forms.Label();
            this.ColorBackgroundLbl = new System.Windows.Forms.Label();
            this.BackgroundLbl = new System.Windows.Forms.Label();
            this.Stop0Lbl = new System.Windows.Forms.Label();
            this.ColorDepthRangeGb = new System.Windows.Forms.GroupBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.ResolutionGbp = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.ResolutionHeightTbx = new System.Windows.Forms.TextBox();
            this.ResolutionWidthTbx = new System.Windows.Forms.TextBox();
            this.ResolutionSetBtn = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.PLSizeLbl = new System.Windows.Forms.Label();
            this.PointLineSizeTbx = new System.Windows.Forms.TextBox();
            this.SetSizeBtn = new System.Windows.Forms.Button();
            this.EnableDisplayFilterCkb = new System.Windows.Forms.CheckBox();
            this.TransparentBGCkb = new System.Windows.Forms.CheckBox();
            this.SpecularReflectionCkb = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.ViewAndPoseMatrixGb = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.ORZTbx = new System.Windows.Forms.TextBox();
            this.ORYTbx = new System.Windows.Forms.TextBox();
            this.ERZTbx = new System.Windows.Forms.TextBox();
            this.ERYTbx = new System.Windows.Forms.TextBox();
            this.ZoomTbx = new System.Windows.Forms.TextBox();
            this.YTransTbx = new System.Windows.Forms.TextBox();
            this.SetViewAndPoseBtn = new System.Windows.Forms.Button();
            this.ORXTbx = new System.Windows.Forms.TextBox();
            this.ERXTbx = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.XTransTbx = new System.Windows.Forms.TextBox();
            this.ViewGb = new System.Windows.Forms.GroupBox();
            this.RotateAnglePnl = new System.Windows.Forms.TableLayoutPanel();
            this.RotateAngle1Rtb = new System.Windows.Forms.RadioButton();
            this.RotateAngle2Rtb = new System.Windows.Forms.RadioButton();
            this.RotateAngle0Rtb = new System.Windows.Forms.RadioButton();
            this.RotationGbp.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.PolygonGb.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.TextureModeGb.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.Display3DSettingsTbc.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.ColorsGb.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.ColorDepthRangeGb.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.ResolutionGbp.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.ViewAndPoseMatrixGb.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.ViewGb.SuspendLayout();
            this.RotateAnglePnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // mGlControl
            // 
            this.mGlControl.BackColor = System.Drawing.Color.Transparent;
            this.mGlControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mGlControl.Location = new System.Drawing.Point(0, 0);
            this.mGlControl.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.mGlControl.Name = "mGlControl";
            this.mGlControl.Size = new System.Drawing.Size(576, 581);
            this.mGlControl.TabIndex = 0;
            this.mGlControl.VSync = false;
            this.mGlControl.Load += new System.EventHandler(this.mGlControl_Load);
            this.mGlControl.SizeChanged += new System.EventHandler(this.mGlControl_SizeChanged);
            this.mGlControl.Paint += new System.Windows.Forms.PaintEventHandler(this.mGlControl_Paint);
            this.mGlControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.mGlControl_KeyDown);
            this.mGlControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mGlControl_KeyUp);
            this.mGlControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.mGlControl_MouseDown);
            this.mGlControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.mGlControl_MouseMove);
            this.mGlControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mGlControl_MouseUp);
            this.mGlControl.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.mGlControl_MouseWheel);
            this.mGlControl.Resize += new System.EventHandler(this.mGlControl_Resize);
            // 
            // SettingsExpandBtn
            // 
            this.SettingsExpandBtn.Location = new System.Drawing.Point(3, 4);
            this.SettingsExpandBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SettingsExpandBtn.Name = "SettingsExpandBtn";
            this.SettingsExpandBtn.Size = new System.Drawing.Size(194, 32);
            this.SettingsExpandBtn.TabIndex = 1;
            this.SettingsExpandBtn.Text = "Expand / Collapse Setting";
            this.SettingsExpandBtn.UseVisualStyleBackColor = true;
            this.SettingsExpandBtn.Click += new System.EventHandler(this.SettingsExpandBtn_Click);
            // 
            // RotationGbp
            // 
            this.RotationGbp.BackColor = System.Drawing.Color.Black;
            this.RotationGbp.Controls.Add(this.tableLayoutPanel5);
            this.RotationGbp.Controls.Add(this.RotateAmplitudeScb);
            this.RotationGbp.Controls.Add(this.RotateSpeedScb);
            this.RotationGbp.Controls.Add(this.AmpLbl);
            this.RotationGbp.Controls.Add(this.SpdLbl);
            this.RotationGbp.Dock = System.Windows.Forms.DockStyle.Top;
            this.RotationGbp.ForeColor = System.Drawing.Color.White;
            this.RotationGbp.Location = new System.Drawing.Point(3, 45);
            this.RotationGbp.Name = "RotationGbp";
            this.RotationGbp.Size = new System.Drawing.Size(180, 102);
            this.RotationGbp.TabIndex = 17;
            this.RotationGbp.TabStop = false;
            this.RotationGbp.Text = "Rotation";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 3;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel5.Controls.Add(this.RotationSwingRbt, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.RotationZRbt, 2, 0);
            this.tableLayoutPanel5.Controls.Add(this.RotationOffRbt, 0, 0);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 22);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 1;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(174, 24);
            this.tableLayoutPanel5.TabIndex = 5;
            // 
            // RotationSwingRbt
            // 
            this.RotationSwingRbt.AutoSize = true;
            this.RotationSwingRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RotationSwingRbt.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RotationSwingRbt.Location = new System.Drawing.Point(61, 0);
            this.RotationSwingRbt.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.RotationSwingRbt.Name = "RotationSwingRbt";
            this.RotationSwingRbt.Size = new System.Drawing.Size(55, 24);
            this.RotationSwingRbt.TabIndex = 3;
            this.RotationSwingRbt.Text = "Sw";
            this.RotationSwingRbt.UseVisualStyleBackColor = true;
            this.RotationSwingRbt.CheckedChanged += new System.EventHandler(this.RotationRbt_CheckedChanged);
            // 
            // RotationZRbt
            // 
            this.RotationZRbt.AutoSize = true;
            this.RotationZRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RotationZRbt.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RotationZRbt.Location = new System.Drawing.Point(119, 0);
            this.RotationZRbt.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.RotationZRbt.Name = "RotationZRbt";
            this.RotationZRbt.Size = new System.Drawing.Size(55, 24);
            this.RotationZRbt.TabIndex = 1;
            this.RotationZRbt.Text = "Z";
            this.RotationZRbt.UseVisualStyleBackColor = true;
            this.RotationZRbt.CheckedChanged += new System.EventHandler(this.RotationRbt_CheckedChanged);
            // 
            // RotationOffRbt
            // 
            this.RotationOffRbt.AutoSize = true;
            this.RotationOffRbt.Checked = true;
            this.RotationOffRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RotationOffRbt.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RotationOffRbt.Location = new System.Drawing.Point(3, 0);
            this.RotationOffRbt.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.RotationOffRbt.Name = "RotationOffRbt";
            this.RotationOffRbt.Size = new System.Drawing.Size(55, 24);
            this.RotationOffRbt.TabIndex = 2;
            this.RotationOffRbt.TabStop = true;
            this.RotationOffRbt.Text = "Off";
            this.RotationOffRbt.UseVisualStyleBackColor = true;
            this.RotationOffRbt.CheckedChanged += new System.EventHandler(this.RotationRbt_CheckedChanged);
            // 
            // RotateAmplitudeScb
            // 
            this.RotateAmplitudeScb.LargeChange = 1;
            this.RotateAmplitudeScb.Location = new System.Drawing.Point(48, 79);
            this.RotateAmplitudeScb.Maximum = 5;
            this.RotateAmplitudeScb.Minimum = 1;
            this.RotateAmplitudeScb.Name = "RotateAmplitudeScb";
            this.RotateAmplitudeScb.Size = new System.Drawing.Size(120, 15);
            this.RotateAmplitudeScb.TabIndex = 4;
            this.RotateAmplitudeScb.Value = 3;
            // 
            // RotateSpeedScb
            // 
            this.RotateSpeedScb.LargeChange = 1;
            this.RotateSpeedScb.Location = new System.Drawing.Point(48, 51);
            this.RotateSpeedScb.Maximum = 5;
            this.RotateSpeedScb.Minimum = 1;
            this.RotateSpeedScb.Name = "RotateSpeedScb";
            this.RotateSpeedScb.Size = new System.Drawing.Size(120, 15);
            this.RotateSpeedScb.TabIndex = 3;
            this.RotateSpeedScb.Value = 2;
            // 
            // AmpLbl
            // 
            this.AmpLbl.AutoSize = true;
            this.AmpLbl.Location = new System.Drawing.Point(4, 77);
            this.AmpLbl.Name = "AmpLbl";
            this.AmpLbl.Size = new System.Drawing.Size(35, 17);
            this.AmpLbl.TabIndex = 2;
            this.AmpLbl.Text = "Amp";
            // 
            // SpdLbl
            // 
            this.SpdLbl.AutoSize = true;
            this.SpdLbl.Location = new System.Drawing.Point(6, 51);
            this.SpdLbl.Name = "SpdLbl";
            this.SpdLbl.Size = new System.Drawing.Size(31, 17);
            this.SpdLbl.TabIndex = 1;
            this.SpdLbl.Text = "Spd";
            // 
            // PolygonGb
            // 
            this.PolygonGb.Controls.Add(this.tableLayoutPanel3);
            this.PolygonGb.Dock = System.Windows.Forms.DockStyle.Top;
            this.PolygonGb.ForeColor = System.Drawing.Color.White;
            this.PolygonGb.Location = new System.Drawing.Point(3, 85);
            this.PolygonGb.Name = "PolygonGb";
            this.PolygonGb.Size = new System.Drawing.Size(180, 48);
            this.PolygonGb.TabIndex = 16;
            this.PolygonGb.TabStop = false;
            this.PolygonGb.Text = "Polygon";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 3;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel3.Controls.Add(this.PolygonFillRbt, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.PolygonPointRbt, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.PolygonLineRbt, 1, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(174, 29);
            this.tableLayoutPanel3.TabIndex = 5;
            // 
            // PolygonFillRbt
            // 
            this.PolygonFillRbt.AutoSize = true;
            this.PolygonFillRbt.Checked = true;
            this.PolygonFillRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PolygonFillRbt.Font = new System.Drawing.Font("微软雅黑", 8F);
            this.PolygonFillRbt.ForeColor = System.Drawing.Color.White;
            this.PolygonFillRbt.Location = new System.Drawing.Point(119, 4);
            this.PolygonFillRbt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PolygonFillRbt.Name = "PolygonFillRbt";
            this.PolygonFillRbt.Size = new System.Drawing.Size(52, 21);
            this.PolygonFillRbt.TabIndex = 3;
            this.PolygonFillRbt.TabStop = true;
            this.PolygonFillRbt.Text = "Fill";
            this.PolygonFillRbt.UseVisualStyleBackColor = true;
            this.PolygonFillRbt.CheckedChanged += new System.EventHandler(this.PolygonFillRbt_CheckedChanged);
            // 
            // PolygonPointRbt
            // 
            this.PolygonPointRbt.AutoSize = true;
            this.PolygonPointRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PolygonPointRbt.Font = new System.Drawing.Font("微软雅黑", 8F);
            this.PolygonPointRbt.ForeColor = System.Drawing.Color.White;
            this.PolygonPointRbt.Location = new System.Drawing.Point(3, 4);
            this.PolygonPointRbt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PolygonPointRbt.Name = "PolygonPointRbt";
            this.PolygonPointRbt.Size = new System.Drawing.Size(52, 21);
            this.PolygonPointRbt.TabIndex = 1;
            this.PolygonPointRbt.Text = "Pnt.";
            this.PolygonPointRbt.UseVisualStyleBackColor = true;
            this.PolygonPointRbt.CheckedChanged += new System.EventHandler(this.PolygonPointRbt_CheckedChanged);
            // 
            // PolygonLineRbt
            // 
            this.PolygonLineRbt.AutoSize = true;
            this.PolygonLineRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PolygonLineRbt.Font = new System.Drawing.Font("微软雅黑", 8F);
            this.PolygonLineRbt.ForeColor = System.Drawing.Color.White;
            this.PolygonLineRbt.Location = new System.Drawing.Point(61, 4);
            this.PolygonLineRbt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PolygonLineRbt.Name = "PolygonLineRbt";
            this.PolygonLineRbt.Size = new System.Drawing.Size(52, 21);
            this.PolygonLineRbt.TabIndex = 2;
            this.PolygonLineRbt.Text = "Line";
            this.PolygonLineRbt.UseVisualStyleBackColor = true;
            this.PolygonLineRbt.CheckedChanged += new System.EventHandler(this.PolygonLineRbt_CheckedChanged);
            // 
            // TextureModeGb
            // 
            this.TextureModeGb.Controls.Add(this.tableLayoutPanel1);
            this.TextureModeGb.Dock = System.Windows.Forms.DockStyle.Top;
            this.TextureModeGb.ForeColor = System.Drawing.Color.White;
            this.TextureModeGb.Location = new System.Drawing.Point(3, 3);
            this.TextureModeGb.Name = "TextureModeGb";
            this.TextureModeGb.Size = new System.Drawing.Size(180, 82);
            this.TextureModeGb.TabIndex = 15;
            this.TextureModeGb.TabStop = false;
            this.TextureModeGb.Text = "Texture Mode";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.Controls.Add(this.TextureImageChannelCbx, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.TextureMixedRbt, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextureGrayRbt, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextureColorDepthRbt, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ChannelLbl, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 13);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(174, 55);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // TextureImageChannelCbx
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.TextureImageChannelCbx, 2);
            this.TextureImageChannelCbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextureImageChannelCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TextureImageChannelCbx.FormattingEnabled = true;
            this.TextureImageChannelCbx.Location = new System.Drawing.Point(60, 32);
            this.TextureImageChannelCbx.Name = "TextureImageChannelCbx";
            this.TextureImageChannelCbx.Size = new System.Drawing.Size(111, 25);
            this.TextureImageChannelCbx.TabIndex = 0;
            this.TextureImageChannelCbx.SelectedIndexChanged += new System.EventHandler(this.TextureImageChannelCbx_SelectedIndexChanged);
            // 
            // TextureMixedRbt
            // 
            this.TextureMixedRbt.AutoSize = true;
            this.TextureMixedRbt.Checked = true;
            this.TextureMixedRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextureMixedRbt.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TextureMixedRbt.Location = new System.Drawing.Point(60, 4);
            this.TextureMixedRbt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TextureMixedRbt.Name = "TextureMixedRbt";
            this.TextureMixedRbt.Size = new System.Drawing.Size(52, 21);
            this.TextureMixedRbt.TabIndex = 3;
            this.TextureMixedRbt.TabStop = true;
            this.TextureMixedRbt.Text = "Mix";
            this.TextureMixedRbt.UseVisualStyleBackColor = true;
            this.TextureMixedRbt.CheckedChanged += new System.EventHandler(this.TextureMixedRbt_CheckedChanged);
            // 
            // TextureGrayRbt
            // 
            this.TextureGrayRbt.AutoSize = true;
            this.TextureGrayRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextureGrayRbt.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TextureGrayRbt.Location = new System.Drawing.Point(118, 4);
            this.TextureGrayRbt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TextureGrayRbt.Name = "TextureGrayRbt";
            this.TextureGrayRbt.Size = new System.Drawing.Size(53, 21);
            this.TextureGrayRbt.TabIndex = 1;
            this.TextureGrayRbt.Text = "Gray";
            this.TextureGrayRbt.UseVisualStyleBackColor = true;
            this.TextureGrayRbt.CheckedChanged += new System.EventHandler(this.TextureGrayRbt_CheckedChanged);
            // 
            // TextureColorDepthRbt
            // 
            this.TextureColorDepthRbt.AutoSize = true;
            this.TextureColorDepthRbt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TextureColorDepthRbt.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TextureColorDepthRbt.Location = new System.Drawing.Point(3, 4);
            this.TextureColorDepthRbt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.TextureColorDepthRbt.Name = "TextureColorDepthRbt";
            this.TextureColorDepthRbt.Size = new System.Drawing.Size(51, 21);
            this.TextureColorDepthRbt.TabIndex = 2;
            this.TextureColorDepthRbt.Text = "Ht.";
            this.TextureColorDepthRbt.UseVisualStyleBackColor = true;
            this.TextureColorDepthRbt.CheckedChanged += new System.EventHandler(this.TextureColorDepthRbt_CheckedChanged);
            // 
            // ChannelLbl
            // 
            this.ChannelLbl.AutoSize = true;
            this.ChannelLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ChannelLbl.Location = new System.Drawing.Point(3, 29);
            this.ChannelLbl.Name = "ChannelLbl";
            this.ChannelLbl.Size = new System.Drawing.Size(51, 26);
            this.ChannelLbl.TabIndex = 4;
            this.ChannelLbl.Text = "Chan.";
            this.ChannelLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // UseNormCkb
            // 
            this.UseNormCkb.AutoSize = true;
            this.UseNormCkb.Checked = true;
            this.UseNormCkb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.UseNormCkb.Dock = System.Windows.Forms.DockStyle.Top;
            this.UseNormCkb.ForeColor = System.Drawing.Color.White;
            this.UseNormCkb.Location = new System.Drawing.Point(3, 133);
            this.UseNormCkb.Name = "UseNormCkb";
            this.UseNormCkb.Size = new System.Drawing.Size(180, 21);
            this.UseNormCkb.TabIndex = 14;
            this.UseNormCkb.Text = "Use Norm Vect.";
            this.UseNormCkb.UseVisualStyleBackColor = true;
            this.UseNormCkb.CheckedChanged += new System.EventHandler(this.UseNormCkb_CheckedChanged);
            // 
            // SetRangeBtn
            // 
            this.SetRangeBtn.BackColor = System.Drawing.SystemColors.Control;
            this.SetRangeBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SetRangeBtn.Location = new System.Drawing.Point(109, 20);
            this.SetRangeBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SetRangeBtn.Name = "SetRangeBtn";
            this.SetRangeBtn.Size = new System.Drawing.Size(66, 51);
            this.SetRangeBtn.TabIndex = 3;
            this.SetRangeBtn.Text = "Apply";
            this.SetRangeBtn.UseVisualStyleBackColor = false;
            this.SetRangeBtn.Click += new System.EventHandler(this.SetRangeBtn_Click);
            // 
            // MaxLbl
            // 
            this.MaxLbl.AutoSize = true;
            this.MaxLbl.Location = new System.Drawing.Point(8, 52);
            this.MaxLbl.Name = "MaxLbl";
            this.MaxLbl.Size = new System.Drawing.Size(36, 17);
            this.MaxLbl.TabIndex = 8;
            this.MaxLbl.Text = "Max:";
            // 
            // RangeMaxTbx
            // 
            this.RangeMaxTbx.Location = new System.Drawing.Point(43, 48);
            this.RangeMaxTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.RangeMaxTbx.Name = "RangeMaxTbx";
            this.RangeMaxTbx.Size = new System.Drawing.Size(60, 23);
            this.RangeMaxTbx.TabIndex = 7;
            // 
            // MinLbl
            // 
            this.MinLbl.AutoSize = true;
            this.MinLbl.Location = new System.Drawing.Point(8, 24);
            this.MinLbl.Name = "MinLbl";
            this.MinLbl.Size = new System.Drawing.Size(33, 17);
            this.MinLbl.TabIndex = 6;
            this.MinLbl.Text = "Min:";
            // 
            // RangeMinTbx
            // 
            this.RangeMinTbx.Location = new System.Drawing.Point(43, 20);
            this.RangeMinTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.RangeMinTbx.Name = "RangeMinTbx";
            this.RangeMinTbx.Size = new System.Drawing.Size(60, 23);
            this.RangeMinTbx.TabIndex = 5;
            // 
            // RotateTmr
            // 
            this.RotateTmr.Interval = 50;
            this.RotateTmr.Tick += new System.EventHandler(this.RotateTmr_Tick);
            // 
            // Display3DSettingsTbc
            // 
            this.Display3DSettingsTbc.Controls.Add(this.tabPage1);
            this.Display3DSettingsTbc.Controls.Add(this.tabPage2);
            this.Display3DSettingsTbc.Controls.Add(this.tabPage3);
            this.Display3DSettingsTbc.Location = new System.Drawing.Point(3, 37);
            this.Display3DSettingsTbc.Name = "Display3DSettingsTbc";
            this.Display3DSettingsTbc.SelectedIndex = 0;
            this.Display3DSettingsTbc.Size = new System.Drawing.Size(194, 314);
            this.Display3DSettingsTbc.TabIndex = 3;
            this.Display3DSettingsTbc.Visible = false;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Black;
            this.tabPage1.Controls.Add(this.ColorsGb);
            this.tabPage1.Controls.Add(this.ColorDepthRangeGb);
            this.tabPage1.Location = new System.Drawing.Point(4, 26);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(186, 284);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Color";
            // 
            // ColorsGb
            // 
            this.ColorsGb.Controls.Add(this.tableLayoutPanel2);
            this.ColorsGb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorsGb.ForeColor = System.Drawing.Color.White;
            this.ColorsGb.Location = new System.Drawing.Point(3, 82);
            this.ColorsGb.Name = "ColorsGb";
            this.ColorsGb.Size = new System.Drawing.Size(180, 199);
            this.ColorsGb.TabIndex = 4;
            this.ColorsGb.TabStop = false;
            this.ColorsGb.Text = "Colors";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50.00001F));
            this.tableLayoutPanel2.Controls.Add(this.Stop5Lbl, 0, 7);
            this.tableLayoutPanel2.Controls.Add(this.ColorStop5Lbl, 1, 7);
            this.tableLayoutPanel2.Controls.Add(this.ColorTooHighLbl, 1, 8);
            this.tableLayoutPanel2.Controls.Add(this.ColorStop4Lbl, 1, 6);
            this.tableLayoutPanel2.Controls.Add(this.ColorStop3Lbl, 1, 5);
            this.tableLayoutPanel2.Controls.Add(this.ColorStop2Lbl, 1, 4);
            this.tableLayoutPanel2.Controls.Add(this.TooHighLbl, 0, 8);
            this.tableLayoutPanel2.Controls.Add(this.Stop4Lbl, 0, 6);
            this.tableLayoutPanel2.Controls.Add(this.Stop3Lbl, 0, 5);
            this.tableLayoutPanel2.Controls.Add(this.Stop2Lbl, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this.ColorStop1Lbl, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.Stop1Lbl, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.ColorStop0Lbl, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.ColorTooLowLbl, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.TooLowLbl, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.ColorBackgroundLbl, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.BackgroundLbl, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.Stop0Lbl, 0, 2);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 19);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 9;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 11.11111F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(174, 177);
            this.tableLayoutPanel2.TabIndex = 4;
            // 
            // Stop5Lbl
            // 
            this.Stop5Lbl.AutoSize = true;
            this.Stop5Lbl.Location = new System.Drawing.Point(3, 133);
            this.Stop5Lbl.Name = "Stop5Lbl";
            this.Stop5Lbl.Size = new System.Drawing.Size(50, 19);
            this.Stop5Lbl.TabIndex = 28;
            this.Stop5Lbl.Text = "Stop 5 (max)";
            // 
            // ColorStop5Lbl
            // 
            this.ColorStop5Lbl.AutoSize = true;
            this.ColorStop5Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorStop5Lbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorStop5Lbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorStop5Lbl.Location = new System.Drawing.Point(89, 133);
            this.ColorStop5Lbl.Name = "ColorStop5Lbl";
            this.ColorStop5Lbl.Size = new System.Drawing.Size(82, 19);
            this.ColorStop5Lbl.TabIndex = 27;
            this.ColorStop5Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ColorStop5Lbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // ColorTooHighLbl
            // 
            this.ColorTooHighLbl.AutoSize = true;
            this.ColorTooHighLbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorTooHighLbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorTooHighLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorTooHighLbl.Location = new System.Drawing.Point(89, 152);
            this.ColorTooHighLbl.Name = "ColorTooHighLbl";
            this.ColorTooHighLbl.Size = new System.Drawing.Size(82, 25);
            this.ColorTooHighLbl.TabIndex = 26;
            this.ColorTooHighLbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // ColorStop4Lbl
            // 
            this.ColorStop4Lbl.AutoSize = true;
            this.ColorStop4Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorStop4Lbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorStop4Lbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorStop4Lbl.Location = new System.Drawing.Point(89, 114);
            this.ColorStop4Lbl.Name = "ColorStop4Lbl";
            this.ColorStop4Lbl.Size = new System.Drawing.Size(82, 19);
            this.ColorStop4Lbl.TabIndex = 25;
            this.ColorStop4Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ColorStop4Lbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // ColorStop3Lbl
            // 
            this.ColorStop3Lbl.AutoSize = true;
            this.ColorStop3Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorStop3Lbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorStop3Lbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorStop3Lbl.Location = new System.Drawing.Point(89, 95);
            this.ColorStop3Lbl.Name = "ColorStop3Lbl";
            this.ColorStop3Lbl.Size = new System.Drawing.Size(82, 19);
            this.ColorStop3Lbl.TabIndex = 24;
            this.ColorStop3Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ColorStop3Lbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // ColorStop2Lbl
            // 
            this.ColorStop2Lbl.AutoSize = true;
            this.ColorStop2Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorStop2Lbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorStop2Lbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorStop2Lbl.Location = new System.Drawing.Point(89, 76);
            this.ColorStop2Lbl.Name = "ColorStop2Lbl";
            this.ColorStop2Lbl.Size = new System.Drawing.Size(82, 19);
            this.ColorStop2Lbl.TabIndex = 23;
            this.ColorStop2Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ColorStop2Lbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // TooHighLbl
            // 
            this.TooHighLbl.AutoSize = true;
            this.TooHighLbl.Location = new System.Drawing.Point(3, 152);
            this.TooHighLbl.Name = "TooHighLbl";
            this.TooHighLbl.Size = new System.Drawing.Size(62, 17);
            this.TooHighLbl.TabIndex = 22;
            this.TooHighLbl.Text = "Too High";
            // 
            // Stop4Lbl
            // 
            this.Stop4Lbl.AutoSize = true;
            this.Stop4Lbl.Location = new System.Drawing.Point(3, 114);
            this.Stop4Lbl.Name = "Stop4Lbl";
            this.Stop4Lbl.Size = new System.Drawing.Size(46, 17);
            this.Stop4Lbl.TabIndex = 21;
            this.Stop4Lbl.Text = "Stop 4";
            // 
            // Stop3Lbl
            // 
            this.Stop3Lbl.AutoSize = true;
            this.Stop3Lbl.Location = new System.Drawing.Point(3, 95);
            this.Stop3Lbl.Name = "Stop3Lbl";
            this.Stop3Lbl.Size = new System.Drawing.Size(46, 17);
            this.Stop3Lbl.TabIndex = 20;
            this.Stop3Lbl.Text = "Stop 3";
            // 
            // Stop2Lbl
            // 
            this.Stop2Lbl.AutoSize = true;
            this.Stop2Lbl.Location = new System.Drawing.Point(3, 76);
            this.Stop2Lbl.Name = "Stop2Lbl";
            this.Stop2Lbl.Size = new System.Drawing.Size(46, 17);
            this.Stop2Lbl.TabIndex = 19;
            this.Stop2Lbl.Text = "Stop 2";
            // 
            // ColorStop1Lbl
            // 
            this.ColorStop1Lbl.AutoSize = true;
            this.ColorStop1Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorStop1Lbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorStop1Lbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorStop1Lbl.Location = new System.Drawing.Point(89, 57);
            this.ColorStop1Lbl.Name = "ColorStop1Lbl";
            this.ColorStop1Lbl.Size = new System.Drawing.Size(82, 19);
            this.ColorStop1Lbl.TabIndex = 18;
            this.ColorStop1Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ColorStop1Lbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // Stop1Lbl
            // 
            this.Stop1Lbl.AutoSize = true;
            this.Stop1Lbl.Location = new System.Drawing.Point(3, 57);
            this.Stop1Lbl.Name = "Stop1Lbl";
            this.Stop1Lbl.Size = new System.Drawing.Size(46, 17);
            this.Stop1Lbl.TabIndex = 17;
            this.Stop1Lbl.Text = "Stop 1";
            // 
            // ColorStop0Lbl
            // 
            this.ColorStop0Lbl.AutoSize = true;
            this.ColorStop0Lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorStop0Lbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorStop0Lbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorStop0Lbl.Location = new System.Drawing.Point(89, 38);
            this.ColorStop0Lbl.Name = "ColorStop0Lbl";
            this.ColorStop0Lbl.Size = new System.Drawing.Size(82, 19);
            this.ColorStop0Lbl.TabIndex = 16;
            this.ColorStop0Lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ColorStop0Lbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // ColorTooLowLbl
            // 
            this.ColorTooLowLbl.AutoSize = true;
            this.ColorTooLowLbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorTooLowLbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorTooLowLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorTooLowLbl.Location = new System.Drawing.Point(89, 19);
            this.ColorTooLowLbl.Name = "ColorTooLowLbl";
            this.ColorTooLowLbl.Size = new System.Drawing.Size(82, 19);
            this.ColorTooLowLbl.TabIndex = 14;
            this.ColorTooLowLbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // TooLowLbl
            // 
            this.TooLowLbl.AutoSize = true;
            this.TooLowLbl.Location = new System.Drawing.Point(3, 19);
            this.TooLowLbl.Name = "TooLowLbl";
            this.TooLowLbl.Size = new System.Drawing.Size(58, 17);
            this.TooLowLbl.TabIndex = 13;
            this.TooLowLbl.Text = "Too Low";
            // 
            // ColorBackgroundLbl
            // 
            this.ColorBackgroundLbl.AutoSize = true;
            this.ColorBackgroundLbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ColorBackgroundLbl.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ColorBackgroundLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ColorBackgroundLbl.Location = new System.Drawing.Point(89, 0);
            this.ColorBackgroundLbl.Name = "ColorBackgroundLbl";
            this.ColorBackgroundLbl.Size = new System.Drawing.Size(82, 19);
            this.ColorBackgroundLbl.TabIndex = 12;
            this.ColorBackgroundLbl.Click += new System.EventHandler(this.ColorLbl_Click);
            // 
            // BackgroundLbl
            // 
            this.BackgroundLbl.AutoSize = true;
            this.BackgroundLbl.Location = new System.Drawing.Point(3, 0);
            this.BackgroundLbl.Name = "BackgroundLbl";
            this.BackgroundLbl.Size = new System.Drawing.Size(79, 17);
            this.BackgroundLbl.TabIndex = 11;
            this.BackgroundLbl.Text = "Background";
            // 
            // Stop0Lbl
            // 
            this.Stop0Lbl.AutoSize = true;
            this.Stop0Lbl.Location = new System.Drawing.Point(3, 38);
            this.Stop0Lbl.Name = "Stop0Lbl";
            this.Stop0Lbl.Size = new System.Drawing.Size(79, 17);
            this.Stop0Lbl.TabIndex = 15;
            this.Stop0Lbl.Text = "Stop 0 (min)";
            // 
            // ColorDepthRangeGb
            // 
            this.ColorDepthRangeGb.Controls.Add(this.RangeMinTbx);
            this.ColorDepthRangeGb.Controls.Add(this.MinLbl);
            this.ColorDepthRangeGb.Controls.Add(this.RangeMaxTbx);
            this.ColorDepthRangeGb.Controls.Add(this.SetRangeBtn);
            this.ColorDepthRangeGb.Controls.Add(this.MaxLbl);
            this.ColorDepthRangeGb.Dock = System.Windows.Forms.DockStyle.Top;
            this.ColorDepthRangeGb.ForeColor = System.Drawing.Color.White;
            this.ColorDepthRangeGb.Location = new System.Drawing.Point(3, 3);
            this.ColorDepthRangeGb.Name = "ColorDepthRangeGb";
            this.ColorDepthRangeGb.Size = new System.Drawing.Size(180, 79);
            this.ColorDepthRangeGb.TabIndex = 16;
            this.ColorDepthRangeGb.TabStop = false;
            this.ColorDepthRangeGb.Text = "Color Depth Range";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.Black;
            this.tabPage2.Controls.Add(this.ResolutionGbp);
            this.tabPage2.Controls.Add(this.panel1);
            this.tabPage2.Controls.Add(this.EnableDisplayFilterCkb);
            this.tabPage2.Controls.Add(this.TransparentBGCkb);
            this.tabPage2.Controls.Add(this.SpecularReflectionCkb);
            this.tabPage2.Controls.Add(this.UseNormCkb);
            this.tabPage2.Controls.Add(this.PolygonGb);
            this.tabPage2.Controls.Add(this.TextureModeGb);
            this.tabPage2.Location = new System.Drawing.Point(4, 26);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(186, 284);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Render";
            // 
            // ResolutionGbp
            // 
            this.ResolutionGbp.Controls.Add(this.tableLayoutPanel6);
            this.ResolutionGbp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResolutionGbp.ForeColor = System.Drawing.Color.White;
            this.ResolutionGbp.Location = new System.Drawing.Point(3, 239);
            this.ResolutionGbp.Name = "ResolutionGbp";
            this.ResolutionGbp.Size = new System.Drawing.Size(180, 42);
            this.ResolutionGbp.TabIndex = 23;
            this.ResolutionGbp.TabStop = false;
            this.ResolutionGbp.Text = "Resolution";
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 3;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.Controls.Add(this.ResolutionHeightTbx, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.ResolutionWidthTbx, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.ResolutionSetBtn, 2, 0);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(3, 19);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(174, 32);
            this.tableLayoutPanel6.TabIndex = 5;
            // 
            // ResolutionHeightTbx
            // 
            this.ResolutionHeightTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResolutionHeightTbx.Location = new System.Drawing.Point(61, 4);
            this.ResolutionHeightTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ResolutionHeightTbx.Name = "ResolutionHeightTbx";
            this.ResolutionHeightTbx.Size = new System.Drawing.Size(52, 23);
            this.ResolutionHeightTbx.TabIndex = 24;
            // 
            // ResolutionWidthTbx
            // 
            this.ResolutionWidthTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResolutionWidthTbx.Location = new System.Drawing.Point(3, 4);
            this.ResolutionWidthTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ResolutionWidthTbx.Name = "ResolutionWidthTbx";
            this.ResolutionWidthTbx.Size = new System.Drawing.Size(52, 23);
            this.ResolutionWidthTbx.TabIndex = 23;
            // 
            // ResolutionSetBtn
            // 
            this.ResolutionSetBtn.BackColor = System.Drawing.SystemColors.Control;
            this.ResolutionSetBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResolutionSetBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ResolutionSetBtn.Location = new System.Drawing.Point(119, 4);
            this.ResolutionSetBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ResolutionSetBtn.Name = "ResolutionSetBtn";
            this.ResolutionSetBtn.Size = new System.Drawing.Size(52, 24);
            this.ResolutionSetBtn.TabIndex = 22;
            this.ResolutionSetBtn.Text = "Set";
            this.ResolutionSetBtn.UseVisualStyleBackColor = false;
            this.ResolutionSetBtn.Click += new System.EventHandler(this.ResolutionSetBtn_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.PLSizeLbl);
            this.panel1.Controls.Add(this.PointLineSizeTbx);
            this.panel1.Controls.Add(this.SetSizeBtn);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 217);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(180, 22);
            this.panel1.TabIndex = 4;
            // 
            // PLSizeLbl
            // 
            this.PLSizeLbl.AutoSize = true;
            this.PLSizeLbl.ForeColor = System.Drawing.Color.White;
            this.PLSizeLbl.Location = new System.Drawing.Point(3, 0);
            this.PLSizeLbl.Name = "PLSizeLbl";
            this.PLSizeLbl.Size = new System.Drawing.Size(56, 17);
            this.PLSizeLbl.TabIndex = 5;
            this.PLSizeLbl.Text = "P/L Size:";
            // 
            // PointLineSizeTbx
            // 
            this.PointLineSizeTbx.Location = new System.Drawing.Point(65, -3);
            this.PointLineSizeTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PointLineSizeTbx.Name = "PointLineSizeTbx";
            this.PointLineSizeTbx.Size = new System.Drawing.Size(47, 23);
            this.PointLineSizeTbx.TabIndex = 19;
            // 
            // SetSizeBtn
            // 
            this.SetSizeBtn.BackColor = System.Drawing.SystemColors.Control;
            this.SetSizeBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SetSizeBtn.Location = new System.Drawing.Point(122, -3);
            this.SetSizeBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SetSizeBtn.Name = "SetSizeBtn";
            this.SetSizeBtn.Size = new System.Drawing.Size(53, 23);
            this.SetSizeBtn.TabIndex = 21;
            this.SetSizeBtn.Text = "Set";
            this.SetSizeBtn.UseVisualStyleBackColor = false;
            this.SetSizeBtn.Click += new System.EventHandler(this.SetSizeBtn_Click);
            // 
            // EnableDisplayFilterCkb
            // 
            this.EnableDisplayFilterCkb.AutoSize = true;
            this.EnableDisplayFilterCkb.Checked = true;
            this.EnableDisplayFilterCkb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.EnableDisplayFilterCkb.Dock = System.Windows.Forms.DockStyle.Top;
            this.EnableDisplayFilterCkb.ForeColor = System.Drawing.Color.White;
            this.EnableDisplayFilterCkb.Location = new System.Drawing.Point(3, 196);
            this.EnableDisplayFilterCkb.Name = "EnableDisplayFilterCkb";
            this.EnableDisplayFilterCkb.Size = new System.Drawing.Size(180, 21);
            this.EnableDisplayFilterCkb.TabIndex = 24;
            this.EnableDisplayFilterCkb.Text = "Enable Display Filter";
            this.EnableDisplayFilterCkb.UseVisualStyleBackColor = true;
            this.EnableDisplayFilterCkb.CheckedChanged += new System.EventHandler(this.EnableDisplayFilterCkb_CheckedChanged);
            // 
            // TransparentBGCkb
            // 
            this.TransparentBGCkb.AutoSize = true;
            this.TransparentBGCkb.Checked = true;
            this.TransparentBGCkb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.TransparentBGCkb.Dock = System.Windows.Forms.DockStyle.Top;
            this.TransparentBGCkb.ForeColor = System.Drawing.Color.White;
            this.TransparentBGCkb.Location = new System.Drawing.Point(3, 175);
            this.TransparentBGCkb.Name = "TransparentBGCkb";
            this.TransparentBGCkb.Size = new System.Drawing.Size(180, 21);
            this.TransparentBGCkb.TabIndex = 22;
            this.TransparentBGCkb.Text = "Transparent BG Snapshot";
            this.TransparentBGCkb.UseVisualStyleBackColor = true;
            this.TransparentBGCkb.CheckedChanged += new System.EventHandler(this.TransparentBGCkb_CheckedChanged);
            // 
            // SpecularReflectionCkb
            // 
            this.SpecularReflectionCkb.AutoSize = true;
            this.SpecularReflectionCkb.Checked = true;
            this.SpecularReflectionCkb.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SpecularReflectionCkb.Dock = System.Windows.Forms.DockStyle.Top;
            this.SpecularReflectionCkb.ForeColor = System.Drawing.Color.White;
            this.SpecularReflectionCkb.Location = new System.Drawing.Point(3, 154);
            this.SpecularReflectionCkb.Name = "SpecularReflectionCkb";
            this.SpecularReflectionCkb.Size = new System.Drawing.Size(180, 21);
            this.SpecularReflectionCkb.TabIndex = 17;
            this.SpecularReflectionCkb.Text = "Specular Reflection";
            this.SpecularReflectionCkb.UseVisualStyleBackColor = true;
            this.SpecularReflectionCkb.CheckedChanged += new System.EventHandler(this.SpecularReflectionCkb_CheckedChanged);
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.Black;
            this.tabPage3.Controls.Add(this.ViewAndPoseMatrixGb);
            this.tabPage3.Controls.Add(this.RotationGbp);
            this.tabPage3.Controls.Add(this.ViewGb);
            this.tabPage3.Location = new System.Drawing.Point(4, 26);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(186, 284);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "View";
            // 
            // ViewAndPoseMatrixGb
            // 
            this.ViewAndPoseMatrixGb.Controls.Add(this.tableLayoutPanel4);
            this.ViewAndPoseMatrixGb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ViewAndPoseMatrixGb.ForeColor = System.Drawing.Color.White;
            this.ViewAndPoseMatrixGb.Location = new System.Drawing.Point(3, 147);
            this.ViewAndPoseMatrixGb.Name = "ViewAndPoseMatrixGb";
            this.ViewAndPoseMatrixGb.Size = new System.Drawing.Size(180, 134);
            this.ViewAndPoseMatrixGb.TabIndex = 5;
            this.ViewAndPoseMatrixGb.TabStop = false;
            this.ViewAndPoseMatrixGb.Text = "View and Pose Matrix";
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 4;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18.77306F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.07565F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.07565F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 27.07565F));
            this.tableLayoutPanel4.Controls.Add(this.ORZTbx, 3, 2);
            this.tableLayoutPanel4.Controls.Add(this.ORYTbx, 2, 2);
            this.tableLayoutPanel4.Controls.Add(this.ERZTbx, 3, 1);
            this.tableLayoutPanel4.Controls.Add(this.ERYTbx, 2, 1);
            this.tableLayoutPanel4.Controls.Add(this.ZoomTbx, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this.YTransTbx, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.SetViewAndPoseBtn, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.ORXTbx, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.ERXTbx, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.label9, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.label17, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.label18, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.XTransTbx, 1, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 19);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 4;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.04762F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.04762F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.04762F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 23.80952F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(174, 112);
            this.tableLayoutPanel4.TabIndex = 5;
            // 
            // ORZTbx
            // 
            this.ORZTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ORZTbx.Location = new System.Drawing.Point(128, 54);
            this.ORZTbx.Margin = new System.Windows.Forms.Padding(2);
            this.ORZTbx.Name = "ORZTbx";
            this.ORZTbx.Size = new System.Drawing.Size(44, 23);
            this.ORZTbx.TabIndex = 29;
            // 
            // ORYTbx
            // 
            this.ORYTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ORYTbx.Location = new System.Drawing.Point(81, 54);
            this.ORYTbx.Margin = new System.Windows.Forms.Padding(2);
            this.ORYTbx.Name = "ORYTbx";
            this.ORYTbx.Size = new System.Drawing.Size(43, 23);
            this.ORYTbx.TabIndex = 28;
            // 
            // ERZTbx
            // 
            this.ERZTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ERZTbx.Location = new System.Drawing.Point(128, 28);
            this.ERZTbx.Margin = new System.Windows.Forms.Padding(2);
            this.ERZTbx.Name = "ERZTbx";
            this.ERZTbx.Size = new System.Drawing.Size(44, 23);
            this.ERZTbx.TabIndex = 27;
            // 
            // ERYTbx
            // 
            this.ERYTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ERYTbx.Location = new System.Drawing.Point(81, 28);
            this.ERYTbx.Margin = new System.Windows.Forms.Padding(2);
            this.ERYTbx.Name = "ERYTbx";
            this.ERYTbx.Size = new System.Drawing.Size(43, 23);
            this.ERYTbx.TabIndex = 26;
            // 
            // ZoomTbx
            // 
            this.ZoomTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZoomTbx.Location = new System.Drawing.Point(128, 2);
            this.ZoomTbx.Margin = new System.Windows.Forms.Padding(2);
            this.ZoomTbx.Name = "ZoomTbx";
            this.ZoomTbx.Size = new System.Drawing.Size(44, 23);
            this.ZoomTbx.TabIndex = 25;
            // 
            // YTransTbx
            // 
            this.YTransTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.YTransTbx.Location = new System.Drawing.Point(81, 2);
            this.YTransTbx.Margin = new System.Windows.Forms.Padding(2);
            this.YTransTbx.Name = "YTransTbx";
            this.YTransTbx.Size = new System.Drawing.Size(43, 23);
            this.YTransTbx.TabIndex = 20;
            // 
            // SetViewAndPoseBtn
            // 
            this.SetViewAndPoseBtn.BackColor = System.Drawing.SystemColors.Control;
            this.tableLayoutPanel4.SetColumnSpan(this.SetViewAndPoseBtn, 4);
            this.SetViewAndPoseBtn.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SetViewAndPoseBtn.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SetViewAndPoseBtn.Location = new System.Drawing.Point(3, 82);
            this.SetViewAndPoseBtn.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.SetViewAndPoseBtn.Name = "SetViewAndPoseBtn";
            this.SetViewAndPoseBtn.Size = new System.Drawing.Size(168, 26);
            this.SetViewAndPoseBtn.TabIndex = 24;
            this.SetViewAndPoseBtn.Text = "Set";
            this.SetViewAndPoseBtn.UseVisualStyleBackColor = false;
            this.SetViewAndPoseBtn.Click += new System.EventHandler(this.SetViewAndPoseBtn_Click);
            // 
            // ORXTbx
            // 
            this.ORXTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ORXTbx.Location = new System.Drawing.Point(34, 54);
            this.ORXTbx.Margin = new System.Windows.Forms.Padding(2);
            this.ORXTbx.Name = "ORXTbx";
            this.ORXTbx.Size = new System.Drawing.Size(43, 23);
            this.ORXTbx.TabIndex = 22;
            // 
            // ERXTbx
            // 
            this.ERXTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ERXTbx.Location = new System.Drawing.Point(34, 28);
            this.ERXTbx.Margin = new System.Windows.Forms.Padding(2);
            this.ERXTbx.Name = "ERXTbx";
            this.ERXTbx.Size = new System.Drawing.Size(43, 23);
            this.ERXTbx.TabIndex = 21;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label9.Font = new System.Drawing.Font("微软雅黑", 8F);
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(3, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(26, 26);
            this.label9.TabIndex = 6;
            this.label9.Text = "TZ";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label17.Font = new System.Drawing.Font("微软雅黑", 8F);
            this.label17.ForeColor = System.Drawing.Color.White;
            this.label17.Location = new System.Drawing.Point(3, 26);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(26, 26);
            this.label17.TabIndex = 6;
            this.label17.Text = "ER";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label18.Font = new System.Drawing.Font("微软雅黑", 8F);
            this.label18.ForeColor = System.Drawing.Color.White;
            this.label18.Location = new System.Drawing.Point(3, 52);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(26, 26);
            this.label18.TabIndex = 7;
            this.label18.Text = "OR";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // XTransTbx
            // 
            this.XTransTbx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.XTransTbx.Location = new System.Drawing.Point(34, 2);
            this.XTransTbx.Margin = new System.Windows.Forms.Padding(2);
            this.XTransTbx.Name = "XTransTbx";
            this.XTransTbx.Size = new System.Drawing.Size(43, 23);
            this.XTransTbx.TabIndex = 20;
            // 
            // ViewGb
            // 
            this.ViewGb.Controls.Add(this.RotateAnglePnl);
            this.ViewGb.Dock = System.Windows.Forms.DockStyle.Top;
            this.ViewGb.ForeColor = System.Drawing.Color.White;
            this.ViewGb.Location = new System.Drawing.Point(3, 3);
            this.ViewGb.Name = "ViewGb";
            this.ViewGb.Size = new System.Drawing.Size(180, 42);
            this.ViewGb.TabIndex = 18;
            this.ViewGb.TabStop = false;
            this.ViewGb.Text = "View";
            // 
            // RotateAnglePnl
            // 
            this.RotateAnglePnl.ColumnCount = 3;
            this.RotateAnglePnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.RotateAnglePnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.RotateAnglePnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.RotateAnglePnl.Controls.Add(this.RotateAngle1Rtb, 1, 0);
            this.RotateAnglePnl.Controls.Add(this.RotateAngle2Rtb, 2, 0);
            this.RotateAnglePnl.Controls.Add(this.RotateAngle0Rtb, 0, 0);
            this.RotateAnglePnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RotateAnglePnl.Location = new System.Drawing.Point(3, 19);
            this.RotateAnglePnl.Name = "RotateAnglePnl";
            this.RotateAnglePnl.RowCount = 1;
            this.RotateAnglePnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.RotateAnglePnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.RotateAnglePnl.Size = new System.Drawing.Size(174, 20);
            this.RotateAnglePnl.TabIndex = 7;
            // 
            // RotateAngle1Rtb
            // 
            this.RotateAngle1Rtb.AutoSize = true;
            this.RotateAngle1Rtb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RotateAngle1Rtb.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RotateAngle1Rtb.Location = new System.Drawing.Point(61, 0);
            this.RotateAngle1Rtb.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.RotateAngle1Rtb.Name = "RotateAngle1Rtb";
            this.RotateAngle1Rtb.Size = new System.Drawing.Size(55, 20);
            this.RotateAngle1Rtb.TabIndex = 3;
            this.RotateAngle1Rtb.Text = "45°";
            this.RotateAngle1Rtb.UseVisualStyleBackColor = true;
            this.RotateAngle1Rtb.CheckedChanged += new System.EventHandler(this.RotateAngle_CheckedChanged);
            // 
            // RotateAngle2Rtb
            // 
            this.RotateAngle2Rtb.AutoSize = true;
            this.RotateAngle2Rtb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RotateAngle2Rtb.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RotateAngle2Rtb.Location = new System.Drawing.Point(119, 0);
            this.RotateAngle2Rtb.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.RotateAngle2Rtb.Name = "RotateAngle2Rtb";
            this.RotateAngle2Rtb.Size = new System.Drawing.Size(55, 20);
            this.RotateAngle2Rtb.TabIndex = 1;
            this.RotateAngle2Rtb.Text = "-45°";
            this.RotateAngle2Rtb.UseVisualStyleBackColor = true;
            this.RotateAngle2Rtb.CheckedChanged += new System.EventHandler(this.RotateAngle_CheckedChanged);
            // 
            // RotateAngle0Rtb
            // 
            this.RotateAngle0Rtb.AutoSize = true;
            this.RotateAngle0Rtb.Checked = true;
            this.RotateAngle0Rtb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RotateAngle0Rtb.Font = new System.Drawing.Font("微软雅黑", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RotateAngle0Rtb.Location = new System.Drawing.Point(3, 0);
            this.RotateAngle0Rtb.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.RotateAngle0Rtb.Name = "RotateAngle0Rtb";
            this.RotateAngle0Rtb.Size = new System.Drawing.Size(55, 20);
            this.RotateAngle0Rtb.TabIndex = 2;
            this.RotateAngle0Rtb.TabStop = true;
            this.RotateAngle0Rtb.Text = "0°";
            this.RotateAngle0Rtb.UseVisualStyleBackColor = true;
            this.RotateAngle0Rtb.CheckedChanged += new System.EventHandler(this.RotateAngle_CheckedChanged);
            // 
            // MPDisplayer3D
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Display3DSettingsTbc);
            this.Controls.Add(this.SettingsExpandBtn);
            this.Controls.Add(this.mGlControl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MPDisplayer3D";
            this.Size = new System.Drawing.Size(576, 581);
            this.RotationGbp.ResumeLayout(false);
            this.RotationGbp.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.PolygonGb.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.TextureModeGb.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.Display3DSettingsTbc.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.ColorsGb.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ColorDepthRangeGb.ResumeLayout(false);
            this.ColorDepthRangeGb.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResolutionGbp.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabPage3.ResumeLayout(false);
            this.ViewAndPoseMatrixGb.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.ViewGb.ResumeLayout(false);
            this.RotateAnglePnl.ResumeLayout(false);
            this.RotateAnglePnl.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}

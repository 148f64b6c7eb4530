namespace EvveLin
{
    partial class MPDisplayModule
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
            this.BottomPnl = new System.Windows.Forms.Panel();
            this.DataFrameInfoPnl = new System.Windows.Forms.Panel();
            this.DataFrameInfoGpb = new System.Windows.Forms.GroupBox();
            this.DataFrameInfoBottomPnl = new System.Windows.Forms.Panel();
            this.FrameCycleTimeLbl = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.FrameRateLbl = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.DataFrameInfoTopPnl = new System.Windows.Forms.Panel();
            this.ResolutionLbl = new System.Windows.Forms.Label();
            this.FormatLbl = new System.Windows.Forms.Label();
            this.DataFrameInfoFormatLbl = new System.Windows.Forms.Label();
            this.DataFrameInfoResolutionLbl = new System.Windows.Forms.Label();
            this.DataFrameInfoTSNLbl = new System.Windows.Forms.Label();
            this.TSNLbl = new System.Windows.Forms.Label();
            this.PixelInfoPnl = new System.Windows.Forms.Panel();
            this.PixelInfoGbp = new System.Windows.Forms.GroupBox();
            this.PixelInfoHDRLbl = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.PixelInfoZLbl = new System.Windows.Forms.Label();
            this.ZLbl = new System.Windows.Forms.Label();
            this.PixelInfoYLbl = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.PixelInfoXLbl = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.PixelInfoValidLbl = new System.Windows.Forms.Label();
            this.ValidLbl = new System.Windows.Forms.Label();
            this.PixelInfoGrayLbl = new System.Windows.Forms.Label();
            this.GrayLbl = new System.Windows.Forms.Label();
            this.PixelInfoPixelLbl = new System.Windows.Forms.Label();
            this.PixelLbl = new System.Windows.Forms.Label();
            this.DisplayControlPnl = new System.Windows.Forms.Panel();
            this.DisplayControlGpb = new System.Windows.Forms.GroupBox();
            this.ColorDepthRangeMaxFVTbx = new MPFloatValidationTextBox();
            this.ColorDepthRangeMinFVTbx = new MPFloatValidationTextBox();
            this.ColorDepthRangeAutoOnceBtn = new System.Windows.Forms.Button();
            this.AutoColorDepthRangeCkb = new System.Windows.Forms.CheckBox();
            this.ShowPropertyCkb = new System.Windows.Forms.CheckBox();
            this.GrayIndexCbx = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.MaxLbl = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.MinLbl = new System.Windows.Forms.Label();
            this.ColorDepthRangeLbl = new System.Windows.Forms.Label();
            this.DisplayModeGrayRbt = new System.Windows.Forms.RadioButton();
            this.DisplayModeHDRMaskRbt = new System.Windows.Forms.RadioButton();
            this.DisplayModeValidMaskRbt = new System.Windows.Forms.RadioButton();
            this.DisplayModeDepthImageRbt = new System.Windows.Forms.RadioButton();
            this.DisplayMode3DRbt = new System.Windows.Forms.RadioButton();
            this.TopPnl = new System.Windows.Forms.Panel();
            this.DisplayAreaPnl = new System.Windows.Forms.Panel();
            this.TileDisplayPnl = new System.Windows.Forms.TableLayoutPanel();
            this.TileDisplayer3DPnl = new System.Windows.Forms.Panel();
            this.TileDisplayer2D_ColorDepthPnl = new System.Windows.Forms.Panel();
            this.TileDisplayer2D_GrayPnl = new System.Windows.Forms.Panel();
            this.TileDisplayer2D_MaskPnl = new System.Windows.Forms.Panel();
            this.TopRightPnl = new System.Windows.Forms.Panel();
            this.PropertyPnl = new System.Windows.Forms.Panel();
            this.DataFramePropertyLbl = new System.Windows.Forms.Label();
            this.BottomPnl.SuspendLayout();
            this.DataFrameInfoPnl.SuspendLayout();
            this.DataFrameInfoGpb.SuspendLayout();
            this.DataFrameInfoBottomPnl.SuspendLayout();
            this.DataFrameInfoTopPnl.SuspendLayout();
            this.PixelInfoPnl.SuspendLayout();
            this.PixelInfoGbp.SuspendLayout();
            this.DisplayControlPnl.SuspendLayout();
            this.DisplayControlGpb.SuspendLayout();
            this.TopPnl.SuspendLayout();
            this.TileDisplayPnl.SuspendLayout();
            this.TopRightPnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // BottomPnl
            // 
            this.BottomPnl.Controls.Add(this.DataFrameInfoPnl);
            this.BottomPnl.Controls.Add(this.PixelInfoPnl);
            this.BottomPnl.Controls.Add(this.DisplayControlPnl);
            this.BottomPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BottomPnl.Location = new System.Drawing.Point(0, 583);
            this.BottomPnl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.BottomPnl.Name = "BottomPnl";
            this.BottomPnl.Size = new System.Drawing.Size(817, 160);
            this.BottomPnl.TabIndex = 0;
            // 
            // DataFrameInfoPnl
            // 
            this.DataFrameInfoPnl.Controls.Add(this.DataFrameInfoGpb);
            this.DataFrameInfoPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataFrameInfoPnl.Location = new System.Drawing.Point(257, 0);
            this.DataFrameInfoPnl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.DataFrameInfoPnl.Name = "DataFrameInfoPnl";
            this.DataFrameInfoPnl.Size = new System.Drawing.Size(314, 160);
            this.DataFrameInfoPnl.TabIndex = 2;
            // 
            // DataFrameInfoGpb
            // 
            this.DataFrameInfoGpb.Controls.Add(this.DataFrameInfoBottomPnl);
            this.DataFrameInfoGpb.Controls.Add(this.DataFrameInfoTopPnl);
            this.DataFrameInfoGpb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DataFrameInfoGpb.Location = new System.Drawing.Point(0, 0);
            this.DataFrameInfoGpb.Name = "DataFrameInfoGpb";
            this.DataFrameInfoGpb.Size = new System.Drawing.Size(314, 160);
            this.DataFrameInfoGpb.TabIndex = 0;
            this.DataFrameInfoGpb.TabStop = false;
            this.DataFrameInfoGpb.Text = "Data Frame Info";
            this.DataFrameInfoGpb.Resize += new System.EventHandler(this.DataFrameInfoGpb_Resize);
            // 
            // DataFrameInfoBottomPnl
            // 
            this.DataFrameInfoBottomPnl.Controls.Add(this.FrameCycleTimeLbl);
            this.DataFrameInfoBottomPnl.Controls.Add(this.label28);
            this.DataFrameInfoBottomPnl.Controls.Add(this.FrameRateLbl);
            this.DataFrameInfoBottomPnl.Controls.Add(this.label27);
            this.DataFrameInfoBottomPnl.Location = new System.Drawing.Point(1, 107);
            this.DataFrameInfoBottomPnl.Name = "DataFrameInfoBottomPnl";
            this.DataFrameInfoBottomPnl.Size = new System.Drawing.Size(301, 42);
            this.DataFrameInfoBottomPnl.TabIndex = 0;
            // 
            // FrameCycleTimeLbl
            // 
            this.FrameCycleTimeLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FrameCycleTimeLbl.Font = new System.Drawing.Font("微软雅黑", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FrameCycleTimeLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(58)))), ((int)(((byte)(85)))));
            this.FrameCycleTimeLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FrameCycleTimeLbl.Location = new System.Drawing.Point(158, 2);
            this.FrameCycleTimeLbl.Name = "FrameCycleTimeLbl";
            this.FrameCycleTimeLbl.Size = new System.Drawing.Size(92, 39);
            this.FrameCycleTimeLbl.TabIndex = 29;
            this.FrameCycleTimeLbl.Text = "0000";
            this.FrameCycleTimeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label28
            // 
            this.label28.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label28.AutoSize = true;
            this.label28.Font = new System.Drawing.Font("微软雅黑", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label28.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(58)))), ((int)(((byte)(85)))));
            this.label28.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label28.Location = new System.Drawing.Point(243, 2);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(59, 39);
            this.label28.TabIndex = 30;
            this.label28.Text = "ms";
            // 
            // FrameRateLbl
            // 
            this.FrameRateLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FrameRateLbl.Font = new System.Drawing.Font("微软雅黑", 21.75F, System.Drawing.FontStyle.Bold);
            this.FrameRateLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(58)))), ((int)(((byte)(85)))));
            this.FrameRateLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.FrameRateLbl.Location = new System.Drawing.Point(4, 2);
            this.FrameRateLbl.Name = "FrameRateLbl";
            this.FrameRateLbl.Size = new System.Drawing.Size(79, 39);
            this.FrameRateLbl.TabIndex = 26;
            this.FrameRateLbl.Text = "00.0";
            this.FrameRateLbl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label27
            // 
            this.label27.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label27.AutoSize = true;
            this.label27.Font = new System.Drawing.Font("微软雅黑", 21.75F, System.Drawing.FontStyle.Bold);
            this.label27.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(58)))), ((int)(((byte)(85)))));
            this.label27.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label27.Location = new System.Drawing.Point(83, 2);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(69, 39);
            this.label27.TabIndex = 28;
            this.label27.Text = "FPS";
            // 
            // DataFrameInfoTopPnl
            // 
            this.DataFrameInfoTopPnl.Controls.Add(this.ResolutionLbl);
            this.DataFrameInfoTopPnl.Controls.Add(this.FormatLbl);
            this.DataFrameInfoTopPnl.Controls.Add(this.DataFrameInfoFormatLbl);
            this.DataFrameInfoTopPnl.Controls.Add(this.DataFrameInfoResolutionLbl);
            this.DataFrameInfoTopPnl.Controls.Add(this.DataFrameInfoTSNLbl);
            this.DataFrameInfoTopPnl.Controls.Add(this.TSNLbl);
            this.DataFrameInfoTopPnl.Location = new System.Drawing.Point(18, 23);
            this.DataFrameInfoTopPnl.Name = "DataFrameInfoTopPnl";
            this.DataFrameInfoTopPnl.Size = new System.Drawing.Size(291, 91);
            this.DataFrameInfoTopPnl.TabIndex = 0;
            // 
            // ResolutionLbl
            // 
            this.ResolutionLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.ResolutionLbl.AutoSize = true;
            this.ResolutionLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ResolutionLbl.Location = new System.Drawing.Point(3, 32);
            this.ResolutionLbl.Name = "ResolutionLbl";
            this.ResolutionLbl.Size = new System.Drawing.Size(102, 22);
            this.ResolutionLbl.TabIndex = 22;
            this.ResolutionLbl.Text = "Resolution:";
            // 
            // FormatLbl
            // 
            this.FormatLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.FormatLbl.AutoSize = true;
            this.FormatLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormatLbl.Location = new System.Drawing.Point(3, 7);
            this.FormatLbl.Name = "FormatLbl";
            this.FormatLbl.Size = new System.Drawing.Size(74, 22);
            this.FormatLbl.TabIndex = 20;
            this.FormatLbl.Text = "Format:";
            // 
            // DataFrameInfoFormatLbl
            // 
            this.DataFrameInfoFormatLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DataFrameInfoFormatLbl.AutoSize = true;
            this.DataFrameInfoFormatLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataFrameInfoFormatLbl.Location = new System.Drawing.Point(164, 8);
            this.DataFrameInfoFormatLbl.Name = "DataFrameInfoFormatLbl";
            this.DataFrameInfoFormatLbl.Size = new System.Drawing.Size(69, 21);
            this.DataFrameInfoFormatLbl.TabIndex = 21;
            this.DataFrameInfoFormatLbl.Text = "Float3D";
            // 
            // DataFrameInfoResolutionLbl
            // 
            this.DataFrameInfoResolutionLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DataFrameInfoResolutionLbl.AutoSize = true;
            this.DataFrameInfoResolutionLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataFrameInfoResolutionLbl.Location = new System.Drawing.Point(164, 33);
            this.DataFrameInfoResolutionLbl.Name = "DataFrameInfoResolutionLbl";
            this.DataFrameInfoResolutionLbl.Size = new System.Drawing.Size(90, 21);
            this.DataFrameInfoResolutionLbl.TabIndex = 23;
            this.DataFrameInfoResolutionLbl.Text = "1111x2222";
            // 
            // DataFrameInfoTSNLbl
            // 
            this.DataFrameInfoTSNLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.DataFrameInfoTSNLbl.AutoSize = true;
            this.DataFrameInfoTSNLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataFrameInfoTSNLbl.Location = new System.Drawing.Point(164, 58);
            this.DataFrameInfoTSNLbl.Name = "DataFrameInfoTSNLbl";
            this.DataFrameInfoTSNLbl.Size = new System.Drawing.Size(111, 21);
            this.DataFrameInfoTSNLbl.TabIndex = 25;
            this.DataFrameInfoTSNLbl.Text = "SW 0xFFFFFF";
            // 
            // TSNLbl
            // 
            this.TSNLbl.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.TSNLbl.AutoSize = true;
            this.TSNLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.TSNLbl.Location = new System.Drawing.Point(3, 57);
            this.TSNLbl.Name = "TSNLbl";
            this.TSNLbl.Size = new System.Drawing.Size(49, 22);
            this.TSNLbl.TabIndex = 24;
            this.TSNLbl.Text = "TSN:";
            // 
            // PixelInfoPnl
            // 
            this.PixelInfoPnl.Controls.Add(this.PixelInfoGbp);
            this.PixelInfoPnl.Dock = System.Windows.Forms.DockStyle.Right;
            this.PixelInfoPnl.Location = new System.Drawing.Point(571, 0);
            this.PixelInfoPnl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.PixelInfoPnl.Name = "PixelInfoPnl";
            this.PixelInfoPnl.Size = new System.Drawing.Size(246, 160);
            this.PixelInfoPnl.TabIndex = 1;
            // 
            // PixelInfoGbp
            // 
            this.PixelInfoGbp.Controls.Add(this.PixelInfoHDRLbl);
            this.PixelInfoGbp.Controls.Add(this.label17);
            this.PixelInfoGbp.Controls.Add(this.PixelInfoZLbl);
            this.PixelInfoGbp.Controls.Add(this.ZLbl);
            this.PixelInfoGbp.Controls.Add(this.PixelInfoYLbl);
            this.PixelInfoGbp.Controls.Add(this.label15);
            this.PixelInfoGbp.Controls.Add(this.PixelInfoXLbl);
            this.PixelInfoGbp.Controls.Add(this.label13);
            this.PixelInfoGbp.Controls.Add(this.PixelInfoValidLbl);
            this.PixelInfoGbp.Controls.Add(this.ValidLbl);
            this.PixelInfoGbp.Controls.Add(this.PixelInfoGrayLbl);
            this.PixelInfoGbp.Controls.Add(this.GrayLbl);
            this.PixelInfoGbp.Controls.Add(this.PixelInfoPixelLbl);
            this.PixelInfoGbp.Controls.Add(this.PixelLbl);
            this.PixelInfoGbp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PixelInfoGbp.Location = new System.Drawing.Point(0, 0);
            this.PixelInfoGbp.Name = "PixelInfoGbp";
            this.PixelInfoGbp.Size = new System.Drawing.Size(246, 160);
            this.PixelInfoGbp.TabIndex = 1;
            this.PixelInfoGbp.TabStop = false;
            this.PixelInfoGbp.Text = "Pixel Info";
            // 
            // PixelInfoHDRLbl
            // 
            this.PixelInfoHDRLbl.AutoSize = true;
            this.PixelInfoHDRLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PixelInfoHDRLbl.Location = new System.Drawing.Point(181, 52);
            this.PixelInfoHDRLbl.Name = "PixelInfoHDRLbl";
            this.PixelInfoHDRLbl.Size = new System.Drawing.Size(17, 19);
            this.PixelInfoHDRLbl.TabIndex = 25;
            this.PixelInfoHDRLbl.Text = "0";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label17.Location = new System.Drawing.Point(140, 52);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(43, 19);
            this.label17.TabIndex = 24;
            this.label17.Text = "HDR:";
            // 
            // PixelInfoZLbl
            // 
            this.PixelInfoZLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PixelInfoZLbl.AutoSize = true;
            this.PixelInfoZLbl.Font = new System.Drawing.Font("微软雅黑", 21.75F, System.Drawing.FontStyle.Bold);
            this.PixelInfoZLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(58)))), ((int)(((byte)(85)))));
            this.PixelInfoZLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.PixelInfoZLbl.Location = new System.Drawing.Point(75, 108);
            this.PixelInfoZLbl.Name = "PixelInfoZLbl";
            this.PixelInfoZLbl.Size = new System.Drawing.Size(146, 39);
            this.PixelInfoZLbl.TabIndex = 23;
            this.PixelInfoZLbl.Text = "-000.000";
            // 
            // ZLbl
            // 
            this.ZLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ZLbl.AutoSize = true;
            this.ZLbl.Font = new System.Drawing.Font("微软雅黑", 21.75F, System.Drawing.FontStyle.Bold);
            this.ZLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(58)))), ((int)(((byte)(85)))));
            this.ZLbl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ZLbl.Location = new System.Drawing.Point(17, 108);
            this.ZLbl.Name = "ZLbl";
            this.ZLbl.Size = new System.Drawing.Size(53, 39);
            this.ZLbl.TabIndex = 22;
            this.ZLbl.Text = "Z: ";
            // 
            // PixelInfoYLbl
            // 
            this.PixelInfoYLbl.AutoSize = true;
            this.PixelInfoYLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PixelInfoYLbl.Location = new System.Drawing.Point(148, 83);
            this.PixelInfoYLbl.Name = "PixelInfoYLbl";
            this.PixelInfoYLbl.Size = new System.Drawing.Size(69, 21);
            this.PixelInfoYLbl.TabIndex = 21;
            this.PixelInfoYLbl.Text = "-xxx.xxx";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label15.Location = new System.Drawing.Point(122, 82);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(25, 22);
            this.label15.TabIndex = 20;
            this.label15.Text = "Y:";
            // 
            // PixelInfoXLbl
            // 
            this.PixelInfoXLbl.AutoSize = true;
            this.PixelInfoXLbl.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PixelInfoXLbl.Location = new System.Drawing.Point(43, 83);
            this.PixelInfoXLbl.Name = "PixelInfoXLbl";
            this.PixelInfoXLbl.Size = new System.Drawing.Size(69, 21);
            this.PixelInfoXLbl.TabIndex = 19;
            this.PixelInfoXLbl.Text = "-xxx.xxx";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label13.Location = new System.Drawing.Point(21, 82);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(26, 22);
            this.label13.TabIndex = 18;
            this.label13.Text = "X:";
            // 
            // PixelInfoValidLbl
            // 
            this.PixelInfoValidLbl.AutoSize = true;
            this.PixelInfoValidLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PixelInfoValidLbl.Location = new System.Drawing.Point(181, 26);
            this.PixelInfoValidLbl.Name = "PixelInfoValidLbl";
            this.PixelInfoValidLbl.Size = new System.Drawing.Size(38, 19);
            this.PixelInfoValidLbl.TabIndex = 17;
            this.PixelInfoValidLbl.Text = "NaN";
            // 
            // ValidLbl
            // 
            this.ValidLbl.AutoSize = true;
            this.ValidLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ValidLbl.Location = new System.Drawing.Point(140, 26);
            this.ValidLbl.Name = "ValidLbl";
            this.ValidLbl.Size = new System.Drawing.Size(47, 19);
            this.ValidLbl.TabIndex = 16;
            this.ValidLbl.Text = "Valid:";
            // 
            // PixelInfoGrayLbl
            // 
            this.PixelInfoGrayLbl.AutoSize = true;
            this.PixelInfoGrayLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PixelInfoGrayLbl.Location = new System.Drawing.Point(54, 52);
            this.PixelInfoGrayLbl.Name = "PixelInfoGrayLbl";
            this.PixelInfoGrayLbl.Size = new System.Drawing.Size(30, 19);
            this.PixelInfoGrayLbl.TabIndex = 15;
            this.PixelInfoGrayLbl.Text = "xxx";
            // 
            // GrayLbl
            // 
            this.GrayLbl.AutoSize = true;
            this.GrayLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.GrayLbl.Location = new System.Drawing.Point(15, 52);
            this.GrayLbl.Name = "GrayLbl";
            this.GrayLbl.Size = new System.Drawing.Size(44, 19);
            this.GrayLbl.TabIndex = 14;
            this.GrayLbl.Text = "Gray:";
            // 
            // PixelInfoPixelLbl
            // 
            this.PixelInfoPixelLbl.AutoSize = true;
            this.PixelInfoPixelLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PixelInfoPixelLbl.Location = new System.Drawing.Point(54, 26);
            this.PixelInfoPixelLbl.Name = "PixelInfoPixelLbl";
            this.PixelInfoPixelLbl.Size = new System.Drawing.Size(80, 19);
            this.PixelInfoPixelLbl.TabIndex = 13;
            this.PixelInfoPixelLbl.Text = "(xxxx, xxxx)";
            // 
            // PixelLbl
            // 
            this.PixelLbl.AutoSize = true;
            this.PixelLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PixelLbl.Location = new System.Drawing.Point(13, 26);
            this.PixelLbl.Name = "PixelLbl";
            this.PixelLbl.Size = new System.Drawing.Size(46, 19);
            this.PixelLbl.TabIndex = 12;
            this.PixelLbl.Text = "Pixel:";
            // 
            // DisplayControlPnl
            // 
            this.DisplayControlPnl.Controls.Add(this.DisplayControlGpb);
            this.DisplayControlPnl.Dock = System.Windows.Forms.DockStyle.Left;
            this.DisplayControlPnl.Location = new System.Drawing.Point(0, 0);
            this.DisplayControlPnl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.DisplayControlPnl.Name = "DisplayControlPnl";
            this.DisplayControlPnl.Size = new System.Drawing.Size(257, 160);
            this.DisplayControlPnl.TabIndex = 0;
            // 
            // DisplayControlGpb
            // 
            this.DisplayControlGpb.Controls.Add(this.ColorDepthRangeMaxFVTbx);
            this.DisplayControlGpb.Controls.Add(this.ColorDepthRangeMinFVTbx);
            this.DisplayControlGpb.Controls.Add(this.ColorDepthRangeAutoOnceBtn);
            this.DisplayControlGpb.Controls.Add(this.AutoColorDepthRangeCkb);
            this.DisplayControlGpb.Controls.Add(this.ShowPropertyCkb);
            this.DisplayControlGpb.Controls.Add(this.GrayIndexCbx);
            this.DisplayControlGpb.Controls.Add(this.label4);
            this.DisplayControlGpb.Controls.Add(this.MaxLbl);
            this.DisplayControlGpb.Controls.Add(this.label3);
            this.DisplayControlGpb.Controls.Add(this.MinLbl);
            this.DisplayControlGpb.Controls.Add(this.ColorDepthRangeLbl);
            this.DisplayControlGpb.Controls.Add(this.DisplayModeGrayRbt);
            this.DisplayControlGpb.Controls.Add(this.DisplayModeHDRMaskRbt);
            this.DisplayControlGpb.Controls.Add(this.DisplayModeValidMaskRbt);
            this.DisplayControlGpb.Controls.Add(this.DisplayModeDepthImageRbt);
            this.DisplayControlGpb.Controls.Add(this.DisplayMode3DRbt);
            this.DisplayControlGpb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisplayControlGpb.Location = new System.Drawing.Point(0, 0);
            this.DisplayControlGpb.Name = "DisplayControlGpb";
            this.DisplayControlGpb.Size = new System.Drawing.Size(257, 160);
            this.DisplayControlGpb.TabIndex = 1;
            this.DisplayControlGpb.TabStop = false;
            this.DisplayControlGpb.Text = "Display Control";
            // 
            // ColorDepthRangeMaxFVTbx
            // 
            this.ColorDepthRangeMaxFVTbx.AutoSize = true;
            this.ColorDepthRangeMaxFVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ColorDepthRangeMaxFVTbx.IsReadOnly = false;
            this.ColorDepthRangeMaxFVTbx.Location = new System.Drawing.Point(157, 96);
            this.ColorDepthRangeMaxFVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ColorDepthRangeMaxFVTbx.MaxCheck = false;
            this.ColorDepthRangeMaxFVTbx.MaxEqualValid = false;
            this.ColorDepthRangeMaxFVTbx.MaxValue = 0F;
            this.ColorDepthRangeMaxFVTbx.MinCheck = true;
            this.ColorDepthRangeMaxFVTbx.MinEqualValid = false;
            this.ColorDepthRangeMaxFVTbx.MinValue = -10F;
            this.ColorDepthRangeMaxFVTbx.Name = "ColorDepthRangeMaxFVTbx";
            this.ColorDepthRangeMaxFVTbx.Size = new System.Drawing.Size(54, 23);
            this.ColorDepthRangeMaxFVTbx.TabIndex = 33;
            this.ColorDepthRangeMaxFVTbx.Value = 10F;
            this.ColorDepthRangeMaxFVTbx.ValueChanged += new System.EventHandler(this.ColorDepthRangeFVTbx_ValueChanged);
            // 
            // ColorDepthRangeMinFVTbx
            // 
            this.ColorDepthRangeMinFVTbx.AutoSize = true;
            this.ColorDepthRangeMinFVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ColorDepthRangeMinFVTbx.IsReadOnly = false;
            this.ColorDepthRangeMinFVTbx.Location = new System.Drawing.Point(157, 68);
            this.ColorDepthRangeMinFVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ColorDepthRangeMinFVTbx.MaxCheck = true;
            this.ColorDepthRangeMinFVTbx.MaxEqualValid = false;
            this.ColorDepthRangeMinFVTbx.MaxValue = 10F;
            this.ColorDepthRangeMinFVTbx.MinCheck = false;
            this.ColorDepthRangeMinFVTbx.MinEqualValid = false;
            this.ColorDepthRangeMinFVTbx.MinValue = 0F;
            this.ColorDepthRangeMinFVTbx.Name = "ColorDepthRangeMinFVTbx";
            this.ColorDepthRangeMinFVTbx.Size = new System.Drawing.Size(54, 23);
            this.ColorDepthRangeMinFVTbx.TabIndex = 26;
            this.ColorDepthRangeMinFVTbx.Value = -10F;
            this.ColorDepthRangeMinFVTbx.ValueChanged += new System.EventHandler(this.ColorDepthRangeFVTbx_ValueChanged);
            // 
            // ColorDepthRangeAutoOnceBtn
            // 
            this.ColorDepthRangeAutoOnceBtn.Location = new System.Drawing.Point(177, 125);
            this.ColorDepthRangeAutoOnceBtn.Name = "ColorDepthRangeAutoOnceBtn";
            this.ColorDepthRangeAutoOnceBtn.Size = new System.Drawing.Size(67, 24);
            this.ColorDepthRangeAutoOnceBtn.TabIndex = 0;
            this.ColorDepthRangeAutoOnceBtn.Text = "AT Once";
            this.ColorDepthRangeAutoOnceBtn.UseVisualStyleBackColor = true;
            this.ColorDepthRangeAutoOnceBtn.Click += new System.EventHandler(this.ColorDepthRangeAutoOnceBtn_Click);
            // 
            // AutoColorDepthRangeCkb
            // 
            this.AutoColorDepthRangeCkb.AutoSize = true;
            this.AutoColorDepthRangeCkb.Location = new System.Drawing.Point(124, 128);
            this.AutoColorDepthRangeCkb.Name = "AutoColorDepthRangeCkb";
            this.AutoColorDepthRangeCkb.Size = new System.Drawing.Size(54, 21);
            this.AutoColorDepthRangeCkb.TabIndex = 32;
            this.AutoColorDepthRangeCkb.Text = "Auto";
            this.AutoColorDepthRangeCkb.UseVisualStyleBackColor = true;
            this.AutoColorDepthRangeCkb.CheckedChanged += new System.EventHandler(this.AutoColorDepthRangeCkb_CheckedChanged);
            // 
            // ShowPropertyCkb
            // 
            this.ShowPropertyCkb.AutoSize = true;
            this.ShowPropertyCkb.Location = new System.Drawing.Point(124, 22);
            this.ShowPropertyCkb.Name = "ShowPropertyCkb";
            this.ShowPropertyCkb.Size = new System.Drawing.Size(112, 21);
            this.ShowPropertyCkb.TabIndex = 31;
            this.ShowPropertyCkb.Text = "Show Property";
            this.ShowPropertyCkb.UseVisualStyleBackColor = true;
            this.ShowPropertyCkb.CheckedChanged += new System.EventHandler(this.ShowPropertyCkb_CheckedChanged);
            // 
            // GrayIndexCbx
            // 
            this.GrayIndexCbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GrayIndexCbx.FormattingEnabled = true;
            this.GrayIndexCbx.Location = new System.Drawing.Point(62, 128);
            this.GrayIndexCbx.Name = "GrayIndexCbx";
            this.GrayIndexCbx.Size = new System.Drawing.Size(56, 25);
            this.GrayIndexCbx.TabIndex = 31;
            this.GrayIndexCbx.Visible = false;
            this.GrayIndexCbx.SelectedIndexChanged += new System.EventHandler(this.GrayIndexCbx_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.Location = new System.Drawing.Point(213, 99);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(30, 17);
            this.label4.TabIndex = 10;
            this.label4.Text = "mm";
            // 
            // MaxLbl
            // 
            this.MaxLbl.AutoSize = true;
            this.MaxLbl.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MaxLbl.Location = new System.Drawing.Point(121, 99);
            this.MaxLbl.Name = "MaxLbl";
            this.MaxLbl.Size = new System.Drawing.Size(33, 17);
            this.MaxLbl.TabIndex = 9;
            this.MaxLbl.Text = "Max";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.Location = new System.Drawing.Point(213, 72);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(30, 17);
            this.label3.TabIndex = 7;
            this.label3.Text = "mm";
            // 
            // MinLbl
            // 
            this.MinLbl.AutoSize = true;
            this.MinLbl.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MinLbl.Location = new System.Drawing.Point(121, 72);
            this.MinLbl.Name = "MinLbl";
            this.MinLbl.Size = new System.Drawing.Size(30, 17);
            this.MinLbl.TabIndex = 6;
            this.MinLbl.Text = "Min";
            // 
            // ColorDepthRangeLbl
            // 
            this.ColorDepthRangeLbl.AutoSize = true;
            this.ColorDepthRangeLbl.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ColorDepthRangeLbl.Location = new System.Drawing.Point(121, 47);
            this.ColorDepthRangeLbl.Name = "ColorDepthRangeLbl";
            this.ColorDepthRangeLbl.Size = new System.Drawing.Size(125, 17);
            this.ColorDepthRangeLbl.TabIndex = 5;
            this.ColorDepthRangeLbl.Text = "Color Depth Range";
            // 
            // DisplayModeGrayRbt
            // 
            this.DisplayModeGrayRbt.AutoSize = true;
            this.DisplayModeGrayRbt.Enabled = false;
            this.DisplayModeGrayRbt.Location = new System.Drawing.Point(6, 130);
            this.DisplayModeGrayRbt.Name = "DisplayModeGrayRbt";
            this.DisplayModeGrayRbt.Size = new System.Drawing.Size(53, 21);
            this.DisplayModeGrayRbt.TabIndex = 4;
            this.DisplayModeGrayRbt.TabStop = true;
            this.DisplayModeGrayRbt.Text = "Gray";
            this.DisplayModeGrayRbt.UseVisualStyleBackColor = true;
            this.DisplayModeGrayRbt.CheckedChanged += new System.EventHandler(this.DisplayModeGrayRbt_CheckedChanged);
            // 
            // DisplayModeHDRMaskRbt
            // 
            this.DisplayModeHDRMaskRbt.AutoSize = true;
            this.DisplayModeHDRMaskRbt.Enabled = false;
            this.DisplayModeHDRMaskRbt.Location = new System.Drawing.Point(6, 103);
            this.DisplayModeHDRMaskRbt.Name = "DisplayModeHDRMaskRbt";
            this.DisplayModeHDRMaskRbt.Size = new System.Drawing.Size(88, 21);
            this.DisplayModeHDRMaskRbt.TabIndex = 3;
            this.DisplayModeHDRMaskRbt.TabStop = true;
            this.DisplayModeHDRMaskRbt.Text = "HDR Mask";
            this.DisplayModeHDRMaskRbt.UseVisualStyleBackColor = true;
            this.DisplayModeHDRMaskRbt.CheckedChanged += new System.EventHandler(this.DisplayModeHDRMaskRbt_CheckedChanged);
            // 
            // DisplayModeValidMaskRbt
            // 
            this.DisplayModeValidMaskRbt.AutoSize = true;
            this.DisplayModeValidMaskRbt.Enabled = false;
            this.DisplayModeValidMaskRbt.Location = new System.Drawing.Point(6, 76);
            this.DisplayModeValidMaskRbt.Name = "DisplayModeValidMaskRbt";
            this.DisplayModeValidMaskRbt.Size = new System.Drawing.Size(91, 21);
            this.DisplayModeValidMaskRbt.TabIndex = 2;
            this.DisplayModeValidMaskRbt.TabStop = true;
            this.DisplayModeValidMaskRbt.Text = "Valid Mask";
            this.DisplayModeValidMaskRbt.UseVisualStyleBackColor = true;
            this.DisplayModeValidMaskRbt.CheckedChanged += new System.EventHandler(this.DisplayModeValidMaskRbt_CheckedChanged);
            // 
            // DisplayModeDepthImageRbt
            // 
            this.DisplayModeDepthImageRbt.AutoSize = true;
            this.DisplayModeDepthImageRbt.Enabled = false;
            this.DisplayModeDepthImageRbt.Location = new System.Drawing.Point(6, 49);
            this.DisplayModeDepthImageRbt.Name = "DisplayModeDepthImageRbt";
            this.DisplayModeDepthImageRbt.Size = new System.Drawing.Size(102, 21);
            this.DisplayModeDepthImageRbt.TabIndex = 1;
            this.DisplayModeDepthImageRbt.TabStop = true;
            this.DisplayModeDepthImageRbt.Text = "Depth Image";
            this.DisplayModeDepthImageRbt.UseVisualStyleBackColor = true;
            this.DisplayModeDepthImageRbt.CheckedChanged += new System.EventHandler(this.DisplayModeDepthImageRbt_CheckedChanged);
            // 
            // DisplayMode3DRbt
            // 
            this.DisplayMode3DRbt.AutoSize = true;
            this.DisplayMode3DRbt.Checked = true;
            this.DisplayMode3DRbt.Enabled = false;
            this.DisplayMode3DRbt.Location = new System.Drawing.Point(6, 22);
            this.DisplayMode3DRbt.Name = "DisplayMode3DRbt";
            this.DisplayMode3DRbt.Size = new System.Drawing.Size(84, 21);
            this.DisplayMode3DRbt.TabIndex = 0;
            this.DisplayMode3DRbt.TabStop = true;
            this.DisplayMode3DRbt.Text = "3D Model";
            this.DisplayMode3DRbt.UseVisualStyleBackColor = true;
            this.DisplayMode3DRbt.CheckedChanged += new System.EventHandler(this.DisplayMode3DRbt_CheckedChanged);
            // 
            // TopPnl
            // 
            this.TopPnl.Controls.Add(this.DisplayAreaPnl);
            this.TopPnl.Controls.Add(this.TileDisplayPnl);
            this.TopPnl.Controls.Add(this.TopRightPnl);
            this.TopPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TopPnl.Location = new System.Drawing.Point(0, 0);
            this.TopPnl.Margin = new System.Windows.Forms.Padding(0);
            this.TopPnl.Name = "TopPnl";
            this.TopPnl.Size = new System.Drawing.Size(817, 583);
            this.TopPnl.TabIndex = 1;
            // 
            // DisplayAreaPnl
            // 
            this.DisplayAreaPnl.AutoScroll = true;
            this.DisplayAreaPnl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DisplayAreaPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DisplayAreaPnl.Location = new System.Drawing.Point(0, 0);
            this.DisplayAreaPnl.Margin = new System.Windows.Forms.Padding(0);
            this.DisplayAreaPnl.Name = "DisplayAreaPnl";
            this.DisplayAreaPnl.Size = new System.Drawing.Size(437, 583);
            this.DisplayAreaPnl.TabIndex = 1;
            // 
            // TileDisplayPnl
            // 
            this.TileDisplayPnl.ColumnCount = 2;
            this.TileDisplayPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TileDisplayPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TileDisplayPnl.Controls.Add(this.TileDisplayer3DPnl, 0, 0);
            this.TileDisplayPnl.Controls.Add(this.TileDisplayer2D_ColorDepthPnl, 1, 0);
            this.TileDisplayPnl.Controls.Add(this.TileDisplayer2D_GrayPnl, 0, 1);
            this.TileDisplayPnl.Controls.Add(this.TileDisplayer2D_MaskPnl, 1, 1);
            this.TileDisplayPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TileDisplayPnl.Location = new System.Drawing.Point(0, 0);
            this.TileDisplayPnl.Name = "TileDisplayPnl";
            this.TileDisplayPnl.RowCount = 2;
            this.TileDisplayPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TileDisplayPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TileDisplayPnl.Size = new System.Drawing.Size(437, 583);
            this.TileDisplayPnl.TabIndex = 0;
            // 
            // TileDisplayer3DPnl
            // 
            this.TileDisplayer3DPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TileDisplayer3DPnl.Location = new System.Drawing.Point(3, 3);
            this.TileDisplayer3DPnl.Name = "TileDisplayer3DPnl";
            this.TileDisplayer3DPnl.Size = new System.Drawing.Size(212, 285);
            this.TileDisplayer3DPnl.TabIndex = 0;
            // 
            // TileDisplayer2D_ColorDepthPnl
            // 
            this.TileDisplayer2D_ColorDepthPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TileDisplayer2D_ColorDepthPnl.Location = new System.Drawing.Point(221, 3);
            this.TileDisplayer2D_ColorDepthPnl.Name = "TileDisplayer2D_ColorDepthPnl";
            this.TileDisplayer2D_ColorDepthPnl.Size = new System.Drawing.Size(213, 285);
            this.TileDisplayer2D_ColorDepthPnl.TabIndex = 1;
            // 
            // TileDisplayer2D_GrayPnl
            // 
            this.TileDisplayer2D_GrayPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TileDisplayer2D_GrayPnl.Location = new System.Drawing.Point(3, 294);
            this.TileDisplayer2D_GrayPnl.Name = "TileDisplayer2D_GrayPnl";
            this.TileDisplayer2D_GrayPnl.Size = new System.Drawing.Size(212, 286);
            this.TileDisplayer2D_GrayPnl.TabIndex = 2;
            // 
            // TileDisplayer2D_MaskPnl
            // 
            this.TileDisplayer2D_MaskPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TileDisplayer2D_MaskPnl.Location = new System.Drawing.Point(221, 294);
            this.TileDisplayer2D_MaskPnl.Name = "TileDisplayer2D_MaskPnl";
            this.TileDisplayer2D_MaskPnl.Size = new System.Drawing.Size(213, 286);
            this.TileDisplayer2D_MaskPnl.TabIndex = 3;
            // 
            // TopRightPnl
            // 
            this.TopRightPnl.AutoScroll = true;
            this.TopRightPnl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TopRightPnl.Controls.Add(this.PropertyPnl);
            this.TopRightPnl.Controls.Add(this.DataFramePropertyLbl);
            this.TopRightPnl.Dock = System.Windows.Forms.DockStyle.Right;
            this.TopRightPnl.Location = new System.Drawing.Point(437, 0);
            this.TopRightPnl.Name = "TopRightPnl";
            this.TopRightPnl.Size = new System.Drawing.Size(380, 583);
            this.TopRightPnl.TabIndex = 0;
            this.TopRightPnl.Visible = false;
            // 
            // PropertyPnl
            // 
            this.PropertyPnl.AutoScroll = true;
            this.PropertyPnl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.PropertyPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PropertyPnl.Location = new System.Drawing.Point(0, 32);
            this.PropertyPnl.Name = "PropertyPnl";
            this.PropertyPnl.Size = new System.Drawing.Size(378, 549);
            this.PropertyPnl.TabIndex = 1;
            // 
            // DataFramePropertyLbl
            // 
            this.DataFramePropertyLbl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(92)))), ((int)(((byte)(133)))));
            this.DataFramePropertyLbl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DataFramePropertyLbl.Font = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DataFramePropertyLbl.ForeColor = System.Drawing.Color.White;
            this.DataFramePropertyLbl.Location = new System.Drawing.Point(0, 0);
            this.DataFramePropertyLbl.Name = "DataFramePropertyLbl";
            this.DataFramePropertyLbl.Size = new System.Drawing.Size(378, 32);
            this.DataFramePropertyLbl.TabIndex = 0;
            this.DataFramePropertyLbl.Text = "Data Frame Property";
            this.DataFramePropertyLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MPDisplayModule
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TopPnl);
            this.Controls.Add(this.BottomPnl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MPDisplayModule";
            this.Size = new System.Drawing.Size(817, 743);
            this.BottomPnl.ResumeLayout(false);
            this.DataFrameInfoPnl.ResumeLayout(false);
            this.DataFrameInfoGpb.ResumeLayout(false);
            this.DataFrameInfoBottomPnl.ResumeLayout(false);
            this.DataFrameInfoBottomPnl.PerformLayout();
            this.DataFrameInfoTopPnl.ResumeLayout(false);
            this.DataFrameInfoTopPnl.PerformLayout();
            this.PixelInfoPnl.ResumeLayout(false);
            this.PixelInfoGbp.ResumeLayout(false);
            this.PixelInfoGbp.PerformLayout();
            this.DisplayControlPnl.ResumeLayout(false);
            this.DisplayControlGpb.ResumeLayout(false);
            this.DisplayControlGpb.PerformLayout();
            this.TopPnl.ResumeLayout(false);
            this.TileDisplayPnl.ResumeLayout(false);
            this.TopRightPnl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel BottomPnl;
        private System.Windows.Forms.Panel DataFrameInfoPnl;
        private System.Windows.Forms.GroupBox DataFrameInfoGpb;
        private System.Windows.Forms.Panel PixelInfoPnl;
        private System.Windows.Forms.GroupBox PixelInfoGbp;
        private System.Windows.Forms.Panel DisplayControlPnl;
        private System.Windows.Forms.GroupBox DisplayControlGpb;
        private System.Windows.Forms.Panel TopPnl;
        private System.Windows.Forms.Label PixelInfoZLbl;
        private System.Windows.Forms.Label ZLbl;
        private System.Windows.Forms.Label PixelInfoYLbl;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label PixelInfoXLbl;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label PixelInfoValidLbl;
        private System.Windows.Forms.Label ValidLbl;
        private System.Windows.Forms.Label PixelInfoGrayLbl;
        private System.Windows.Forms.Label GrayLbl;
        private System.Windows.Forms.Label PixelInfoPixelLbl;
        private System.Windows.Forms.Label PixelLbl;
        private System.Windows.Forms.Button ColorDepthRangeAutoOnceBtn;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label MaxLbl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label MinLbl;
        private System.Windows.Forms.Label ColorDepthRangeLbl;
        private System.Windows.Forms.RadioButton DisplayModeGrayRbt;
        private System.Windows.Forms.RadioButton DisplayModeHDRMaskRbt;
        private System.Windows.Forms.RadioButton DisplayModeValidMaskRbt;
        private System.Windows.Forms.RadioButton DisplayModeDepthImageRbt;
        private System.Windows.Forms.RadioButton DisplayMode3DRbt;
        private System.Windows.Forms.Label PixelInfoHDRLbl;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label FrameCycleTimeLbl;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label FrameRateLbl;
        private System.Windows.Forms.Label DataFrameInfoTSNLbl;
        private System.Windows.Forms.Label TSNLbl;
        private System.Windows.Forms.Label DataFrameInfoResolutionLbl;
        private System.Windows.Forms.Label ResolutionLbl;
        private System.Windows.Forms.Label DataFrameInfoFormatLbl;
        private System.Windows.Forms.Label FormatLbl;
        private System.Windows.Forms.ComboBox GrayIndexCbx;
        private System.Windows.Forms.Panel DisplayAreaPnl;
        private System.Windows.Forms.Panel TopRightPnl;
        private System.Windows.Forms.CheckBox ShowPropertyCkb;
        private System.Windows.Forms.Label DataFramePropertyLbl;
        private System.Windows.Forms.Panel PropertyPnl;
        private System.Windows.Forms.Panel DataFrameInfoBottomPnl;
        private System.Windows.Forms.Panel DataFrameInfoTopPnl;
        private System.Windows.Forms.CheckBox AutoColorDepthRangeCkb;
        private MPFloatValidationTextBox ColorDepthRangeMaxFVTbx;
        private MPFloatValidationTextBox ColorDepthRangeMinFVTbx;
        private System.Windows.Forms.TableLayoutPanel TileDisplayPnl;
        private System.Windows.Forms.Panel TileDisplayer3DPnl;
        private System.Windows.Forms.Panel TileDisplayer2D_ColorDepthPnl;
        private System.Windows.Forms.Panel TileDisplayer2D_GrayPnl;
        private System.Windows.Forms.Panel TileDisplayer2D_MaskPnl;
    }
}

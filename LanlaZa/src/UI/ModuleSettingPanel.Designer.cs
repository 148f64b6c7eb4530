using System.Windows.Forms;
namespace LanlaZa.UI
{
    partial class ModuleSettingPanel
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainPnl = new System.Windows.Forms.Panel();
            this.ContainerPnl = new System.Windows.Forms.FlowLayoutPanel();
            this.TopInfoPnl = new System.Windows.Forms.Panel();
            this.PassIndicatorPnl = new System.Windows.Forms.Panel();
            this.MeasureResultPnl = new System.Windows.Forms.Panel();
            this.TitleTPnl = new System.Windows.Forms.TableLayoutPanel();
            this.NameLbl = new System.Windows.Forms.Label();
            this.DetailLbl = new System.Windows.Forms.Label();
            this.MoreOperationTPnl = new System.Windows.Forms.TableLayoutPanel();
            this.CopyBtn = new System.Windows.Forms.Button();
            this.HideVisualBtn = new System.Windows.Forms.Button();
            this.DelBtn = new System.Windows.Forms.Button();
            this.mainPnl.SuspendLayout();
            this.TitleTPnl.SuspendLayout();
            this.MoreOperationTPnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPnl
            // 
            this.mainPnl.AutoSize = true;
            this.mainPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainPnl.BackColor = System.Drawing.Color.White;
            this.mainPnl.Controls.Add(this.ContainerPnl);
            this.mainPnl.Controls.Add(this.TopInfoPnl);
            this.mainPnl.Controls.Add(this.PassIndicatorPnl);
            this.mainPnl.Controls.Add(this.MeasureResultPnl);
            this.mainPnl.Controls.Add(this.TitleTPnl);
            this.mainPnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPnl.Location = new System.Drawing.Point(0, 0);
            this.mainPnl.Margin = new System.Windows.Forms.Padding(0);
            this.mainPnl.MinimumSize = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 0);
            this.mainPnl.Name = "mainPnl";
            this.mainPnl.Size = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 45);
            this.mainPnl.TabIndex = 0;
            // 
            // ContainerPnl
            // 
            this.ContainerPnl.AutoSize = true;
            this.ContainerPnl.BackColor = System.Drawing.Color.White;
            this.ContainerPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ContainerPnl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.ContainerPnl.Location = new System.Drawing.Point(0, 34);
            this.ContainerPnl.Margin = new System.Windows.Forms.Padding(0);
            this.ContainerPnl.MinimumSize = new System.Drawing.Size(0, 11);
            this.ContainerPnl.Name = "ContainerPnl";
            this.ContainerPnl.Size = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 11);
            this.ContainerPnl.TabIndex = 4;
            this.ContainerPnl.WrapContents = false;
            // 
            // TopInfoPnl
            // 
            this.TopInfoPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.TopInfoPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.TopInfoPnl.Location = new System.Drawing.Point(0, 31);
            this.TopInfoPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TopInfoPnl.MaximumSize = new System.Drawing.Size(0, ModuleSettingPanel.ItemHeight);
            this.TopInfoPnl.Name = "TopInfoPnl";
            this.TopInfoPnl.Size = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 3);
            this.TopInfoPnl.TabIndex = 7;
            // 
            // PassIndicatorPnl
            // 
            this.PassIndicatorPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.PassIndicatorPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.PassIndicatorPnl.Location = new System.Drawing.Point(0, 28);
            this.PassIndicatorPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.PassIndicatorPnl.MaximumSize = new System.Drawing.Size(0, ModuleSettingPanel.ItemHeight);
            this.PassIndicatorPnl.Name = "PassIndicatorPnl";
            this.PassIndicatorPnl.Size = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 3);
            this.PassIndicatorPnl.TabIndex = 7;
            // 
            // MeasureResultPnl
            // 
            this.MeasureResultPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.MeasureResultPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.MeasureResultPnl.Location = new System.Drawing.Point(0, 25);
            this.MeasureResultPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MeasureResultPnl.MaximumSize = new System.Drawing.Size(0, ModuleSettingPanel.ItemHeight);
            this.MeasureResultPnl.Name = "MeasureResultPnl";
            this.MeasureResultPnl.Size = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 3);
            this.MeasureResultPnl.TabIndex = 6;
            // 
            // TitleTPnl
            // 
            this.TitleTPnl.BackColor = System.Drawing.Color.DarkGray;
            this.TitleTPnl.ColumnCount = 3;
            this.TitleTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.TitleTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TitleTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 135F));
            this.TitleTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TitleTPnl.Controls.Add(this.NameLbl, 1, 0);
            this.TitleTPnl.Controls.Add(this.DetailLbl, 0, 0);
            this.TitleTPnl.Controls.Add(this.MoreOperationTPnl, 2, 0);
            this.TitleTPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitleTPnl.Location = new System.Drawing.Point(0, 0);
            this.TitleTPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TitleTPnl.Name = "TitleTPnl";
            this.TitleTPnl.RowCount = 1;
            this.TitleTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TitleTPnl.Size = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 25);
            this.TitleTPnl.TabIndex = 5;
            this.TitleTPnl.MouseEnter += new System.EventHandler(this.TitleTPnl_MouseEnter);
            // 
            // NameLbl
            // 
            this.NameLbl.BackColor = System.Drawing.Color.DarkGray;
            this.NameLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NameLbl.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.NameLbl.ForeColor = System.Drawing.Color.White;
            this.NameLbl.Location = new System.Drawing.Point(28, 0);
            this.NameLbl.Margin = new System.Windows.Forms.Padding(0);
            this.NameLbl.Name = "NameLbl";
            this.NameLbl.Size = new System.Drawing.Size(157, 25);
            this.NameLbl.TabIndex = 3;
            this.NameLbl.Text = "Name";
            this.NameLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.NameLbl.Click += new System.EventHandler(this.DetailLbl_Click);
            this.NameLbl.DoubleClick += new System.EventHandler(this.NameLbl_DoubleClick);
            this.NameLbl.MouseEnter += new System.EventHandler(this.TitleTPnl_MouseEnter);
            this.NameLbl.MouseLeave += new System.EventHandler(this.TitleTPnl_MouseLeave);
            // 
            // DetailLbl
            // 
            this.DetailLbl.AutoSize = true;
            this.DetailLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DetailLbl.Font = new System.Drawing.Font("Arial", 9.75F);
            this.DetailLbl.ForeColor = System.Drawing.Color.White;
            this.DetailLbl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DetailLbl.Location = new System.Drawing.Point(0, 0);
            this.DetailLbl.Margin = new System.Windows.Forms.Padding(0);
            this.DetailLbl.Name = "DetailLbl";
            this.DetailLbl.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.DetailLbl.Size = new System.Drawing.Size(28, 25);
            this.DetailLbl.TabIndex = 6;
            this.DetailLbl.Text = "►";
            this.DetailLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DetailLbl.Click += new System.EventHandler(this.DetailLbl_Click);
            this.DetailLbl.MouseEnter += new System.EventHandler(this.TitleTPnl_MouseEnter);
            this.DetailLbl.MouseLeave += new System.EventHandler(this.TitleTPnl_MouseLeave);
            // 
            // MoreOperationTPnl
            // 
            this.MoreOperationTPnl.ColumnCount = 3;
            this.MoreOperationTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.MoreOperationTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.MoreOperationTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this.MoreOperationTPnl.Controls.Add(this.CopyBtn, 0, 0);
            this.MoreOperationTPnl.Controls.Add(this.HideVisualBtn, 1, 0);
            this.MoreOperationTPnl.Controls.Add(this.DelBtn, 2, 0);
            this.MoreOperationTPnl.Location = new System.Drawing.Point(185, 0);
            this.MoreOperationTPnl.Margin = new System.Windows.Forms.Padding(0);
            this.MoreOperationTPnl.Name = "MoreOperationTPnl";
            this.MoreOperationTPnl.RowCount = 1;
            this.MoreOperationTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.MoreOperationTPnl.Size = new System.Drawing.Size(135, 25);
            this.MoreOperationTPnl.TabIndex = 7;
            this.MoreOperationTPnl.Visible = false;
            // 
            // CopyBtn
            // 
            this.CopyBtn.BackColor = System.Drawing.Color.Silver;
            this.CopyBtn.FlatAppearance.BorderSize = 0;
            this.CopyBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CopyBtn.ForeColor = System.Drawing.Color.White;
            this.CopyBtn.Location = new System.Drawing.Point(0, 0);
            this.CopyBtn.Margin = new System.Windows.Forms.Padding(0);
            this.CopyBtn.Name = "CopyBtn";
            this.CopyBtn.Size = new System.Drawing.Size(47, 25);
            this.CopyBtn.TabIndex = 7;
            this.CopyBtn.Text = "Copy";
            this.CopyBtn.UseVisualStyleBackColor = false;
            this.CopyBtn.Click += new System.EventHandler(this.CopyBtn_Click);
            this.CopyBtn.MouseEnter += new System.EventHandler(this.TitleTPnl_MouseEnter);
            this.CopyBtn.MouseLeave += new System.EventHandler(this.TitleTPnl_MouseLeave);
            // 
            // HideVisualBtn
            // 
            this.HideVisualBtn.BackColor = System.Drawing.Color.LightGray;
            this.HideVisualBtn.FlatAppearance.BorderSize = 0;
            this.HideVisualBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.HideVisualBtn.ForeColor = System.Drawing.Color.White;
            this.HideVisualBtn.Location = new System.Drawing.Point(47, 0);
            this.HideVisualBtn.Margin = new System.Windows.Forms.Padding(0);
            this.HideVisualBtn.Name = "HideVisualBtn";
            this.HideVisualBtn.Size = new System.Drawing.Size(47, 25);
            this.HideVisualBtn.TabIndex = 6;
            this.HideVisualBtn.Text = "View";
            this.HideVisualBtn.UseVisualStyleBackColor = false;
            this.HideVisualBtn.Click += new System.EventHandler(this.HideVisualBtn_Click);
            this.HideVisualBtn.MouseEnter += new System.EventHandler(this.TitleTPnl_MouseEnter);
            this.HideVisualBtn.MouseLeave += new System.EventHandler(this.TitleTPnl_MouseLeave);
            // 
            // DelBtn
            // 
            this.DelBtn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(82)))), ((int)(((byte)(82)))));
            this.DelBtn.FlatAppearance.BorderSize = 0;
            this.DelBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.DelBtn.ForeColor = System.Drawing.Color.White;
            this.DelBtn.Location = new System.Drawing.Point(94, 0);
            this.DelBtn.Margin = new System.Windows.Forms.Padding(0);
            this.DelBtn.Name = "DelBtn";
            this.DelBtn.Padding = new System.Windows.Forms.Padding(2, 2, 0, 0);
            this.DelBtn.Size = new System.Drawing.Size(41, 25);
            this.DelBtn.TabIndex = 5;
            this.DelBtn.Text = "×";
            this.DelBtn.UseVisualStyleBackColor = false;
            this.DelBtn.Click += new System.EventHandler(this.DelBtn_Click);
            this.DelBtn.MouseEnter += new System.EventHandler(this.TitleTPnl_MouseEnter);
            this.DelBtn.MouseLeave += new System.EventHandler(this.TitleTPnl_MouseLeave);
            // 
            // ModuleSettingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mainPnl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "ModuleSettingPanel";
            this.Size = new System.Drawing.Size(ModuleSettingPanel.ItemWith, 45);
            this.mainPnl.ResumeLayout(false);
            this.mainPnl.PerformLayout();
            this.TitleTPnl.ResumeLayout(false);
            this.TitleTPnl.PerformLayout();
            this.MoreOperationTPnl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Panel mainPnl;
        private System.Windows.Forms.Label NameLbl;
        private System.Windows.Forms.FlowLayoutPanel ContainerPnl;
        private System.Windows.Forms.TableLayoutPanel TitleTPnl;
        private System.Windows.Forms.Panel MeasureResultPnl;
        private System.Windows.Forms.Panel PassIndicatorPnl;
        private System.Windows.Forms.Panel TopInfoPnl;
        private System.Windows.Forms.Button DelBtn;
        private System.Windows.Forms.Label DetailLbl;
        private System.Windows.Forms.TableLayoutPanel MoreOperationTPnl;
        private Button CopyBtn;
        private Button HideVisualBtn;

        #endregion
    }
}

namespace EvveLin
{
    partial class MPFloatSettingItem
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
            this.Pnl = new System.Windows.Forms.Panel();
            this.Tbx = new EvveLin.MPFloatValidationTextBox();
            this.Tkb = new System.Windows.Forms.TrackBar();
            this.Lbl = new System.Windows.Forms.Label();
            this.Pnl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Tkb)).BeginInit();
            this.SuspendLayout();
            // 
            // Pnl
            // 
            this.Pnl.BackColor = System.Drawing.Color.White;
            this.Pnl.Controls.Add(this.Tbx);
            this.Pnl.Controls.Add(this.Tkb);
            this.Pnl.Controls.Add(this.Lbl);
            this.Pnl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Pnl.Location = new System.Drawing.Point(0, 0);
            this.Pnl.Name = "Pnl";
            this.Pnl.Size = new System.Drawing.Size(337, 45);
            this.Pnl.TabIndex = 20;
            // 
            // Tbx
            // 
            this.Tbx.AutoSize = true;
            this.Tbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Tbx.IsReadOnly = false;
            this.Tbx.Location = new System.Drawing.Point(94, 11);
            this.Tbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Tbx.MaxCheck = true;
            this.Tbx.MaxEqualValid = true;
            this.Tbx.MaxValue = 100F;
            this.Tbx.MinCheck = true;
            this.Tbx.MinEqualValid = true;
            this.Tbx.MinValue = 0.1F;
            this.Tbx.Name = "Tbx";
            this.Tbx.Size = new System.Drawing.Size(42, 23);
            this.Tbx.TabIndex = 48;
            this.Tbx.Value = float.NaN;
            this.Tbx.ValueChanged += new System.EventHandler(this.Tbx_ValueChanged);
            // 
            // Tkb
            // 
            this.Tkb.BackColor = System.Drawing.Color.White;
            this.Tkb.LargeChange = 10;
            this.Tkb.Location = new System.Drawing.Point(144, 9);
            this.Tkb.Maximum = 1000;
            this.Tkb.Minimum = 1;
            this.Tkb.Name = "Tkb";
            this.Tkb.Size = new System.Drawing.Size(167, 45);
            this.Tkb.TabIndex = 7;
            this.Tkb.Value = 1;
            this.Tkb.Scroll += new System.EventHandler(this.Tkb_Scroll);
            this.Tkb.ValueChanged += new System.EventHandler(this.Tkb_ValueChanged);
            this.Tkb.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.Tkb_MouseWheel);
            // 
            // Lbl
            // 
            this.Lbl.AutoSize = true;
            this.Lbl.Location = new System.Drawing.Point(40, 14);
            this.Lbl.Name = "Lbl";
            this.Lbl.Size = new System.Drawing.Size(29, 17);
            this.Lbl.TabIndex = 17;
            this.Lbl.Text = "Txt ";
            // 
            // MPFloatSettingItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.Pnl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MPFloatSettingItem";
            this.Size = new System.Drawing.Size(337, 45);
            this.Pnl.ResumeLayout(false);
            this.Pnl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Tkb)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel Pnl;
        private MPFloatValidationTextBox Tbx;
        private System.Windows.Forms.TrackBar Tkb;
        private System.Windows.Forms.Label Lbl;

    }
}

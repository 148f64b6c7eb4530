namespace EvveLin
{
    partial class MPLogItem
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
            this.components = new System.ComponentModel.Container();
            this.IndexLbl = new System.Windows.Forms.Label();
            this.TimeStrLbl = new System.Windows.Forms.Label();
            this.TittleLbl = new System.Windows.Forms.Label();
            this.LogToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // IndexLbl
            // 
            this.IndexLbl.Dock = System.Windows.Forms.DockStyle.Left;
            this.IndexLbl.Location = new System.Drawing.Point(0, 0);
            this.IndexLbl.Name = "IndexLbl";
            this.IndexLbl.Size = new System.Drawing.Size(61, 20);
            this.IndexLbl.TabIndex = 0;
            this.IndexLbl.Text = "XXXXX";
            // 
            // TimeStrLbl
            // 
            this.TimeStrLbl.Dock = System.Windows.Forms.DockStyle.Left;
            this.TimeStrLbl.Location = new System.Drawing.Point(61, 0);
            this.TimeStrLbl.Name = "TimeStrLbl";
            this.TimeStrLbl.Size = new System.Drawing.Size(103, 20);
            this.TimeStrLbl.TabIndex = 1;
            this.TimeStrLbl.Text = "XX:XX:XX:XXX";
            // 
            // TittleLbl
            // 
            this.TittleLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TittleLbl.Location = new System.Drawing.Point(164, 0);
            this.TittleLbl.Name = "TittleLbl";
            this.TittleLbl.Size = new System.Drawing.Size(279, 20);
            this.TittleLbl.TabIndex = 2;
            this.TittleLbl.Text = "XX:XX:XX:XXX";
            // 
            // LogToolTip
            // 
            this.LogToolTip.ToolTipTitle = "Detailed Content";
            // 
            // MPLogItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.TittleLbl);
            this.Controls.Add(this.TimeStrLbl);
            this.Controls.Add(this.IndexLbl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "MPLogItem";
            this.Size = new System.Drawing.Size(443, 20);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label IndexLbl;
        private System.Windows.Forms.Label TimeStrLbl;
        private System.Windows.Forms.Label TittleLbl;
        private System.Windows.Forms.ToolTip LogToolTip;
    }
}

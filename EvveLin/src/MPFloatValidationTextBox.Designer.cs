using global::System;
using global::System.ComponentModel;
using global::System.Windows.Forms;
using global::System.Drawing;

namespace EvveLin
{
    partial class MPFloatValidationTextBox
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private IContainer components = null;

        private TextBox Tbx;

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
            this.Tbx = new global::System.Windows.Forms.TextBox();
            this.SuspendLayout();

            this.Tbx.Dock = DockStyle.Top;
            this.Tbx.Location = new Point(0, 0);
            this.Tbx.Margin = new Padding(3, 4, 3, 4);
            this.Tbx.Name = "Tbx";
            this.Tbx.Size = new Size(55, 23);
            this.Tbx.TabIndex = 0;
            this.Tbx.TextAlign = HorizontalAlignment.Center;
            this.Tbx.TextChanged += new EventHandler(this.Tbx_TextChanged);
            this.Tbx.KeyPress += new KeyPressEventHandler(this.Tbx_KeyPress);
            this.Tbx.Leave += new EventHandler(this.Tbx_Leave);

            this.AutoScaleDimensions = new SizeF(7f, 17f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(Tbx);
            this.Font = new Font("微软雅黑", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.Margin = new Padding(3, 4, 3, 4);
            this.Name = "MPFloatValidationTextBox";
            this.Size = new Size(55, 23);
            this.SizeChanged += new EventHandler(this.MPFloatValidationTextBox_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

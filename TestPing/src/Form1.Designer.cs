namespace TestPing
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.txtIP = new System.Windows.Forms.RichTextBox();
            this.tbmsg = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Dock = System.Windows.Forms.DockStyle.Left;
            this.button1.Font = new System.Drawing.Font("宋体", 35F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button1.Location = new System.Drawing.Point(0, 0);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(319, 114);
            this.button1.TabIndex = 0;
            this.button1.Text = "开始检查网络";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtIP
            // 
            this.txtIP.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtIP.Font = new System.Drawing.Font("宋体", 60F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtIP.Location = new System.Drawing.Point(319, 0);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(484, 114);
            this.txtIP.TabIndex = 1;
            this.txtIP.Text = "192.168.0.1";
            // 
            // tbmsg
            // 
            this.tbmsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbmsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbmsg.Enabled = false;
            this.tbmsg.Font = new System.Drawing.Font("宋体", 60F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tbmsg.Location = new System.Drawing.Point(803, 0);
            this.tbmsg.Name = "tbmsg";
            this.tbmsg.Size = new System.Drawing.Size(373, 114);
            this.tbmsg.TabIndex = 2;
            this.tbmsg.Text = "未知";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1176, 114);
            this.Controls.Add(this.tbmsg);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.button1);
            this.Name = "Form1";
            this.Text = "检查网络";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.RichTextBox txtIP;
        private System.Windows.Forms.RichTextBox tbmsg;
    }
}

namespace BraveTro
{
    partial class MPDisplayer2D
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
            this.SuspendLayout();
            // 
            // MPDisplayer2D
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Name = "MPDisplayer2D";
            this.Size = new System.Drawing.Size(594, 413);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MPDisplayer2D_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MPDisplayer2D_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MPDisplayer2D_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MPDisplayer2D_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.MPDisplayer2D_MouseWheel);
            this.ResumeLayout(false);

        }
    }
}

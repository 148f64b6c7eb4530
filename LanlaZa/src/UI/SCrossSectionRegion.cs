/*
 * Edits the pixel start and end corners of a cross-section region through four text boxes, laid
 * out as two rows of X, comma, Y. Assigning Entity drops every existing binding and, for a
 * non-null entity, binds each box's Text to the matching XStart, YStart, XEnd or YEnd member, so
 * edits reach that object through WinForms data binding. The constructor builds the controls first
 * and then replaces the row labels with translated text.
 */
namespace LanlaZa.UI
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using LanlaZa.Framework;
    /// <summary>
    /// Edit panel for the pixel start and end corners of a cross-section region, with one text box
    /// bound to each coordinate.
    /// </summary>
    public class SCrossSectionRegion : UserControl
    {
        /// <summary>
        /// Backing store for Entity; while it is null the four boxes carry no bindings.
        /// </summary>
        LanlaZa.Framework.CrossSectionRegion mEntity;
        private IContainer components = null;
        private Panel mainPnl;
        private Panel detailPnl;
        private TableLayoutPanel BasicDetailPnl;
        private Label XYStartLbl;
        private Label XYEndLbl;
        private ValidationTextBox XStartTb;
        private Label label3;
        private ValidationTextBox YStartTb;
        private ValidationTextBox XEndTb;
        private ValidationTextBox YEndTb;
        private Label label1;

        /// <summary>
        /// Can be set again at any time to switch the panel to another region; the getter returns
        /// exactly the object last assigned, including null.
        /// </summary>
        public LanlaZa.Framework.CrossSectionRegion Entity
        {
            get { return mEntity; }
            set
            {
                mEntity = value;

                // Bindings to any previous entity are removed first; a null entity adds no new ones.
                XStartTb.DataBindings.Clear();
                YStartTb.DataBindings.Clear();
                XEndTb.DataBindings.Clear();
                YEndTb.DataBindings.Clear();
                if (mEntity == null)
                {
                    return;
                }

                // A control's Text can hold only one binding, so the old bindings were cleared
                // above before these are added.
                Binding xStartBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.XStart));
                XStartTb.DataBindings.Add(xStartBinding);

                Binding yStartBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.YStart));
                YStartTb.DataBindings.Add(yStartBinding);

                Binding xEndBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.XEnd));
                XEndTb.DataBindings.Add(xEndBinding);

                Binding yEndBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.YEnd));
                YEndTb.DataBindings.Add(yEndBinding);
            }
        }
        public SCrossSectionRegion()
        {
            InitializeComponent();

            // This must follow InitializeComponent, because the labels only exist after it and
            // their designer text is replaced here.
            this.XYStartLbl.Text =Language.Translate("LanlaZa.XStartYStart");
            this.XYEndLbl.Text = Language.Translate("LanlaZa.XEndYEnd");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the grid out in five fixed columns of 160, 30, 40, 20 and 70 pixels and two
        /// 30-pixel rows: row labels sit in column 0, the X boxes span columns 1 and 2 (70 pixels),
        /// the comma labels sit in column 3 and the Y boxes in column 4.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainPnl = new Panel();
            this.BasicDetailPnl = new TableLayoutPanel();
            this.label1 = new Label();
            this.label3 = new Label();
            this.XYStartLbl = new Label();
            this.XYEndLbl = new Label();
            this.XStartTb = new ValidationTextBox();
            this.YStartTb = new ValidationTextBox();
            this.XEndTb = new ValidationTextBox();
            this.YEndTb = new ValidationTextBox();
            this.detailPnl = new Panel();
            this.mainPnl.SuspendLayout();
            this.BasicDetailPnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPnl
            // 
            this.mainPnl.AutoSize = true;
            this.mainPnl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mainPnl.Controls.Add(this.BasicDetailPnl);
            this.mainPnl.Dock = DockStyle.Fill;
            this.mainPnl.Font = new Font("微软雅黑", 9F);
            this.mainPnl.Location = new Point(0, 0);
            this.mainPnl.Margin = new Padding(3, 4, 3, 4);
            this.mainPnl.Name = "mainPnl";
            this.mainPnl.Size = new Size(323, 64);
            this.mainPnl.TabIndex = 0;
            // 
            // BasicDetailPnl
            // 
            this.BasicDetailPnl.ColumnCount = 5;
            this.BasicDetailPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            this.BasicDetailPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 30F));
            this.BasicDetailPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.BasicDetailPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.BasicDetailPnl.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.BasicDetailPnl.Controls.Add(this.label1, 3, 1);
            this.BasicDetailPnl.Controls.Add(this.label3, 3, 0);
            this.BasicDetailPnl.Controls.Add(this.XYStartLbl, 0, 0);
            this.BasicDetailPnl.Controls.Add(this.XYEndLbl, 0, 1);
            this.BasicDetailPnl.Controls.Add(this.XStartTb, 1, 0);
            this.BasicDetailPnl.Controls.Add(this.YStartTb, 4, 0);
            this.BasicDetailPnl.Controls.Add(this.XEndTb, 1, 1);
            this.BasicDetailPnl.Controls.Add(this.YEndTb, 4, 1);
            this.BasicDetailPnl.Location = new Point(0, 0);
            this.BasicDetailPnl.Margin = new Padding(3, 4, 3, 4);
            this.BasicDetailPnl.Name = "BasicDetailPnl";
            this.BasicDetailPnl.RowCount = 2;
            this.BasicDetailPnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.BasicDetailPnl.Size = new Size(320, 60);
            this.BasicDetailPnl.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Dock = DockStyle.Fill;
            this.label1.Font = new Font("微软雅黑", 9F);
            this.label1.Location = new Point(230, 30);
            this.label1.Margin = new Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(20, 30);
            this.label1.TabIndex = 16;
            this.label1.Text = ",";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.Dock = DockStyle.Fill;
            this.label3.Font = new Font("微软雅黑", 9F);
            this.label3.Location = new Point(230, 0);
            this.label3.Margin = new Padding(0);
            this.label3.Name = "label3";
            this.label3.Size = new Size(20, 30);
            this.label3.TabIndex = 12;
            this.label3.Text = ",";
            this.label3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // XYStartLbl
            // 
            this.XYStartLbl.Dock = DockStyle.Fill;
            this.XYStartLbl.Font = new Font("微软雅黑", 9F);
            this.XYStartLbl.Location = new Point(0, 0);
            this.XYStartLbl.Margin = new Padding(0);
            this.XYStartLbl.Name = "XYStartLbl";
            this.XYStartLbl.Size = new Size(160, 30);
            this.XYStartLbl.TabIndex = 0;
            this.XYStartLbl.Text = "X Start,YStart(pixel)";
            this.XYStartLbl.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // XYEndLbl
            // 
            this.XYEndLbl.Dock = DockStyle.Fill;
            this.XYEndLbl.Font = new Font("微软雅黑", 9F);
            this.XYEndLbl.Location = new Point(0, 30);
            this.XYEndLbl.Margin = new Padding(0);
            this.XYEndLbl.Name = "XYEndLbl";
            this.XYEndLbl.Size = new Size(160, 30);
            this.XYEndLbl.TabIndex = 1;
            this.XYEndLbl.Text = "X End,YEnd(pixel)";
            this.XYEndLbl.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // XStartTb
            // 
            this.BasicDetailPnl.SetColumnSpan(this.XStartTb, 2);
            this.XStartTb.Dock = DockStyle.Fill;
            this.XStartTb.Font = new Font("微软雅黑", 9F);
            this.XStartTb.Location = new Point(160, 3);
            this.XStartTb.Margin = new Padding(0, 3, 0, 3);
            this.XStartTb.MaxCheck = false;
            this.XStartTb.MaxEqualValid = true;
            this.XStartTb.MaxValue = 0D;
            this.XStartTb.MinCheck = false;
            this.XStartTb.MinEqualValid = true;
            this.XStartTb.MinValue = 0D;
            this.XStartTb.Name = "XStartTb";
            this.XStartTb.Size = new Size(70, 23);
            this.XStartTb.TabIndex = 2;
            // 
            // YStartTb
            // 
            this.YStartTb.Dock = DockStyle.Fill;
            this.YStartTb.Font = new Font("微软雅黑", 9F);
            this.YStartTb.Location = new Point(250, 3);
            this.YStartTb.Margin = new Padding(0, 3, 0, 3);
            this.YStartTb.MaxCheck = false;
            this.YStartTb.MaxEqualValid = true;
            this.YStartTb.MaxValue = 0D;
            this.YStartTb.MinCheck = false;
            this.YStartTb.MinEqualValid = true;
            this.YStartTb.MinValue = 0D;
            this.YStartTb.Name = "YStartTb";
            this.YStartTb.Size = new Size(70, 23);
            this.YStartTb.TabIndex = 13;
            // 
            // XEndTb
            // 
            this.BasicDetailPnl.SetColumnSpan(this.XEndTb, 2);
            this.XEndTb.Dock = DockStyle.Fill;
            this.XEndTb.Font = new Font("微软雅黑", 9F);
            this.XEndTb.Location = new Point(160, 33);
            this.XEndTb.Margin = new Padding(0, 3, 0, 3);
            this.XEndTb.MaxCheck = false;
            this.XEndTb.MaxEqualValid = true;
            this.XEndTb.MaxValue = 0D;
            this.XEndTb.MinCheck = false;
            this.XEndTb.MinEqualValid = true;
            this.XEndTb.MinValue = 0D;
            this.XEndTb.Name = "XEndTb";
            this.XEndTb.Size = new Size(70, 23);
            this.XEndTb.TabIndex = 14;
            // 
            // YEndTb
            // 
            this.YEndTb.Dock = DockStyle.Fill;
            this.YEndTb.Font = new Font("微软雅黑", 9F);
            this.YEndTb.Location = new Point(250, 33);
            this.YEndTb.Margin = new Padding(0, 3, 0, 3);
            this.YEndTb.MaxCheck = false;
            this.YEndTb.MaxEqualValid = true;
            this.YEndTb.MaxValue = 0D;
            this.YEndTb.MinCheck = false;
            this.YEndTb.MinEqualValid = true;
            this.YEndTb.MinValue = 0D;
            this.YEndTb.Name = "YEndTb";
            this.YEndTb.Size = new Size(70, 23);
            this.YEndTb.TabIndex = 15;
            // 
            // detailPnl
            // 
            this.detailPnl.AutoSize = true;
            this.detailPnl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.detailPnl.Dock = DockStyle.Top;
            this.detailPnl.Location = new Point(0, 0);
            this.detailPnl.Margin = new Padding(3, 4, 3, 4);
            this.detailPnl.Name = "detailPnl";
            this.detailPnl.Size = new Size(320, 0);
            this.detailPnl.TabIndex = 0;
            // 
            // SCrossSectionRegion
            // 
            this.AutoScaleDimensions = new SizeF(7F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mainPnl);
            this.Font = new Font("微软雅黑", 9F);
            this.Margin = new Padding(0);
            this.Name = "SCrossSectionRegion";
            this.Size = new Size(323, 64);
            this.mainPnl.ResumeLayout(false);
            this.BasicDetailPnl.ResumeLayout(false);
            this.BasicDetailPnl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

/*
 * Provides a WinForms control that edits a RectangleRegion. A title row holds a toggle button that
 * shows or hides a detail area. Assigning Entity binds the fixed text boxes and check boxes to the
 * entity's properties. It then has ModuleSettingPanel build editors for four reference properties
 * and places them in the first four rows of the basic grid. For an EdgeRectangleRegion it also
 * reveals a second table and fills it with generated editors for six edge settings.
 */
namespace LanlaZa.UI {
    using LanlaZa.Framework;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    public class SRectangleRegion : UserControl {
        /// <summary>
        /// Tracks whether DetailPnl is visible. It starts false, and the constructor's single
        /// toggle call turns it true.
        /// </summary>
        private bool showDetail;
        private RectangleRegion mEntity;
        private IContainer components;
        private Label TitleLabel;
        private Button toggleBtn;
        private Label ZRangLabel;
        private Label XYRangLabel;
        private ValidationTextBox XStartTb;
        private ValidationTextBox ZEndTb;
        private Label label3;
        private ValidationTextBox ZStartTb;
        private ValidationTextBox YStartTb;
        private TableLayoutPanel titleTPnl;
        private Panel mainPnl;
        private TableLayoutPanel BasicDetailPnl;
        private Panel DetailPnl;
        private TableLayoutPanel ExtraDetailPnl;
        private ValidationTextBox HeightTb;
        private ValidationTextBox WidthTb;
        private Label WidthHeightLabel;
        private Label RectangleAngleLabel;
        private ValidationTextBox RectangleAngleTb;
        private Label UseYCordReferLabel;
        private Label UseXCordReferLabel;
        private CheckBox UseXCordReferCB;
        private CheckBox UseYCordReferCB;
        private CheckBox UseRotateReferCB;
        private Label UseRotateReferCordLabel;
        private Label RotateLineReferenceCordLabel;
        private Label label2;
        private Label label1;

        public RectangleRegion Entity {
            get {
                return mEntity;
            }
            // A null value is stored, but nothing is bound or cleared. A non-null value gets text
            // bindings on the default update mode, which writes back when the control validates.
            set {
                mEntity = value;

                if (mEntity == null) return;

                //基本参数绑定
                var binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.XStartRelative));
                XStartTb.DataBindings.Add(binding);
                binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.YStartRelative));
                YStartTb.DataBindings.Add(binding);
                binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.ZStart));
                ZStartTb.DataBindings.Add(binding);
                binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.ZEnd));
                ZEndTb.DataBindings.Add(binding);
                binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.Name));
                TitleLabel.DataBindings.Add(binding);
                binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.Width));
                WidthTb.DataBindings.Add(binding);
                binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.Height));
                HeightTb.DataBindings.Add(binding);
                binding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.RotateAngleRelative));
                RectangleAngleTb.DataBindings.Add(binding);

                binding = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.UseXCordReference));
                // Check boxes push to the entity on every click, because OnPropertyChanged does
                // not wait for validation as the text boxes do.
                binding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                UseXCordReferCB.DataBindings.Add(binding);
                binding = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.UseYCordReference));
                binding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                UseYCordReferCB.DataBindings.Add(binding);
                binding = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.UseRotateReference));
                binding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                UseRotateReferCB.DataBindings.Add(binding);

                //参数
                binding = new Binding("Visible", mEntity, ModelBase.GetMemberName(() => mEntity.UseRotateReference));
                RotateLineReferenceCordLabel.DataBindings.Add(binding);

                //其余Setting参数
                var manager = new ModuleSettingPanel();
                List<PropertyInfo> excludeProp = new List<PropertyInfo>();
                var propXCor = mEntity.GetType().GetProperty("XCordReference");
                var propYCor = mEntity.GetType().GetProperty("YCordReference");
                var propRotate = mEntity.GetType().GetProperty("RotateReference");
                var propRotateCord = mEntity.GetType().GetProperty("RotateReferCord");
                excludeProp.Add(propXCor); excludeProp.Add(propYCor);
                excludeProp.Add(propRotate); excludeProp.Add(propRotateCord);
                // Holds one grid row per listed property, in list order: 0 XCordReference, 1
                // YCordReference, 2 RotateReference, 3 RotateReferCord. These rows line up with
                // the designer labels in column 0 of rows 0 to 3.
                int row = 0;
                foreach (PropertyInfo p in excludeProp) {
                    var lst = manager.GenerateElements(mEntity, p);
                    foreach (var item in lst) {
                        int i = 0;
                        var att = (SettingAttribute)System.Attribute.GetCustomAttribute(p, typeof(SettingAttribute));
                        foreach (Control c in item.Controls) {
                            // Only the control at index 1 of each generated item is moved into the
                            // grid; the item's other controls are not placed.
                            if (i == 1) {
                                // In row 3, which has no check box, the editor starts at column 1
                                // and spans 4 columns (30+40+20+70 = 160 px). Rows 0 to 2 keep
                                // column 1 for their check box, so the editor starts at column 2
                                // and spans 3 columns (130 px).
                                if (row == 3) {
                                    BasicDetailPnl.Controls.Add(c, 1, row);
                                    BasicDetailPnl.SetColumnSpan(c, 4);
                                } else {
                                    BasicDetailPnl.Controls.Add(c, 2, row);
                                    BasicDetailPnl.SetColumnSpan(c, 3);
                                }
                                // When the property's SettingAttribute asks for it, the editor's
                                // visibility follows the entity property named by VisibleProperty.
                                if (att != null && att.BindingVisible) {
                                    var binding1 = new Binding("Visible", mEntity, att.VisibleProperty);
                                    c.DataBindings.Add(binding1);
                                }
                            }
                            i++;
                        }
                    }

                    row++;
                }
                //边
                if (mEntity is EdgeRectangleRegion) {
                    ExtraDetailPnl.Visible = true;
                    var edgeEntity = mEntity as EdgeRectangleRegion;
                    var manager1 = new ModuleSettingPanel();
                    // The row order comes from GetOderedSettingProperties; propArray only filters
                    // that list by name, so its own order has no effect.
                    List<PropertyInfo> includeProp = new List<PropertyInfo>(ModelBase.GetOderedSettingProperties(mEntity));
                    var propArray = new string[] { ModelBase.GetMemberName(() => edgeEntity.EdgeType) ,ModelBase.GetMemberName(() => edgeEntity.EdgeSearchDirection),
                        ModelBase.GetMemberName(() => edgeEntity.WindowSize),ModelBase.GetMemberName(() => edgeEntity.OutlierThreshold)
                        ,ModelBase.GetMemberName(() => edgeEntity.EdgeOrder),ModelBase.GetMemberName(() => edgeEntity.EdgeNumber) };
                    int j = 0;
                    foreach (PropertyInfo p in includeProp) {
                        if (propArray.Contains(p.Name)) {
                            var lst = manager1.GenerateElements(edgeEntity, p);
                            foreach (var item in lst) {
                                ExtraDetailPnl.Controls.Add(item);
                                // Each generated item spans both 160 px columns, so it takes the
                                // full 320 px width.
                                ExtraDetailPnl.SetColumnSpan(item, 2);
                            }
                            j++;
                        }
                    }


                }
            }
        }

        public SRectangleRegion() {
            InitializeComponent();
            ExtraDetailPnl.Visible = false;
            // The toggle handler uses neither argument. Calling it once flips showDetail from
            // false to true, so the detail area starts expanded and the button starts shaded.
            this.toggleBtn_Click(null, null);
            //多语言翻译
            XYRangLabel.Text = Language.Translate("LanlaZa.XStartYStart");
            ZRangLabel.Text = Language.Translate("LanlaZa.ZRangeMm");
            WidthHeightLabel.Text = Language.Translate("LanlaZa.RegionWidthHeight");
            RectangleAngleLabel.Text = Language.Translate("LanlaZa.RotateAngle");
            UseXCordReferLabel.Text = Language.Translate("LanlaZa.UseXCordReference");
            UseYCordReferLabel.Text = Language.Translate("LanlaZa.UseYCordReference");
            UseRotateReferCordLabel.Text = Language.Translate("LanlaZa.RotateReferCord");
            RotateLineReferenceCordLabel.Text = Language.Translate("LanlaZa.RotateLineReferenceCord");
        }

        /// <summary>
        /// Each click flips the visibility of the whole detail area, basic and extra tables alike,
        /// and shades the button while the area is open.
        /// </summary>
        private void toggleBtn_Click(object sender, EventArgs e) {
            showDetail = !showDetail;
            toggleBtn.BackColor = showDetail ? SystemColors.ButtonShadow : SystemColors.Control;
            DetailPnl.Visible = showDetail;
        }

        protected override void Dispose(bool disposing) {
            // Disposes the designer container if one exists, then lets the base class release the
            // child controls.
            if (disposing && components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 320 px wide control. The title table has a stretching label and a 40 px
        /// button. Under it, BasicDetailPnl has five columns (160/30/40/20/70). Its rows 0 to 2
        /// hold the reference check boxes and row 3 sizes itself to the generated editor. Rows 4 to
        /// 7 hold X/Y start, width/height, Z start–end and angle, with the separator labels in
        /// column 2. ExtraDetailPnl has six 30 px rows, is docked at the bottom and starts hidden
        /// (see the constructor). Layout is suspended while children are added and resumed at the
        /// end, so the grids are arranged once.
        /// </summary>
        private void InitializeComponent() {
            this.TitleLabel = new System.Windows.Forms.Label();
            this.toggleBtn = new System.Windows.Forms.Button();
            this.BasicDetailPnl = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.RotateLineReferenceCordLabel = new System.Windows.Forms.Label();
            this.UseRotateReferCB = new System.Windows.Forms.CheckBox();
            this.UseRotateReferCordLabel = new System.Windows.Forms.Label();
            this.UseYCordReferLabel = new System.Windows.Forms.Label();
            this.UseXCordReferLabel = new System.Windows.Forms.Label();
            this.RectangleAngleLabel = new System.Windows.Forms.Label();
            this.RectangleAngleTb = new LanlaZa.UI.ValidationTextBox();
            this.HeightTb = new LanlaZa.UI.ValidationTextBox();
            this.WidthTb = new LanlaZa.UI.ValidationTextBox();
            this.WidthHeightLabel = new System.Windows.Forms.Label();
            this.ZEndTb = new LanlaZa.UI.ValidationTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ZStartTb = new LanlaZa.UI.ValidationTextBox();
            this.ZRangLabel = new System.Windows.Forms.Label();
            this.YStartTb = new LanlaZa.UI.ValidationTextBox();
            this.XStartTb = new LanlaZa.UI.ValidationTextBox();
            this.XYRangLabel = new System.Windows.Forms.Label();
            this.UseXCordReferCB = new System.Windows.Forms.CheckBox();
            this.UseYCordReferCB = new System.Windows.Forms.CheckBox();
            this.titleTPnl = new System.Windows.Forms.TableLayoutPanel();
            this.mainPnl = new System.Windows.Forms.Panel();
            this.DetailPnl = new System.Windows.Forms.Panel();
            this.ExtraDetailPnl = new System.Windows.Forms.TableLayoutPanel();
            this.BasicDetailPnl.SuspendLayout();
            this.titleTPnl.SuspendLayout();
            this.mainPnl.SuspendLayout();
            this.DetailPnl.SuspendLayout();
            this.SuspendLayout();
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
            this.toggleBtn.Click += new System.EventHandler(this.toggleBtn_Click);
            // 
            // BasicDetailPnl
            // 
            this.BasicDetailPnl.AutoSize = true;
            this.BasicDetailPnl.ColumnCount = 5;
            this.BasicDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.BasicDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.BasicDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.BasicDetailPnl.Controls.Add(this.label2, 2, 5);
            this.BasicDetailPnl.Controls.Add(this.label1, 2, 6);
            this.BasicDetailPnl.Controls.Add(this.RotateLineReferenceCordLabel, 0, 3);
            this.BasicDetailPnl.Controls.Add(this.UseRotateReferCB, 1, 2);
            this.BasicDetailPnl.Controls.Add(this.UseRotateReferCordLabel, 0, 2);
            this.BasicDetailPnl.Controls.Add(this.UseYCordReferLabel, 0, 1);
            this.BasicDetailPnl.Controls.Add(this.UseXCordReferLabel, 0, 0);
            this.BasicDetailPnl.Controls.Add(this.RectangleAngleLabel, 0, 7);
            this.BasicDetailPnl.Controls.Add(this.RectangleAngleTb, 1, 7);
            this.BasicDetailPnl.Controls.Add(this.HeightTb, 4, 5);
            this.BasicDetailPnl.Controls.Add(this.WidthTb, 1, 5);
            this.BasicDetailPnl.Controls.Add(this.WidthHeightLabel, 0, 5);
            this.BasicDetailPnl.Controls.Add(this.ZEndTb, 4, 6);
            this.BasicDetailPnl.Controls.Add(this.label3, 2, 4);
            this.BasicDetailPnl.Controls.Add(this.ZStartTb, 1, 6);
            this.BasicDetailPnl.Controls.Add(this.ZRangLabel, 0, 6);
            this.BasicDetailPnl.Controls.Add(this.YStartTb, 4, 4);
            this.BasicDetailPnl.Controls.Add(this.XStartTb, 1, 4);
            this.BasicDetailPnl.Controls.Add(this.XYRangLabel, 0, 4);
            this.BasicDetailPnl.Controls.Add(this.UseXCordReferCB, 1, 0);
            this.BasicDetailPnl.Controls.Add(this.UseYCordReferCB, 1, 1);
            this.BasicDetailPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.BasicDetailPnl.Location = new System.Drawing.Point(0, 0);
            this.BasicDetailPnl.Margin = new System.Windows.Forms.Padding(0);
            this.BasicDetailPnl.Name = "BasicDetailPnl";
            this.BasicDetailPnl.RowCount = 8;
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.BasicDetailPnl.Size = new System.Drawing.Size(320, 240);
            this.BasicDetailPnl.TabIndex = 18;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(230, 150);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 30);
            this.label2.TabIndex = 27;
            this.label2.Text = ",";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(230, 180);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 30);
            this.label1.TabIndex = 26;
            this.label1.Text = "-";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RotateLineReferenceCordLabel
            // 
            this.RotateLineReferenceCordLabel.Location = new System.Drawing.Point(0, 90);
            this.RotateLineReferenceCordLabel.Margin = new System.Windows.Forms.Padding(0);
            this.RotateLineReferenceCordLabel.Name = "RotateLineReferenceCordLabel";
            this.RotateLineReferenceCordLabel.Size = new System.Drawing.Size(160, 30);
            this.RotateLineReferenceCordLabel.TabIndex = 25;
            this.RotateLineReferenceCordLabel.Text = "RotateReferCord";
            this.RotateLineReferenceCordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UseRotateReferCB
            // 
            this.UseRotateReferCB.AutoSize = true;
            this.UseRotateReferCB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UseRotateReferCB.Location = new System.Drawing.Point(163, 63);
            this.UseRotateReferCB.Name = "UseRotateReferCB";
            this.UseRotateReferCB.Size = new System.Drawing.Size(24, 24);
            this.UseRotateReferCB.TabIndex = 24;
            this.UseRotateReferCB.Text = "checkBox1";
            this.UseRotateReferCB.UseVisualStyleBackColor = true;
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
            // RectangleAngleLabel
            // 
            this.RectangleAngleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RectangleAngleLabel.Location = new System.Drawing.Point(0, 210);
            this.RectangleAngleLabel.Margin = new System.Windows.Forms.Padding(0);
            this.RectangleAngleLabel.Name = "RectangleAngleLabel";
            this.RectangleAngleLabel.Size = new System.Drawing.Size(160, 30);
            this.RectangleAngleLabel.TabIndex = 18;
            this.RectangleAngleLabel.Text = "RectangleAngle";
            this.RectangleAngleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RectangleAngleTb
            // 
            this.BasicDetailPnl.SetColumnSpan(this.RectangleAngleTb, 4);
            this.RectangleAngleTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RectangleAngleTb.Location = new System.Drawing.Point(160, 213);
            this.RectangleAngleTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.RectangleAngleTb.MaxCheck = false;
            this.RectangleAngleTb.MaxEqualValid = true;
            this.RectangleAngleTb.MaxValue = 0D;
            this.RectangleAngleTb.MinCheck = false;
            this.RectangleAngleTb.MinEqualValid = true;
            this.RectangleAngleTb.MinValue = 0D;
            this.RectangleAngleTb.Name = "RectangleAngleTb";
            this.RectangleAngleTb.Size = new System.Drawing.Size(160, 27);
            this.RectangleAngleTb.TabIndex = 17;
            // 
            // HeightTb
            // 
            this.HeightTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HeightTb.Location = new System.Drawing.Point(250, 153);
            this.HeightTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.HeightTb.MaxCheck = false;
            this.HeightTb.MaxEqualValid = true;
            this.HeightTb.MaxValue = 0D;
            this.HeightTb.MinCheck = false;
            this.HeightTb.MinEqualValid = true;
            this.HeightTb.MinValue = 0D;
            this.HeightTb.Name = "HeightTb";
            this.HeightTb.Size = new System.Drawing.Size(70, 27);
            this.HeightTb.TabIndex = 16;
            // 
            // WidthTb
            // 
            this.BasicDetailPnl.SetColumnSpan(this.WidthTb, 2);
            this.WidthTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WidthTb.Location = new System.Drawing.Point(160, 153);
            this.WidthTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.WidthTb.MaxCheck = false;
            this.WidthTb.MaxEqualValid = true;
            this.WidthTb.MaxValue = 0D;
            this.WidthTb.MinCheck = false;
            this.WidthTb.MinEqualValid = true;
            this.WidthTb.MinValue = 0D;
            this.WidthTb.Name = "WidthTb";
            this.WidthTb.Size = new System.Drawing.Size(70, 27);
            this.WidthTb.TabIndex = 14;
            // 
            // WidthHeightLabel
            // 
            this.WidthHeightLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WidthHeightLabel.Location = new System.Drawing.Point(0, 150);
            this.WidthHeightLabel.Margin = new System.Windows.Forms.Padding(0);
            this.WidthHeightLabel.Name = "WidthHeightLabel";
            this.WidthHeightLabel.Size = new System.Drawing.Size(160, 30);
            this.WidthHeightLabel.TabIndex = 13;
            this.WidthHeightLabel.Text = "Width";
            this.WidthHeightLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.label3.Location = new System.Drawing.Point(230, 120);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(20, 30);
            this.label3.TabIndex = 11;
            this.label3.Text = ",";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ZStartTb
            // 
            this.BasicDetailPnl.SetColumnSpan(this.ZStartTb, 2);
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
            // YStartTb
            // 
            this.YStartTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.YStartTb.Location = new System.Drawing.Point(250, 123);
            this.YStartTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.YStartTb.MaxCheck = false;
            this.YStartTb.MaxEqualValid = true;
            this.YStartTb.MaxValue = 0D;
            this.YStartTb.MinCheck = false;
            this.YStartTb.MinEqualValid = true;
            this.YStartTb.MinValue = 0D;
            this.YStartTb.Name = "YStartTb";
            this.YStartTb.Size = new System.Drawing.Size(70, 27);
            this.YStartTb.TabIndex = 7;
            // 
            // XStartTb
            // 
            this.BasicDetailPnl.SetColumnSpan(this.XStartTb, 2);
            this.XStartTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.XStartTb.Location = new System.Drawing.Point(160, 123);
            this.XStartTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.XStartTb.MaxCheck = false;
            this.XStartTb.MaxEqualValid = true;
            this.XStartTb.MaxValue = 0D;
            this.XStartTb.MinCheck = false;
            this.XStartTb.MinEqualValid = true;
            this.XStartTb.MinValue = 0D;
            this.XStartTb.Name = "XStartTb";
            this.XStartTb.Size = new System.Drawing.Size(70, 27);
            this.XStartTb.TabIndex = 4;
            // 
            // XYRangLabel
            // 
            this.XYRangLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.XYRangLabel.Location = new System.Drawing.Point(0, 120);
            this.XYRangLabel.Margin = new System.Windows.Forms.Padding(0);
            this.XYRangLabel.Name = "XYRangLabel";
            this.XYRangLabel.Size = new System.Drawing.Size(160, 30);
            this.XYRangLabel.TabIndex = 1;
            this.XYRangLabel.Text = "X Start,YStart(pixel)";
            this.XYRangLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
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
            this.UseYCordReferCB.Text = "checkBox1";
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
            this.titleTPnl.Margin = new System.Windows.Forms.Padding(0);
            this.titleTPnl.Name = "titleTPnl";
            this.titleTPnl.RowCount = 1;
            this.titleTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.titleTPnl.Size = new System.Drawing.Size(320, 30);
            this.titleTPnl.TabIndex = 18;
            // 
            // mainPnl
            // 
            this.mainPnl.AutoSize = true;
            this.mainPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainPnl.Controls.Add(this.DetailPnl);
            this.mainPnl.Controls.Add(this.titleTPnl);
            this.mainPnl.Location = new System.Drawing.Point(0, 0);
            this.mainPnl.Margin = new System.Windows.Forms.Padding(0);
            this.mainPnl.MinimumSize = new System.Drawing.Size(320, 0);
            this.mainPnl.Name = "mainPnl";
            this.mainPnl.Size = new System.Drawing.Size(320, 450);
            this.mainPnl.TabIndex = 19;
            // 
            // DetailPnl
            // 
            this.DetailPnl.AutoSize = true;
            this.DetailPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.DetailPnl.Controls.Add(this.ExtraDetailPnl);
            this.DetailPnl.Controls.Add(this.BasicDetailPnl);
            this.DetailPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DetailPnl.Location = new System.Drawing.Point(0, 30);
            this.DetailPnl.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DetailPnl.MinimumSize = new System.Drawing.Size(320, 42);
            this.DetailPnl.Name = "DetailPnl";
            this.DetailPnl.Size = new System.Drawing.Size(320, 420);
            this.DetailPnl.TabIndex = 19;
            // 
            // ExtraDetailPnl
            // 
            this.ExtraDetailPnl.ColumnCount = 2;
            this.ExtraDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.ExtraDetailPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.ExtraDetailPnl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ExtraDetailPnl.Location = new System.Drawing.Point(0, 240);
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
            this.ExtraDetailPnl.TabIndex = 19;
            // 
            // SRectangleRegion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mainPnl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(306, 34);
            this.Name = "SRectangleRegion";
            this.Size = new System.Drawing.Size(320, 450);
            this.BasicDetailPnl.ResumeLayout(false);
            this.BasicDetailPnl.PerformLayout();
            this.titleTPnl.ResumeLayout(false);
            this.mainPnl.ResumeLayout(false);
            this.mainPnl.PerformLayout();
            this.DetailPnl.ResumeLayout(false);
            this.DetailPnl.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

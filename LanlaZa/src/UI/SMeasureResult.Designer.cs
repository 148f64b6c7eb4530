using LanlaZa.Framework;
using System;
using System.Windows.Forms;
using System.Linq.Expressions;

namespace LanlaZa.UI
{
    public class SMeasureResult : UserControl
    {
        private LanlaZa.Framework.MeasureResult mEntity;

        public LanlaZa.Framework.MeasureResult Entity
        {
            get { return mEntity; }
            set 
            {
                if (mEntity != null)
                {
                    mEntity.PropertyChanged -= Entity_PropertyChanged;
                    foreach (Control control in new Control[] { NominalValueTb, UpperTolerenceTb, LowerTolerenceTb, UseRectifyCB, RectifyRatioTB, RectifyOffsetTB, EnableStatsCB, MaxStatsRecordsTb, UnitCbBox })
                    {
                        control.DataBindings.Clear();
                    }
                }
                mEntity = value;
                if (mEntity == null) return;
                mEntity.PropertyChanged += Entity_PropertyChanged;

                var nominalValueBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.NominalValue));
                NominalValueTb.DataBindings.Add(nominalValueBinding);

                var UppderTolerenceBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.UpperTolerence));
                UpperTolerenceTb.DataBindings.Add(UppderTolerenceBinding);

                var LowerTolerenceBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.LowerTolerence));
                LowerTolerenceTb.DataBindings.Add(LowerTolerenceBinding);

                var RectifyCheckedBinding = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.UseRectify));
                RectifyCheckedBinding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                UseRectifyCB.DataBindings.Add(RectifyCheckedBinding);

                var RectifyRatioBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.RectifyRatio));
                RectifyRatioTB.DataBindings.Add(RectifyRatioBinding);

                var RectifyOffsetBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.RectifyOffset));
                RectifyOffsetTB.DataBindings.Add(RectifyOffsetBinding);

                var StatsCheckedBinding = new Binding("Checked", mEntity, ModelBase.GetMemberName(() => mEntity.EnabelStatistics));
                StatsCheckedBinding.DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
                EnableStatsCB.DataBindings.Add(StatsCheckedBinding);

                var StatsMaxRecordsBinding = new Binding("Text", mEntity, ModelBase.GetMemberName(() => mEntity.MaxStatisticRecords));
                MaxStatsRecordsTb.DataBindings.Add(StatsMaxRecordsBinding);

                var UnitBinding = new Binding("SelectedItem", mEntity, ModelBase.GetMemberName(() => mEntity.Unit));
                UnitCbBox.DataBindings.Add(UnitBinding);
                UpdateStats();

            } 
        }

        private void Entity_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StatisticsUpdate")
            {
                UpdateStats();
            }
        }

        public SMeasureResult()
        {
           
			InitializeComponent();
            var VisibleBinding = new Binding("Visible", UseRectifyCB, "Checked");
            RectifyParamsTPnl.DataBindings.Add(VisibleBinding);

           var ColorBinding = new Binding("Visible", EnableStatsCB, "Checked");
           StatsParamsTPnl.DataBindings.Add(ColorBinding);

           nominalValueLabel.Text = Language.Translate("LanlaZa.NominalValueMm");
           toleranceLabel.Text = Language.Translate("LanlaZa.ToleranceMm");
           useRectifyLabel.Text = Language.Translate("LanlaZa.Use Rectify");
           RectifyRatioLbl.Text = Language.Translate("LanlaZa.Rectify Ratio");
           RectifyOffsetLbl.Text = Language.Translate("LanlaZa.Rectify Offset");
           enableStatsLabel.Text = Language.Translate("LanlaZa.EnabelStatistics");
           MaxStatsRecordsLbl.Text = Language.Translate("LanlaZa.MaxStatisticRecords");
           UnitLabel.Text = Language.Translate("LanlaZa.Unit");

            Array units = Enum.GetValues(typeof(UnitEnum));
            UnitCbBox.DataSource = units;
            UnitCbBox.SelectedIndexChanged += ComboBox_SelectedIndexChanged;
           
        }

        void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Entity == null) return;
            Entity.Unit = (UnitEnum)UnitCbBox.SelectedItem;
        }

        private void UpdateStats()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new System.Action(() =>
                {
                    DoUpdateStats();
                }));
            }
            else
            {
                DoUpdateStats();
            }
            
        }

        private void DoUpdateStats()
        {
            //Stats Min
            string maxStatsRecords = Language.Translate("LanlaZa.Invalid");
            string posValue = "";

            if (Entity.MinimumValue >= 0) posValue = " ";
            if (!double.IsNaN(Entity.MinimumValue))
            {
                maxStatsRecords = Tools.CovertUnitFromMm(Entity.MinimumValue, Entity.Unit) + " " + posValue + Entity.Unit.ToString();
            }

            StatsMinLbl.Text = Language.Translate("LanlaZa.MinimumValue") + " : " + maxStatsRecords;

            //Stats Max
            maxStatsRecords = Language.Translate("LanlaZa.Invalid");
            posValue = "";

            if (Entity.MaximumValue >= 0) posValue = " ";
            if (!double.IsNaN(Entity.MaximumValue))
            {
                maxStatsRecords = Tools.CovertUnitFromMm(Entity.MaximumValue, Entity.Unit) + " " + posValue + Entity.Unit.ToString();
            }

            StatsMaxLbl.Text = Language.Translate("LanlaZa.MaximumValue") + " : " + maxStatsRecords;

            //Stats Average
            maxStatsRecords = Language.Translate("LanlaZa.Invalid");
            posValue = "";

            if (Entity.AverageValue >= 0) posValue = " ";
            if (!double.IsNaN(Entity.AverageValue))
            {
                maxStatsRecords = Tools.CovertUnitFromMm(Entity.AverageValue, Entity.Unit) + " " + posValue + Entity.Unit.ToString();
            }

            StatsAvgLbl.Text = Language.Translate("LanlaZa.AverageValue") + " : " + maxStatsRecords;
            //Stats Std
            maxStatsRecords = Language.Translate("LanlaZa.Invalid");
            posValue = "";

            if (Entity.Std >= 0) posValue = " ";
            if (!double.IsNaN(Entity.Std))
            {
                maxStatsRecords = Tools.CovertUnitFromMm(Entity.Std, Entity.Unit) + " " + posValue + Entity.Unit.ToString();
            }

            StatsStdLbl.Text = Language.Translate("LanlaZa.Std") + " : " + maxStatsRecords;
            //Stats Range
            maxStatsRecords = Language.Translate("LanlaZa.Invalid");
            posValue = "";

            if (Entity.Range >= 0) posValue = " ";
            if (!double.IsNaN(Entity.Range))
            {
                maxStatsRecords = Tools.CovertUnitFromMm(Entity.Range, Entity.Unit) + " " + posValue + Entity.Unit.ToString();
            }

            StatsRangeLbl.Text = Language.Translate("LanlaZa.Range") + " : " + maxStatsRecords;
            //Yield
            maxStatsRecords = Language.Translate("LanlaZa.Invalid");
            if (Entity.TotalCount != 0)
            {
                maxStatsRecords = Entity.PassCount + "/" + Entity.TotalCount + " (" + Tools.SignificantDigit((100.0 * Entity.PassCount / Entity.TotalCount), 4) + "%)";
            }
            StatsYieldLbl.Text = Language.Translate("LanlaZa.Yield") + " : " + maxStatsRecords;

        }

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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设控制件计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.mainPnl = new System.Windows.Forms.Panel();
            this.StatsParamsTPnl = new System.Windows.Forms.TableLayoutPanel();
            this.StatsRangeLbl = new System.Windows.Forms.Label();
            this.StatsYieldLbl = new System.Windows.Forms.Label();
            this.StatsStdLbl = new System.Windows.Forms.Label();
            this.StatsAvgLbl = new System.Windows.Forms.Label();
            this.StatsMaxLbl = new System.Windows.Forms.Label();
            this.MaxStatsRecordsTb = new LanlaZa.UI.ValidationTextBox();
            this.StatsMinLbl = new System.Windows.Forms.Label();
            this.MaxStatsRecordsLbl = new System.Windows.Forms.Label();
            this.RectifyParamsTPnl = new System.Windows.Forms.TableLayoutPanel();
            this.RectifyOffsetTB = new LanlaZa.UI.ValidationTextBox();
            this.RectifyRatioTB = new LanlaZa.UI.ValidationTextBox();
            this.RectifyOffsetLbl = new System.Windows.Forms.Label();
            this.RectifyRatioLbl = new System.Windows.Forms.Label();
            this.DetailPnl = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.UnitLabel = new System.Windows.Forms.Label();
            this.nominalValueLabel = new System.Windows.Forms.Label();
            this.EnableStatsCB = new System.Windows.Forms.CheckBox();
            this.enableStatsLabel = new System.Windows.Forms.Label();
            this.useRectifyLabel = new System.Windows.Forms.Label();
            this.LowerTolerenceTb = new LanlaZa.UI.ValidationTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.UpperTolerenceTb = new LanlaZa.UI.ValidationTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.NominalValueTb = new LanlaZa.UI.ValidationTextBox();
            this.toleranceLabel = new System.Windows.Forms.Label();
            this.UseRectifyCB = new System.Windows.Forms.CheckBox();
            this.UnitCbBox = new System.Windows.Forms.ComboBox();
            this.mainPnl.SuspendLayout();
            this.StatsParamsTPnl.SuspendLayout();
            this.RectifyParamsTPnl.SuspendLayout();
            this.DetailPnl.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPnl
            // 
            this.mainPnl.AutoSize = true;
            this.mainPnl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainPnl.Controls.Add(this.StatsParamsTPnl);
            this.mainPnl.Controls.Add(this.RectifyParamsTPnl);
            this.mainPnl.Controls.Add(this.DetailPnl);
            this.mainPnl.Location = new System.Drawing.Point(0, 0);
            this.mainPnl.Margin = new System.Windows.Forms.Padding(0);
            this.mainPnl.MinimumSize = new System.Drawing.Size(320, 45);
            this.mainPnl.Name = "mainPnl";
            this.mainPnl.Size = new System.Drawing.Size(320, 390);
            this.mainPnl.TabIndex = 20;
            // 
            // StatsParamsTPnl
            // 
            this.StatsParamsTPnl.ColumnCount = 2;
            this.StatsParamsTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 158F));
            this.StatsParamsTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 162F));
            this.StatsParamsTPnl.Controls.Add(this.StatsRangeLbl, 0, 3);
            this.StatsParamsTPnl.Controls.Add(this.StatsYieldLbl, 0, 4);
            this.StatsParamsTPnl.Controls.Add(this.StatsStdLbl, 1, 2);
            this.StatsParamsTPnl.Controls.Add(this.StatsAvgLbl, 0, 2);
            this.StatsParamsTPnl.Controls.Add(this.StatsMaxLbl, 1, 1);
            this.StatsParamsTPnl.Controls.Add(this.MaxStatsRecordsTb, 1, 0);
            this.StatsParamsTPnl.Controls.Add(this.StatsMinLbl, 0, 1);
            this.StatsParamsTPnl.Controls.Add(this.MaxStatsRecordsLbl, 0, 0);
            this.StatsParamsTPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.StatsParamsTPnl.Location = new System.Drawing.Point(0, 240);
            this.StatsParamsTPnl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.StatsParamsTPnl.Name = "StatsParamsTPnl";
            this.StatsParamsTPnl.RowCount = 5;
            this.StatsParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.StatsParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.StatsParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.StatsParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.StatsParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.StatsParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.StatsParamsTPnl.Size = new System.Drawing.Size(320, 150);
            this.StatsParamsTPnl.TabIndex = 20;
            // 
            // StatsRangeLbl
            // 
            this.StatsRangeLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatsRangeLbl.Location = new System.Drawing.Point(0, 90);
            this.StatsRangeLbl.Margin = new System.Windows.Forms.Padding(0);
            this.StatsRangeLbl.Name = "StatsRangeLbl";
            this.StatsRangeLbl.Size = new System.Drawing.Size(158, 30);
            this.StatsRangeLbl.TabIndex = 25;
            this.StatsRangeLbl.Text = "Range : -0.5000 mm";
            this.StatsRangeLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StatsYieldLbl
            // 
            this.StatsYieldLbl.AutoEllipsis = true;
            this.StatsParamsTPnl.SetColumnSpan(this.StatsYieldLbl, 2);
            this.StatsYieldLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatsYieldLbl.Location = new System.Drawing.Point(0, 120);
            this.StatsYieldLbl.Margin = new System.Windows.Forms.Padding(0);
            this.StatsYieldLbl.Name = "StatsYieldLbl";
            this.StatsYieldLbl.Size = new System.Drawing.Size(320, 30);
            this.StatsYieldLbl.TabIndex = 24;
            this.StatsYieldLbl.Text = "Yield : 355 / 120000 (12.2%)";
            this.StatsYieldLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StatsStdLbl
            // 
            this.StatsStdLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatsStdLbl.Location = new System.Drawing.Point(158, 60);
            this.StatsStdLbl.Margin = new System.Windows.Forms.Padding(0);
            this.StatsStdLbl.Name = "StatsStdLbl";
            this.StatsStdLbl.Size = new System.Drawing.Size(162, 30);
            this.StatsStdLbl.TabIndex = 23;
            this.StatsStdLbl.Text = "Std : -1.0000 mm";
            this.StatsStdLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StatsAvgLbl
            // 
            this.StatsAvgLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatsAvgLbl.Location = new System.Drawing.Point(0, 60);
            this.StatsAvgLbl.Margin = new System.Windows.Forms.Padding(0);
            this.StatsAvgLbl.Name = "StatsAvgLbl";
            this.StatsAvgLbl.Size = new System.Drawing.Size(158, 30);
            this.StatsAvgLbl.TabIndex = 22;
            this.StatsAvgLbl.Text = "Avg : -0.5000 mm";
            this.StatsAvgLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StatsMaxLbl
            // 
            this.StatsMaxLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatsMaxLbl.Location = new System.Drawing.Point(158, 30);
            this.StatsMaxLbl.Margin = new System.Windows.Forms.Padding(0);
            this.StatsMaxLbl.Name = "StatsMaxLbl";
            this.StatsMaxLbl.Size = new System.Drawing.Size(162, 30);
            this.StatsMaxLbl.TabIndex = 21;
            this.StatsMaxLbl.Text = "Max : 1.0000 mm";
            this.StatsMaxLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MaxStatsRecordsTb
            // 
            this.MaxStatsRecordsTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MaxStatsRecordsTb.Location = new System.Drawing.Point(160, 3);
            this.MaxStatsRecordsTb.Margin = new System.Windows.Forms.Padding(2, 3, 0, 3);
            this.MaxStatsRecordsTb.MaxCheck = false;
            this.MaxStatsRecordsTb.MaxEqualValid = true;
            this.MaxStatsRecordsTb.MaxValue = 0F;
            this.MaxStatsRecordsTb.MinCheck = false;
            this.MaxStatsRecordsTb.MinEqualValid = true;
            this.MaxStatsRecordsTb.MinValue = 0F;
            this.MaxStatsRecordsTb.Name = "MaxStatsRecordsTb";
            this.MaxStatsRecordsTb.Size = new System.Drawing.Size(160, 23);
            this.MaxStatsRecordsTb.TabIndex = 19;
            // 
            // StatsMinLbl
            // 
            this.StatsMinLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StatsMinLbl.Location = new System.Drawing.Point(0, 30);
            this.StatsMinLbl.Margin = new System.Windows.Forms.Padding(0);
            this.StatsMinLbl.Name = "StatsMinLbl";
            this.StatsMinLbl.Size = new System.Drawing.Size(158, 30);
            this.StatsMinLbl.TabIndex = 20;
            this.StatsMinLbl.Text = "Min : -1.0000 mm";
            this.StatsMinLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MaxStatsRecordsLbl
            // 
            this.MaxStatsRecordsLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MaxStatsRecordsLbl.Location = new System.Drawing.Point(0, 0);
            this.MaxStatsRecordsLbl.Margin = new System.Windows.Forms.Padding(0);
            this.MaxStatsRecordsLbl.Name = "MaxStatsRecordsLbl";
            this.MaxStatsRecordsLbl.Size = new System.Drawing.Size(158, 30);
            this.MaxStatsRecordsLbl.TabIndex = 18;
            this.MaxStatsRecordsLbl.Text = "Max Stats Records";
            this.MaxStatsRecordsLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RectifyParamsTPnl
            // 
            this.RectifyParamsTPnl.ColumnCount = 2;
            this.RectifyParamsTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.RectifyParamsTPnl.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.RectifyParamsTPnl.Controls.Add(this.RectifyOffsetTB, 1, 1);
            this.RectifyParamsTPnl.Controls.Add(this.RectifyRatioTB, 1, 0);
            this.RectifyParamsTPnl.Controls.Add(this.RectifyOffsetLbl, 0, 1);
            this.RectifyParamsTPnl.Controls.Add(this.RectifyRatioLbl, 0, 0);
            this.RectifyParamsTPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.RectifyParamsTPnl.Location = new System.Drawing.Point(0, 180);
            this.RectifyParamsTPnl.Margin = new System.Windows.Forms.Padding(0);
            this.RectifyParamsTPnl.Name = "RectifyParamsTPnl";
            this.RectifyParamsTPnl.RowCount = 2;
            this.RectifyParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.RectifyParamsTPnl.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.RectifyParamsTPnl.Size = new System.Drawing.Size(320, 60);
            this.RectifyParamsTPnl.TabIndex = 19;
            // 
            // RectifyOffsetTB
            // 
            this.RectifyOffsetTB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RectifyOffsetTB.Location = new System.Drawing.Point(160, 33);
            this.RectifyOffsetTB.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.RectifyOffsetTB.MaxCheck = false;
            this.RectifyOffsetTB.MaxEqualValid = true;
            this.RectifyOffsetTB.MaxValue = 0F;
            this.RectifyOffsetTB.MinCheck = false;
            this.RectifyOffsetTB.MinEqualValid = true;
            this.RectifyOffsetTB.MinValue = 0F;
            this.RectifyOffsetTB.Name = "RectifyOffsetTB";
            this.RectifyOffsetTB.Size = new System.Drawing.Size(160, 23);
            this.RectifyOffsetTB.TabIndex = 17;
            // 
            // RectifyRatioTB
            // 
            this.RectifyRatioTB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RectifyRatioTB.Location = new System.Drawing.Point(160, 3);
            this.RectifyRatioTB.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.RectifyRatioTB.MaxCheck = false;
            this.RectifyRatioTB.MaxEqualValid = true;
            this.RectifyRatioTB.MaxValue = 0F;
            this.RectifyRatioTB.MinCheck = false;
            this.RectifyRatioTB.MinEqualValid = true;
            this.RectifyRatioTB.MinValue = 0F;
            this.RectifyRatioTB.Name = "RectifyRatioTB";
            this.RectifyRatioTB.Size = new System.Drawing.Size(160, 23);
            this.RectifyRatioTB.TabIndex = 15;
            // 
            // RectifyOffsetLbl
            // 
            this.RectifyOffsetLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RectifyOffsetLbl.Location = new System.Drawing.Point(0, 30);
            this.RectifyOffsetLbl.Margin = new System.Windows.Forms.Padding(0);
            this.RectifyOffsetLbl.Name = "RectifyOffsetLbl";
            this.RectifyOffsetLbl.Size = new System.Drawing.Size(160, 30);
            this.RectifyOffsetLbl.TabIndex = 16;
            this.RectifyOffsetLbl.Text = "Rectify Offset";
            this.RectifyOffsetLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RectifyRatioLbl
            // 
            this.RectifyRatioLbl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RectifyRatioLbl.Location = new System.Drawing.Point(0, 0);
            this.RectifyRatioLbl.Margin = new System.Windows.Forms.Padding(0);
            this.RectifyRatioLbl.Name = "RectifyRatioLbl";
            this.RectifyRatioLbl.Size = new System.Drawing.Size(160, 30);
            this.RectifyRatioLbl.TabIndex = 14;
            this.RectifyRatioLbl.Text = "Rectify Ratio";
            this.RectifyRatioLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DetailPnl
            // 
            this.DetailPnl.Controls.Add(this.tableLayoutPanel1);
            this.DetailPnl.Dock = System.Windows.Forms.DockStyle.Top;
            this.DetailPnl.Location = new System.Drawing.Point(0, 0);
            this.DetailPnl.Margin = new System.Windows.Forms.Padding(0);
            this.DetailPnl.Name = "DetailPnl";
            this.DetailPnl.Size = new System.Drawing.Size(320, 180);
            this.DetailPnl.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 140F));
            this.tableLayoutPanel1.Controls.Add(this.UnitLabel, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.nominalValueLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.EnableStatsCB, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.enableStatsLabel, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.useRectifyLabel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.LowerTolerenceTb, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.UpperTolerenceTb, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.NominalValueTb, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.toleranceLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.UseRectifyCB, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.UnitCbBox, 1, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(320, 180);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // UnitLabel
            // 
            this.UnitLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnitLabel.Location = new System.Drawing.Point(0, 90);
            this.UnitLabel.Margin = new System.Windows.Forms.Padding(0);
            this.UnitLabel.Name = "UnitLabel";
            this.UnitLabel.Size = new System.Drawing.Size(160, 30);
            this.UnitLabel.TabIndex = 8;
            this.UnitLabel.Text = "Unit";
            this.UnitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // nominalValueLabel
            // 
            this.nominalValueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nominalValueLabel.Location = new System.Drawing.Point(0, 0);
            this.nominalValueLabel.Margin = new System.Windows.Forms.Padding(0);
            this.nominalValueLabel.Name = "nominalValueLabel";
            this.nominalValueLabel.Size = new System.Drawing.Size(160, 30);
            this.nominalValueLabel.TabIndex = 1;
            this.nominalValueLabel.Text = "Nominal Value (mm)";
            this.nominalValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // EnableStatsCB
            // 
            this.EnableStatsCB.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.EnableStatsCB, 2);
            this.EnableStatsCB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.EnableStatsCB.Location = new System.Drawing.Point(160, 153);
            this.EnableStatsCB.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.EnableStatsCB.Name = "EnableStatsCB";
            this.EnableStatsCB.Size = new System.Drawing.Size(160, 24);
            this.EnableStatsCB.TabIndex = 13;
            this.EnableStatsCB.UseVisualStyleBackColor = true;
            // 
            // enableStatsLabel
            // 
            this.enableStatsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.enableStatsLabel.Location = new System.Drawing.Point(0, 150);
            this.enableStatsLabel.Margin = new System.Windows.Forms.Padding(0);
            this.enableStatsLabel.Name = "enableStatsLabel";
            this.enableStatsLabel.Size = new System.Drawing.Size(160, 30);
            this.enableStatsLabel.TabIndex = 12;
            this.enableStatsLabel.Text = "Enable Statistics";
            this.enableStatsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // useRectifyLabel
            // 
            this.useRectifyLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.useRectifyLabel.Location = new System.Drawing.Point(0, 120);
            this.useRectifyLabel.Margin = new System.Windows.Forms.Padding(0);
            this.useRectifyLabel.Name = "useRectifyLabel";
            this.useRectifyLabel.Size = new System.Drawing.Size(160, 30);
            this.useRectifyLabel.TabIndex = 10;
            this.useRectifyLabel.Text = "Use Rectify";
            this.useRectifyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LowerTolerenceTb
            // 
            this.LowerTolerenceTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LowerTolerenceTb.Location = new System.Drawing.Point(180, 63);
            this.LowerTolerenceTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.LowerTolerenceTb.MaxCheck = false;
            this.LowerTolerenceTb.MaxEqualValid = true;
            this.LowerTolerenceTb.MaxValue = 0F;
            this.LowerTolerenceTb.MinCheck = false;
            this.LowerTolerenceTb.MinEqualValid = true;
            this.LowerTolerenceTb.MinValue = 0F;
            this.LowerTolerenceTb.Name = "LowerTolerenceTb";
            this.LowerTolerenceTb.Size = new System.Drawing.Size(140, 23);
            this.LowerTolerenceTb.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(160, 60);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(20, 30);
            this.label2.TabIndex = 6;
            this.label2.Text = "-";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UpperTolerenceTb
            // 
            this.UpperTolerenceTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UpperTolerenceTb.Location = new System.Drawing.Point(180, 33);
            this.UpperTolerenceTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.UpperTolerenceTb.MaxCheck = false;
            this.UpperTolerenceTb.MaxEqualValid = true;
            this.UpperTolerenceTb.MaxValue = 0F;
            this.UpperTolerenceTb.MinCheck = false;
            this.UpperTolerenceTb.MinEqualValid = true;
            this.UpperTolerenceTb.MinValue = 0F;
            this.UpperTolerenceTb.Name = "UpperTolerenceTb";
            this.UpperTolerenceTb.Size = new System.Drawing.Size(140, 23);
            this.UpperTolerenceTb.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(160, 30);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(20, 30);
            this.label1.TabIndex = 4;
            this.label1.Text = "+";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NominalValueTb
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.NominalValueTb, 2);
            this.NominalValueTb.Dock = System.Windows.Forms.DockStyle.Fill;
            this.NominalValueTb.Location = new System.Drawing.Point(160, 3);
            this.NominalValueTb.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.NominalValueTb.MaxCheck = false;
            this.NominalValueTb.MaxEqualValid = true;
            this.NominalValueTb.MaxValue = 0F;
            this.NominalValueTb.MinCheck = false;
            this.NominalValueTb.MinEqualValid = true;
            this.NominalValueTb.MinValue = 0F;
            this.NominalValueTb.Name = "NominalValueTb";
            this.NominalValueTb.Size = new System.Drawing.Size(160, 23);
            this.NominalValueTb.TabIndex = 2;
            // 
            // toleranceLabel
            // 
            this.toleranceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toleranceLabel.Location = new System.Drawing.Point(0, 30);
            this.toleranceLabel.Margin = new System.Windows.Forms.Padding(0);
            this.toleranceLabel.Name = "toleranceLabel";
            this.tableLayoutPanel1.SetRowSpan(this.toleranceLabel, 2);
            this.toleranceLabel.Size = new System.Drawing.Size(160, 60);
            this.toleranceLabel.TabIndex = 3;
            this.toleranceLabel.Text = "Tolerance (mm)";
            this.toleranceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // UseRectifyCB
            // 
            this.UseRectifyCB.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.UseRectifyCB, 2);
            this.UseRectifyCB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UseRectifyCB.Location = new System.Drawing.Point(160, 123);
            this.UseRectifyCB.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.UseRectifyCB.Name = "UseRectifyCB";
            this.UseRectifyCB.Size = new System.Drawing.Size(160, 24);
            this.UseRectifyCB.TabIndex = 11;
            this.UseRectifyCB.UseVisualStyleBackColor = true;
            // 
            // UnitCbBox
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.UnitCbBox, 2);
            this.UnitCbBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.UnitCbBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.UnitCbBox.FormattingEnabled = true;
            this.UnitCbBox.Location = new System.Drawing.Point(160, 93);
            this.UnitCbBox.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.UnitCbBox.Name = "UnitCbBox";
            this.UnitCbBox.Size = new System.Drawing.Size(160, 25);
            this.UnitCbBox.TabIndex = 9;
            // 
            // SMeasureResult
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.mainPnl);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(320, 50);
            this.Name = "SMeasureResult";
            this.Size = new System.Drawing.Size(320, 390);
            this.mainPnl.ResumeLayout(false);
            this.StatsParamsTPnl.ResumeLayout(false);
            this.StatsParamsTPnl.PerformLayout();
            this.RectifyParamsTPnl.ResumeLayout(false);
            this.RectifyParamsTPnl.PerformLayout();
            this.DetailPnl.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel mainPnl;
        private System.Windows.Forms.Panel DetailPnl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label useRectifyLabel;
        private ValidationTextBox LowerTolerenceTb;
        private System.Windows.Forms.Label label2;
        private ValidationTextBox UpperTolerenceTb;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label toleranceLabel;
        private ValidationTextBox NominalValueTb;
        private System.Windows.Forms.CheckBox UseRectifyCB;
        private System.Windows.Forms.TableLayoutPanel RectifyParamsTPnl;
        private System.Windows.Forms.Label RectifyOffsetLbl;
        private System.Windows.Forms.Label RectifyRatioLbl;
        private ValidationTextBox RectifyRatioTB;
        private ValidationTextBox RectifyOffsetTB;
        private System.Windows.Forms.CheckBox EnableStatsCB;
        private System.Windows.Forms.Label enableStatsLabel;
        private System.Windows.Forms.Label nominalValueLabel;
        private System.Windows.Forms.TableLayoutPanel StatsParamsTPnl;
        private ValidationTextBox MaxStatsRecordsTb;
        private System.Windows.Forms.Label StatsMinLbl;
        private System.Windows.Forms.Label MaxStatsRecordsLbl;
        private System.Windows.Forms.Label StatsYieldLbl;
        private System.Windows.Forms.Label StatsStdLbl;
        private System.Windows.Forms.Label StatsAvgLbl;
        private System.Windows.Forms.Label StatsMaxLbl;
        private System.Windows.Forms.Label UnitLabel;
        private System.Windows.Forms.ComboBox UnitCbBox;
        private System.Windows.Forms.Label StatsRangeLbl;
    }
}

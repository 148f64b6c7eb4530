namespace EvveLin
{
    partial class MPSettingModule
    {
        private void InitializeComponentPart6()
        {
            // 
            // RangeCheckZMinFVTbx
            // 
            this.RangeCheckZMinFVTbx.TabIndex = 67;
            this.RangeCheckZMinFVTbx.Value = float.NaN;
            this.RangeCheckZMinFVTbx.ValueChanged += new System.EventHandler(this.RangeCheckFVTbx_ValueChanged);
            // 
            // RangeCheckYMinFVTbx
            // 
            this.RangeCheckYMinFVTbx.AutoSize = true;
            this.RangeCheckYMinFVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RangeCheckYMinFVTbx.IsReadOnly = false;
            this.RangeCheckYMinFVTbx.Location = new System.Drawing.Point(117, 99);
            this.RangeCheckYMinFVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.RangeCheckYMinFVTbx.MaxCheck = false;
            this.RangeCheckYMinFVTbx.MaxEqualValid = true;
            this.RangeCheckYMinFVTbx.MaxValue = 0F;
            this.RangeCheckYMinFVTbx.MinCheck = false;
            this.RangeCheckYMinFVTbx.MinEqualValid = true;
            this.RangeCheckYMinFVTbx.MinValue = 0F;
            this.RangeCheckYMinFVTbx.Name = "RangeCheckYMinFVTbx";
            this.RangeCheckYMinFVTbx.Size = new System.Drawing.Size(55, 23);
            this.RangeCheckYMinFVTbx.TabIndex = 66;
            this.RangeCheckYMinFVTbx.Value = float.NaN;
            this.RangeCheckYMinFVTbx.ValueChanged += new System.EventHandler(this.RangeCheckFVTbx_ValueChanged);
            // 
            // RangeCheckXMinFVTbx
            // 
            this.RangeCheckXMinFVTbx.AutoSize = true;
            this.RangeCheckXMinFVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.RangeCheckXMinFVTbx.IsReadOnly = false;
            this.RangeCheckXMinFVTbx.Location = new System.Drawing.Point(117, 70);
            this.RangeCheckXMinFVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.RangeCheckXMinFVTbx.MaxCheck = false;
            this.RangeCheckXMinFVTbx.MaxEqualValid = true;
            this.RangeCheckXMinFVTbx.MaxValue = 0F;
            this.RangeCheckXMinFVTbx.MinCheck = false;
            this.RangeCheckXMinFVTbx.MinEqualValid = true;
            this.RangeCheckXMinFVTbx.MinValue = 0F;
            this.RangeCheckXMinFVTbx.Name = "RangeCheckXMinFVTbx";
            this.RangeCheckXMinFVTbx.Size = new System.Drawing.Size(55, 23);
            this.RangeCheckXMinFVTbx.TabIndex = 65;
            this.RangeCheckXMinFVTbx.Value = float.NaN;
            this.RangeCheckXMinFVTbx.ValueChanged += new System.EventHandler(this.RangeCheckFVTbx_ValueChanged);
            // 
            // DataScaleZIncFVTbx
            // 
            this.DataScaleZIncFVTbx.AutoSize = true;
            this.DataScaleZIncFVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataScaleZIncFVTbx.IsReadOnly = false;
            this.DataScaleZIncFVTbx.Location = new System.Drawing.Point(269, 97);
            this.DataScaleZIncFVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DataScaleZIncFVTbx.MaxCheck = false;
            this.DataScaleZIncFVTbx.MaxEqualValid = true;
            this.DataScaleZIncFVTbx.MaxValue = 0F;
            this.DataScaleZIncFVTbx.MinCheck = false;
            this.DataScaleZIncFVTbx.MinEqualValid = true;
            this.DataScaleZIncFVTbx.MinValue = 0F;
            this.DataScaleZIncFVTbx.Name = "DataScaleZIncFVTbx";
            this.DataScaleZIncFVTbx.Size = new System.Drawing.Size(55, 23);
            this.DataScaleZIncFVTbx.TabIndex = 64;
            this.DataScaleZIncFVTbx.Value = float.NaN;
            this.DataScaleZIncFVTbx.ValueChanged += new System.EventHandler(this.DataScaleFVTbx_ValueChanged);
            // 
            // DataScaleYIncFVTbx
            // 
            this.DataScaleYIncFVTbx.AutoSize = true;
            this.DataScaleYIncFVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataScaleYIncFVTbx.IsReadOnly = false;
            this.DataScaleYIncFVTbx.Location = new System.Drawing.Point(269, 68);
            this.DataScaleYIncFVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DataScaleYIncFVTbx.MaxCheck = false;
            this.DataScaleYIncFVTbx.MaxEqualValid = true;
            this.DataScaleYIncFVTbx.MaxValue = 0F;
            this.DataScaleYIncFVTbx.MinCheck = false;
            this.DataScaleYIncFVTbx.MinEqualValid = true;
            this.DataScaleYIncFVTbx.MinValue = 0F;
            this.DataScaleYIncFVTbx.Name = "DataScaleYIncFVTbx";
            this.DataScaleYIncFVTbx.Size = new System.Drawing.Size(55, 23);
            this.DataScaleYIncFVTbx.TabIndex = 63;
            this.DataScaleYIncFVTbx.Value = float.NaN;
            this.DataScaleYIncFVTbx.ValueChanged += new System.EventHandler(this.DataScaleFVTbx_ValueChanged);
            // 
            // DataScaleXIncFVTbx
            // 
            this.DataScaleXIncFVTbx.AutoSize = true;
            this.DataScaleXIncFVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataScaleXIncFVTbx.IsReadOnly = false;
            this.DataScaleXIncFVTbx.Location = new System.Drawing.Point(269, 39);
            this.DataScaleXIncFVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DataScaleXIncFVTbx.MaxCheck = false;
            this.DataScaleXIncFVTbx.MaxEqualValid = true;
            this.DataScaleXIncFVTbx.MaxValue = 0F;
            this.DataScaleXIncFVTbx.MinCheck = false;
            this.DataScaleXIncFVTbx.MinEqualValid = true;
            this.DataScaleXIncFVTbx.MinValue = 0F;
            this.DataScaleXIncFVTbx.Name = "DataScaleXIncFVTbx";
            this.DataScaleXIncFVTbx.Size = new System.Drawing.Size(55, 23);
            this.DataScaleXIncFVTbx.TabIndex = 62;
            this.DataScaleXIncFVTbx.Value = float.NaN;
            this.DataScaleXIncFVTbx.ValueChanged += new System.EventHandler(this.DataScaleFVTbx_ValueChanged);
            // 
            // DataScaleZ0FVTbx
            // 
            this.DataScaleZ0FVTbx.AutoSize = true;
            this.DataScaleZ0FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataScaleZ0FVTbx.IsReadOnly = false;
            this.DataScaleZ0FVTbx.Location = new System.Drawing.Point(117, 97);
            this.DataScaleZ0FVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DataScaleZ0FVTbx.MaxCheck = false;
            this.DataScaleZ0FVTbx.MaxEqualValid = true;
            this.DataScaleZ0FVTbx.MaxValue = 0F;
            this.DataScaleZ0FVTbx.MinCheck = false;
            this.DataScaleZ0FVTbx.MinEqualValid = true;
            this.DataScaleZ0FVTbx.MinValue = 0F;
            this.DataScaleZ0FVTbx.Name = "DataScaleZ0FVTbx";
            this.DataScaleZ0FVTbx.Size = new System.Drawing.Size(55, 23);
            this.DataScaleZ0FVTbx.TabIndex = 61;
            this.DataScaleZ0FVTbx.Value = float.NaN;
            this.DataScaleZ0FVTbx.ValueChanged += new System.EventHandler(this.DataScaleFVTbx_ValueChanged);
            // 
            // DataScaleY0FVTbx
            // 
            this.DataScaleY0FVTbx.AutoSize = true;
            this.DataScaleY0FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataScaleY0FVTbx.IsReadOnly = false;
            this.DataScaleY0FVTbx.Location = new System.Drawing.Point(117, 68);
            this.DataScaleY0FVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DataScaleY0FVTbx.MaxCheck = false;
            this.DataScaleY0FVTbx.MaxEqualValid = true;
            this.DataScaleY0FVTbx.MaxValue = 0F;
            this.DataScaleY0FVTbx.MinCheck = false;
            this.DataScaleY0FVTbx.MinEqualValid = true;
            this.DataScaleY0FVTbx.MinValue = 0F;
            this.DataScaleY0FVTbx.Name = "DataScaleY0FVTbx";
            this.DataScaleY0FVTbx.Size = new System.Drawing.Size(55, 23);
            this.DataScaleY0FVTbx.TabIndex = 60;
            this.DataScaleY0FVTbx.Value = float.NaN;
            this.DataScaleY0FVTbx.ValueChanged += new System.EventHandler(this.DataScaleFVTbx_ValueChanged);
            // 
            // DataScaleX0FVTbx
            // 
            this.DataScaleX0FVTbx.AutoSize = true;
            this.DataScaleX0FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.DataScaleX0FVTbx.IsReadOnly = false;
            this.DataScaleX0FVTbx.Location = new System.Drawing.Point(117, 39);
            this.DataScaleX0FVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.DataScaleX0FVTbx.MaxCheck = false;
            this.DataScaleX0FVTbx.MaxEqualValid = true;
            this.DataScaleX0FVTbx.MaxValue = 0F;
            this.DataScaleX0FVTbx.MinCheck = false;
            this.DataScaleX0FVTbx.MinEqualValid = true;
            this.DataScaleX0FVTbx.MinValue = 0F;
            this.DataScaleX0FVTbx.Name = "DataScaleX0FVTbx";
            this.DataScaleX0FVTbx.Size = new System.Drawing.Size(55, 23);
            this.DataScaleX0FVTbx.TabIndex = 59;
            this.DataScaleX0FVTbx.Value = float.NaN;
            this.DataScaleX0FVTbx.ValueChanged += new System.EventHandler(this.DataScaleFVTbx_ValueChanged);
            // 
            // UR00FVTbx
            // 
            this.UR00FVTbx.AutoSize = true;
            this.UR00FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR00FVTbx.IsReadOnly = false;
            this.UR00FVTbx.Location = new System.Drawing.Point(69, 14);
            this.UR00FVTbx.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.UR00FVTbx.MaxCheck = false;
            this.UR00FVTbx.MaxEqualValid = true;
            this.UR00FVTbx.MaxValue = 0F;
            this.UR00FVTbx.MinCheck = false;
            this.UR00FVTbx.MinEqualValid = true;
            this.UR00FVTbx.MinValue = 0F;
            this.UR00FVTbx.Name = "UR00FVTbx";
            this.UR00FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR00FVTbx.TabIndex = 47;
            this.UR00FVTbx.Value = float.NaN;
            this.UR00FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR01FVTbx
            // 
            this.UR01FVTbx.AutoSize = true;
            this.UR01FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR01FVTbx.IsReadOnly = false;
            this.UR01FVTbx.Location = new System.Drawing.Point(160, 14);
            this.UR01FVTbx.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.UR01FVTbx.MaxCheck = false;
            this.UR01FVTbx.MaxEqualValid = true;
            this.UR01FVTbx.MaxValue = 0F;
            this.UR01FVTbx.MinCheck = false;
            this.UR01FVTbx.MinEqualValid = true;
            this.UR01FVTbx.MinValue = 0F;
            this.UR01FVTbx.Name = "UR01FVTbx";
            this.UR01FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR01FVTbx.TabIndex = 48;
            this.UR01FVTbx.Value = float.NaN;
            this.UR01FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UT2FVTbx
            // 
            this.UT2FVTbx.AutoSize = true;
            this.UT2FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UT2FVTbx.IsReadOnly = false;
            this.UT2FVTbx.Location = new System.Drawing.Point(251, 116);
            this.UT2FVTbx.Margin = new System.Windows.Forms.Padding(3, 23, 3, 23);
            this.UT2FVTbx.MaxCheck = false;
            this.UT2FVTbx.MaxEqualValid = true;
            this.UT2FVTbx.MaxValue = 0F;
            this.UT2FVTbx.MinCheck = false;
            this.UT2FVTbx.MinEqualValid = true;
            this.UT2FVTbx.MinValue = 0F;
            this.UT2FVTbx.Name = "UT2FVTbx";
            this.UT2FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UT2FVTbx.TabIndex = 58;
            this.UT2FVTbx.Value = float.NaN;
            this.UT2FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR02FVTbx
            // 
            this.UR02FVTbx.AutoSize = true;
            this.UR02FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR02FVTbx.IsReadOnly = false;
            this.UR02FVTbx.Location = new System.Drawing.Point(251, 14);
            this.UR02FVTbx.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.UR02FVTbx.MaxCheck = false;
            this.UR02FVTbx.MaxEqualValid = true;
            this.UR02FVTbx.MaxValue = 0F;
            this.UR02FVTbx.MinCheck = false;
            this.UR02FVTbx.MinEqualValid = true;
            this.UR02FVTbx.MinValue = 0F;
            this.UR02FVTbx.Name = "UR02FVTbx";
            this.UR02FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR02FVTbx.TabIndex = 49;
            this.UR02FVTbx.Value = float.NaN;
            this.UR02FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UT1FVTbx
            // 
            this.UT1FVTbx.AutoSize = true;
            this.UT1FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UT1FVTbx.IsReadOnly = false;
            this.UT1FVTbx.Location = new System.Drawing.Point(160, 116);
            this.UT1FVTbx.Margin = new System.Windows.Forms.Padding(3, 16, 3, 16);
            this.UT1FVTbx.MaxCheck = false;
            this.UT1FVTbx.MaxEqualValid = true;
            this.UT1FVTbx.MaxValue = 0F;
            this.UT1FVTbx.MinCheck = false;
            this.UT1FVTbx.MinEqualValid = true;
            this.UT1FVTbx.MinValue = 0F;
            this.UT1FVTbx.Name = "UT1FVTbx";
            this.UT1FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UT1FVTbx.TabIndex = 57;
            this.UT1FVTbx.Value = float.NaN;
            this.UT1FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR10FVTbx
            // 
            this.UR10FVTbx.AutoSize = true;
            this.UR10FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR10FVTbx.IsReadOnly = false;
            this.UR10FVTbx.Location = new System.Drawing.Point(69, 44);
            this.UR10FVTbx.Margin = new System.Windows.Forms.Padding(3, 6, 3, 6);
            this.UR10FVTbx.MaxCheck = false;
            this.UR10FVTbx.MaxEqualValid = true;
            this.UR10FVTbx.MaxValue = 0F;
            this.UR10FVTbx.MinCheck = false;
            this.UR10FVTbx.MinEqualValid = true;
            this.UR10FVTbx.MinValue = 0F;
            this.UR10FVTbx.Name = "UR10FVTbx";
            this.UR10FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR10FVTbx.TabIndex = 50;
            this.UR10FVTbx.Value = float.NaN;
            this.UR10FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UT0FVTbx
            // 
            this.UT0FVTbx.AutoSize = true;
            this.UT0FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UT0FVTbx.IsReadOnly = false;
            this.UT0FVTbx.Location = new System.Drawing.Point(69, 116);
            this.UT0FVTbx.Margin = new System.Windows.Forms.Padding(3, 11, 3, 11);
            this.UT0FVTbx.MaxCheck = false;
            this.UT0FVTbx.MaxEqualValid = true;
            this.UT0FVTbx.MaxValue = 0F;
            this.UT0FVTbx.MinCheck = false;
            this.UT0FVTbx.MinEqualValid = true;
            this.UT0FVTbx.MinValue = 0F;
            this.UT0FVTbx.Name = "UT0FVTbx";
            this.UT0FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UT0FVTbx.TabIndex = 56;
            this.UT0FVTbx.Value = float.NaN;
            this.UT0FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR11FVTbx
            // 
            this.UR11FVTbx.AutoSize = true;
            this.UR11FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR11FVTbx.IsReadOnly = false;
            this.UR11FVTbx.Location = new System.Drawing.Point(160, 44);
            this.UR11FVTbx.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.UR11FVTbx.MaxCheck = false;
            this.UR11FVTbx.MaxEqualValid = true;
            this.UR11FVTbx.MaxValue = 0F;
            this.UR11FVTbx.MinCheck = false;
            this.UR11FVTbx.MinEqualValid = true;
            this.UR11FVTbx.MinValue = 0F;
            this.UR11FVTbx.Name = "UR11FVTbx";
            this.UR11FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR11FVTbx.TabIndex = 51;
            this.UR11FVTbx.Value = float.NaN;
            this.UR11FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR22FVTbx
            // 
            this.UR22FVTbx.AutoSize = true;
            this.UR22FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR22FVTbx.IsReadOnly = false;
            this.UR22FVTbx.Location = new System.Drawing.Point(251, 74);
            this.UR22FVTbx.Margin = new System.Windows.Forms.Padding(3, 16, 3, 16);
            this.UR22FVTbx.MaxCheck = false;
            this.UR22FVTbx.MaxEqualValid = true;
            this.UR22FVTbx.MaxValue = 0F;
            this.UR22FVTbx.MinCheck = false;
            this.UR22FVTbx.MinEqualValid = true;
            this.UR22FVTbx.MinValue = 0F;
            this.UR22FVTbx.Name = "UR22FVTbx";
            this.UR22FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR22FVTbx.TabIndex = 55;
            this.UR22FVTbx.Value = float.NaN;
            this.UR22FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR12FVTbx
            // 
            this.UR12FVTbx.AutoSize = true;
            this.UR12FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR12FVTbx.IsReadOnly = false;
            this.UR12FVTbx.Location = new System.Drawing.Point(251, 44);
            this.UR12FVTbx.Margin = new System.Windows.Forms.Padding(3, 11, 3, 11);
            this.UR12FVTbx.MaxCheck = false;
            this.UR12FVTbx.MaxEqualValid = true;
            this.UR12FVTbx.MaxValue = 0F;
            this.UR12FVTbx.MinCheck = false;
            this.UR12FVTbx.MinEqualValid = true;
            this.UR12FVTbx.MinValue = 0F;
            this.UR12FVTbx.Name = "UR12FVTbx";
            this.UR12FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR12FVTbx.TabIndex = 52;
            this.UR12FVTbx.Value = float.NaN;
            this.UR12FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR21FVTbx
            // 
            this.UR21FVTbx.AutoSize = true;
            this.UR21FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR21FVTbx.IsReadOnly = false;
            this.UR21FVTbx.Location = new System.Drawing.Point(160, 74);
            this.UR21FVTbx.Margin = new System.Windows.Forms.Padding(3, 11, 3, 11);
            this.UR21FVTbx.MaxCheck = false;
            this.UR21FVTbx.MaxEqualValid = true;
            this.UR21FVTbx.MaxValue = 0F;
            this.UR21FVTbx.MinCheck = false;
            this.UR21FVTbx.MinEqualValid = true;
            this.UR21FVTbx.MinValue = 0F;
            this.UR21FVTbx.Name = "UR21FVTbx";
            this.UR21FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR21FVTbx.TabIndex = 54;
            this.UR21FVTbx.Value = float.NaN;
            this.UR21FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // UR20FVTbx
            // 
            this.UR20FVTbx.AutoSize = true;
            this.UR20FVTbx.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.UR20FVTbx.IsReadOnly = false;
            this.UR20FVTbx.Location = new System.Drawing.Point(69, 74);
            this.UR20FVTbx.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.UR20FVTbx.MaxCheck = false;
            this.UR20FVTbx.MaxEqualValid = true;
            this.UR20FVTbx.MaxValue = 0F;
            this.UR20FVTbx.MinCheck = false;
            this.UR20FVTbx.MinEqualValid = true;
            this.UR20FVTbx.MinValue = 0F;
            this.UR20FVTbx.Name = "UR20FVTbx";
            this.UR20FVTbx.Size = new System.Drawing.Size(55, 23);
            this.UR20FVTbx.TabIndex = 53;
            this.UR20FVTbx.Value = float.NaN;
            this.UR20FVTbx.ValueChanged += new System.EventHandler(this.URTFVTbx_ValueChanged);
            // 
            // URTParambZMPFloat
            // 
            this.URTParambZMPFloat.AutoSize = true;
            this.URTParambZMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParambZMPFloat.Digits = 2;
            this.URTParambZMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParambZMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParambZMPFloat.IsReadOnly = false;
            this.URTParambZMPFloat.LabelLocation = 40;
            this.URTParambZMPFloat.LabelText = "bz:";
            this.URTParambZMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParambZMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParambZMPFloat.MinValue = -10F;
            this.URTParambZMPFloat.Name = "URTParambZMPFloat";
            this.URTParambZMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParambZMPFloat.TabIndex = 2;
            this.URTParambZMPFloat.TbxLocation = 94;
            this.URTParambZMPFloat.TotalIndex = 2000;
            this.URTParambZMPFloat.Value = -3.6F;
            this.URTParambZMPFloat.ValueIncrement = 0.01F;
            this.URTParambZMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParambYMPFloat
            // 
            this.URTParambYMPFloat.AutoSize = true;
            this.URTParambYMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParambYMPFloat.Digits = 2;
            this.URTParambYMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParambYMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParambYMPFloat.IsReadOnly = false;
            this.URTParambYMPFloat.LabelLocation = 40;
            this.URTParambYMPFloat.LabelText = "by:";
            this.URTParambYMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParambYMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParambYMPFloat.MinValue = -10F;
            this.URTParambYMPFloat.Name = "URTParambYMPFloat";
            this.URTParambYMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParambYMPFloat.TabIndex = 2;
            this.URTParambYMPFloat.TbxLocation = 94;
            this.URTParambYMPFloat.TotalIndex = 2000;
            this.URTParambYMPFloat.Value = -3.6F;
            this.URTParambYMPFloat.ValueIncrement = 0.01F;
            this.URTParambYMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParambXMPFloat
            // 
            this.URTParambXMPFloat.AutoSize = true;
            this.URTParambXMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParambXMPFloat.Digits = 2;
            this.URTParambXMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParambXMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParambXMPFloat.IsReadOnly = false;
            this.URTParambXMPFloat.LabelLocation = 40;
            this.URTParambXMPFloat.LabelText = "bx:";
            this.URTParambXMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParambXMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParambXMPFloat.MinValue = -10F;
            this.URTParambXMPFloat.Name = "URTParambXMPFloat";
            this.URTParambXMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParambXMPFloat.TabIndex = 2;
            this.URTParambXMPFloat.TbxLocation = 94;
            this.URTParambXMPFloat.TotalIndex = 2000;
            this.URTParambXMPFloat.Value = -3.6F;
            this.URTParambXMPFloat.ValueIncrement = 0.01F;
            this.URTParambXMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParamkZMPFloat
            // 
            this.URTParamkZMPFloat.AutoSize = true;
            this.URTParamkZMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParamkZMPFloat.Digits = 4;
            this.URTParamkZMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParamkZMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParamkZMPFloat.IsReadOnly = false;
            this.URTParamkZMPFloat.LabelLocation = 40;
            this.URTParamkZMPFloat.LabelText = "kz:";
            this.URTParamkZMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParamkZMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParamkZMPFloat.MinValue = 0.9F;
            this.URTParamkZMPFloat.Name = "URTParamkZMPFloat";
            this.URTParamkZMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParamkZMPFloat.TabIndex = 2;
            this.URTParamkZMPFloat.TbxLocation = 94;
            this.URTParamkZMPFloat.TotalIndex = 2000;
            this.URTParamkZMPFloat.Value = 1F;
            this.URTParamkZMPFloat.ValueIncrement = 0.0001F;
            this.URTParamkZMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParamkYMPFloat
            // 
            this.URTParamkYMPFloat.AutoSize = true;
            this.URTParamkYMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParamkYMPFloat.Digits = 4;
            this.URTParamkYMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParamkYMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParamkYMPFloat.IsReadOnly = false;
            this.URTParamkYMPFloat.LabelLocation = 40;
            this.URTParamkYMPFloat.LabelText = "ky:";
            this.URTParamkYMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParamkYMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParamkYMPFloat.MinValue = 0.9F;
            this.URTParamkYMPFloat.Name = "URTParamkYMPFloat";
            this.URTParamkYMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParamkYMPFloat.TabIndex = 2;
            this.URTParamkYMPFloat.TbxLocation = 94;
            this.URTParamkYMPFloat.TotalIndex = 2000;
            this.URTParamkYMPFloat.Value = 1F;
            this.URTParamkYMPFloat.ValueIncrement = 0.0001F;
            this.URTParamkYMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParamkXMPFloat
            // 
            this.URTParamkXMPFloat.AutoSize = true;
            this.URTParamkXMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParamkXMPFloat.Digits = 4;
            this.URTParamkXMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParamkXMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParamkXMPFloat.IsReadOnly = false;
            this.URTParamkXMPFloat.LabelLocation = 40;
            this.URTParamkXMPFloat.LabelText = "kx:";
            this.URTParamkXMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParamkXMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParamkXMPFloat.MinValue = 0.9F;
            this.URTParamkXMPFloat.Name = "URTParamkXMPFloat";
            this.URTParamkXMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParamkXMPFloat.TabIndex = 2;
            this.URTParamkXMPFloat.TbxLocation = 94;
            this.URTParamkXMPFloat.TotalIndex = 2000;
            this.URTParamkXMPFloat.Value = 1F;
            this.URTParamkXMPFloat.ValueIncrement = 0.0001F;
            this.URTParamkXMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParamThetaZMPFloat
            // 
            this.URTParamThetaZMPFloat.AutoSize = true;
            this.URTParamThetaZMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParamThetaZMPFloat.Digits = 2;
            this.URTParamThetaZMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParamThetaZMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParamThetaZMPFloat.IsReadOnly = false;
            this.URTParamThetaZMPFloat.LabelLocation = 40;
            this.URTParamThetaZMPFloat.LabelText = "θz:";
            this.URTParamThetaZMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParamThetaZMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParamThetaZMPFloat.MinValue = -10F;
            this.URTParamThetaZMPFloat.Name = "URTParamThetaZMPFloat";
            this.URTParamThetaZMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParamThetaZMPFloat.TabIndex = 2;
            this.URTParamThetaZMPFloat.TbxLocation = 94;
            this.URTParamThetaZMPFloat.TotalIndex = 2000;
            this.URTParamThetaZMPFloat.Value = -3.6F;
            this.URTParamThetaZMPFloat.ValueIncrement = 0.01F;
            this.URTParamThetaZMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParamThetaYMPFloat
            // 
            this.URTParamThetaYMPFloat.AutoSize = true;
            this.URTParamThetaYMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParamThetaYMPFloat.Digits = 2;
            this.URTParamThetaYMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParamThetaYMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParamThetaYMPFloat.IsReadOnly = false;
            this.URTParamThetaYMPFloat.LabelLocation = 40;
            this.URTParamThetaYMPFloat.LabelText = "θy:";
            this.URTParamThetaYMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParamThetaYMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParamThetaYMPFloat.MinValue = -10F;
            this.URTParamThetaYMPFloat.Name = "URTParamThetaYMPFloat";
            this.URTParamThetaYMPFloat.Size = new System.Drawing.Size(337, 44);
            this.URTParamThetaYMPFloat.TabIndex = 2;
            this.URTParamThetaYMPFloat.TbxLocation = 94;
            this.URTParamThetaYMPFloat.TotalIndex = 2000;
            this.URTParamThetaYMPFloat.Value = -3.6F;
            this.URTParamThetaYMPFloat.ValueIncrement = 0.01F;
            this.URTParamThetaYMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // URTParamThetaXMPFloat
            // 
            this.URTParamThetaXMPFloat.AutoSize = true;
            this.URTParamThetaXMPFloat.BackColor = System.Drawing.Color.White;
            this.URTParamThetaXMPFloat.Digits = 2;
            this.URTParamThetaXMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.URTParamThetaXMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.URTParamThetaXMPFloat.IsReadOnly = false;
            this.URTParamThetaXMPFloat.LabelLocation = 40;
            this.URTParamThetaXMPFloat.LabelText = "θx:";
            this.URTParamThetaXMPFloat.Location = new System.Drawing.Point(0, 0);
            this.URTParamThetaXMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.URTParamThetaXMPFloat.MinValue = -10F;
            this.URTParamThetaXMPFloat.Name = "URTParamThetaXMPFloat";
            this.URTParamThetaXMPFloat.Size = new System.Drawing.Size(337, 45);
            this.URTParamThetaXMPFloat.TabIndex = 1;
            this.URTParamThetaXMPFloat.TbxLocation = 94;
            this.URTParamThetaXMPFloat.TotalIndex = 2000;
            this.URTParamThetaXMPFloat.Value = -3.6F;
            this.URTParamThetaXMPFloat.ValueIncrement = 0.01F;
            this.URTParamThetaXMPFloat.ValueChanged += new System.EventHandler(this.URTParam_ValueChanged);
            // 
            // PreProcessThMPInt
            // 
            this.PreProcessThMPInt.AutoSize = true;
            this.PreProcessThMPInt.BackColor = System.Drawing.Color.White;
            this.PreProcessThMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreProcessThMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PreProcessThMPInt.IsReadOnly = false;
            this.PreProcessThMPInt.LabelLocation = 40;
            this.PreProcessThMPInt.LabelText = "Th:";
            this.PreProcessThMPInt.Location = new System.Drawing.Point(0, 0);
            this.PreProcessThMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PreProcessThMPInt.MaxValue = 100;
            this.PreProcessThMPInt.MinValue = 0;
            this.PreProcessThMPInt.Name = "PreProcessThMPInt";
            this.PreProcessThMPInt.Size = new System.Drawing.Size(337, 65);
            this.PreProcessThMPInt.TabIndex = 32;
            this.PreProcessThMPInt.TbxLocation = 94;
            this.PreProcessThMPInt.Value = 0;
            this.PreProcessThMPInt.ValueChanged += new System.EventHandler(this.Reconstruction_ValueChanged);
            // 
            // PreProcessLoopNumMPInt
            // 
            this.PreProcessLoopNumMPInt.AutoSize = true;
            this.PreProcessLoopNumMPInt.BackColor = System.Drawing.Color.White;
            this.PreProcessLoopNumMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PreProcessLoopNumMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.PreProcessLoopNumMPInt.IsReadOnly = false;
            this.PreProcessLoopNumMPInt.LabelLocation = 40;
            this.PreProcessLoopNumMPInt.LabelText = "N:";
            this.PreProcessLoopNumMPInt.Location = new System.Drawing.Point(0, 0);
            this.PreProcessLoopNumMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.PreProcessLoopNumMPInt.MaxValue = 5;
            this.PreProcessLoopNumMPInt.MinValue = 0;
            this.PreProcessLoopNumMPInt.Name = "PreProcessLoopNumMPInt";
            this.PreProcessLoopNumMPInt.Size = new System.Drawing.Size(337, 45);
            this.PreProcessLoopNumMPInt.TabIndex = 32;
            this.PreProcessLoopNumMPInt.TbxLocation = 94;
            this.PreProcessLoopNumMPInt.Value = 0;
            this.PreProcessLoopNumMPInt.ValueChanged += new System.EventHandler(this.Reconstruction_ValueChanged);
            // 
            // BurrRemovalTh1MPInt
            // 
            this.BurrRemovalTh1MPInt.AutoSize = true;
            this.BurrRemovalTh1MPInt.BackColor = System.Drawing.Color.White;
            this.BurrRemovalTh1MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BurrRemovalTh1MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.BurrRemovalTh1MPInt.IsReadOnly = false;
            this.BurrRemovalTh1MPInt.LabelLocation = 40;
            this.BurrRemovalTh1MPInt.LabelText = "Th1:";
            this.BurrRemovalTh1MPInt.Location = new System.Drawing.Point(0, 0);
            this.BurrRemovalTh1MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.BurrRemovalTh1MPInt.MaxValue = 100;
            this.BurrRemovalTh1MPInt.MinValue = 0;
            this.BurrRemovalTh1MPInt.Name = "BurrRemovalTh1MPInt";
            this.BurrRemovalTh1MPInt.Size = new System.Drawing.Size(337, 65);
            this.BurrRemovalTh1MPInt.TabIndex = 31;
            this.BurrRemovalTh1MPInt.TbxLocation = 94;
            this.BurrRemovalTh1MPInt.Value = 0;
            this.BurrRemovalTh1MPInt.ValueChanged += new System.EventHandler(this.Reconstruction_ValueChanged);
            // 
            // BurrRemovalTh0MPInt
            // 
            this.BurrRemovalTh0MPInt.AutoSize = true;
            this.BurrRemovalTh0MPInt.BackColor = System.Drawing.Color.White;
            this.BurrRemovalTh0MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BurrRemovalTh0MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.BurrRemovalTh0MPInt.IsReadOnly = false;
            this.BurrRemovalTh0MPInt.LabelLocation = 40;
            this.BurrRemovalTh0MPInt.LabelText = "Th0:";
            this.BurrRemovalTh0MPInt.Location = new System.Drawing.Point(0, 0);
            this.BurrRemovalTh0MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.BurrRemovalTh0MPInt.MaxValue = 100;
            this.BurrRemovalTh0MPInt.MinValue = 0;
            this.BurrRemovalTh0MPInt.Name = "BurrRemovalTh0MPInt";
            this.BurrRemovalTh0MPInt.Size = new System.Drawing.Size(337, 65);
            this.BurrRemovalTh0MPInt.TabIndex = 31;
            this.BurrRemovalTh0MPInt.TbxLocation = 94;
            this.BurrRemovalTh0MPInt.Value = 0;
            this.BurrRemovalTh0MPInt.ValueChanged += new System.EventHandler(this.Reconstruction_ValueChanged);
            // 
            // ValidPointTh1MPInt
            // 
            this.ValidPointTh1MPInt.AutoSize = true;
            this.ValidPointTh1MPInt.BackColor = System.Drawing.Color.White;
            this.ValidPointTh1MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValidPointTh1MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ValidPointTh1MPInt.IsReadOnly = false;
            this.ValidPointTh1MPInt.LabelLocation = 40;
            this.ValidPointTh1MPInt.LabelText = "Th1:";
            this.ValidPointTh1MPInt.Location = new System.Drawing.Point(0, 0);
            this.ValidPointTh1MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ValidPointTh1MPInt.MaxValue = 100;
            this.ValidPointTh1MPInt.MinValue = 0;
            this.ValidPointTh1MPInt.Name = "ValidPointTh1MPInt";
            this.ValidPointTh1MPInt.Size = new System.Drawing.Size(337, 65);
            this.ValidPointTh1MPInt.TabIndex = 31;
            this.ValidPointTh1MPInt.TbxLocation = 94;
            this.ValidPointTh1MPInt.Value = 0;
            this.ValidPointTh1MPInt.ValueChanged += new System.EventHandler(this.Reconstruction_ValueChanged);
            // 
            // ValidPointTh0MPInt
            // 
            this.ValidPointTh0MPInt.AutoSize = true;
            this.ValidPointTh0MPInt.BackColor = System.Drawing.Color.White;
            this.ValidPointTh0MPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ValidPointTh0MPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ValidPointTh0MPInt.IsReadOnly = false;
            this.ValidPointTh0MPInt.LabelLocation = 40;
            this.ValidPointTh0MPInt.LabelText = "Th0:";
            this.ValidPointTh0MPInt.Location = new System.Drawing.Point(0, 0);
            this.ValidPointTh0MPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ValidPointTh0MPInt.MaxValue = 100;
            this.ValidPointTh0MPInt.MinValue = 0;
            this.ValidPointTh0MPInt.Name = "ValidPointTh0MPInt";
            this.ValidPointTh0MPInt.Size = new System.Drawing.Size(337, 65);
            this.ValidPointTh0MPInt.TabIndex = 31;
            this.ValidPointTh0MPInt.TbxLocation = 94;
            this.ValidPointTh0MPInt.Value = 0;
            this.ValidPointTh0MPInt.ValueChanged += new System.EventHandler(this.Reconstruction_ValueChanged);
            // 
            // OverExposureFilterManualMPint
            // 
            this.OverExposureFilterManualMPint.AutoSize = true;
            this.OverExposureFilterManualMPint.BackColor = System.Drawing.Color.White;
            this.OverExposureFilterManualMPint.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.OverExposureFilterManualMPint.IsReadOnly = false;
            this.OverExposureFilterManualMPint.LabelLocation = 40;
            this.OverExposureFilterManualMPint.LabelText = "Th:";
            this.OverExposureFilterManualMPint.Location = new System.Drawing.Point(0, 77);
            this.OverExposureFilterManualMPint.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.OverExposureFilterManualMPint.MaxValue = 16;
            this.OverExposureFilterManualMPint.MinValue = 0;
            this.OverExposureFilterManualMPint.Name = "OverExposureFilterManualMPint";
            this.OverExposureFilterManualMPint.Size = new System.Drawing.Size(337, 45);
            this.OverExposureFilterManualMPint.TabIndex = 31;
            this.OverExposureFilterManualMPint.TbxLocation = 94;
            this.OverExposureFilterManualMPint.Value = 0;
            this.OverExposureFilterManualMPint.ValueChanged += new System.EventHandler(this.Reconstruction_ValueChanged);
            // 
            // ExtExpBlueGainMPInt
            // 
            this.ExtExpBlueGainMPInt.AutoSize = true;
            this.ExtExpBlueGainMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpBlueGainMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpBlueGainMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpBlueGainMPInt.IsReadOnly = false;
            this.ExtExpBlueGainMPInt.LabelLocation = 40;
            this.ExtExpBlueGainMPInt.LabelText = "Blue";
            this.ExtExpBlueGainMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpBlueGainMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpBlueGainMPInt.MaxValue = 4;
            this.ExtExpBlueGainMPInt.MinValue = 0;
            this.ExtExpBlueGainMPInt.Name = "ExtExpBlueGainMPInt";
            this.ExtExpBlueGainMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpBlueGainMPInt.TabIndex = 0;
            this.ExtExpBlueGainMPInt.TbxLocation = 94;
            this.ExtExpBlueGainMPInt.Value = 0;
            this.ExtExpBlueGainMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // ExtExpGreenGainMPInt
            // 
            this.ExtExpGreenGainMPInt.AutoSize = true;
            this.ExtExpGreenGainMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpGreenGainMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpGreenGainMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpGreenGainMPInt.IsReadOnly = false;
            this.ExtExpGreenGainMPInt.LabelLocation = 40;
            this.ExtExpGreenGainMPInt.LabelText = "Green";
            this.ExtExpGreenGainMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpGreenGainMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpGreenGainMPInt.MaxValue = 4;
            this.ExtExpGreenGainMPInt.MinValue = 0;
            this.ExtExpGreenGainMPInt.Name = "ExtExpGreenGainMPInt";
            this.ExtExpGreenGainMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpGreenGainMPInt.TabIndex = 0;
            this.ExtExpGreenGainMPInt.TbxLocation = 94;
            this.ExtExpGreenGainMPInt.Value = 0;
            this.ExtExpGreenGainMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // ExtExpRedGainMPInt
            // 
            this.ExtExpRedGainMPInt.AutoSize = true;
            this.ExtExpRedGainMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpRedGainMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpRedGainMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpRedGainMPInt.IsReadOnly = false;
            this.ExtExpRedGainMPInt.LabelLocation = 40;
            this.ExtExpRedGainMPInt.LabelText = "Red";
            this.ExtExpRedGainMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpRedGainMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpRedGainMPInt.MaxValue = 4;
            this.ExtExpRedGainMPInt.MinValue = 0;
            this.ExtExpRedGainMPInt.Name = "ExtExpRedGainMPInt";
            this.ExtExpRedGainMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpRedGainMPInt.TabIndex = 0;
            this.ExtExpRedGainMPInt.TbxLocation = 94;
            this.ExtExpRedGainMPInt.Value = 0;
            this.ExtExpRedGainMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // ExtExpWhiteGainMPInt
            // 
            this.ExtExpWhiteGainMPInt.AutoSize = true;
            this.ExtExpWhiteGainMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpWhiteGainMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpWhiteGainMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpWhiteGainMPInt.IsReadOnly = false;
            this.ExtExpWhiteGainMPInt.LabelLocation = 40;
            this.ExtExpWhiteGainMPInt.LabelText = "White";
            this.ExtExpWhiteGainMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpWhiteGainMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpWhiteGainMPInt.MaxValue = 4;
            this.ExtExpWhiteGainMPInt.MinValue = 0;
            this.ExtExpWhiteGainMPInt.Name = "ExtExpWhiteGainMPInt";
            this.ExtExpWhiteGainMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpWhiteGainMPInt.TabIndex = 0;
            this.ExtExpWhiteGainMPInt.TbxLocation = 94;
            this.ExtExpWhiteGainMPInt.Value = 0;
            this.ExtExpWhiteGainMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // ExtExpTimeBlueMPInt
            // 
            this.ExtExpTimeBlueMPInt.AutoSize = true;
            this.ExtExpTimeBlueMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpTimeBlueMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpTimeBlueMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpTimeBlueMPInt.IsReadOnly = false;
            this.ExtExpTimeBlueMPInt.LabelLocation = 40;
            this.ExtExpTimeBlueMPInt.LabelText = "Blue";
            this.ExtExpTimeBlueMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpTimeBlueMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpTimeBlueMPInt.MaxValue = 10000;
            this.ExtExpTimeBlueMPInt.MinValue = 0;
            this.ExtExpTimeBlueMPInt.Name = "ExtExpTimeBlueMPInt";
            this.ExtExpTimeBlueMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpTimeBlueMPInt.TabIndex = 0;
            this.ExtExpTimeBlueMPInt.TbxLocation = 94;
            this.ExtExpTimeBlueMPInt.Value = 0;
            this.ExtExpTimeBlueMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // ExtExpTimeGreenMPInt
            // 
            this.ExtExpTimeGreenMPInt.AutoSize = true;
            this.ExtExpTimeGreenMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpTimeGreenMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpTimeGreenMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpTimeGreenMPInt.IsReadOnly = false;
            this.ExtExpTimeGreenMPInt.LabelLocation = 40;
            this.ExtExpTimeGreenMPInt.LabelText = "Green";
            this.ExtExpTimeGreenMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpTimeGreenMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpTimeGreenMPInt.MaxValue = 10000;
            this.ExtExpTimeGreenMPInt.MinValue = 0;
            this.ExtExpTimeGreenMPInt.Name = "ExtExpTimeGreenMPInt";
            this.ExtExpTimeGreenMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpTimeGreenMPInt.TabIndex = 0;
            this.ExtExpTimeGreenMPInt.TbxLocation = 94;
            this.ExtExpTimeGreenMPInt.Value = 0;
            this.ExtExpTimeGreenMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // ExtExpTimeRedMPInt
            // 
            this.ExtExpTimeRedMPInt.AutoSize = true;
            this.ExtExpTimeRedMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpTimeRedMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpTimeRedMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpTimeRedMPInt.IsReadOnly = false;
            this.ExtExpTimeRedMPInt.LabelLocation = 40;
            this.ExtExpTimeRedMPInt.LabelText = "Red";
            this.ExtExpTimeRedMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpTimeRedMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpTimeRedMPInt.MaxValue = 10000;
            this.ExtExpTimeRedMPInt.MinValue = 0;
            this.ExtExpTimeRedMPInt.Name = "ExtExpTimeRedMPInt";
            this.ExtExpTimeRedMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpTimeRedMPInt.TabIndex = 0;
            this.ExtExpTimeRedMPInt.TbxLocation = 94;
            this.ExtExpTimeRedMPInt.Value = 0;
            this.ExtExpTimeRedMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // ExtExpTimeWhiteMPInt
            // 
            this.ExtExpTimeWhiteMPInt.AutoSize = true;
            this.ExtExpTimeWhiteMPInt.BackColor = System.Drawing.Color.White;
            this.ExtExpTimeWhiteMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExtExpTimeWhiteMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExtExpTimeWhiteMPInt.IsReadOnly = false;
            this.ExtExpTimeWhiteMPInt.LabelLocation = 40;
            this.ExtExpTimeWhiteMPInt.LabelText = "White";
            this.ExtExpTimeWhiteMPInt.Location = new System.Drawing.Point(0, 0);
            this.ExtExpTimeWhiteMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExtExpTimeWhiteMPInt.MaxValue = 10000;
            this.ExtExpTimeWhiteMPInt.MinValue = 0;
            this.ExtExpTimeWhiteMPInt.Name = "ExtExpTimeWhiteMPInt";
            this.ExtExpTimeWhiteMPInt.Size = new System.Drawing.Size(337, 45);
            this.ExtExpTimeWhiteMPInt.TabIndex = 0;
            this.ExtExpTimeWhiteMPInt.TbxLocation = 94;
            this.ExtExpTimeWhiteMPInt.Value = 0;
            this.ExtExpTimeWhiteMPInt.ValueChanged += new System.EventHandler(this.ExtExp_ValueChanged);
            // 
            // MultiHeadExpoVarRatioMPInt
            // 
            this.MultiHeadExpoVarRatioMPInt.AutoSize = true;
            this.MultiHeadExpoVarRatioMPInt.BackColor = System.Drawing.Color.White;
            this.MultiHeadExpoVarRatioMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MultiHeadExpoVarRatioMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MultiHeadExpoVarRatioMPInt.IsReadOnly = false;
            this.MultiHeadExpoVarRatioMPInt.LabelLocation = 40;
            this.MultiHeadExpoVarRatioMPInt.LabelText = "差异比";
            this.MultiHeadExpoVarRatioMPInt.Location = new System.Drawing.Point(0, 0);
            this.MultiHeadExpoVarRatioMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MultiHeadExpoVarRatioMPInt.MaxValue = 15;
            this.MultiHeadExpoVarRatioMPInt.MinValue = 0;
            this.MultiHeadExpoVarRatioMPInt.Name = "MultiHeadExpoVarRatioMPInt";
            this.MultiHeadExpoVarRatioMPInt.Size = new System.Drawing.Size(333, 45);
            this.MultiHeadExpoVarRatioMPInt.TabIndex = 0;
            this.MultiHeadExpoVarRatioMPInt.TbxLocation = 94;
            this.MultiHeadExpoVarRatioMPInt.Value = 0;
            this.MultiHeadExpoVarRatioMPInt.ValueChanged += new System.EventHandler(this.MultiHeadExpoVarRatioMPInt_ValueChanged);
            // 
            // AutoHDRResult3rdMPFloat
            // 
            this.AutoHDRResult3rdMPFloat.AutoSize = true;
            this.AutoHDRResult3rdMPFloat.BackColor = System.Drawing.Color.White;
            this.AutoHDRResult3rdMPFloat.Digits = 1;
            this.AutoHDRResult3rdMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoHDRResult3rdMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AutoHDRResult3rdMPFloat.IsReadOnly = true;
            this.AutoHDRResult3rdMPFloat.LabelLocation = 40;
            this.AutoHDRResult3rdMPFloat.LabelText = "3rd:";
            this.AutoHDRResult3rdMPFloat.Location = new System.Drawing.Point(0, 0);
            this.AutoHDRResult3rdMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AutoHDRResult3rdMPFloat.MinValue = 0.1F;
            this.AutoHDRResult3rdMPFloat.Name = "AutoHDRResult3rdMPFloat";
            this.AutoHDRResult3rdMPFloat.Size = new System.Drawing.Size(337, 45);
            this.AutoHDRResult3rdMPFloat.TabIndex = 2;
            this.AutoHDRResult3rdMPFloat.TbxLocation = 94;
            this.AutoHDRResult3rdMPFloat.TotalIndex = 1000;
            this.AutoHDRResult3rdMPFloat.Value = float.NaN;
            this.AutoHDRResult3rdMPFloat.ValueIncrement = 0.1F;
            // 
            // AutoHDRResult2ndMPFloat
            // 
            this.AutoHDRResult2ndMPFloat.AutoSize = true;
            this.AutoHDRResult2ndMPFloat.BackColor = System.Drawing.Color.White;
            this.AutoHDRResult2ndMPFloat.Digits = 1;
            this.AutoHDRResult2ndMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoHDRResult2ndMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AutoHDRResult2ndMPFloat.IsReadOnly = true;
            this.AutoHDRResult2ndMPFloat.LabelLocation = 40;
            this.AutoHDRResult2ndMPFloat.LabelText = "2nd:";
            this.AutoHDRResult2ndMPFloat.Location = new System.Drawing.Point(0, 0);
            this.AutoHDRResult2ndMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AutoHDRResult2ndMPFloat.MinValue = 0.1F;
            this.AutoHDRResult2ndMPFloat.Name = "AutoHDRResult2ndMPFloat";
            this.AutoHDRResult2ndMPFloat.Size = new System.Drawing.Size(337, 45);
            this.AutoHDRResult2ndMPFloat.TabIndex = 2;
            this.AutoHDRResult2ndMPFloat.TbxLocation = 94;
            this.AutoHDRResult2ndMPFloat.TotalIndex = 1000;
            this.AutoHDRResult2ndMPFloat.Value = float.NaN;
            this.AutoHDRResult2ndMPFloat.ValueIncrement = 0.1F;
            // 
            // AutoHDRResult1stMPFloat
            // 
            this.AutoHDRResult1stMPFloat.AutoSize = true;
            this.AutoHDRResult1stMPFloat.BackColor = System.Drawing.Color.White;
            this.AutoHDRResult1stMPFloat.Digits = 1;
            this.AutoHDRResult1stMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoHDRResult1stMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AutoHDRResult1stMPFloat.IsReadOnly = true;
            this.AutoHDRResult1stMPFloat.LabelLocation = 40;
            this.AutoHDRResult1stMPFloat.LabelText = "1st:";
            this.AutoHDRResult1stMPFloat.Location = new System.Drawing.Point(0, 0);
            this.AutoHDRResult1stMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AutoHDRResult1stMPFloat.MinValue = 0.1F;
            this.AutoHDRResult1stMPFloat.Name = "AutoHDRResult1stMPFloat";
            this.AutoHDRResult1stMPFloat.Size = new System.Drawing.Size(337, 45);
            this.AutoHDRResult1stMPFloat.TabIndex = 1;
            this.AutoHDRResult1stMPFloat.TbxLocation = 94;
            this.AutoHDRResult1stMPFloat.TotalIndex = 1000;
            this.AutoHDRResult1stMPFloat.Value = float.NaN;
            this.AutoHDRResult1stMPFloat.ValueIncrement = 0.1F;
            // 
            // AutoPHDRQualityMPInt
            // 
            this.AutoPHDRQualityMPInt.AutoSize = true;
            this.AutoPHDRQualityMPInt.BackColor = System.Drawing.Color.White;
            this.AutoPHDRQualityMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoPHDRQualityMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AutoPHDRQualityMPInt.IsReadOnly = false;
            this.AutoPHDRQualityMPInt.LabelLocation = 40;
            this.AutoPHDRQualityMPInt.LabelText = "Quality:";
            this.AutoPHDRQualityMPInt.Location = new System.Drawing.Point(0, 0);
            this.AutoPHDRQualityMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AutoPHDRQualityMPInt.MaxValue = 100;
            this.AutoPHDRQualityMPInt.MinValue = 0;
            this.AutoPHDRQualityMPInt.Name = "AutoPHDRQualityMPInt";
            this.AutoPHDRQualityMPInt.Size = new System.Drawing.Size(337, 68);
            this.AutoPHDRQualityMPInt.TabIndex = 30;
            this.AutoPHDRQualityMPInt.TbxLocation = 94;
            this.AutoPHDRQualityMPInt.Value = 0;
            this.AutoPHDRQualityMPInt.ValueChanged += new System.EventHandler(this.AutoHDRIsi_ValueChanged);
            // 
            // AutoHDRPriorityMPInt
            // 
            this.AutoHDRPriorityMPInt.AutoSize = true;
            this.AutoHDRPriorityMPInt.BackColor = System.Drawing.Color.White;
            this.AutoHDRPriorityMPInt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AutoHDRPriorityMPInt.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.AutoHDRPriorityMPInt.IsReadOnly = false;
            this.AutoHDRPriorityMPInt.LabelLocation = 40;
            this.AutoHDRPriorityMPInt.LabelText = "Priority:";
            this.AutoHDRPriorityMPInt.Location = new System.Drawing.Point(0, 0);
            this.AutoHDRPriorityMPInt.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.AutoHDRPriorityMPInt.MaxValue = 7;
            this.AutoHDRPriorityMPInt.MinValue = 0;
            this.AutoHDRPriorityMPInt.Name = "AutoHDRPriorityMPInt";
            this.AutoHDRPriorityMPInt.Size = new System.Drawing.Size(337, 65);
            this.AutoHDRPriorityMPInt.TabIndex = 28;
            this.AutoHDRPriorityMPInt.TbxLocation = 94;
            this.AutoHDRPriorityMPInt.Value = 0;
            this.AutoHDRPriorityMPInt.ValueChanged += new System.EventHandler(this.AutoHDRIsi_ValueChanged);
            // 
            // ExposureI2DMPFloat
            // 
            this.ExposureI2DMPFloat.AutoSize = true;
            this.ExposureI2DMPFloat.BackColor = System.Drawing.Color.White;
            this.ExposureI2DMPFloat.Digits = 3;
            this.ExposureI2DMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExposureI2DMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExposureI2DMPFloat.IsReadOnly = false;
            this.ExposureI2DMPFloat.LabelLocation = 40;
            this.ExposureI2DMPFloat.LabelText = "2D:";
            this.ExposureI2DMPFloat.Location = new System.Drawing.Point(0, 0);
            this.ExposureI2DMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExposureI2DMPFloat.MinValue = 0.1F;
            this.ExposureI2DMPFloat.Name = "ExposureI2DMPFloat";
            this.ExposureI2DMPFloat.Size = new System.Drawing.Size(337, 45);
            this.ExposureI2DMPFloat.TabIndex = 2;
            this.ExposureI2DMPFloat.TbxLocation = 94;
            this.ExposureI2DMPFloat.TotalIndex = 1000;
            this.ExposureI2DMPFloat.Value = float.NaN;
            this.ExposureI2DMPFloat.ValueIncrement = 0.1F;
            this.ExposureI2DMPFloat.ValueChanged += new System.EventHandler(this.ExposureI_ValueChanged);
            // 
            // ExposureI3D3rdMPFloat
            // 
            this.ExposureI3D3rdMPFloat.AutoSize = true;
            this.ExposureI3D3rdMPFloat.BackColor = System.Drawing.Color.White;
            this.ExposureI3D3rdMPFloat.Digits = 1;
            this.ExposureI3D3rdMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExposureI3D3rdMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExposureI3D3rdMPFloat.IsReadOnly = false;
            this.ExposureI3D3rdMPFloat.LabelLocation = 40;
            this.ExposureI3D3rdMPFloat.LabelText = "3rd:";
            this.ExposureI3D3rdMPFloat.Location = new System.Drawing.Point(0, 0);
            this.ExposureI3D3rdMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExposureI3D3rdMPFloat.MinValue = 0.1F;
            this.ExposureI3D3rdMPFloat.Name = "ExposureI3D3rdMPFloat";
            this.ExposureI3D3rdMPFloat.Size = new System.Drawing.Size(337, 45);
            this.ExposureI3D3rdMPFloat.TabIndex = 1;
            this.ExposureI3D3rdMPFloat.TbxLocation = 94;
            this.ExposureI3D3rdMPFloat.TotalIndex = 1000;
            this.ExposureI3D3rdMPFloat.Value = float.NaN;
            this.ExposureI3D3rdMPFloat.ValueIncrement = 0.1F;
            this.ExposureI3D3rdMPFloat.ValueChanged += new System.EventHandler(this.ExposureI_ValueChanged);
            // 
            // ExposureI3D2ndMPFloat
            // 
            this.ExposureI3D2ndMPFloat.AutoSize = true;
            this.ExposureI3D2ndMPFloat.BackColor = System.Drawing.Color.White;
            this.ExposureI3D2ndMPFloat.Digits = 1;
            this.ExposureI3D2ndMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExposureI3D2ndMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExposureI3D2ndMPFloat.IsReadOnly = false;
            this.ExposureI3D2ndMPFloat.LabelLocation = 40;
            this.ExposureI3D2ndMPFloat.LabelText = "2nd:";
            this.ExposureI3D2ndMPFloat.Location = new System.Drawing.Point(0, 0);
            this.ExposureI3D2ndMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExposureI3D2ndMPFloat.MinValue = 0.1F;
            this.ExposureI3D2ndMPFloat.Name = "ExposureI3D2ndMPFloat";
            this.ExposureI3D2ndMPFloat.Size = new System.Drawing.Size(337, 45);
            this.ExposureI3D2ndMPFloat.TabIndex = 1;
            this.ExposureI3D2ndMPFloat.TbxLocation = 94;
            this.ExposureI3D2ndMPFloat.TotalIndex = 1000;
            this.ExposureI3D2ndMPFloat.Value = float.NaN;
            this.ExposureI3D2ndMPFloat.ValueIncrement = 0.1F;
            this.ExposureI3D2ndMPFloat.ValueChanged += new System.EventHandler(this.ExposureI_ValueChanged);
            // 
            // ExposureI3D1stMPFloat
            // 
            this.ExposureI3D1stMPFloat.AutoSize = true;
            this.ExposureI3D1stMPFloat.BackColor = System.Drawing.Color.White;
            this.ExposureI3D1stMPFloat.Digits = 1;
            this.ExposureI3D1stMPFloat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExposureI3D1stMPFloat.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.ExposureI3D1stMPFloat.IsReadOnly = false;
            this.ExposureI3D1stMPFloat.LabelLocation = 40;
            this.ExposureI3D1stMPFloat.LabelText = "1st:";
            this.ExposureI3D1stMPFloat.Location = new System.Drawing.Point(0, 0);
            this.ExposureI3D1stMPFloat.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.ExposureI3D1stMPFloat.MinValue = 0.1F;
            this.ExposureI3D1stMPFloat.Name = "ExposureI3D1stMPFloat";
        }
    }
}

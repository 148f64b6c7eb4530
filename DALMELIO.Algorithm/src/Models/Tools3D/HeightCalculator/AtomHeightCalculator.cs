/*
 * Computes surface height statistics for a 16-bit range image relative to a referenced 3D plane.
 * The region is a rectangle, a circle or the whole image, and the results are drawn as records.
 * DoRun reads the image, plane and ROI from AtomSettingHeightCalculator, frees the previous native
 * result through heightTool, runs CalculateHeight and copies the statistics into named outputs.
 * The struct kept in LastResult is shared with CreateHistogramRecord, which reads its native
 * histogram buffer to plot bin counts. The histogram therefore reflects the last run that
 * succeeded. The settings class holds the tail percentages, the optional height filter and the
 * display flag, and round-trips them and the ROI through XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.HeightCalculator;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using static DALMELIO.Infrastructure.Utilities.TranslateHelper;

namespace DALMELIO.Algorithm.Models.Tools3D.HeightCalculator
{
    public class AtomHeightCalculator : AtomAlgoTool3DWithSpecBase
    {
        // 输出名字
        const string SegMeanHeight = "MeanHeight";
        const string SegMedianHeight = "MedianHeight";
        const string SegMinHeight = "MinHeight";
        const string SegMaxHeight = "MaxHeight";
        const string SegLowTailHeight = "LowTailPercent";
        const string SegHighTailHeight = "HighTailPercent";
        const string SegAllPixelCount = "AllPixelCount";
        const string SegUsedPixelCount = "UsedPixelCount";
        /// <summary>
        /// Names only the record built by CreateHistogramRecord; it is not registered as an output
        /// item.
        /// </summary>
        const string SegHistogramRecord = "Histogram";

        // 配置
        private AtomSettingHeightCalculator _setting;

        // 算法
        private HeightCalculatorTool heightTool;

        // 获取最后的结果
        public PellaZa.Ellevel3D_Structure_SurfaceHeight_Result LastResult { get; private set; }

        /// <summary>
        /// Holds one entry for each output registered in SetDefaultOutputItems, matched by the same
        /// names; the histogram has none, and all eight entries use identical arguments.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>()
        {
            new OperatorRunResultItemInput(SegMeanHeight, 0, 999, false, true),
            new OperatorRunResultItemInput(SegMedianHeight, 0, 999, false, true),
            new OperatorRunResultItemInput(SegMinHeight, 0, 999, false, true),
            new OperatorRunResultItemInput(SegMaxHeight, 0, 999, false, true),
            new OperatorRunResultItemInput(SegLowTailHeight, 0, 999, false, true),
            new OperatorRunResultItemInput(SegHighTailHeight, 0, 999, false, true),
            new OperatorRunResultItemInput(SegAllPixelCount, 0, 999, false, true),
            new OperatorRunResultItemInput(SegUsedPixelCount, 0, 999, false, true),
        };

        public AtomHeightCalculator()
        {
            // Each instance gets its own tool, including instances created by Clone, so the native
            // result in one atom's LastResult is released through that atom's own tool.
            heightTool = new HeightCalculatorTool();
        }

        public override IAtom Clone()
        {
            var dst = new AtomHeightCalculator();
            // DoClone fills dst from this instance; dst already has its own heightTool and a
            // default LastResult from construction.
            DoClone(dst);
            return dst;
        }

        public override bool Validate()
        {
            // 先进行通用检查
            var ret = base.Validate();
            // The base result is kept instead of returning early, so a missing plane reference
            // adds its error on top of any earlier ones before false is returned.
            if (!_setting.ValidateRefItem(_setting.InputPlane))
            {
                // A null translation falls back to an empty text so the build message is still
                // appended with its code.
                var msg = Translate("Atom.HeightCalculator.InputPlaneNotConfig") ?? "";

                AppendBuildMessage("0x00430791", msg, InfoType.Error);
                ret = false;
            }

            return ret;
        }

        protected override void CreateSetting()
        {
            // Setting (the base view) and _setting are the same object; the typed field gives
            // access to the height-specific properties.
            this._setting = new AtomSettingHeightCalculator(this);

            // Must be assigned before CreateROI, which works on ROISetting created inside the
            // setting's constructor.
            this.Setting = this._setting;

            // 设置默认的ROI
            _setting.CreateROI();
        }

        protected override void SetDefaultOutputItems()
        {
            // The base items are added first, then the eight height outputs with the types DoRun
            // writes into them.
            base.SetDefaultOutputItems();

            // 添加默认的输出项目
            this.AddOutputItem(SegMeanHeight, false, typeof(double));
            this.AddOutputItem(SegMedianHeight, false, typeof(double));
            this.AddOutputItem(SegMinHeight, false, typeof(double));
            this.AddOutputItem(SegMaxHeight, false, typeof(double));
            this.AddOutputItem(SegLowTailHeight, false, typeof(double));
            this.AddOutputItem(SegHighTailHeight, false, typeof(double));
            this.AddOutputItem(SegAllPixelCount, false, typeof(int));
            this.AddOutputItem(SegUsedPixelCount, false, typeof(int));

            //2024/7/11 新增绿灯判定初始化
            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// Only VPImage16Range inputs are processed; any other non-null image type ends with the
        /// unsupported-type error. Error paths return before any output is changed, so outputs keep
        /// their previous values.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            // 1. 取输入图像
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // LastInputImage is stored before the null check, so it is also updated to null.
            LastInputImage = inputImage;
            if (inputImage == null)
            {
                SetErrorInfo("0x00430792", Translate("Atom.Algorithm3D.InputImageIsNull"));
                return AtomStatus.Error;
            }

            // 2. 取配置输入 --> VPPlane3D
            if (inputImage is VPImage16Range)
            {
                // 获取平面
                var plane = _setting.GetReferencedData(_setting.InputPlane) as VPPlane3D;
                // The as-cast also yields null when the reference resolves to something other than
                // VPPlane3D, which takes the same error path.
                if (plane == null)
                {
                    SetErrorInfo("0x00430793", Translate("Atom.Algorithm3D.ReferencePlaneIsNull"));
                    return AtomStatus.Error;
                }

                // ROI
                VPGeometry roi = null;
                // Rect and Circle convert the stored reference geometry; any other mode covers the
                // whole image. Example: a 640 by 480 image gives a rectangle centred at (320, 240)
                // sized 640 by 480, with integer division for odd sizes.
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    var objRect = _setting.ROISetting.ROI as RefRectAffine;
                    roi = objRect.ToGeometry() as VPRectAffine;
                }
                else if (_setting.ROISetting.MatchRegion == MatchRegion.Circle)
                {
                    var objCircle = _setting.ROISetting.ROI as RefCircle;
                    roi = objCircle.ToGeometry() as VPCircle;
                }
                else
                {
                    roi = new VPRectAffine()
                    {
                        CenterX = inputImage.Width / 2,
                        CenterY = inputImage.Height / 2,
                        Width = inputImage.Width,
                        Height = inputImage.Height,
                        SpaceName = "Pixel"
                    };
                }

                // 3. 调用算法工具处理
                var t1 = DateTime.Now;
                // The timer started above also covers ReleaseResult, so the inner time includes
                // freeing the previous result as well as CalculateHeight.
                string errorInfo;

                // Hands the previous struct, including its histData pointer, back to the tool
                // before it is overwritten; the errorInfo from this call is replaced by
                // CalculateHeight's.
                heightTool.ReleaseResult(LastResult, out errorInfo);
                // After this reset CreateHistogramRecord sees a null histData if the new
                // calculation fails.
                LastResult = default(PellaZa.Ellevel3D_Structure_SurfaceHeight_Result);
                PellaZa.Ellevel3D_Structure_SurfaceHeight_Result res = new PellaZa.Ellevel3D_Structure_SurfaceHeight_Result();
                // Tail percentages and height limits are narrowed from double to float and the
                // filter flag becomes 1 or 0; HeightMin and HeightMax are passed even when the
                // filter is off.
                heightTool.CalculateHeight(inputImage as VPImage, plane, roi,
                    (float)_setting.LowTailPercent, (float)_setting.HighTailPercent,
                    _setting.EnableHeightFilter ? (byte)1 : (byte)0, (float)_setting.HeightMin, (float)_setting.HeightMax,
                    out res,
                    out errorInfo);
                // Recorded before the error check, so a failed calculation still reports its time.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - t1).TotalMilliseconds);
                // Only an empty string counts as success here; LastResult stays empty on
                // failure.
                if (errorInfo != string.Empty)
                {
                    SetErrorInfo(errorInfo);
                    return AtomStatus.Error;
                }

                // 4. 更新输出结果
                LastResult = res;
                // middleHeight feeds the MedianHeight output; the pixel counts go to the int
                // outputs and the rest to double outputs, matching the types from
                // SetDefaultOutputItems.
                ChangeOutputValueByName(SegMeanHeight, LastResult.meanHeight);
                ChangeOutputValueByName(SegMedianHeight, LastResult.middleHeight);
                ChangeOutputValueByName(SegMinHeight, LastResult.minHeight);
                ChangeOutputValueByName(SegMaxHeight, LastResult.maxHeight);
                ChangeOutputValueByName(SegLowTailHeight, LastResult.lowTailHeight);
                ChangeOutputValueByName(SegHighTailHeight, LastResult.highTailHeight);
                ChangeOutputValueByName(SegAllPixelCount, LastResult.allPxlCount);
                ChangeOutputValueByName(SegUsedPixelCount, LastResult.usedPxlCount);

                return AtomStatus.Success;
            }
            else
            {
                SetErrorInfo("0x00430794", Translate("Atom.Algorithm3D.ImageTypeNotSupported"));
                return AtomStatus.Error;
            }
        }

        /// <summary>
        /// Pairs the input image with the configured ROI reference as stored, without converting it
        /// to geometry.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var currRecord = new VPRecord()
            {
                Name = CURRENT_RECORD_NAME
            };

            currRecord.SetImage(inputImage);
            currRecord.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });

            return currRecord;
        }

        public override VPRecord CreateResultRecord()
        {
            var result_record = new VPRecord()
            {
                Name = RESULT_RECORD_NAME,
            };

            var inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);

            // Only images that are VPImage are attached; otherwise the record is returned with
            // just its name.
            if (inputImage is VPImage img)
            {
                result_record.SetImage(img);

                var graphicList = new List<VPGeometry>();
                // The ROI is built with the same rules as in DoRun, so the drawn region matches
                // the one used for the calculation under the same settings.
                if (_setting.DispROI)
                {
                    // 获取ROI
                    VPGeometry roi = null;
                    if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                    {
                        var objRect = _setting.ROISetting.ROI as RefRectAffine;
                        roi = objRect.ToGeometry() as VPRectAffine;
                    }
                    else if (_setting.ROISetting.MatchRegion == MatchRegion.Circle)
                    {
                        var objCircle = _setting.ROISetting.ROI as RefCircle;
                        roi = objCircle.ToGeometry() as VPCircle;
                    }
                    else
                    {
                        roi = new VPRectAffine()
                        {
                            CenterX = inputImage.Width / 2,
                            CenterY = inputImage.Height / 2,
                            Width = inputImage.Width,
                            Height = inputImage.Height,
                            SpaceName = "Pixel"
                        };
                    }
                    graphicList.Add(roi);
                    result_record.AddResultGraphic(graphicList);
                }
            }

            return result_record;
        }

        /// <summary>
        /// Marked unsafe because histData in the result struct is a raw pointer that is turned into
        /// an IntPtr for copying.
        /// </summary>
        public unsafe VPRecord CreateHistogramRecord()
        {
            IVPImage src = Setting.GetReferencedData<IVPImage>(_setting.InputImage);

            // Fixed canvas in drawing units; y grows downward, so the axis sits at y = 700 and
            // taller bins are drawn closer to y = 0.
            int width = 1100, height = 700;
            var histRecord = new VPRecord()
            {
                Name = SegHistogramRecord,
                CustomWidth = width,
                CustomHeight = height
            };
            // With no input image the record carries only its name and canvas size.
            if (src == null)
                return histRecord;
            // A single black pixel serves as the background; the plot itself is vector graphics
            // sized by CustomWidth and CustomHeight.
            VPImage32Color bkImg = new VPImage32Color(1, 1);
            bkImg.SetPixel(0, 0, 0, 0, 0, 0);

            histRecord.SetImage(bkImg);

            List<VPGeometry> geoList = new List<VPGeometry>();

            long[] data = new long[LastResult.histSize];
            // After a failed or not-yet-run calculation histData is null, and the record is
            // returned with only the background.
            if (new IntPtr(LastResult.histData) == IntPtr.Zero)
            {
                return histRecord;
            }
            // Copies histSize 64-bit counts from native memory into the managed array.
            Marshal.Copy(new IntPtr(LastResult.histData), data, 0, LastResult.histSize);
            // The x scale spreads 256 bins across the width, about 4.30 units per bin for 1100.
            double width_zoom = width / 256f;
            // The largest count is mapped to the full height. Example: a peak of 350 gives 2 units
            // per count, so a bin of 100 is drawn at y = 700 - 200 = 500.
            double height_zoom = height * 1.0 / data.Max();
            UnmanagedArray<DPoint> arry = new UnmanagedArray<DPoint>(LastResult.histSize);
            for (int i = 0; i < LastResult.histSize; i++)
            {
                arry[i] = new DPoint(i * width_zoom, height - data[i] * height_zoom);
            }

            List<VPLabel> label_list = new List<VPLabel>();

            // Line mode draws an open polyline through the bin points, giving the histogram
            // outline.
            var geo_region = new VPPolygon(arry)
            {
                Thickness = 2,
                Color = "#FF0000FF",
                SelectedColor = "#FF0000FF",
                Mode = PolygonMode.Line
            };
            geoList.Add(geo_region);
            var geo_line_x = new VPLineSegment(0, height, width, height)
            {
                Color = "#FFFFFFFF",
                SelectedColor = "#FFFFFFFF"
            };
            geoList.Add(geo_line_x);
            var label_x = new VPLabel(width * 0.4, height + 50, 0, "高度值 (毫米 mm)")
            {
                Color = "#FFFFFFFF",
                SelectedColor = "#FFFFFFFF"
            };
            label_list.Add(label_x);
            // Negative coordinates place the y-axis caption left of and above the plot area.
            var label_y = new VPLabel(-100, -100, 0, "占比")
            {
                Color = "#FFFFFFFF",
                SelectedColor = "#FFFFFFFF"
            };
            label_list.Add(label_y);

            //刻度线
            List<VPLineSegment> lineSegments = new List<VPLineSegment>();
            // Six ticks at x = 0, 220, …, 1100 split the axis into five parts of 256 / 5, about 51
            // bins each. Tick i is therefore labelled histMinHeight + i × 51 × heightPerHistBin;
            // tick 5 shows the height at bin 255.
            for (int i = 0; i < 6; i++)
            {
                var geo_x_scale = new VPLineSegment(i * width / 5, height, i * width / 5, height + 10)
                {
                    Color = "#FFFFFFFF",
                    SelectedColor = "#FFFFFFFF"
                };
                // The 0x11 alpha makes these vertical grid lines faint compared with the white
                // tick marks.
                var geo_x_line = new VPLineSegment(i * width / 5, 0, i * width / 5, height)
                {
                    Color = "#11FFFFFF",
                    SelectedColor = "#11FFFFFF"
                };
                var label = new VPLabel(i * width / 5, height + 15, 0, (LastResult.histMinHeight + i * LastResult.heightPerHistBin * 51d).ToString("0.000"))
                {
                    Color = "#FFFFFFFF",
                    SelectedColor = "#FFFFFFFF"
                };
                lineSegments.Add(geo_x_scale);
                lineSegments.Add(geo_x_line);
                label_list.Add(label);
            }
            geoList.AddRange(lineSegments);

            //Y轴值
            var geo_line_y = new VPLineSegment(0, height, 0, 0)
            {
                Color = "#FFFFFFFF",
                SelectedColor = "#FFFFFFFF"
            };
            geoList.Add(geo_line_y);
            //Y刻度值
            List<VPLineSegment> lineSegmentsY = new List<VPLineSegment>();
            // A bin's share is its count divided by the total. maxRatio is one tenth of the spread
            // between the largest and smallest shares, times 100. Example: shares 0.05 and 0.00
            // give 0.5 per step.
            double maxRatioL = data.Max() * 1.0 / data.Sum();
            double minRatioL = data.Min() * 1.0 / data.Sum();
            double maxRatio = (maxRatioL-minRatioL)/10 * 100;
            double minRatio = minRatioL;
            // Ten levels from y = 630 up to y = 0 in steps of 70; i = 0 is skipped because the x
            // axis already lies at y = 700.
            for (int i = 1; i < 11; i++)
            {
                var geo_line_oy = new VPLineSegment(0, height - i * height / 10, -10, height - i * height / 10)
                {
                    Color = "#FFFFFFFF",
                    SelectedColor = "#FFFFFFFF"
                };
                var geo_y_line = new VPLineSegment(0, height - i * height / 10, width, height - i * height / 10)
                {
                    Color = "#11FFFFFF",
                    SelectedColor = "#11FFFFFF"
                };
                // Label i shows minRatio + i × maxRatio with two decimals; with the example above,
                // i = 10 reads 5.00%.
                var label = new VPLabel(-100, height - i * height / 10, 0, (((minRatio) + i * maxRatio)).ToString("0.00")+"%")
                {
                    Color = "#FFFFFFFF",
                    SelectedColor = "#FFFFFFFF"
                };
                lineSegmentsY.Add(geo_line_oy);
                lineSegmentsY.Add(geo_y_line);
                label_list.Add(label);
            }
            geoList.AddRange(lineSegmentsY);
            geoList.AddRange(label_list);

            // geoList already holds the outline and axes here, so the check passes whenever this
            // line is reached.
            if (geoList.Count > 0)
                histRecord.AddResultGraphic(geoList);

            return histRecord;
        }

        /// <summary>
        /// Returns null because the calculation goes through heightTool in DoRun, not through a
        /// tool created here.
        /// </summary>
        protected override IALTool CreateTool()
        {
            return null;
        }
    }

    /// <summary>
    /// HeightCalculator模块配置
    /// </summary>
    public class AtomSettingHeightCalculator : AtomAlgoSettingSpecBase
    {
        /// <summary>
        ///  是否启用高度过滤功能
        /// </summary>
        public bool EnableHeightFilter { get; set; } = false;

        /// <summary>
        /// Holds the match mode and ROI geometry read by DoRun and both ROI-drawing records; it is
        /// created with the atom and restored from the ROISetting element.
        /// </summary>
        public AlgoROISetting ROISetting { get; private set; }

        /// <summary>
        /// 底部百分比，默认为1%
        /// </summary>
        public double LowTailPercent { get; set; } = 0.01;

        /// <summary>
        /// 顶部百分比，默认为1%
        /// </summary>
        public double HighTailPercent { get; set; } = 0.01;

        // 最小高度
        public double HeightMin { get; set; } = 10;

        // 最大高度
        public double HeightMax { get; set; } = 100;

        // 是否显示框选区域
        public bool DispROI { get; set; } = false;

        /// <summary>
        /// InputPlane starts as a reference typed to VPPlane3D, which Validate checks through
        /// ValidateRefItem.
        /// </summary>
        public AtomSettingHeightCalculator(IAtom atom) : base(atom)
        {
            InputPlane = CreateRefItem(typeof(VPPlane3D));

            // The ROI setting is bound to the same atom as the setting itself.
            ROISetting = new AlgoROISetting(atom);
        }

        /// <summary>
        /// 输入的平面3D
        /// </summary>
        public RefItemBase InputPlane { get; set; }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Reads the ROISetting child, the RefItem under the InputPlane child and the scalar
            // attributes. The defaults passed match the property initialisers, and the enable flag
            // is read from the attribute HeightFilter, not from its property name.
            var eleROISetting = ele.Element("ROISetting");
            this.ROISetting.Deserialize(eleROISetting);

            // 解析输入的平面3D
            InputPlane = CreateRefItem(ele.Element("InputPlane").Element("RefItem"));

            // 底部百分比
            LowTailPercent = XmlHelper.GetAttributeValue(ele, "LowTailPercent", 0.01);

            // 顶部百分比
            HighTailPercent = XmlHelper.GetAttributeValue(ele, "HighTailPercent", 0.01);

            // 是否启用高度过滤
            EnableHeightFilter = XmlHelper.GetAttributeValue(ele, "HeightFilter", false);

            // 最小高度
            HeightMin = XmlHelper.GetAttributeValue(ele, "HeightMin", 10.0);

            // 最大高度
            HeightMax = XmlHelper.GetAttributeValue(ele, "HeightMax", 100.0);

            // 是否显示框选区域
            DispROI = XmlHelper.GetAttributeValue(ele, "DispROI", false);
        }

        /// <summary>
        /// Writes ROISetting and InputPlane as child elements and the options as attributes; the
        /// names used here must stay in step with DoDeserialize.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var eleRoot = base.DoSerialize();
            eleRoot.Add(this.ROISetting.Serialize());

            // 输入的平面3D
            eleRoot.Add(new XElement(nameof(InputPlane), this.InputPlane.Serialize()));

            // 底部百分比
            eleRoot.SetAttributeValue("LowTailPercent", LowTailPercent);

            // 顶部百分比
            eleRoot.SetAttributeValue("HighTailPercent", HighTailPercent);

            // 是否启用高度过滤
            eleRoot.SetAttributeValue("HeightFilter", EnableHeightFilter);

            // 最小高度
            eleRoot.SetAttributeValue("HeightMin", HeightMin);

            // 最大高度
            eleRoot.SetAttributeValue("HeightMax", HeightMax);

            // 是否显示框选区域
            eleRoot.SetAttributeValue("DispROI", DispROI);

            return eleRoot;
        }

        /// <summary>
        /// Called from CreateSetting, so every new atom starts in Rect mode.
        /// </summary>
        public void CreateROI()
        {
            // 设置一个默认的大小为0的ROI
            ROISetting.ChangeMatchRegion(MatchRegion.Rect, false);
        }
    }
}

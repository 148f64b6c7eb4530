/*
 * Measures pin positions in a base fixture frame and grades them against a tolerance set. DoRun
 * gathers pins from every referenced merged connector source through GetPinsData and maps each
 * pin's raw point through the inverse of the referenced base transform. It then copies standards
 * and compensation from the tolerance pin with the same name and computes compensated and result
 * values, writing them into both the pin copy and the tolerance pin. Next it draws ROI graphics,
 * colours them by result and adds the base axes to each source record under a lock on that record.
 * Finally it publishes the pins, the merged data and the overall result as outputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cognex.VisionPro;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    /// <summary>
    /// Pin点位置功能件
    /// </summary>
    public class AtomPinPosition : AtomBase, IAtomCog
    {
        #region 段信息FindLineSetting
        /// <summary>
        /// These are the output item names; the merged-data output is published under
        /// "PinsWithRecords" and is read back by SetROIGraphicColor.
        /// </summary>
        private const string SegPins = "Pins";
        private const string SegPinsDisplayName = "Pins";
        private const string SegMergedConnectorData = "PinsWithRecords";
        private const string SegMergedConnectorResult = "Result";
        #endregion

        #region IAtom
        /// <summary>  
        /// 获取功能件算法代码
        /// </summary>
        public override FeatureCodeType FeatureCode => FeatureCodeType.PinPosition;

        /// <summary>
        /// 功能件克隆
        /// </summary>
        /// <returns>克隆后的功能件对象</returns>
        public override IAtom Clone()
        {
            // DoClone copies the base state of the atom into the new instance.
            var result = new AtomPinPosition();
            DoClone(result);
            return result;
        }

        /// <summary>
        /// 创建功能件设置对象
        /// </summary> 
        protected override void CreateSetting()
        {
            // This setting keeps the base reference, the tolerance reference, the pin-data
            // references and the drawing options.
            Setting = new AtomPinPositionSetting();
        }

        /// <summary>
        /// 创建功能件默认输出变量
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            //结果，默认是结果输出的
            AddOutputItem(SegPins, true, typeof(ConnectorData), SegPinsDisplayName, false);
            // The merged data output carries both the graded pins and the records they were
            // measured on.
            AddOutputItem(SegMergedConnectorData, true, typeof(IMergedConnectorData), SegMergedConnectorData, false);
            AddOutputItem(SegMergedConnectorResult, true, typeof(bool), SegMergedConnectorResult, false);
            // Base output items are added after the three items of this atom.
            base.SetDefaultOutputItems();
        }

        /// <summary>
        /// 校验功能件
        /// </summary>
        /// <returns>所有输入均已配置返回true，否则返回false</returns>
        public override bool Validate()
        {
            // All three inputs must be configured; otherwise a single build message is appended
            // and validation fails.
            bool validateFlag = false;
            var setting = Setting as AtomPinPositionSetting;
            if (setting.ContainsReference(setting.BaseReference)
                && setting.ContainsReference(setting.ToleranceReference)
                && CheckPinDataReference())//任一输入参数为空，则功能件配置不完整
            {
                validateFlag = true;
            }
            else
            {
                AppendBuildMessage("0x0046000A");
            }
            return validateFlag;
        }
        /// <summary>
        /// Returns true only when at least one pin-data reference exists and every one of them is
        /// configured.
        /// </summary>
        private bool CheckPinDataReference()
        {
            var bRes = true;
            //此功能件不存在输入pindata则返回false
            var setting = Setting as AtomPinPositionSetting;
            if (setting.PinDataCollection.Count > 0)
            {
                var rl =
                    setting.PinDataCollection.FirstOrDefault(
                        p => setting.ContainsReference(p) == false);
                if (rl != null)
                {
                    bRes = false;
                }
            }
            else //有pin数据才配置 不然未配置
            {
                bRes = false;
            }

            return bRes;
        }
        /// <summary>
        /// 运行功能件算法
        /// </summary>
        /// <returns>功能件执行状态</returns>
        protected override AtomStatus DoRun()
        {
            // The order matters: pins are collected first, then the base transform, then the
            // tolerance, and the first one missing ends the run with its own error code.
            base.DoRun();
            var setting = Setting as AtomPinPositionSetting;
            // GetPinsData returns null as soon as any referenced source has no
            // MergedConnectorData.
            var pinsData = GetPinsData();
            if (pinsData == null)
            {
                SetErrorInfo("0x00410500");
                return AtomStatus.RuntimeFailed;
            }
            // A direct cast is used, so a referenced value of another type throws instead of
            // returning null.
            var transform = (CogTransform2DLinear)setting.GetReferencedData(setting.BaseReference);
            if (transform == null)
            {
                SetErrorInfo("0x00410501");
                return AtomStatus.RuntimeFailed;
            }
            var tolerance = (ConnectorData)setting.GetReferencedData(setting.ToleranceReference);
            if (tolerance == null)
            {
                SetErrorInfo("0x00410502");
                return AtomStatus.RuntimeFailed;
            }

            // This number of decimal digits is used for every rounding below, including the
            // standards, the mapped coordinates, the compensated values and the results.
            var decimalPlaces = (int)tolerance.DecimalDigits;

            var displayPins = new List<IPinData>();
            // The inverse maps image points into the base frame. For example, with only a
            // translation of (100,50), the raw point (110,55) becomes (10,5).
            var invertTrans = transform.Invert();
            foreach (PinData setPinData in pinsData.Data.Pins)
            {
                //====================================================================================
                //查找标准的pin
                var standardPin = tolerance.Pins.FirstOrDefault(p => p.Name == setPinData.Name);
                // Every measured pin must have a tolerance entry with the same name; the first
                // missing one fails the run and its name is reported.
                if (standardPin == null)
                {
                    SetErrorInfo("0x00410503", setPinData.Name);
                    return AtomStatus.RuntimeFailed;
                }
                //====================================================================================

                //对应的pin，在公共设置中添加
                var currentPin = tolerance.Pins.FirstOrDefault(p => p.Name == setPinData.Name);
                if (currentPin == null)
                {
                    currentPin = (standardPin as ICloneable)?.Clone() as IPinData;
                    tolerance.Pins.Add(currentPin);
                }

                //对应的pin标准值与公共设置中对应的pin标准值同步
                currentPin.X.Standard = Math.Round(standardPin.X.Standard, decimalPlaces);
                currentPin.X.Compensation = standardPin.X.Compensation;
                currentPin.Y.Standard = Math.Round(standardPin.Y.Standard, decimalPlaces);
                currentPin.Y.Compensation = standardPin.Y.Compensation;
                setPinData.CalcFunc = currentPin.CalcFunc = standardPin.CalcFunc;

                // Copies Standard, Compensation and InUse from the tolerance pin onto the measured
                // pin.
                SetPinSettings(setPinData.X, currentPin.X);
                SetPinSettings(setPinData.Y, currentPin.Y);

                currentPin.X.DecimalPlaces = setPinData.X.DecimalPlaces = (uint)decimalPlaces;
                currentPin.Y.DecimalPlaces = setPinData.Y.DecimalPlaces = (uint)decimalPlaces;

                //参考坐标系变换
                double x = 0, y = 0;
                // The raw values are still in image coordinates at this point; the lines below
                // overwrite them with the mapped values.
                invertTrans.MapPoint(setPinData.X.RawValue, setPinData.Y.RawValue, out x, out y);

                setPinData.X.Tolerance = currentPin.X.Tolerance;
                setPinData.Y.Tolerance = currentPin.Y.Tolerance;

                // The mapped coordinates replace RawValue on both the measured pin and the
                // tolerance pin, and the compensation is applied to these mapped values.
                currentPin.X.RawValue = setPinData.X.RawValue = Math.Round(x, decimalPlaces);
                currentPin.Y.RawValue = setPinData.Y.RawValue = Math.Round(y, decimalPlaces);

                // The compensation string is either a single offset or a list of polynomial
                // coefficients; see CalculateOffsetValue.
                currentPin.X.CompensatedValue = setPinData.X.CompensatedValue =
                    CalculateOffsetValue(setPinData.X.RawValue, currentPin.X.Compensation, decimalPlaces);
                currentPin.Y.CompensatedValue = setPinData.Y.CompensatedValue =
                  CalculateOffsetValue(setPinData.Y.RawValue, currentPin.Y.Compensation, decimalPlaces);

                // Rect pins are graded per axis: each axis Diff is scaled by PositionParameter and
                // rounded, and made absolute when PositionABS is set.
                if (setPinData.CalcFunc == ConnectorCalcFunc.Rect)
                {
                    double diffvalueX = Math.Round(setPinData.X.Diff * setting.PositionParameter, decimalPlaces);
                    double diffvalueY = Math.Round(setPinData.Y.Diff * setting.PositionParameter, decimalPlaces);
                    if (setting.PositionABS)
                    {
                        diffvalueX = Math.Abs(diffvalueX);
                        diffvalueY = Math.Abs(diffvalueY);
                    }
                    currentPin.X.ResultValue = setPinData.X.ResultValue = diffvalueX;
                    currentPin.Y.ResultValue = setPinData.Y.ResultValue = diffvalueY;
                    // The tolerance mode follows PositionABS only for Rect pins.
                    currentPin.ToleranceMode = setting.PositionABS ? ConnectorToleranceMode.Absolutism : ConnectorToleranceMode.Relative;
                }
                else
                {
                    // Other pins are graded by radial distance: Diffs of 3 and 4 with a
                    // PositionParameter of 1 give 5, which is stored on both axes, and the mode is
                    // always Absolutism.
                    var diffvalue = Math.Round(setting.PositionParameter * Math.Sqrt(Math.Pow(setPinData.X.Diff, 2) + Math.Pow(setPinData.Y.Diff, 2)), decimalPlaces);
                    currentPin.X.ResultValue = currentPin.Y.ResultValue = setPinData.X.ResultValue = setPinData.Y.ResultValue = diffvalue;
                    currentPin.ToleranceMode = ConnectorToleranceMode.Absolutism;
                }

                // DisplayPins holds the tolerance pin objects, and their ROI graphics are what
                // CreateGraphics draws.
                displayPins.Add(currentPin);
            }


            // This must be set before the drawing loop, because CreateGraphics reads DisplayPins.
            setting.DisplayPins = displayPins;
            //====================================================================================
            //绘制图形并传递到主程序
            var records = pinsData.Records;

            for (int i = 0; i < records.Count; ++i)
            {
                // The record objects are shared with the upstream sources, since GetPinsData
                // copies only the wrappers, so the lock is held while sub records are changed.
                lock (records[i].Record)
                {
                    ICogRecord cogRecord = null;
                    //接入正常算法前，图像采样功能件内光源打光部分的兼容处理
                    //==============================================
                    if (records[i].Record is IICogRecord comRecord)
                        cogRecord = comRecord.Control as ICogRecord;
                    else if (records[i].Record is VPRecord record)
                    {
                        cogRecord = new ICogRecordContainer(record).Control as ICogRecord;
                    }
                    //==============================================
                    if (setting.DrawPinValid)
                    {
                        // When DrawPinValid is false, no new ROI graphics are added, but any
                        // existing ones are still recoloured below.
                        CreateGraphics(records[i]);
                    }
                    // The merged data from this run is passed in, so the colours reflect the
                    // results just computed rather than the previous output.
                    SetROIGraphicColor(ref cogRecord, pinsData);
                    //====================================================================================
                    //绘制输入坐标系并传递到主程序
                    var axes = new CogCoordinateAxes();
                    if (transform != null)
                    {
                        // A copy is used so that the drawn axes do not share the transform object
                        // with the base input.
                        axes.Transform = transform.Copy();
                    }
                    axes.Color = CogColorConstants.Green;
                    axes.SelectedColor = CogColorConstants.Green;
                    axes.XAxisLabel.Color = CogColorConstants.Green;
                    axes.XAxisLabel.SelectedColor = CogColorConstants.Green;
                    axes.YAxisLabel.Color = CogColorConstants.Green;
                    axes.YAxisLabel.SelectedColor = CogColorConstants.Green;
                    axes.SelectedSpaceName = ".";
                    // XYLengthScale scales only the X axis length; the Y axis keeps its default
                    // length.
                    axes.XAxisLength *= setting.XYLengthScale;//调整比例

                    var axisesGraph = new Cognex.VisionPro.Implementation.CogRecord("Base", typeof(CogCoordinateAxes), CogRecordUsageConstants.Result, false,
                                axes, String.Empty);

                    // Every source record receives its own "Base" axes sub record.
                    cogRecord.SubRecords.Add(axisesGraph);
                }
            }
            //====================================================================================
            //设置输出变量的值
            OutputItems.SetValueByName(SegPins, pinsData.Data);

            // The merged output contains the graded cloned pins and the shared source records,
            // which now carry the added graphics.
            OutputItems.SetValueByName(SegMergedConnectorData, pinsData);
            OutputItems.SetValueByName(SegMergedConnectorResult, pinsData.Data.Result);

            return AtomStatus.RunCompleted;
        }

        /// <summary>
        /// Concatenates the pins and records of all referenced sources in order. It returns null if
        /// any source is missing, and a non-null result with no pins when there are no references.
        /// </summary>
        private MergedConnectorData GetPinsData()
        {
            var result = new MergedConnectorData();
            result.Data = new ConnectorData();
            // Clear ensures that the result contains only the pins collected below.
            result.Data.Pins.Clear();

            var setting = Setting as AtomPinPositionSetting;
            foreach (var item in setting.PinDataCollection)
            {
                var pinsData = setting.GetReferencedData(item) as MergedConnectorData;
                if (pinsData == null)
                {
                    result = null;
                    break;
                }

                foreach (PinData innerPin in pinsData.Data.Pins)
                {
                    // Pins are cloned, so the results written in DoRun do not change the source
                    // pin objects.
                    result.Data.Pins.Add(innerPin.Clone() as IPinData);
                }

                foreach (var sourceRecord in pinsData.Records)
                {
                    // The wrapper and its PinNames list are new, but Record still points to the
                    // source's record object.
                    var recordCopy = new RecordAndPinNames
                    {
                        Record = sourceRecord.Record,
                        RecordName = sourceRecord.RecordName,
                        PinNames = sourceRecord.PinNames.ToList()
                    };

                    result.Records.Add(recordCopy);
                }
            }
            return result;
        }

        #endregion

        #region Helper
        /// <summary>
        /// A single value is added as an offset, for example "(0.5)" with a raw value of 10 gives
        /// 10.5. Several values are coefficients with the highest power first, for example "(2,1)"
        /// with 10 gives 2·10 + 1 = 21. Parsing uses the invariant culture, so '.' is the decimal
        /// separator, and a non-numeric part throws FormatException.
        /// </summary>
        private double CalculateOffsetValue(double rawValue, string parameters, int decimalPlaces)
        {
            double offsetValue = 0.0;
            string[] parametersPart = parameters.Replace('(', ' ').Replace(')', ' ').Split(',');
            if (parametersPart.Length == 1)
            {
                offsetValue = rawValue + double.Parse(parametersPart[0].Trim(), CultureInfo.InvariantCulture);
            }
            else
            {
                for (int i = 0; i < parametersPart.Length; ++i)
                {
                    offsetValue += double.Parse(parametersPart[i].Trim(), CultureInfo.InvariantCulture) * Math.Pow(rawValue, parametersPart.Length - 1 - i);
                }
            }
            return Math.Round(offsetValue, decimalPlaces);
        }

        /// <summary>
        /// Only the configured fields are copied; measured values and results are left as they are.
        /// </summary>
        private void SetPinSettings(ISinglePinData destPinData, ISinglePinData pinSettingsData)
        {
            destPinData.Standard = pinSettingsData.Standard;
            destPinData.Compensation = pinSettingsData.Compensation;
            destPinData.InUse = pinSettingsData.InUse;
        }
        /// <summary>
        /// CreateGraphics
        /// </summary>
        /// <param name="recordAndPinNames">recordAndPinNames</param>
        private void CreateGraphics(RecordAndPinNames recordAndPinNames)
        {
            // Finds or creates the diagnostic "SetPinROIRecord" sub record and adds the ROI
            // graphic of each display pin that this record measured. Each graphic is mapped
            // through the forward base transform from the base frame into the record's space.
            ICogRecord currentRecord = null;
            //恢复算法后，图像采样功能件内光源打光部分的兼容处理
            //==============================================
            if (recordAndPinNames.Record is IICogRecord comRecord)
                currentRecord = comRecord.Control as ICogRecord;
            else if (recordAndPinNames.Record is IVPRecord record)
                currentRecord = new ICogRecordContainer((record as VPRecord)).Control as ICogRecord;
            //==============================================
            ICogRecord graphicRecord = null;
            // An existing collection is reused, so new graphics are appended to what it already
            // holds.
            if (currentRecord.SubRecords.ContainsKey("SetPinROIRecord"))
                graphicRecord = currentRecord.SubRecords["SetPinROIRecord"];
            else
            {
                graphicRecord = new Cognex.VisionPro.Implementation.CogRecord("SetPinROIRecord",
                typeof(CogGraphicInteractiveCollection), CogRecordUsageConstants.Diagnostic, true,
                new CogGraphicInteractiveCollection(), string.Empty);
                currentRecord.SubRecords.Add(graphicRecord);
            }

            var setting = Setting as AtomPinPositionSetting;
            var interactives = graphicRecord.Content as CogGraphicInteractiveCollection;
            var coordRecord = (CogTransform2DLinear)setting.GetReferencedData(setting.BaseReference);

            foreach (var item in setting.DisplayPins)
            {
                // Only pins listed for this record are drawn, so each image gets only its own
                // ROIs.
                if (recordAndPinNames.PinNames.Contains(item.Name))
                {
                    var roi = item.ROIGraphic;
                    if (item.CalcFunc == ConnectorCalcFunc.Rect)
                    {
                        var graphic = roi.Control as CogRectangleAffine;
                        // Zero-size shapes are given a size of 1.0 before mapping; this changes
                        // the tolerance pin's ROI itself.
                        if (graphic.SideXLength <= double.Epsilon)
                            graphic.SideXLength = 1.0;
                        if (graphic.SideYLength <= double.Epsilon)
                            graphic.SideYLength = 1.0;
                        interactives.Add(
                            graphic.MapLinear(coordRecord, CogCopyShapeConstants.All));
                    }
                    else
                    {
                        var graphic = roi.Control as CogCircle;
                        if (graphic.Radius <= double.Epsilon)
                            graphic.Radius = 1.0;
                        interactives.Add(
                            graphic.MapLinear(coordRecord, CogCopyShapeConstants.All));
                    }
                }
            }
        }
        /// <summary>
        /// Colours each graphic in "SetPinROIRecord" whose TipText matches a pin name: red if the
        /// pin is unavailable or either axis failed, cyan otherwise. Graphics with no matching pin
        /// keep their colour. When no data is passed, the published merged-data output is used
        /// instead.
        /// </summary>
        private void SetROIGraphicColor(ref ICogRecord record, IMergedConnectorData data = null)
        {
            if (data == null)
                data = OutputItems.GetValueByName(SegMergedConnectorData) as MergedConnectorData;
            if (data == null)
                return;
            if (record.SubRecords.ContainsKey("SetPinROIRecord"))
            {
                var graphicInteractives = record.SubRecords["SetPinROIRecord"].Content as CogGraphicInteractiveCollection;
                foreach (ICogGraphicInteractive graphic in graphicInteractives)
                {
                    var pinData = data.Data.Pins.FirstOrDefault(x => x.Name == graphic.TipText);
                    if (pinData != null)
                    {
                        if (!pinData.IsAvailable)
                        {
                            graphic.Color = CogColorConstants.Red;
                        }
                        else
                        {
                            if (pinData.X.Result == false || pinData.Y.Result == false)
                                graphic.Color = CogColorConstants.Red;
                            else
                                graphic.Color = CogColorConstants.Cyan;
                        }
                    }
                }
            }
        }
        #endregion
    }
}

/*
 * Computes a guided robot position for one of four guide modes (Grab, Assemble, MoveGrab, Correct)
 * and publishes absolute and relative X, Y and R plus a data-available flag as outputs. DoRun
 * picks the calculation object for the current mode and calls its Calculate with the source mode,
 * optional training data, optional reference offset and rotate direction. It then adds robot
 * offsets in MoveGrab mode, brings rotations into the configured range, mirrors one axis for
 * gantry robots, applies limits with fallback values, and optionally rounds. CreateSetting builds
 * the setting and starts a watcher on the training file folder; the watcher reloads or resets
 * training data until OnDeleted or Dispose stops it. Helpers also gather per-mode guide points and
 * append them as rows to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.DB;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuideCalculation;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide.GuidCalculation
{
    /// <summary>
    /// Owns a FileSystemWatcher, so it implements IDisposable; Dispose and OnDeleted release the
    /// same watcher.
    /// </summary>
    public class AtomGuideCalculation : AtomBase, IDisposable
    {
        /// <summary>
        /// Output item keys; AddOutputItem registers them and DoRun writes values by the same
        /// names, so the two places must stay in step.
        /// </summary>
        private const string SegOutputAbsoluteX = "AbsoluteX";
        private const string SegOutputAbsoluteY = "AbsoluteY";
        private const string SegOutputAbsoluteR = "AbsoluteR";
        private const string SegOutputRelativeX = "RelativeX";
        private const string SegOutputRelativeY = "RelativeY";
        private const string SegOutputRelativeR = "RelativeR";

        /// <summary>
        /// Set to false by DoRun when an enabled limit check fails and fallback values are written.
        /// </summary>
        private const string SegOutputDataAvailable = "DataAvailable";

        // Output name
        private const string SegOutputAbsoluteXDisplayName = "Absolute X";
        private const string SegOutputAbsoluteYDisplayName = "Absolute Y";
        private const string SegOutputAbsoluteRDisplayName = "Absolute R";
        private const string SegOutputRelativeXDisplayName = "Relative X";
        private const string SegOutputRelativeYDisplayName = "Relative Y";
        private const string SegOutputRelativeRDisplayName = "Relative R";
        private const string SegOutputDataAvailableDisplayName = "Data Available";

        public AtomGuideCalculation()
        {
        }

        /// <summary>
        /// Identifies this atom type through a fixed numeric cast of FeatureCodeType.
        /// </summary>
        public override FeatureCodeType FeatureCode => (FeatureCodeType)1088;

        /// <summary>
        /// Runs every enabled check, not stopping at the first failure, so each invalid group can
        /// report itself; the result is false if any check fails.
        /// </summary>
        public override bool Validate()
        {
            // The base result is the starting value; later checks can only turn it to false, never
            // back to true.
            var valid = base.Validate();

            var setting = Setting as AtomGuideCalculationSetting;

            // 校验设置
            if (setting.SettingMode.GuidMode != GuideMode.Assemble)
            {
                // 校验训练文件
                if (!setting.SettingTrain.ValidateRefItems(this))
                {
                    valid = false;
                }
            }

            // 校验数值类型文本
            if (!setting.SettingData.ValidateRefItems(this))
            {
                valid = false;
            }

            // 基准位置偏移校验
            if (setting.SettingMode.EnableOffset)
            {
                // Offset and limit references are checked only when those features are switched
                // on, matching DoRun, which reads them only in the same cases.
                if (!setting.SettingOffset.ValidateRefItems(this))
                {
                    valid = false;
                }
            }

            // 结果限制校验
            if (setting.SettingMode.EnableLimit)
            {
                if (!setting.SettingLimit.ValidateRefItems(this))
                {
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// Creates a fresh instance and relies on DoClone to fill it from this one.
        /// </summary>
        public override IAtom Clone()
        {
            var atom = new AtomGuideCalculation();
            DoClone(atom);

            return atom;
        }

        /// <summary>
        /// Setting must be assigned before InitFileWatcher, because that method reads the training
        /// file folder from it.
        /// </summary>
        protected override void CreateSetting()
        {
            Setting = new AtomGuideCalculationSetting();

            // If the training folder does not exist at this point, no watcher is started.
            InitFileWatcher();
        }

        protected override void SetDefaultOutputItems()
        {
            // The base outputs come first; the seven items here are added after them: six double
            // coordinates and one bool flag.
            base.SetDefaultOutputItems();

            AddOutputItem(SegOutputAbsoluteX, true, typeof(double), SegOutputAbsoluteXDisplayName);
            AddOutputItem(SegOutputAbsoluteY, true, typeof(double), SegOutputAbsoluteYDisplayName);
            AddOutputItem(SegOutputAbsoluteR, true, typeof(double), SegOutputAbsoluteRDisplayName);

            AddOutputItem(SegOutputRelativeX, true, typeof(double), SegOutputRelativeXDisplayName);
            AddOutputItem(SegOutputRelativeY, true, typeof(double), SegOutputRelativeYDisplayName);
            AddOutputItem(SegOutputRelativeR, true, typeof(double), SegOutputRelativeRDisplayName);

            AddOutputItem(SegOutputDataAvailable, true, typeof(bool), SegOutputDataAvailableDisplayName);
        }

        /// <summary>
        /// Returns RUN_SUCCESS after writing all seven outputs, or RUN_EXCEPTION when Calculate
        /// reports an error or no calculation object matches the mode.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            var setting = Setting as AtomGuideCalculationSetting;
            var setting_mode = setting.SettingMode;
            var setting_data = setting.SettingData;

            // With the offset disabled, the point keeps its default values and is still passed to
            // Calculate.
            Point settingOffset = new Point();
            if (setting_mode.EnableOffset)
            {
                settingOffset.X = setting.GetReferencedData<double>(setting.SettingOffset.Offset.X);
                settingOffset.Y = setting.GetReferencedData<double>(setting.SettingOffset.Offset.Y);
                settingOffset.Rotation = setting.GetReferencedData<double>(setting.SettingOffset.Offset.R);
            }

            // Stays null when the training file is disabled, and Calculate receives null in that
            // case.
            TrainData trainData = null;
            if (setting.SettingTrain.EnableTrainFile)
            {
                trainData = setting.SettingTrain.TrainData;
            }

            // 选择计算方式
            IGuideCalculate guideCalculate = null;
            // A mode outside these four leaves guideCalculate null and leads to the error code at
            // the end of the method.
            if (setting_mode.GuidMode == GuideMode.Grab)
            {
                guideCalculate = setting_data.Grab;
            }
            else if (setting_mode.GuidMode == GuideMode.Assemble)
            {
                guideCalculate = setting_data.Assemble;
            }
            else if (setting_mode.GuidMode == GuideMode.MoveGrab)
            {
                guideCalculate = setting_data.MoveGrab;
            }
            else if (setting_mode.GuidMode == GuideMode.Correct)
            {
                guideCalculate = setting_data.Correct;
            }

            if (guideCalculate != null)
            {
                var absoluteX = 0.0;
                var absoluteY = 0.0;
                var absoluteR = 0.0;
                var relativeX = 0.0;
                var relativeY = 0.0;
                var relativeR = 0.0;

                string error;
                // Calculate returns the absolute guide point and passes the relative point out;
                // the error text decides whether the result is used.
                var guidePoint = guideCalculate.Calculate(setting_data.SourceMode, trainData, settingOffset, setting_data.RotateDirection, out var relativePoint, out error);

                // An empty or whitespace-only error counts as success; any other text ends the run
                // before any outputs are written.
                if (!string.IsNullOrWhiteSpace(error))
                {
                    SetErrorInfo(error);
                    return AtomStatus.RUN_EXCEPTION;
                }

                // In MoveGrab mode the result is shifted by how far the workpiece robot position
                // is from the calibration robot position. Example: guide X 10, robot X 105 and
                // calibration X 100 give absolute X 15.
                if (setting_mode.GuidMode == GuideMode.MoveGrab)
                {
                    var robotX = 0.0;
                    var robotY = 0.0;
                    // Simple mode reads both values from a single WorkpieceData reference, and
                    // Common mode reads two separate double references. Any other source mode
                    // leaves both at 0, so only the calibration position is subtracted.
                    if (setting_data.SourceMode == SourceMode.Simple)
                    {
                        robotX = setting.GetReferencedData<WorkpieceData>(setting_data.MoveGrab.Workpiece).RobotX;
                        robotY = setting.GetReferencedData<WorkpieceData>(setting_data.MoveGrab.Workpiece).RobotY;
                    }
                    else if (setting_data.SourceMode == SourceMode.Common)
                    {
                        robotX = setting.GetReferencedData<double>(setting_data.MoveGrab.WorkpieceRobot.X);
                        robotY = setting.GetReferencedData<double>(setting_data.MoveGrab.WorkpieceRobot.Y);
                    }

                    absoluteX = guidePoint.X + robotX - setting.GetReferencedData<double>(setting_data.MoveGrab.CalibrateRobot.X);
                    absoluteY = guidePoint.Y + robotY - setting.GetReferencedData<double>(setting_data.MoveGrab.CalibrateRobot.Y);
                }
                else
                {
                    absoluteX = guidePoint.X;
                    absoluteY = guidePoint.Y;
                }

                // Only rotations are brought into the configured range; X and Y pass through
                // unchanged.
                absoluteR = FormatR(guidePoint.Rotation, setting_data.RotationMode);
                relativeX = relativePoint.X;
                relativeY = relativePoint.Y;
                relativeR = FormatR(relativePoint.Rotation, setting_data.RotationMode);

                // 机械手坐标制转换
                if (setting_mode.ShaftMode == ShaftMode.Gantry)
                {
                    // 当机械手为龙门机械手
                    if (setting_mode.GantryMode == GantryMode.X)
                    {
                        // For an X gantry the Y offset is mirrored about (absoluteY - relativeY).
                        // Example: absolute Y 50 and relative Y 5 become 40 and -5.
                        absoluteY = absoluteY - 2 * relativeY;
                        relativeY = -relativePoint.Y;
                    }
                    else if (setting_mode.GantryMode == GantryMode.Y)
                    {
                        // Same mirroring for a Y gantry, applied to X instead. Example: absolute X
                        // 30 and relative X 4 become 22 and -4.
                        absoluteX = absoluteX - 2 * relativeX;
                        relativeX = -relativePoint.X;
                    }
                }

                // Stays true when limits are disabled, so DataAvailable is true on every
                // successful run without limits.
                bool isAvailable = true;
                if (setting.SettingMode.EnableLimit)
                {
                    var setting_limit = setting.SettingLimit;
                    try
                    {
                        setting.GetReferencedData<double>(setting_limit.LimitX.Value);
                        setting.GetReferencedData<double>(setting_limit.LimitY.Value);
                        setting.GetReferencedData<double>(setting_limit.LimitR.Value);
                    }
                    catch
                    {
                    }

                    // The first enabled axis sets the flag, and later axes AND into it; an axis
                    // that is disabled leaves the flag unchanged.
                    if (setting_limit.LimitX.Enable)
                    {
                        isAvailable = CheckLimitValue(setting.GetReferencedData<double>(setting_limit.LimitX.Min), setting.GetReferencedData<double>(setting_limit.LimitX.Max), setting_limit.LimitX.MinOperator, setting_limit.LimitX.MaxOperator, absoluteX);
                    }
                    if (setting_limit.LimitY.Enable)
                    {
                        isAvailable = isAvailable && CheckLimitValue(setting.GetReferencedData<double>(setting_limit.LimitY.Min), setting.GetReferencedData<double>(setting_limit.LimitY.Max), setting_limit.LimitY.MinOperator, setting_limit.LimitY.MaxOperator, absoluteY);
                    }
                    if (setting_limit.LimitR.Enable)
                    {
                        // R is tested after it has been brought into range, so the R limits must
                        // be given in the same range as RotationMode.
                        isAvailable = isAvailable && CheckLimitValue(setting.GetReferencedData<double>(setting_limit.LimitR.Min), setting.GetReferencedData<double>(setting_limit.LimitR.Max), setting_limit.LimitR.MinOperator, setting_limit.LimitR.MaxOperator, absoluteR);
                    }
                    // On any failure all three axes take their fallback values, including axes
                    // that passed. Relative values are then recomputed from the calculation
                    // object's RobotPoint. Example: fallback X 200 and RobotPoint X 180 give
                    // relative X 20.
                    if (!isAvailable)
                    {
                        absoluteX = setting.GetReferencedData<double>(setting_limit.LimitX.Value);
                        absoluteY = setting.GetReferencedData<double>(setting_limit.LimitY.Value);
                        absoluteR = setting.GetReferencedData<double>(setting_limit.LimitR.Value);

                        relativeX = absoluteX - guideCalculate.RobotPoint.X;
                        relativeY = absoluteY - guideCalculate.RobotPoint.Y;
                        relativeR = absoluteR - guideCalculate.RobotPoint.Rotation;
                    }
                }

                // Rounding comes after the limit checks, so the limits compare unrounded values.
                // Math.Round uses round-half-to-even by default, and DecimalDigit must be between
                // 0 and 15 or Math.Round throws.
                if (setting.SettingMode.EnableDecimalDigit)
                {
                    absoluteX = Math.Round(absoluteX, setting_mode.DecimalDigit);
                    absoluteY = Math.Round(absoluteY, setting_mode.DecimalDigit);
                    absoluteR = Math.Round(absoluteR, setting_mode.DecimalDigit);

                    relativeX = Math.Round(relativeX, setting_mode.DecimalDigit);
                    relativeY = Math.Round(relativeY, setting_mode.DecimalDigit);
                    relativeR = Math.Round(relativeR, setting_mode.DecimalDigit);
                }

                OutputItems.SetValueByName(SegOutputAbsoluteX, absoluteX);
                OutputItems.SetValueByName(SegOutputAbsoluteY, absoluteY);
                OutputItems.SetValueByName(SegOutputAbsoluteR, absoluteR);

                OutputItems.SetValueByName(SegOutputRelativeX, relativeX);
                OutputItems.SetValueByName(SegOutputRelativeY, relativeY);
                OutputItems.SetValueByName(SegOutputRelativeR, relativeR);

                OutputItems.SetValueByName(SegOutputDataAvailable, isAvailable);

                return AtomStatus.RUN_SUCCESS;
            }

            // Reached only when no calculation object was selected; error code -1 marks that case.
            CommonResultItems.SetValueByName(SegErrorCode, -1);

            return AtomStatus.RUN_EXCEPTION;

        }

        /// <summary>
        /// 获取Grab点坐标并返回
        /// </summary>
        /// <param name="assemblyGrabX"></param>
        /// <param name="assemblyGrabY"></param>
        /// <param name="assemblyGrabR"></param>
        /// <param name="assemblyTargetX"></param>
        /// <param name="assemblyTargetY"></param>
        /// <param name="assemblyTargetR"></param>
        private void GetGuidePoints(
            out double assemblyGrabX, out double assemblyGrabY, out double assemblyGrabR,
            out double assemblyGrabRobotX, out double assemblyGrabRobotY, out double assemblyGrabRobotR,
            out double assemblyTargetX, out double assemblyTargetY, out double assemblyTargetR,
            out double featureX, out double featureY, out double featureR,
            out double robotX, out double robotY, out double robotR,
            out double trainFeatureX, out double trainFeatureY, out double trainFeatureR,
            out double trainRobotX, out double trainRobotY, out double trainRobotR,
            out double calibRobotX, out double calibRobotY, out double calibRobotR)
        {
            // Every out value starts as NaN, so fields that have no meaning for the current mode
            // stay NaN. For example, the assembly fields stay NaN in Grab mode.
            assemblyGrabX = double.NaN; assemblyGrabY = double.NaN; assemblyGrabR = double.NaN;
            assemblyGrabRobotX = double.NaN; assemblyGrabRobotY = double.NaN; assemblyGrabRobotR = double.NaN;
            assemblyTargetX = double.NaN; assemblyTargetY = double.NaN; assemblyTargetR = double.NaN;
            featureX = double.NaN; featureY = double.NaN; featureR = double.NaN;
            robotX = double.NaN; robotY = double.NaN; robotR = double.NaN;
            trainFeatureX = double.NaN; trainFeatureY = double.NaN; trainFeatureR = double.NaN;
            trainRobotX = double.NaN; trainRobotY = double.NaN; trainRobotR = double.NaN;
            calibRobotX = double.NaN; calibRobotY = double.NaN; calibRobotR = double.NaN;

            var setting = Setting as AtomGuideCalculationSetting;
            var setting_mode = setting.SettingMode;
            var setting_data = setting.SettingData;

            // Grab fills the feature, training feature and training robot points; the current
            // robot point stays NaN.
            if (setting_mode.GuidMode == GuideMode.Grab)
            {
                var dataSet_Grab = setting_data.Grab;

                featureX = dataSet_Grab.TempDataFeature.X;
                featureY = dataSet_Grab.TempDataFeature.Y;
                featureR = dataSet_Grab.TempDataFeature.Rotation;

                trainFeatureX = dataSet_Grab.TempDataTrainFeature.X;
                trainFeatureY = dataSet_Grab.TempDataTrainFeature.Y;
                trainFeatureR = dataSet_Grab.TempDataTrainFeature.Rotation;

                trainRobotX = dataSet_Grab.TempDataTrainRobot.X;
                trainRobotY = dataSet_Grab.TempDataTrainRobot.Y;
                trainRobotR = dataSet_Grab.TempDataTrainRobot.Rotation;
            }
            else if (setting_mode.GuidMode == GuideMode.Assemble)
            {
                // Assemble fills only the grab feature, grab robot and target feature points.
                var dataSet_Assemble = setting_data.Assemble;

                assemblyGrabX = dataSet_Assemble.TempDataGrabFeature.X;
                assemblyGrabY = dataSet_Assemble.TempDataGrabFeature.Y;
                assemblyGrabR = dataSet_Assemble.TempDataGrabFeature.Rotation;

                assemblyGrabRobotX = dataSet_Assemble.TempDataGrabRobot.X;
                assemblyGrabRobotY = dataSet_Assemble.TempDataGrabRobot.Y;
                assemblyGrabRobotR = dataSet_Assemble.TempDataGrabRobot.Rotation;

                assemblyTargetX = dataSet_Assemble.TempDataTargetFeature.X;
                assemblyTargetY = dataSet_Assemble.TempDataTargetFeature.Y;
                assemblyTargetR = dataSet_Assemble.TempDataTargetFeature.Rotation;
            }
            else if (setting_mode.GuidMode == GuideMode.MoveGrab)
            {
                // MoveGrab and Correct fill the same four groups: feature, robot, training feature
                // and training robot.
                var dataSet_MoveGrab = setting_data.MoveGrab;

                featureX = dataSet_MoveGrab.TempDataFeature.X;
                featureY = dataSet_MoveGrab.TempDataFeature.Y;
                featureR = dataSet_MoveGrab.TempDataFeature.Rotation;

                robotX = dataSet_MoveGrab.TempDataRobot.X;
                robotY = dataSet_MoveGrab.TempDataRobot.Y;
                robotR = dataSet_MoveGrab.TempDataRobot.Rotation;

                trainFeatureX = dataSet_MoveGrab.TempDataTrainFeature.X;
                trainFeatureY = dataSet_MoveGrab.TempDataTrainFeature.Y;
                trainFeatureR = dataSet_MoveGrab.TempDataTrainFeature.Rotation;

                trainRobotX = dataSet_MoveGrab.TempDataTrainRobot.X;
                trainRobotY = dataSet_MoveGrab.TempDataTrainRobot.Y;
                trainRobotR = dataSet_MoveGrab.TempDataTrainRobot.Rotation;
            }
            else if (setting_mode.GuidMode == GuideMode.Correct)
            {
                var dataSet_Correct = setting_data.Correct;

                featureX = dataSet_Correct.TempDataFeature.X;
                featureY = dataSet_Correct.TempDataFeature.Y;
                featureR = dataSet_Correct.TempDataFeature.Rotation;

                robotX = dataSet_Correct.TempDataRobot.X;
                robotY = dataSet_Correct.TempDataRobot.Y;
                robotR = dataSet_Correct.TempDataRobot.Rotation;

                trainFeatureX = dataSet_Correct.TempDataTrainFeature.X;
                trainFeatureY = dataSet_Correct.TempDataTrainFeature.Y;
                trainFeatureR = dataSet_Correct.TempDataTrainFeature.Rotation;

                trainRobotX = dataSet_Correct.TempDataTrainRobot.X;
                trainRobotY = dataSet_Correct.TempDataTrainRobot.Y;
                trainRobotR = dataSet_Correct.TempDataTrainRobot.Rotation;
            }
        }

        /// <summary>
        /// Appends one row to &lt;DisplayName&gt;.csv in the GuidePoints calibration folder, and
        /// writes a header row first when the file is new.
        /// </summary>
        private void SaveGuidePoints(GuideMode mode,
            double assemblyGrabX, double assemblyGrabY, double assemblyGrabR,
            double assemblyGrabRobotX, double assemblyGrabRobotY, double assemblyGrabRobotR,
            double assemblyTargetX, double assemblyTargetY, double assemblyTargetR,
            double featureX, double featureY, double featureR,
            double robotX, double robotY, double robotR,
            double trainFeatureX, double trainFeatureY, double trainFeatureR,
            double trainRobotX, double trainRobotY, double trainRobotR,
            double calibRobotX, double calibRobotY, double calibRobotR,
            double absoluteX, double absoluteY, double absoluteR,
            double safeX, double safeY, double safeR)
        {
            // Any failure is swallowed, so writing this log can never fail or interrupt the
            // caller.
            try
            {
                var fileName = "";
                // The mode and time together fill the first two columns, Mode and RunTime.
                var runtime = $"{mode},{DateTime.Now.ToString()}";

                var assemblyGrabStr = $"{assemblyGrabX},{assemblyGrabY},{assemblyGrabR},{assemblyGrabRobotX},{assemblyGrabRobotY},{assemblyGrabRobotR},{assemblyTargetX},{assemblyTargetY},{assemblyTargetR}";
                var featureStr = $"{featureX},{featureY},{featureR},{robotX},{robotY},{robotR},{trainFeatureX},{trainFeatureY},{trainFeatureR},{trainRobotX},{trainRobotY},{trainRobotR}";

                var calibRobotStr = $"{calibRobotX},{calibRobotY},{calibRobotR}";
                var absoluteStr = $"{absoluteX},{absoluteY},{absoluteR}";
                var safeStr = $"{safeX},{safeY},{safeR}";

                // The field order here must match the header's column order: 2 + 9 + 12 + 3 + 3 +
                // 3 = 32 values for 32 titles.
                string resultStr = runtime + "," + assemblyGrabStr + "," +
                                    featureStr + "," + calibRobotStr + "," + absoluteStr + "," + safeStr;
                var lines = new List<string> { resultStr };

                DirectoryInfo directoryInfo = null;
                var zalnovioServier = ServiceManager.Instance.GetService<IZalnovioService>();
                // The path is built with backslashes, so it has the Windows folder layout.
                var path = zalnovioServier.ZalnovioFolder + @"\Config\FlowAndTool\Calibration\GuidePoints";

                if (!Directory.Exists(path))
                {
                    directoryInfo = Directory.CreateDirectory(path);
                }
                else
                {
                    directoryInfo = new DirectoryInfo(path);
                }

                string filePath = Path.Combine(directoryInfo.FullName, DisplayName + ".csv");

                // The header is added only when the file is absent, so later calls append data
                // rows only.
                if (!File.Exists(filePath))
                {
                    string title = "Mode,RunTime,AssemblyGrabX,AssemblyGrabY,AssemblyGrabR,AssemblyGrabRobotX,AssemblyGrabRobotY,AssemblyGrabRobotR,AssemblyTargetX,AssemblyTargetY,AssemblyTargetR,FeatureX,FeatureY,FeatureR,RobotX,RobotY,RobotR,TrainFeatureX,TrainFeatureY,TrainFeatureR,TrainRobotX,TrainRobotY,TrainRobotR,CalibRobotX,CalibRobotY,CalibRobotR,AbsoluteX,AbsoluteY,AbsoluteR,SafeX,SafeY,SafeR";

                    lines.Insert(0, title);
                }

                File.AppendAllLines(filePath, lines);

                fileName = Path.GetFileName(filePath);
                // Cleanup has its own try, so a failure while moving other files does not affect
                // the row already appended.
                try
                {
                    // The pattern is built from the part of DisplayName before the first '_'.
                    // Example: "Guide_1" gives the prefix "Guide_" and the pattern "Guide__*.csv".
                    // The current file is excluded from the move.
                    var names = DisplayName.Split('_')[0] + "_";
                    var otherFiles = Directory.GetFiles(path, names + "_*.csv").Where(x => fileName != Path.GetFileName(x));
                    foreach (var otherFile in otherFiles)
                    {
                        // Checked again because a listed file may be gone before it is moved.
                        if (File.Exists(otherFile))
                        {
                            TempFileHelper.MoveToTempBackup(zalnovioServier.ZalnovioFolder, "Config\\FlowAndTool\\Calibration\\GuidePoints\\" + Path.GetFileName(otherFile));
                        }
                    }

                }
                catch { }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 将正负使用的输出角度统一在一定的范围以内
        /// </summary>
        /// <param name="r"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        private double FormatR(double r, RotationMode range)
        {
            // Modes other than None first reduce r with C# %, which keeps the sign of r.
            // Example: -370 % 360 is -10.
            var ce = 360.0;
            // With RotationMode.None, r is returned unchanged; NaN stays NaN in every mode.
            var offsetR = r;
            if (range != RotationMode.None)
            {
                var ts = r % ce;
                offsetR = ts;
                switch (range)
                {
                    // 转换的角度范围[0, 360]
                    case RotationMode.CWCircle:
                        // Since ts lies in (-360, 360), the result lies in [0, 360); 360 itself is
                        // never returned. Example: -90 becomes 270.
                        if (ts < 0)
                        {
                            offsetR = ts + ce;
                        }
                        break;
                    // 转换的角度范围[-180, 180]
                    case RotationMode.HalfCircle:
                        // Values of exactly ±180 are kept as they are. Example: 350 becomes -10,
                        // and -190 becomes 170.
                        if (ts < -ce / 2)
                        {
                            offsetR = ts + ce;
                        }
                        else if (ts > ce / 2)
                        {
                            offsetR = ts - ce;
                        }
                        break;
                    // 转换的角度范围[-360, 0]
                    case RotationMode.CCWCircle:
                        // The result lies in (-360, 0]. Example: 90 becomes -270.
                        if (ts > 0)
                        {
                            offsetR = ts - ce;
                        }
                        break;
                    default:
                        break;
                }
            }

            return offsetR;
        }

        /// <summary>
        /// True only when value satisfies both bounds. An operator that is not LE, LT or None makes
        /// the result false, and a NaN value fails any LE or LT test. Example: min 0 with LE, max
        /// 10 with LT and value 10 give false.
        /// </summary>
        private bool CheckLimitValue(double min, double max, LimitOperator minOperator, LimitOperator maxOperator, double value)
        {
            var result = false;
            if (minOperator == LimitOperator.LE)
            {
                result = min <= value;
            }
            else if (minOperator == LimitOperator.LT)
            {
                result = min < value;
            }
            else if (minOperator == LimitOperator.None)
            {
                result = true;
            }

            if (maxOperator == LimitOperator.LE)
            {
                result = result && value <= max;
            }
            else if (maxOperator == LimitOperator.LT)
            {
                result = result && value < max;
            }
            else if (maxOperator == LimitOperator.None)
            {
                result = result;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// TrainFile改变监听
        /// </summary>
        private void InitFileWatcher()
        {
            // Watches only top-level *.txt files in the training folder; any earlier watcher is
            // released first so that handlers are not attached twice.
            var setting = Setting as AtomGuideCalculationSetting;
            var fileDir = setting.SettingTrain.TrainFileDirectory;

            if (Directory.Exists(fileDir))
            {
                DisposeFileWatcher();
                _fileSystemWatcher = new FileSystemWatcher(fileDir)
                {
                    Filter = "*.txt",
                    IncludeSubdirectories = false,
                };
                _fileSystemWatcher.EnableRaisingEvents = true;
                _fileSystemWatcher.Renamed += FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted += FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Changed += FileSystemWatcher_OnChanged;
            }
        }

        /// <summary>
        /// Safe to call more than once: the null check and the reset to null make repeat calls do
        /// nothing.
        /// </summary>
        private void DisposeFileWatcher()
        {
            if (_fileSystemWatcher != null)
            {
                _fileSystemWatcher.EnableRaisingEvents = false;
                _fileSystemWatcher.Renamed -= FileSystemWatcher_OnRenamed;
                _fileSystemWatcher.Deleted -= FileSystemWatcher_OnDeleted;
                _fileSystemWatcher.Changed -= FileSystemWatcher_OnChanged;
                _fileSystemWatcher.Dispose();
                _fileSystemWatcher = null;
            }
        }

        /// <summary>
        /// Runs on a watcher thread. The 300 ms pause gives the writing program time to finish
        /// before ReadTrainFile reads the file; the name match is exact and case-sensitive.
        /// </summary>
        private void FileSystemWatcher_OnChanged(object sender, FileSystemEventArgs e)
        {
            var setting = Setting as AtomGuideCalculationSetting;

            if (setting.SettingTrain.EnableTrainFile && e.Name.Equals(setting.SettingTrain.TrainFileName))
            {
                Thread.Sleep(300);
                setting.SettingTrain.ReadTrainFile(e.FullPath);
            }
        }

        /// <summary>
        /// Deleting the configured training file clears the loaded training data.
        /// </summary>
        private void FileSystemWatcher_OnDeleted(object sender, FileSystemEventArgs e)
        {
            var setting = Setting as AtomGuideCalculationSetting;

            if (setting.SettingTrain.EnableTrainFile && e.Name.Equals(setting.SettingTrain.TrainFileName))
            {
                setting.SettingTrain.ResetTrainData();
            }
        }

        private void FileSystemWatcher_OnRenamed(object sender, RenamedEventArgs e)
        {
            var setting = Setting as AtomGuideCalculationSetting;

            // Only the old name is checked, so renaming the training file away resets the data,
            // while renaming another file to that name does not reload it here.
            if (setting.SettingTrain.EnableTrainFile && e.OldName.Equals(setting.SettingTrain.TrainFileName))
            {
                setting.SettingTrain.ResetTrainData();
            }
        }

        /// <summary>
        /// Stops watching when the atom is removed, so the handlers no longer touch this setting.
        /// </summary>
        public override void OnDeleted()
        {
            base.OnDeleted();
            DisposeFileWatcher();
        }

        public void Dispose()
        {
            DisposeFileWatcher();
        }

        /// <summary>
        /// Stays null when the training folder did not exist when the setting was created.
        /// </summary>
        private FileSystemWatcher _fileSystemWatcher = null;
    }
}

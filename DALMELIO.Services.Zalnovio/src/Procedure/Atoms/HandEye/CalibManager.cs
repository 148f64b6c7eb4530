/*
 * Runs a hand-eye calibration for one atom, with one main camera stand and any number of sub
 * stands. It builds the list of calibration steps from those stands and answers incoming commands
 * by matching each one to its step. A step snaps an image and then calibrates at once, or in
 * delayed mode is queued for a background worker that drains the queue. The SC, HNME and EC
 * control commands reset a run, finish the N-point stage on the main stand, and finish the whole
 * run: sub stands are calibrated, result graphics drawn, the user is asked whether to save, and
 * calibration files are written. Every change to the stand list rebuilds the step collection as a
 * new instance. Settings, stands and step data round-trip through one XML element, and a set of
 * read-only checks tests the computed transforms and RMS against fixed tolerances.
 */
using OpenCvSharp;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.DB;
using DALMELIO.Services.Zalnovio;
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// Holds the stand collection, the step collection and the delayed-calculation queue that the
    /// other members share. The step collection is rebuilt as a new instance whenever the stand
    /// list changes, so a caller that keeps a reference to CalibSteps sees a stale list until it
    /// handles CalibStepChanged.
    /// </summary>
    public  class CalibManager : ISerialize, ICalibManager
    {
        #region 常量定义
        /// <summary>
        /// Tells the queue worker to leave its loop and makes the polling waits in
        /// ExecuteNPointEndCommand and ExecuteEndCommand return early. Execute and Recalculate
        /// clear it on entry and again on exit, and the worker clears it after it breaks out.
        /// </summary>
        private bool _needStop = false;
        private AtomBase _atom;
        private ITaskManager _taskManager;
        /// <summary>
        /// Non-null while a queue worker was started by StartCalculateTask; StopCalculateTask sets
        /// it back to null.
        /// </summary>
        private TaskProxy _calculateTask;

        /// <summary>
        /// Raised by SetCurrentStep, and only for a step that belongs to the current CalibSteps
        /// instance. When the queue worker finishes a step, it is raised on the worker thread.
        /// </summary>
        public event EventHandler<ICalibStep> CurrentStepChanged;

        /// <summary>
        /// Raised on add, remove and role switch of stands, with the changed stand and its old and
        /// new values. A switch passes nulls.
        /// </summary>
        public event EventHandler<CalibrationEventArgs<ICameraStand>> CameraStandChanged;

        /// <summary>
        /// Raised by GenerateCommands right after CalibSteps is replaced, before the current step
        /// is reset, so handlers should re-read CalibSteps here.
        /// </summary>
        public event EventHandler CalibStepChanged;

        /// <summary>
        /// Raised at the end of ExecuteEndCommand once the run reaches the result dialog, whether
        /// or not the user chose to save. The early failure returns of that method do not raise it.
        /// </summary>
        public event EventHandler CalibEnd;

        #region XElement名称定义
        public const string SegCalibManager = "CalibManager";
        public const string SegCameraMode = "CameraMode";
        public const string SegNeedDistortionCorrection = "NeedDistortionCorrection";
        public const string SegMotionDeviceMode = "MotionDeviceMode";
        public const string SegImageSourceMode = "ImageSourceMode";
        public const string SegZipFilePath = "ZipFilePath";
        public const string SegIsManual = "IsManual";
        public const string SegLastCalibrateTime = "LastCalibrateTime";
        public const string SegCameraStands = "CameraStands";
        public const string SegCalculateMode = "CalculateMode";
        public const string SegSaveImageMode = "SaveImageMode";
        public const string SegSingleAxis = "SingleAxis";
        public const string SegCalibStepInfos = "CalibStepInfos";
        public const string SegMainCameraStand = "MainCameraStand";
        public const string SegSubCameraStands = "SubCameraStands";
        /// <summary>
        /// Also used by GenerateCameraStandId as the prefix of every stand id. UpdateCameraStandId
        /// splits ids on '_' and parses the second part, so this prefix must not contain '_'.
        /// </summary>
        public const string SegCameraStand = "CameratStand";
        public const string SegCommandSourceMode = "CommandSourceMode";
        public const string SegAnalysisData = "AnalysisData";
        public const string SegCommands = "Commands";
        public const string SegCommand = "Command";
        public const string SegCenter = "Center";
        public const string SegTool = "Tool";
        public const string SegSubCameraStand = "SubCameraStand";
        public const string SegNPoints = "NPoints";
        public const string SegNPoint = "NPoint";
        public const string SegSourceX = "SourceX";
        public const string SegSourceY = "SourceY";
        public const string SegTargetX = "TargetX";
        public const string SegTargetY = "TargetY";
        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegIndex = "Index";
        public const string SegAtomDisplayName = "AtomDisplayName";
        public const string SegCameraStandName = "CameraStandName";
        public const string SegCreateTime = "CreateTime";
        public const string SegTransformToPixel = "TransformToPixel";
        public const string SegCheckerboardParameter = "CheckerboardParameter";
        #endregion

        /// <summary>
        /// This path is relative and is combined with the ZALNOVIO folder. It holds the image folders
        /// and their zip archives.
        /// </summary>
        private const string IMAGE_FILE_FOLDER = @"Config\FlowAndTool\Calibration\Images\";
        /// <summary>
        /// Default folder for the per-stand result CSV files. The static constructor can replace it
        /// with a configured folder.
        /// </summary>
        public const string CALIB_FILE_FOLDER = @"Config\FlowAndTool\Calibration\";

        #endregion

        #region 属性定义
        /// <summary>
        /// The order matters here. VisionLibMode must be set before CalibrationService is read, and
        /// the main stand must be in the collection before GenerateCommands and UpdateCalibResults,
        /// because both dereference MainCameraStand.
        /// </summary>
        public CalibManager(AtomHandEye atom, VisionLibMode visionLibMode)
        {
            VisionLibMode = visionLibMode;
            _atom = atom;
            this.ZipFilePath = atom.Setting.CreateRefItem(typeof(string), null) as RefItem<string>;
            // CalibrationService picks its implementation from VisionLibMode, which is why
            // VisionLibMode is assigned first.
            this.CheckerboardParameter = this.CalibrationService.CreateCheckerboardParameter();
            // The id counter starts at 1 and is pre-incremented, so this first main stand gets the
            // id SegCameraStand + "_2" and the index 1.
            this._cameraStands.Add(new MainCameraStand(GenerateCameraStandId(), 1, this, atom.Setting as AtomHandEyeSetting));
            // Builds the initial step list from the single main stand.
            GenerateCommands();
            UpdateCalibResults();
        }

        /// <summary>
        /// The constructor only accepts an AtomHandEye, so this cast gives the same object that was
        /// passed in.
        /// </summary>
        public AtomHandEye Atom => _atom as AtomHandEye;

        public AtomHandEyeSetting Setting => _atom.Setting as AtomHandEyeSetting;

        /// <summary>
        /// Resolved from the service manager on every access, not cached. VP mode gets the
        /// IVPAlgorithmService, and any other mode gets the ICogService.
        /// </summary>
        public IHandEyeCalibrationService CalibrationService
        {
            get
            {
                if (VisionLibMode == VisionLibMode.VP)
                    return ServiceManager.Instance.GetService<IVPAlgorithmService>(); //实际时间比较长
                else
                    return ServiceManager.Instance.GetService<ICogService>();
            }
        }

        public VisionLibMode VisionLibMode { get; private set; }

        public CameraMode CameraMode { get; private set; }

        /// <summary>
        /// In RealTime mode Execute calibrates each step inline. In Delayed mode it only queues the
        /// step for the worker that StartCalculateTask creates.
        /// </summary>
        public CalculateMode CalculateMode { get; set; } = CalculateMode.RealTime;

        /// <summary>
        /// Any value other than the enum's default is cast to int by SaveAllImageAndCommand and
        /// used as the number of newest image archives to keep for this control label.
        /// </summary>
        public SaveImageMode SaveImageMode { get; set; } = SaveImageMode.ALL;

        public MotionDeviceMode MotionDeviceMode { get; set; }

        public CalibImageSourceMode ImageSourceMode { get; set; }

        public CommandSourceMode CommandSourceMode { get; set; }

        /// <summary>
        /// Created from the atom setting in the constructor, and filled from its nested RefItem
        /// element by Deserialize.
        /// </summary>
        public RefItem<string> ZipFilePath { get; set; }

        /// <summary>
        /// The order in this collection is the stand order used to build the steps and to write the
        /// XML. Stand indices are kept 1-based in this order after removals.
        /// </summary>
        private ObservableCollection<ICameraStand> _cameraStands = new ObservableCollection<ICameraStand>();


        /// <summary>
        /// Looks up the main stand by its runtime type on every access. It is null only while
        /// Deserialize has cleared the stands and not yet added the loaded main stand, and most
        /// members dereference it without a check.
        /// </summary>
        public IMainCameraStand MainCameraStand
        {
            get
            {
                return CameraStands.FirstOrDefault(x => x is MainCameraStand) as MainCameraStand;
            }
        }

        public ObservableCollection<ICameraStand> CameraStands => _cameraStands;

        /// <summary>
        /// Builds a new filtered list on every call, in collection order. Changing the returned
        /// list does not change CameraStands.
        /// </summary>
        public List<ISubCameraStand> SubCameraStands => CameraStands.Where(x => x is ISubCameraStand).Select(x => x as ISubCameraStand).ToList();

        private ObservableCollection<ICalibStep> _calibSteps = new ObservableCollection<ICalibStep>();
        /// <summary>
        /// The private setter exists because GenerateCommands replaces the whole collection instead
        /// of editing it.
        /// </summary>
        public ObservableCollection<ICalibStep> CalibSteps
        {
            get => _calibSteps;
            private set => _calibSteps = value;
        }

        /// <summary>
        /// Holds steps that were snapped but not yet calibrated in delayed mode. Execute adds to
        /// it, and the worker started by StartCalculateTask takes from it. The wait loops of the
        /// HNME and EC handlers poll it until no ordinary step is left.
        /// </summary>
        private BlockingCollection<ICalibStep> _executingSteps = new BlockingCollection<ICalibStep>();

        public ICalibStep CurrentStep { get; private set; }

        /// <summary>
        /// Cancelling this token wakes a worker that is blocked in Take. A new source is made on
        /// each start, because a cancelled one cannot be reused.
        /// </summary>
        private CancellationTokenSource _queueCancelSource = new CancellationTokenSource();

        /// <summary>
        /// Created once by the calibration service in the constructor. Deserialize only updates its
        /// contents.
        /// </summary>
        public ICheckerboardParameter CheckerboardParameter { get; }

        /// <summary>
        /// Within this class it is only written and read by Serialize and Deserialize.
        /// </summary>
        public bool IsManual { get; set; } = false;

        /// <summary>
        /// Static, so all instances share one result folder. It is read once in the static
        /// constructor.
        /// </summary>
        private static string _resultDataFileFolder = CALIB_FILE_FOLDER;

        #endregion

        #region 自动判断条件
        /// <summary>
        /// Root folder reported by the ZALNOVIO service. Relative calibration paths in this class
        /// are combined with it.
        /// </summary>
        public string AppDirectory => ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;

        /// <summary>
        /// Takes the first TranslateStepCount N-point steps and requires every received R to parse
        /// and to lie within 0.005 of the first one's R. For example, R values 10.000, 10.004 and
        /// 10.003 pass, while a step with 10.006 or an R that does not parse makes it false.
        /// </summary>
        public bool IsTranslateOK
        {
            get
            {
                var mainStand = this.MainCameraStand;
                List<ICalibStep> translateSteps = _calibSteps.Where(x => x.CommandFormat.IsNPointCommand).Take(mainStand.TranslateStepCount).ToList();
                if (double.TryParse(translateSteps[0].ReceivedCommand.R, out var exampleR))
                {
                    foreach (var step in translateSteps)
                    {
                        if (double.TryParse(step.ReceivedCommand.R, out var R))
                        {
                            if (Math.Abs(R - exampleR) > 0.005)
                                return false;
                        }
                        else
                            return false;
                    }
                }
                else
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Compares the first N-point step, where translation starts, with the N-point step at
        /// position TranslateStepCount, where rotation starts. X, Y and R must each agree within
        /// 0.005. With nine translate steps, N-point step 0 is compared with N-point step 9. If
        /// there are no rotate steps, there is nothing to compare and the check passes.
        /// </summary>
        public bool AreTranslateAndRotateStartPoseConsistant
        {
            get
            {
                var mainStand = this.MainCameraStand;
                if (mainStand.RotateStepCount == 0) 
                    return true;
                List<ICalibStep> npointSteps = _calibSteps.Where(x => x.CommandFormat.IsNPointCommand).ToList();
                var startTranslateStep = npointSteps[0];
                var startRotateStep = npointSteps.Skip(mainStand.TranslateStepCount).ToList()[0];

                // A received X, Y or R that double.Parse rejects ends up in the catch and makes
                // the check false.
                try
                {
                    return (Math.Abs(double.Parse(startTranslateStep.ReceivedCommand.X) - double.Parse(startRotateStep.ReceivedCommand.X)) <= 0.005)
                           &&
                           (Math.Abs(double.Parse(startTranslateStep.ReceivedCommand.Y) - double.Parse(startRotateStep.ReceivedCommand.Y)) <= 0.005)
                           &&
                           (Math.Abs(double.Parse(startTranslateStep.ReceivedCommand.R) - double.Parse(startRotateStep.ReceivedCommand.R)) <= 0.005)
                                ;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Tests whether the two rotation angles of the inverted N-point transform differ by close
        /// to 0 or close to 180, within 0.5.
        /// </summary>
        public bool IsSkewAcceptOK
        {
            get
            {
                double acceptAngle = 0.5;
                VPTransform transform = this.MainCameraStand.CalibrationData.NPoint.TransformToParent;
                transform.Invert();
                if (transform == null) return false;
                // For example, RotationX 0.2 and RotationY 180.1 give 179.9, which is 0.1 from 180
                // and passes. A difference of 90 is more than 0.5 away from both 0 and 180, so it
                // fails.
                double angle = Math.Abs(transform.RotationY - transform.RotationX);
                if ((Math.Abs(angle - 180) > acceptAngle && angle > acceptAngle)) 
                    return false;
                return true;
            }
        }

        /// <summary>
        /// The Y scale divided by the X scale of the inverted N-point transform must lie in [0.99,
        /// 1.01]. For example, ScaleX 0.0200 and ScaleY 0.0201 give 1.005, which passes.
        /// </summary>
        public bool IsMotionAspectOK
        {
            get
            {
                VPTransform transform = this.MainCameraStand.CalibrationData.NPoint.TransformToParent;
                transform.Invert();
                if (transform == null)
                    return false;
                double s = transform.ScaleY / transform.ScaleX;
                if (s < 0.99 || s > 1.01)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// When the target mode is Pixel and there is no distortion correction, the check does not
        /// apply and passes. Otherwise the X scale of the inverted N-point transform must lie
        /// within 1% of 1.
        /// </summary>
        public bool IsMotionScalingXOK
        {
            get
            {
                if (this.MainCameraStand.CalibTargetMode == CalibTargetMode.Pixel && !this.MainCameraStand.NeedDistortionCorrection)
                    return true;
                VPTransform transform = this.MainCameraStand.CalibrationData.NPoint.TransformToParent;
                transform.Invert();
                if (transform == null)
                    return false;
                double sx = transform.ScaleX;
                if (sx < 0.99 || sx > 1.01) 
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Same rule as IsMotionScalingXOK, applied to the Y scale.
        /// </summary>
        public bool IsMotionScalingYOK
        {
            get
            {
                if (this.MainCameraStand.CalibTargetMode == CalibTargetMode.Pixel && !this.MainCameraStand.NeedDistortionCorrection)
                    return true;
                VPTransform transform = this.MainCameraStand.CalibrationData.NPoint.TransformToParent;
                transform.Invert();
                if (transform == null)
                    return false;
                double sy = transform.ScaleY;
                if (sy < 0.99 || sy > 1.01)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// Applies only when distortion correction is on. The N-point RMS must not exceed 3 divided
        /// by either checkerboard scale. With ScaleX 0.5 and ScaleY 0.6, the limits are 6 and 5, so
        /// an RMS of 5.5 fails because of the Y limit.
        /// </summary>
        public bool IsRMSWithCheckerboardOK
        {
            get
            {
                if (!this.MainCameraStand.NeedDistortionCorrection)
                    return true;
                VPTransform commonTransform = this.MainCameraStand.CalibrationData.Checkerboard.TransformToParent;
                if (this.MainCameraStand.CalibrationData.NPoint.RMS > 3 / commonTransform.ScaleX ||
                    this.MainCameraStand.CalibrationData.NPoint.RMS > 3 / commonTransform.ScaleY)
                    return false;
                return true;
            }
        }

        /// <summary>
        /// The counterpart of IsRMSWithCheckerboardOK. Without distortion correction the N-point
        /// RMS is compared with 3 directly, and with correction this check passes.
        /// </summary>
        public bool IsRMSWithoutCheckerboardOK
        {
            get
            {
                if (this.MainCameraStand.NeedDistortionCorrection)
                    return true;
                else
                    return this.MainCameraStand.CalibrationData.NPoint.RMS <= 3;
            }
        }
        /// <summary>
        /// With a single stand there are no HBF steps, so it passes. Otherwise the R of the first
        /// HBM step is compared with the R of each HBF step, with a tolerance of 0.005. HBF values
        /// that do not parse are skipped, and if the HBM value does not parse the check passes.
        /// </summary>
        public bool IsHBMAndHBFRotationOK
        {
            get
            {
                if (this._cameraStands.Count == 1)
                    return true;
                var HBM = _calibSteps.FirstOrDefault(x => x.CommandFormat.Control == "HBM");
                var HBFs = _calibSteps.Where(x => x.CommandFormat.Control == "HBF");
                if (double.TryParse(HBM.ReceivedCommand.R, out var R))
                {
                    foreach (var HBF in HBFs)
                    {
                        if (double.TryParse(HBF.ReceivedCommand.R, out var subR))
                        {
                            if (Math.Abs(R - subR) > 0.005)
                                return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Set only when ExecuteEndCommand finishes with every step OK. Serialize writes it with
        /// millisecond precision.
        /// </summary>
        public DateTime LastCalibrateTime { get; set; }
        /// <summary>
        /// Within this class it is only written and read by Serialize and Deserialize.
        /// </summary>
        public bool IsSingleAxis { get; set; }

        #endregion

        #region 方法定义

        /// <summary>
        /// 启动计算队列
        /// </summary>
        public void StartCalculateTask()
        {
            // The worker is needed only when Execute queues steps, which is delayed mode with a
            // non-Pixel target mode. In every other case Execute calibrates inline and this
            // returns without starting anything.
            if (this.CalculateMode == CalculateMode.RealTime || this.MainCameraStand.CalibTargetMode == CalibTargetMode.Pixel)
                return;
            // Restarting stops the previous worker and empties the queue first, so there is never
            // more than one worker per manager started from here.
            if (_calculateTask != null)
            {
                StopCalculateTask();
            }
            _needStop = false;
            _queueCancelSource = new CancellationTokenSource();
            var taskManagerFactory = ServiceManager.Instance.GetService<ITaskManagerFactory>();
            // The task manager and the task are keyed by the atom id, giving each atom its own
            // queue thread.
            _taskManager = taskManagerFactory.GetTaskManager("CalibrationQueue_" + Atom.Id, ThreadPriority.Normal);
            _calculateTask = _taskManager.StartNewTaskProxy("CalibrationQueue_" + Atom.Id, () =>
            {
                while (true)
                {
                    // The flag is only checked between items. A worker blocked in Take leaves
                    // through the token cancellation that StopCalculateTask and Dispose perform
                    // after setting the flag.
                    if (_needStop)
                    {
                        _needStop = false;
                        break;
                    }
                    try
                    {
                        // Blocks until a step is queued, or throws OperationCanceledException once
                        // the token is cancelled. The catch below swallows that, and the next pass
                        // sees the flag.
                        ICalibStep step = _executingSteps.Take(_queueCancelSource.Token);//如果为空阻塞
                        if (step != null)
                            step.Calibrate(step.ReceivedCommand);
                        // Draws the command labels and the N-point marks onto the step's record
                        // after calibration, then hands the record back to the step.
                        AddImageInfoToRecord(step, step.Record);
                        step.SetRecord(step.Record);
                        // This runs on the worker thread, so CurrentStepChanged handlers are
                        // called from that thread.
                        SetCurrentStep(step);
                    }
                    catch
                    {

                    }
                }
            });
        }


        /// <summary>
        /// 停止计算队列
        /// </summary>
        public void StopCalculateTask()
        {
            // Sets the flag before cancelling, so the worker that wakes from Take finds it set and
            // leaves its loop. Queued steps are discarded without being calibrated.
            _needStop = true;
            _calculateTask.Cancel();
            while(_executingSteps.Count>0)
            {
                _executingSteps.TryTake(out ICalibStep s);
            }
            // Wakes a worker blocked in Take. The next StartCalculateTask creates a new source.
            _queueCancelSource.Cancel();
            _calculateTask = null;
        }

        /// <summary>
        /// 序列化标定设置
        /// </summary>
        /// <returns></returns>
        public XElement Serialize()
        {
            // NeedDistortionCorrection is read from the main stand. Stands and steps are written
            // in collection order, and Deserialize relies on the step order matching the list it
            // rebuilds from those stands.
            XElement calibManagerSegment = new XElement(SegCalibManager);
            calibManagerSegment.SetAttributeValue(SegCameraMode, CameraMode);
            calibManagerSegment.SetAttributeValue(SegNeedDistortionCorrection, this.MainCameraStand.NeedDistortionCorrection);
            calibManagerSegment.SetAttributeValue(SegMotionDeviceMode, MotionDeviceMode);
            calibManagerSegment.SetAttributeValue(SegImageSourceMode, ImageSourceMode);
            calibManagerSegment.Add(new XElement(SegZipFilePath, ZipFilePath.Serialize()));
            calibManagerSegment.SetAttributeValue(SegIsManual, IsManual);
            // Written with a fixed, culture-independent pattern down to milliseconds.
            calibManagerSegment.SetAttributeValue(SegLastCalibrateTime, LastCalibrateTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            calibManagerSegment.SetAttributeValue(SegCalculateMode, CalculateMode);
            calibManagerSegment.SetAttributeValue(SegSaveImageMode, SaveImageMode);
            calibManagerSegment.SetAttributeValue(SegSingleAxis, IsSingleAxis);
            calibManagerSegment.SetAttributeValue(SegCommandSourceMode, CommandSourceMode);
            calibManagerSegment.Add(new XElement(SegCameraStands, this.CameraStands.Select(x => x.Serialize())));
            calibManagerSegment.Add(new XElement(SegCalibStepInfos, this.CalibSteps.Select(x => x.Serialize())));
            calibManagerSegment.Add(new XElement(SegCheckerboardParameter, this.CheckerboardParameter.Serialize()));
            return calibManagerSegment;
        }

        /// <summary>
        /// 反序列化标定设置
        /// </summary>
        /// <param name="xml"></param>
        public void Deserialize(XElement xml)
        {
            // Loads in a fixed order: simple attributes first, then stands, then a regenerated
            // step list, then step data by position, then the checkerboard parameters.
            // stepsGenerated tells the catch block whether the step list was already rebuilt.
            bool stepsGenerated = false;
            try
            {
                CameraMode = XmlHelper.GetAttributeValue(xml, SegCameraMode, CameraMode.Single);
                MotionDeviceMode = XmlHelper.GetAttributeValue(xml, SegMotionDeviceMode, MotionDeviceMode.Single);
                ImageSourceMode = XmlHelper.GetAttributeValue(xml, SegImageSourceMode, CalibImageSourceMode.Image);
                CommandSourceMode = XmlHelper.GetAttributeValue(xml, SegCommandSourceMode, CommandSourceMode.None);
                IsManual = XmlHelper.GetAttributeValue(xml, SegIsManual, false);
                LastCalibrateTime = XmlHelper.GetAttributeValue(xml, SegLastCalibrateTime, default(DateTime));
                IsSingleAxis = XmlHelper.GetAttributeValue(xml, SegSingleAxis, false);
                CalculateMode = XmlHelper.GetAttributeValue(xml, SegCalculateMode, default(CalculateMode));
                // The worker is started as soon as Delayed mode is read, which is before the
                // stands are replaced below.
                if (CalculateMode == CalculateMode.Delayed)
                {
                    this.StartCalculateTask();
                }
                SaveImageMode = XmlHelper.GetAttributeValue(xml, SegSaveImageMode, default(SaveImageMode));
                // Expects a ZipFilePath element with a RefItem child. If either is missing, the
                // exception leads to the fallback in the catch block.
                ZipFilePath.Deserialize(xml.Element(SegZipFilePath).Element("RefItem"));
                // From here until the main stand is added, MainCameraStand returns null.
                this._cameraStands.Clear();
                var standXmls = xml.Element(SegCameraStands).Elements();
                // First pass: the first element that has an AssemblyMode attribute becomes the
                // main stand. Any later element with that attribute is ignored by both passes.
                foreach(var xmlItem in standXmls)
                {
                    if(xmlItem.Attribute("AssemblyMode")!=null)
                    {
                        MainCameraStand mainStand = new MainCameraStand(xmlItem, this, this._atom.Setting as AtomHandEyeSetting);
                        // Raises the id counter to at least the loaded id, so stands added later
                        // do not reuse it.
                        this.UpdateCameraStandId(mainStand.Id);
                        this._cameraStands.Add(mainStand);
                        break;
                    }
                }
                // Second pass: each sub stand is inserted at its position in the XML. The position
                // counter also counts the main stand's element, which restores the saved order.
                // For XML [A, main, B], the list goes [main], then A inserted at 0 gives [A,
                // main], then B at 2 gives [A, main, B].
                int standIndex = 0;
                foreach (var xmlItem in standXmls)
                {
                    if (xmlItem.Attribute("AssemblyMode") == null)
                    {
                        SubCameraStand subStand = new SubCameraStand(xmlItem, this, this._atom.Setting as AtomHandEyeSetting);
                        this.UpdateCameraStandId(subStand.Id);
                        this._cameraStands.Insert(standIndex, subStand);
                    }
                    standIndex++;
                }

                // Steps are rebuilt from the loaded stands and then matched to the saved step
                // elements purely by position. The i-th element updates the i-th step, so the
                // saved and rebuilt step lists must line up.
                this.GenerateCommands();
                stepsGenerated = true;
                var stepXmls = xml.Element(SegCalibStepInfos).Elements();
                int i = 0;
                foreach (var xmlItem in stepXmls)
                {
                    _calibSteps[i++].Deserialize(xmlItem);
                }

                // Older XML without this element takes its parameters from the main stand's
                // checkerboard tool instead.
                var checkXml = xml.Element(SegCheckerboardParameter);
                if(checkXml!=null)
                {
                    // The parameter object reads its own element, which is the first child node.
                    this.CheckerboardParameter.Deserialize(checkXml.FirstNode as XElement);
                }
                else
                {
                    this.UpdateParameterFromCheckerboardTool(this.MainCameraStand);
                }

            }
            catch (Exception)
            {
                // A load that fails before the step list is rebuilt still leaves a main stand and
                // a step list generated from the loaded stands, so later calls can run. A failure
                // after that keeps the steps already read.
                if (!stepsGenerated)
                {
                    if (this.MainCameraStand == null)
                    {
                        // Puts a new main stand at the front and renumbers every stand from 1.
                        // Then GenerateCommands, which needs a main stand, can run.
                        this._cameraStands.Insert(0, new MainCameraStand(GenerateCameraStandId(), 1, this, this._atom.Setting as AtomHandEyeSetting));
                        for (int k = 0; k < _cameraStands.Count; ++k)
                            _cameraStands[k].Index = k + 1;
                    }
                    this.GenerateCommands();
                    this.UpdateCalibResults();
                }
            }
        }

        /// <summary>
        /// 添加从相机机位
        /// </summary>
        /// <returns></returns>
        public ISubCameraStand AddCameraStand()
        {
            // The new sub stand is appended with the next 1-based index and a fresh id.
            SubCameraStand cameraStand = new SubCameraStand(GenerateCameraStandId(), _cameraStands.Count + 1, this, this._atom.Setting as AtomHandEyeSetting);
            this.CameraStands.Add(cameraStand);

            // Adding a sub stand resets the main stand's target mode to the enum default, the same
            // as switching to multi-camera mode in SetCameraMode.
            this.MainCameraStand.CalibTargetMode = default(CalibTargetMode);

            // The checkerboard parameters are pushed to every stand, including the new one, before
            // the steps are rebuilt.
            UpdateParameterToCheckerboardTool();
            GenerateCommands();
            UpdateCalibResults();
            CameraStandChanged?.Invoke(this, new CalibrationEventArgs<ICameraStand>(cameraStand, CalibrationItemChangeMode.Added,
                    null, cameraStand));
            return cameraStand;
        }


        /// <summary>
        /// 删除机位
        /// </summary>
        /// <param name="cameraStand"></param>
        public void RemoveCameraStand(ICameraStand cameraStand)
        {
            // The last remaining stand is never removed.
            if (CameraStands.Count <= 1)
            {
                return;
            }
            if (cameraStand != null && CameraStands.Contains(cameraStand))
            {
                // Removing the main stand first promotes the first sub stand. Its converted object
                // takes the sub stand's slot and inherits the target mode, the step counts and the
                // assembly mode, so a main stand remains once the old one is removed.
                if((cameraStand as MainCameraStand) != null)
                {
                    //如果是主机位,要转移到从机位上
                    SubCameraStand subStand = this.CameraStands.FirstOrDefault(x => x is SubCameraStand) as SubCameraStand;
                    IMainCameraStand newStand = subStand.SwitchToMainCameraStand();
                    newStand.CalibTargetMode = (cameraStand as MainCameraStand).CalibTargetMode;
                    newStand.TranslateStepCount = (cameraStand as MainCameraStand).TranslateStepCount;
                    newStand.RotateStepCount = (cameraStand as MainCameraStand).RotateStepCount;
                    newStand.AssemblyMode = (cameraStand as MainCameraStand).AssemblyMode;
                    int index = this._cameraStands.IndexOf(subStand);
                    this._cameraStands[index] = newStand;
                }
                // The removed stand's image source reference is released from the setting and the
                // stand is disposed. The remaining stands are then renumbered from 1, so [main 1,
                // A 2, B 3] without main becomes [A 1, B 2] with A as main.
                CameraStands.Remove(cameraStand);
                this.Setting.RemoveReference(cameraStand.ImageSource as RefItemBase);
                cameraStand.Dispose();
                for (int i = 0; i < CameraStands.Count; ++i)
                {
                    CameraStands[i].Index = i + 1;
                }
            }
            // Steps are rebuilt and the event is raised even when the given stand was null or not
            // in the collection.
            GenerateCommands();
            UpdateCalibResults();
            CameraStandChanged?.Invoke(this, new CalibrationEventArgs<ICameraStand>(cameraStand, CalibrationItemChangeMode.Removed,
                cameraStand, null));
        }

        /// <summary>
        /// 删除机位
        /// </summary>
        public void ClearCameraStandExceptMain()
        {
            // The sub stands are copied to a list first, then removed from the same collection
            // instance, so anyone holding CameraStands sees the change.
            var stands = (from stand in _cameraStands where stand is ISubCameraStand select stand).ToList();
            foreach (var stand in stands)
            {
                _cameraStands.Remove(stand);
                this.Setting.RemoveReference(stand.ImageSource as RefItemBase);
                stand.Dispose();
                CameraStandChanged?.Invoke(this, new CalibrationEventArgs<ICameraStand>(stand, CalibrationItemChangeMode.Removed,
                    stand, null));
            }
            // Only the main stand remains, so it takes index 1.
            this.MainCameraStand.Index = 1;
            GenerateCommands();
            UpdateCalibResults();
        }

        /// <summary>
        /// 保存图像
        /// </summary>
        /// <param name="image"></param>
        /// <param name="command"></param>
        /// <param name="directory"></param>
        private void SaveImage(IVPImage image, ICalibCommand command, string directory)
        {
            // The file name is the command text plus ".bmp" in the given folder. A null image
            // writes nothing.
            string fileName = Path.Combine(directory, command.Command + ".bmp");
            image?.Save(fileName, 100);
        }

        /// <summary>
        /// 保存全部图像
        /// </summary>
        public void SaveAllImageAndCommand(string time = null)
        {
            // Without a time string the current local time is used, down to seconds, which makes
            // folder names unique per second.
            if(string.IsNullOrEmpty(time))
                time = DateTime.Now.ToString("yyyyMMddHHmmss");

            // The folder name is the part of DisplayName before the first '_', then '_', then the
            // time string. For example, "Cam1_Calib" becomes "Cam1_" followed by the time.
            string imageDirectoryName = Atom.DisplayName.Split('_')[0] + "_" + time;

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            string imageFilePath = Path.Combine(zalnovioService.ZalnovioFolder, IMAGE_FILE_FOLDER, imageDirectoryName);
            string txtFilePath = Path.Combine(imageFilePath, "Commands.txt");
            if (!Directory.Exists(imageFilePath))
            {
                Directory.CreateDirectory(imageFilePath);
            }
            // Commands.txt is created empty once and then appended to, one line per step in step
            // order. A second call with the same time string adds to the same file if the folder
            // still exists.
            if (!File.Exists(txtFilePath))//保存命名的txt文件
            {
                var file = File.Create(txtFilePath);
                file.Flush();
                file.Close();
            }
            foreach (var step in CalibSteps)
            {
                File.AppendAllText(txtFilePath, step.ReceivedCommand.Command+System.Environment.NewLine);
                SaveImage(step.Image, step.ReceivedCommand, imageFilePath);
            }
            // The plain folder is deleted only after the zip succeeds, so a failed zip leaves the
            // images in place.
            if (ZipHelper.Zip(imageFilePath, imageFilePath + ".zip"))
            {
                Directory.Delete(imageFilePath, true);
            }
            //按保存模式删除多余的压缩文件，只保留数量上限内的最新文件（只删除当前控制标签下的文件）
            if (this.SaveImageMode != default(SaveImageMode))
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(Path.Combine(zalnovioService.ZalnovioFolder, IMAGE_FILE_FOLDER));
                    // Selects archives in the top image folder whose name, up to the first '_',
                    // matches this atom's control label, and sorts them oldest first by creation
                    // time.
                    var fileList = di.GetFiles("*" + ".zip", SearchOption.TopDirectoryOnly).
                    Where(x => x.Name.Split('_')[0] == this._atom.DisplayName.Split('_')[0]).OrderBy(x => x.CreationTime).ToList();
                    int keepCount =(int)this.SaveImageMode;
                    // Deletes the oldest archives until no more than keepCount are left. With
                    // keepCount 5 and 7 archives, the two oldest are deleted. Any IO error ends
                    // the pruning without being reported.
                    while (fileList.Count > keepCount)
                    {
                        var fi = fileList[0];
                        System.IO.File.Delete(fi.FullName);
                        fileList.RemoveAt(0);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// 保存标定文件
        /// </summary>
        public void SaveCalibFile()
        {
            // The calibration service writes its own calibration files first, then one result CSV
            // is written per stand.
            this.CalibrationService.SaveCalibFile(Atom, CameraStands);

            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            try
            {
                // A folder without ':' is treated as relative and combined with the ZALNOVIO folder.
                // One containing ':' is used as an absolute path.
                string dataFileFolder = _resultDataFileFolder;
                if (!dataFileFolder.Contains(":"))
                    dataFileFolder = Path.Combine(zalnovioService.ZalnovioFolder, dataFileFolder);

                if (!Directory.Exists(dataFileFolder))
                    Directory.CreateDirectory(dataFileFolder);
                foreach (var cameraStand in CameraStands)
                {
                    // Each stand writes to its CalibFileFullName plus ".csv". Every stand must be
                    // a CameraStand for this cast. Errors in this block are swallowed, so a CSV
                    // failure does not undo the files the service has already written.
                    string filePath = Path.Combine(dataFileFolder, cameraStand.CalibFileFullName + ".csv");
                    (cameraStand as CameraStand).SaveResultData(filePath);
                }
            }
            catch { }
        }

        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="command"></param>
        public void Execute(ICalibCommand command)
        {
            // Dispatches one received command. A command that matches no step throws to the caller
            // before any step is touched. Failures after that are recorded on the step as NG with
            // a false reply, and are not rethrown.
            _needStop = false;
            var step = _calibSteps.FirstOrDefault(x => x.IsMatchCommand(command));
            if (step == null)
                throw new Exception(Translate("CommandIncorrect") + ":" + command.Command);
            
            try
            {
                // Statuses are reset and the received command is stored on the step before
                // dispatch, because the SC, HNME and EC handlers read the command back through
                // step.ReceivedCommand.
                step.SetSnapStatus(CommandStatus.None);
                step.SetCalculateStatus(CommandStatus.None);
                step.SetReceivedCommand(command);

                // The three control commands have no image to snap and are handled by their own
                // methods.
                if (command.Control == "SC")//特殊命令：开始
                {
                    ExecuteStartCommand();
                }
                else if (command.Control == "HNME")//特殊命令：N点结束
                {
                    ExecuteNPointEndCommand();
                }
                else if (command.Control == "EC")//特殊命令：程序结束
                {
                    ExecuteEndCommand(out _);
                }
                else
                {
                    // An ordinary step always snaps here. Calibration then runs inline, or the
                    // step is queued for the delayed worker.
                    step.Snap(command);

                    // Pixel target mode forces inline calibration even in Delayed mode, matching
                    // the early return in StartCalculateTask.
                    if (this.CalculateMode == CalculateMode.RealTime || this.MainCameraStand.CalibTargetMode==CalibTargetMode.Pixel)
                    {
                        step.Calibrate(command);
                        AddImageInfoToRecord(step, step.Record);
                        step.SetRecord(step.Record);
                        SetCurrentStep(step);
                    }
                    else
                    {
                        // In delayed mode the calibration status is left as it is until the worker
                        // calibrates the step. The HNME and EC handlers wait for the queue to
                        // empty.
                        _executingSteps.Add(step); 
                    }
                }

                SetCurrentStep(step);
                GC.Collect();
            }
            catch (Exception e)
            {
                // The reply built from the command is marked as failed and the exception message
                // is kept on the step for display.
                step.SetReturnCommand(command.ToReturnCommand(false));
                step.SetErrorMessage(e.Message);
                step.SetCalculateStatus(CommandStatus.NG);
            }
            finally
            {
                _needStop = false;
            }
        }

        /// <summary>
        /// 重新计算
        /// </summary>
        public bool Recalculate()
        {
            // In Database image mode every step is cleared and its checkerboard and N-point steps
            // are re-run from their stored commands. The HNME and EC handlers then run directly.
            // The result is true only if the EC step ended with both snap and calculate OK.
            try
            {
                _needStop = false;
                if (this.ImageSourceMode == CalibImageSourceMode.Database)
                {
                    foreach (var step in this.CalibSteps)
                    {
                        // Every step's status is reset here, so the filter on the next loop
                        // re-runs every checkerboard and N-point step.
                        step.SetCalculateStatus(CommandStatus.None);
                        step.SetImage(null);
                        step.SetRecord(null);
                    }
                    foreach (var step in this.CalibSteps.Where(x => x.CommandFormat.IsCheckerboardCommand || x.CommandFormat.IsNPointCommand))
                    {
                        if (step.CalculateStatus != CommandStatus.OK || step.Image == null)
                            ExecuteSingleStep(step.ReceivedCommand);
                    }
                }
                var npointEndStep = this._calibSteps.FirstOrDefault(x => x.CommandFormat.Control == "HNME");
                ExecuteNPointEndCommand();
                var endStep = this._calibSteps.FirstOrDefault(x => x.CommandFormat.Control == "EC");
                // This runs the full end sequence, including the result dialog and the optional
                // save.
                ExecuteEndCommand(out var errorMessage);
                return endStep.SnapStatus == CommandStatus.OK && endStep.CalculateStatus == CommandStatus.OK;
            }
            catch
            {
                throw;
            }
            finally
            {
                _needStop = false;
                GC.Collect();
            }
        }



        /// <summary>
        /// 资源清理
        /// </summary>
        public void Dispose()
        {
            // Stops the worker loop, disposes and drops all stands, discards queued steps and
            // cancels the token so a blocked Take returns.
            _needStop = true;
            foreach (var stand in _cameraStands)
            {
                stand.Dispose();
            }
            _cameraStands.Clear();
            while (_executingSteps.Count > 0)
            {
                _executingSteps.TryTake(out ICalibStep s);
            }
            _queueCancelSource.Cancel();
        }

        /// <summary>
        /// 设置当前执行步骤
        /// </summary>
        /// <param name="step"></param>
        public void SetCurrentStep(ICalibStep step)
        {
            // Steps from a step list that GenerateCommands has replaced, and null, are ignored
            // without raising the event.
            if (CalibSteps.Contains(step))
            {
                CurrentStep = step;
                CurrentStepChanged?.Invoke(this, step);
            }
        }

        /// <summary>
        /// 执行单个步骤
        /// </summary>
        /// <param name="command"></param>
        public void ExecuteSingleStep(ICalibCommand command)
        {
            // Control commands are ignored here. Unlike Execute, this neither resets statuses nor
            // stores the received command, and it calibrates with the command already on the step.
            if (command.Control == "SC" || command.Control == "HNME" || command.Control == "EC")
                return;
            var step = _calibSteps.FirstOrDefault(x => x.IsMatchCommand(command));
            // Calibration runs only when the snap reports success and an image is present. A snap
            // that fails leaves the current step unchanged.
            if (step.Snap(command))
            {
                if (step.Image != null)
                {
                    step.Calibrate(step.ReceivedCommand);
                    AddImageInfoToRecord(step, step.Record);
                    step.SetRecord(step.Record);
                }
                this.SetCurrentStep(step);
            }
        }

        /// <summary>
        /// 生成命令
        /// </summary>
        public void GenerateCommands()
        {
            // Replaces CalibSteps with a newly built list for the current main and sub stands, so
            // statuses, images and records on the old steps are not carried over.
            this.CalibSteps = CalibCommandBuilder
                .GenerateCalibSteps(this.MainCameraStand, this.SubCameraStands, this.MainCameraStand.NeedDistortionCorrection, "[N]", "G");

            // The first step that is not SC, EC or HNME becomes the current step.
            var lastStep = CalibSteps.Where(x => x.ReceivedCommand.Control != "SC"
                                            && x.ReceivedCommand.Control != "EC"
                                            && x.ReceivedCommand.Control != "HNME").FirstOrDefault();
            CalibStepChanged?.Invoke(this, EventArgs.Empty);
            SetCurrentStep(lastStep);

            // The main stand's point data is reset to match the new step list.
            this.MainCameraStand.ResetPoint();
        }

        #endregion

        #region 标定流程控制


        /// <summary>
        /// 执行开始命令
        /// </summary>
        private void ExecuteStartCommand()
        {
            // Queued steps from an earlier run are discarded, and every step except SC loses its
            // temporary data, so a new run starts clean.
            ClearQueue();
            var step = _calibSteps.FirstOrDefault(x => x.CommandFormat.Control == "SC");
            step.SetSnapStatus(CommandStatus.None);
            step.SetCalculateStatus(CommandStatus.None);

            foreach (var calibStep in _calibSteps)
            {
                if (!step.Equals(calibStep))
                    calibStep.ResetTempData();
            }

            step.SetSnapStatus(CommandStatus.OK);
            // The reply counts as success only when the SC step has no error message.
            step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(string.IsNullOrEmpty(step.ErrorMessage)));
            step.SetCalculateStatus(CommandStatus.OK);
        }

        /// <summary>
        /// 执行N点结束指令
        /// </summary>
        private void ExecuteNPointEndCommand()
        {
            // The HNME step covers the main stand's checkerboard steps and all N-point steps,
            // minus ignored ones. Its snap status is set to OK at once, since it has no image of
            // its own to capture.
            var step = _calibSteps.FirstOrDefault(x => x.CommandFormat.Control == "HNME");
            step.SetSnapStatus(CommandStatus.OK);

            var npointSteps = _calibSteps.Where(x => (x.CommandFormat.IsCheckerboardCommand && x.CameraStand is MainCameraStand) ||
                x.CommandFormat.IsNPointCommand)
                .Where(x=>!x.NeedIgnore)
                ;
            // Polls every 100 ms until no ordinary step is queued and none of those steps is
            // Executing. The query is lazy, so statuses are read again on each pass. If the stop
            // flag is set, it returns and the HNME step gets no result.
            while (_executingSteps.Where(x=>x.CommandFormat.Control!="SC" && x.CommandFormat.Control != "HNME" && x.CommandFormat.Control != "EC").Count()>0
                || npointSteps.Any(x=>x.CalculateStatus == CommandStatus.Executing))
            {
                if (_needStop)
                    return;
                Thread.Sleep(100);
            }

            // hnmeStep is the first N-point step. Its image is reused as the HNME step's image
            // below.
            var hnmeStep = _calibSteps.FirstOrDefault(x => x.CommandFormat.IsNPointCommand);
            var firstHBMStep = _calibSteps.FirstOrDefault(x => x.CommandFormat.Control == "HBM");
            // If any required step is not OK, the N-point stage fails with PreStepNotCompleted and
            // no calibration is tried.
            if (!npointSteps.All(x => x.CalculateStatus == CommandStatus.OK))
            {
                step.SetSnapStatus(CommandStatus.NG);
                step.SetCalculateStatus(CommandStatus.NG);
                step.SetErrorMessage(Translate("PreStepNotCompleted"));
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(false));
                return;
            }

            step.SetImage(hnmeStep.Image);
            step.Calibrate(step.ReceivedCommand);

            if (step.CalculateStatus == CommandStatus.OK)
            {
                // A record is built only when an N-point step exists. Its layers are added in
                // order: the main stand's physical points, the command labels, then the rotation
                // centre.
                if (_calibSteps.FirstOrDefault(x => x.CommandFormat.IsNPointCommand) != null)
                {
                    var record = CreateMainNPointRecord();
                    this.AddPhyInfoToRecord(this.MainCameraStand, record);
                    AddImageInfoToRecord(step, record);
                    this.DrawRotationCenter(record);
                    step.SetRecord(record);
                }
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(string.IsNullOrEmpty(step.ErrorMessage)));
            }
            else
            {
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(false));
            }
            SetCurrentStep(step);
        }

        /// <summary>
        /// 执行结束指令
        /// </summary>
        /// <param name="errorMessage"></param>
        private bool ExecuteEndCommand(out string errorMessage)
        {
            // Images and commands are archived on a separate task, so the end sequence does not
            // wait for disk IO. Database mode skips this, because its images did not come from the
            // camera.
            ITaskManager taskManager = ServiceManager.Instance.GetService<ITaskManagerFactory>().GetTaskManager("SaveImage_" + Atom.Id, ThreadPriority.Normal);
            if (ImageSourceMode != CalibImageSourceMode.Database)
            {
                taskManager.StartNewTaskProxy("SaveImage_" + Atom.Id, () =>
                {
                    try
                    {
                        string time = DateTime.Now.ToString("yyyyMMddHHmmss");
                        SaveAllImageAndCommand(time);
                    }
                    catch
                    {

                    }
                });
            }
            errorMessage = string.Empty;
            // The EC step is marked Executing while waiting. It is set back to OK or NG on every
            // path below except an early stop.
            var step = _calibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "EC");
            step.SetSnapStatus(CommandStatus.Executing);
            step.SetCalculateStatus(CommandStatus.Executing);
            // Every step except SC, EC and ignored ones must be finished and OK, including the
            // HNME step.
            var npointStep = _calibSteps.Where(x => x.CommandFormat.Control != "SC"
                                                && x.CommandFormat.Control != "EC" && !x.NeedIgnore);
            while (_executingSteps.Where(x => x.CommandFormat.Control != "SC" && x.CommandFormat.Control != "EC").Count() > 0
                || npointStep.Any(x => x.CalculateStatus == CommandStatus.Executing))
            {
                if (_needStop)
                    return false;
                Thread.Sleep(100);
            }

            // On failure the user is shown the result dialog and the method returns false without
            // raising CalibEnd.
            if (!npointStep.All(x => x.CalculateStatus == CommandStatus.OK))
            {
                step.SetErrorMessage(Translate("PreStepNotCompleted"));
                step.SetSnapStatus(CommandStatus.NG);
                step.SetCalculateStatus(CommandStatus.NG);
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(false));
                errorMessage = step.ErrorMessage;
                string failedMessage = "\"" + Atom.DisplayName + "\"" + Translate("CalibCompleted") + ", " + Translate("CalibResult")
                    + ": " + Translate("Failed") + ", " + step.ErrorMessage;
                ShowConfirmWindow(false, failedMessage);

                return false;
            }

            var mainStand = this.MainCameraStand;
            var subStands = this.SubCameraStands;
            var firstHBMStep = _calibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBM");
            // Each sub stand is calibrated from its HBF step, matched by the stand's index. The
            // tool offset is the HBF position minus the first HBM position, so HBM X 100 and HBF X
            // 130.5 give toolDx 30.5.
            if (firstHBMStep != null)
            {
                foreach (SubCameraStand site in subStands)
                {
                    var siteStep = _calibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBF"
                    && x.ReceivedCommand.Index == site.Index.ToString());
                    // A sub stand step without an image throws out of this method. From Execute,
                    // that ends in the catch there and marks the EC step NG.
                    if (siteStep.Image == null)
                        throw new Exception(Translate("ImageIsNull"));
                    try
                    {
                        double toolDx = double.Parse(siteStep.ReceivedCommand.X) - double.Parse(firstHBMStep.ReceivedCommand.X);
                        double toolDy = double.Parse(siteStep.ReceivedCommand.Y) - double.Parse(firstHBMStep.ReceivedCommand.Y);
                        site.NPointCalibration(mainStand.CalibrationData, toolDx, toolDy, siteStep.Image, this.MainCameraStand.NeedDistortionCorrection);
                    }
                    catch
                    {
                        // A failure on any sub stand stops the run at that stand. The dialog
                        // reports the stand's index.
                        step.SetErrorMessage(Translate(Translate("SubCameraNPointFailed") + ":" + site.Index.ToString()));
                        step.SetSnapStatus(CommandStatus.NG);
                        step.SetCalculateStatus(CommandStatus.NG);
                        step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(false));
                        errorMessage = step.ErrorMessage;
                        string failedMessage = Translate("SubCameraNPointFailed") + ":" + site.Index.ToString();
                        ShowConfirmWindow(false, failedMessage);
                        return false;
                    }
                }
            }

            // Results are refreshed after the sub stands are calibrated, so the score in the
            // success message includes them.
            UpdateCalibResults();//计算总点

            // Success requires every step except SC, EC and ignored ones to be OK, including the
            // sub stand steps checked again after calibration.
            var result = _calibSteps.Where(x => x.CommandFormat.Control != "EC" && x.CommandFormat.Control != "SC" && !x.NeedIgnore)
                .All(x => x.CalculateStatus == CommandStatus.OK);

            //保存相关数据
            string message = string.Empty;
            if (result)
            {
                // The success message shows the main stand score with no decimals and asks whether
                // to overwrite the saved calibration.
                message = "\"" + _atom.Name + "\"" + Translate("CalibCompleted") +  ", " + Translate("CalibResult")
                    +": "+ Translate("Success") + ", " + Translate("ResultScore")
                    + " " + this.MainCameraStand.Score.ToString("F0") + "\r\n" + Translate("NeedOverwrite") + "?";
            }
            else
            {
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(false));
                message = "\"" + _atom.Name + "\"" + Translate("CalibCompleted") + ", " + Translate("CalibResult")
                    + ": " + Translate("Failed") + ", " + Translate("CheckErrorInformation");
                errorMessage = message;
            }
            if (result)
            {
                step.SetSnapStatus(CommandStatus.OK);
                step.SetCalculateStatus(CommandStatus.OK);
                step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(true));
                LastCalibrateTime = DateTime.Now;
            }

            // The final record combines the physical points of every stand, the points mapped onto
            // the sub cameras, the command labels, the rotation centre and the sub camera fields
            // of view.
            if (_calibSteps.FirstOrDefault(x => x.CommandFormat.IsNPointCommand) != null)
            {
                var record = CreateMainNPointRecord();
                foreach (var stand in _cameraStands)
                {
                    this.AddPhyInfoToRecord(stand, record);
                }

                AddSubImagePointToRecord(record);
                AddImageInfoToRecord(step, record);
                DrawRotationCenter(record);
                AddFovToRecord(record);
                step.SetRecord(record);
            }
            step.SetReturnCommand(step.ReceivedCommand.ToReturnCommand(string.IsNullOrEmpty(step.ErrorMessage)));
            SetCurrentStep(step);

            // Files are written only if the dialog returns true. CalibEnd is raised afterwards in
            // either case.
            if (ShowConfirmWindow(result, message))
            {
                this.SaveCalibFile();
            }
            CalibEnd?.Invoke(this, null);
            return result;
        }

        /// <summary>
        /// 显示确认窗口
        /// </summary>
        /// <param name="result"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool ShowConfirmWindow(bool result, string message)
        {
            // Runs on the main dispatcher and blocks the calling thread until the dialog closes.
            // The result and message are placed on the interop service first, so the result window
            // can read them.
            bool needSave=false;
            ServiceManager.MainDispatcher.Invoke(new Action(() =>
            {
                ServiceManager.Instance.GetService<IRealTimeInteropService>().CalibResultData
                            = (this, result, message);
                var iws = ServiceManager.Instance.GetService<IWindowPopupService>();
                needSave = (bool)iws.ShowDialogWindow(WindowType.CalibResultWindow, null);
                return;
            }));
            return needSave;
        }

        /// <summary>
        /// 清空队列
        /// </summary>
        private void ClearQueue()
        {
            // Empties the queue without blocking, discarding steps that were not yet calculated.
            while (_executingSteps.Count > 0)
            {
                _executingSteps.TryTake(out var s);
            }
        }

        public IVPRecord CreateMainNPointRecord()
        {
            // The record comes from the main stand's N-point tool. Only a VPRecord is extended
            // with the extra coordinate space.
            var record = this.MainCameraStand.NPoint.CreateRecord();

            VPRecord rawRecord = record as VPRecord;
            if (rawRecord != null)
            {
                //空间标定Root到机器坐标系Robot的变换
                VPTransform rotGo = this.MainCameraStand.CalibrationData.TransformToPixel.Clone();
                // The clone keeps the stand's stored transform unchanged while the inverse is used
                // to tie the record's Root space to Robot.
                rotGo.Invert();//根据这个变换画

                //增加Root空间，并对应于机器坐标系Robot
                rawRecord.Image.AppendSpace("Root", Guid.NewGuid().ToString(), "Robot", rotGo, true);
                // Existing result graphics are cleared, so the layers added by the callers start
                // from an empty overlay.
                rawRecord.ClearResultGraphic();
            }

            return record;
        }
        /// <summary>
        /// 添加图像结果到record
        /// </summary>
        /// <param name="calibStep"></param>
        /// <param name="record"></param>
        private void AddImageInfoToRecord(ICalibStep calibStep, IVPRecord record)
        {
            // Adds three stacked labels 100 px apart, starting at one tenth of the image width and
            // y = 100. If the step succeeded, it also marks every N-point step up to this one. Any
            // error is swallowed, so drawing never fails a step.
            try
            {
                if (record != null)
                {
                    //graphic result
                    double x = (double)record.Image.Width / 10;
                    double y = 100;
                    List<VPGeometry> result = new List<VPGeometry>();
                    VPLabel textresult = new VPLabel();
                    textresult.X = x;
                    textresult.Y = y;
                    textresult.SpaceName = "Pixel";
                    textresult.FontSize = 18;
                    textresult.BackColor = "#ff00ff00";
                    textresult.Color = "#ff000000";
                    textresult.Alignment = LabelAlignment.LeftTop;
                    textresult.Text = TranslateHelper.Translate("Atom.Calibration.Command", true, false) + calibStep.Index + ":" + calibStep.ReceivedCommand.Command + "\r\n";
                    result.Add(textresult);

                    textresult = new VPLabel();
                    textresult.X = x;
                    textresult.Y = y + 100;
                    textresult.SpaceName = "Pixel";
                    textresult.FontSize = 18;
                    textresult.Alignment = LabelAlignment.LeftTop;
                    textresult.BackColor = "#ff00ff00";
                    textresult.Color = "#ff000000";
                    textresult.Text = TranslateHelper.Translate("Atom.Calibration.Command", true, false) + ":" + calibStep.Info + "\r\n";
                    result.Add(textresult);

                    textresult = new VPLabel();
                    textresult.X = x;
                    textresult.Y = y + 200;
                    textresult.SpaceName = "Pixel";
                    textresult.FontSize = 18;
                    textresult.Alignment = LabelAlignment.LeftTop;
                    textresult.BackColor = "#ff00ff00";
                    textresult.Color = "#ff000000";
                    textresult.Text = TranslateHelper.Translate("Atom.Calibration.Command", true, false) + ":" + calibStep.Index + "/" + _calibSteps.Count + "\r\n";
                    result.Add(textresult);

                    if (calibStep.SnapStatus == CommandStatus.OK
                        && calibStep.CalculateStatus == CommandStatus.OK)
                    {
                        // Finds the main stand through the steps, for its translate step count.
                        var mainCameraStand = this._calibSteps.FirstOrDefault(x => x.CameraStand is IMainCameraStand)?.CameraStand as IMainCameraStand;

                        foreach (var step in _calibSteps)
                        {
                            // Only N-point steps up to and including this step's index are drawn,
                            // so each record shows the points collected so far.
                            if (step.CommandFormat.IsNPointCommand
                                && step.Index <= calibStep.Index)
                            {
                                //point
                                if (!double.IsNaN(step.X) && !double.IsNaN(step.Y))
                                {
                                    VPPoint point = new VPPoint();
                                    point.X = step.PixelX;
                                    point.Y = step.PixelY;
                                    int nIndex = 999;
                                    // TryParse writes 0 when it fails, so a P that cannot be
                                    // parsed ends up as a circle, not a pentacle. With 9 translate
                                    // steps, P "3" is drawn as a pentacle and P "12" as a circle.
                                    int.TryParse(step.ReceivedCommand.P, out nIndex);
                                    if (nIndex >= 1 && nIndex <= mainCameraStand.TranslateStepCount)
                                        point.Mode = PointMode.Pentacle;
                                    else
                                        point.Mode = PointMode.Circle;
                                    
                                    point.Color = "#ff00ff00";
                                    point.SelectedColor = "#ff00ff00";
                                    point.SpaceName = "Pixel";
                                    point.Tip = step.ReceivedCommand.Command;

                                    textresult = new VPLabel();
                                    textresult.Color = "#ff00ff00";
                                    textresult.FontSize = 18;
                                    textresult.X = step.PixelX;
                                    textresult.Y = step.PixelY - 40;
                                    textresult.SpaceName = "Pixel";
                                    textresult.Text = (step.CommandFormat.P).ToString();
                                    textresult.Alignment = LabelAlignment.TopLeft;
                                    // The step being recorded is drawn in a different colour with
                                    // a larger font.
                                    if (step.Index == calibStep.Index)
                                    {
                                        textresult.Color= "#ff0073FF";
                                        textresult.SelectedColor= "#ff0073FF";
                                        textresult.FontSize = 32;
                                        point.Color = "#ff0073FF";
                                        point.SelectedColor = "#ff0073FF";
                                    }
                                    result.Add(point);
                                    result.Add(textresult);
                                }
                            }
                        }
                    }

                    // The record is locked around the add, so additions from the queue worker and
                    // from the calling thread are serialized.
                    lock (record)
                    {
                        (record as VPRecord).AddResultGraphic(result);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 绘制物理点
        /// </summary>
        /// <param name="stand"></param>
        /// <param name="record"></param>
        private void AddPhyInfoToRecord(ICameraStand stand, IVPRecord record)
        {
            // Maps each target point of the given stand through the main stand's TransformToPixel
            // and marks it in pixel space, with the original target coordinates as the tip. It
            // then adds the Root axes mapped the same way. Errors are swallowed.
            try
            {
                if (record != null)
                {
                    List<VPGeometry> graphics = new List<VPGeometry>();

                    VPTransform trans = new VPTransform();
                    VPTransform transToPixel = this.MainCameraStand.CalibrationData.TransformToPixel.Clone();
                    transToPixel.Append(trans);

                    List<(double, double)> NPoints = new List<(double, double)>();
                    List<(double, double)> phyPoints = new List<(double, double)>();
                    // Loops over the source point count while reading target points, so each stand
                    // needs at least as many target points as source points.
                    for (int i = 0; i < stand.CalibrationData.NPoint.SourcePoints.Count; ++i)
                    {
                        double sx = stand.CalibrationData.NPoint.TargetPoints[i].Item1;
                        double sy = stand.CalibrationData.NPoint.TargetPoints[i].Item2;
                        NPoints.Add((sx, sy));

                        transToPixel.Transform(sx, sy, out double dx, out double dy);
                        phyPoints.Add((dx, dy));
                    }
                    for (int i = 0; i < phyPoints.Count; ++i)
                    {
                        if (!double.IsNaN(phyPoints[i].Item1) && !double.IsNaN(phyPoints[i].Item2))
                        {
                            VPPoint point = new VPPoint();
                            point.X = phyPoints[i].Item1;
                            point.Y = phyPoints[i].Item2;
                            point.Mode = PointMode.Branch;
                            point.Tip = NPoints[i].Item1.ToString() + "," + NPoints[i].Item2.ToString();
                            point.Color = "#ffff7f00";
                            point.SelectedColor = "#ffff7f00";
                            point.SpaceName = "Pixel";
                            graphics.Add(point);
                        }
                    }
                    graphics.Add(new VPCoordinate(0, 0, 0, 0, 1, 1) { SpaceName = "Root" }.Transform(transToPixel));

                    lock (record)
                    {
                        (record as VPRecord).AddResultGraphic(graphics);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 绘制子相机上的物理点
        /// </summary>
        /// <param name="record"></param>
        private void AddSubImagePointToRecord( IVPRecord record)
        {
            // Takes the main stand's N-point source points into the robot frame, shifts them by
            // each sub stand's tool offset (HBF minus HBM), and maps them back through the N-point
            // transform. With distortion correction they are also mapped through the checkerboard
            // transform. Each result is drawn as a cross numbered from 1.
            try
            {
                if (record != null)
                {
                    List<VPGeometry> graphics = new List<VPGeometry>();
                    // Without distortion correction this stays the default-constructed transform.
                    VPTransform checkerboardToPixel = new VPTransform();
                    if (this.MainCameraStand.NeedDistortionCorrection)
                        checkerboardToPixel = this.MainCameraStand.CalibrationData.Checkerboard.TransformToParent.Clone();
                    var transToPixel= this.MainCameraStand.CalibrationData.NPoint.TransformToParent.Clone();
                    VPTransform pixelToRobot = transToPixel.Clone();
                    pixelToRobot.Invert();

                    var HBM = _calibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBM");
                    List<(double x, double y)> sourcePoints = new List<(double, double)>();
                    for (int i = 0; i < this.MainCameraStand.CalibrationData.NPoint.SourcePoints.Count; ++i)
                    {
                        double sx = this.MainCameraStand.CalibrationData.NPoint.SourcePoints[i].Item1;
                        double sy = this.MainCameraStand.CalibrationData.NPoint.SourcePoints[i].Item2;
                        pixelToRobot.Transform(sx, sy, out double dx, out double dy);
                        sourcePoints.Add((dx, dy));
                    }
                    foreach (ISubCameraStand site in SubCameraStands)
                    {
                        var subStep = _calibSteps.FirstOrDefault(x => x.ReceivedCommand.Control == "HBF" 
                        && x.ReceivedCommand.Index == site.Index.ToString());
                        // The same tool offset used for sub stand calibration in
                        // ExecuteEndCommand. If a sub stand has no HBF step, or its values do not
                        // parse, the exception drops all graphics from this call.
                        double toolDx = double.Parse(subStep.ReceivedCommand.X) - double.Parse(HBM.ReceivedCommand.X);
                        double toolDy = double.Parse(subStep.ReceivedCommand.Y) - double.Parse(HBM.ReceivedCommand.Y);
                        for (int i = 0; i < sourcePoints.Count; ++i)
                        {
                            double nx = sourcePoints[i].x + toolDx;
                            double ny = sourcePoints[i].y + toolDy;
                            //canvas->to->NPoint(根据命令转到canvas上)->Checkerboard(如果有)
                            transToPixel.Transform(nx, ny, out double px, out double py);
                            checkerboardToPixel.Transform(px, py, out px, out py);

                            VPPoint point = new VPPoint();
                            point.X = px;
                            point.Y = py;
                            point.Mode = PointMode.Cross;
                            point.Color = "#ff00ff00";
                            point.SelectedColor = "#ff00ff00";
                            VPLabel label = new VPLabel();
                            label.Color = "#ff00ff00";
                            label.FontSize = 18;
                            label.X = px;
                            label.Y = py;
                            label.SpaceName = "Pixel";
                            label.Text = (i + 1).ToString();
                            label.Alignment = LabelAlignment.LeftTop;

                            graphics.Add(point);

                            graphics.Add(label);
                        }
                        
                    }

                    lock (record)
                    {
                        (record as VPRecord).AddResultGraphic(graphics);
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 绘制FOV大小
        /// </summary>
        /// <param name="record"></param>
        private void AddFovToRecord( IVPRecord record)
        {
            // Labels the main stand above the centre of its image. For each sub stand it outlines
            // that camera's image rectangle in the main stand's pixel space by mapping it through
            // the inverse of the sub stand's TransformToPixel and then the main stand's
            // TransformToPixel.
            var TStep = _calibSteps.FirstOrDefault(x => x.IsNPointRotateStep);
            var transLeft = this.MainCameraStand.CalibrationData.NPoint.Image;
            var standTransToPixel = this.MainCameraStand.CalibrationData.TransformToPixel.Clone();
            {
                VPTransform checkerboardToPixel = new VPTransform();
                if(this.MainCameraStand.NeedDistortionCorrection)
                    checkerboardToPixel = this.MainCameraStand.CalibrationData.Checkerboard.TransformToParent.Clone();
                if (checkerboardToPixel == null)
                    return;
                var transToPixel = this.MainCameraStand.CalibrationData.NPoint.TransformToParent.Clone();
                if (transToPixel == null)
                    return;

                List<VPGeometry> points = new List<VPGeometry>();
                VPLabel textresult = new VPLabel();
                textresult.Color = "#ff00ff00";
                textresult.FontSize = 18;
                textresult.X = transLeft.Width / 2;
                textresult.Y = -15;
                textresult.Text = "(" + TranslateHelper.Translate("Atom.Calibration.MainCameraStand", true, false) + ")" + this.MainCameraStand.Index.ToString();
                textresult.SpaceName = "Pixel";
                textresult.Alignment = LabelAlignment.TopLeft;
                points.Add(textresult);

                foreach (ISubCameraStand standUp in SubCameraStands)
                {
                    var transRight = standUp.CalibrationData.NPoint.Image;
                    VPTransform standTransToPixelRight = standUp.CalibrationData.TransformToPixel.Clone();
                    VPTransform transRightToPixel = standTransToPixelRight.Clone();
                    transRightToPixel.Invert();
                    VPRectAffine pixelUp = new VPRectAffine()
                    {
                        Width = transRight.Width,
                        Height = transRight.Height
                    };
                    // The rectangle is centred on the sub image, so it covers the full width and
                    // height of that image.
                    pixelUp.CenterX = pixelUp.Width / 2;
                    pixelUp.CenterY = pixelUp.Height / 2;
                    double upLeftx = pixelUp.CenterX;
                    double upLefty = -15;
                    textresult = new VPLabel();
                    textresult.Color = "#ff00ff00";
                    textresult.FontSize = 18;
                    textresult.X = upLeftx;
                    textresult.Y = upLefty;
                    textresult.Text = "(" + TranslateHelper.Translate("Atom.Calibration.SubCameraStand", true, false) + ")" + standUp.Index.ToString();
                    textresult.SpaceName = "Pixel";
                    textresult.Alignment = LabelAlignment.LeftTop;
                    textresult = textresult.Transform(transRightToPixel);
                    textresult = textresult.Transform(standTransToPixel);

                    var pixelUpFov = pixelUp.Transform(transRightToPixel);
                    pixelUpFov = pixelUpFov.Transform(standTransToPixel);
                    pixelUpFov.Color = "#ff00ff00";
                    pixelUpFov.SelectedColor = "#ff00ff00";
                    pixelUpFov.SpaceName = "Pixel";
                    points.Add(textresult);
                    points.Add(pixelUpFov);
                }

                lock (record)
                {
                    (record as VPRecord).AddResultGraphic(points);
                }
            }
        }


        /// <summary>
        /// 绘制转动中心
        /// </summary>
        /// <param name="record"></param>
        private void DrawRotationCenter( IVPRecord record)
        {
            // Nothing is drawn without rotate steps. Otherwise the X and Y of the first N-point
            // step's command are mapped into pixel space and marked as the rotation centre. Parse
            // errors are swallowed.
            if (MainCameraStand.RotateStepCount == 0)
                return;
            var lastN = _calibSteps.FirstOrDefault(x => x.CommandFormat.IsNPointCommand);
            if (lastN == null)
                return;
            try
            {
                double Nx = double.Parse(lastN.ReceivedCommand.X);
                double Ny = double.Parse(lastN.ReceivedCommand.Y);

                //canvas->to->NPoint(根据命令转到canvas上)->Checkerboard(如果有)
                MainCameraStand.CalibrationData.NPoint.TransformToParent.Clone().Transform(Nx, Ny, out double px, out double py);
                VPTransform checkerboardCommon = this.MainCameraStand.CalibrationData.Checkerboard.TransformToParent;
                // The checkerboard mapping is applied only with distortion correction and a
                // transform present, and a clone is used so the stored transform is not changed.
                if (checkerboardCommon != null && this.MainCameraStand.NeedDistortionCorrection)
                {
                    checkerboardCommon = checkerboardCommon.Clone();
                    checkerboardCommon.Transform(px, py, out px, out py);
                }


                List<VPGeometry> rotationCenterGraphics = new List<VPGeometry>();
                VPPoint graph = new VPPoint();
                graph.X = px; graph.Y = py; graph.Mode = PointMode.Pentacle;
                graph.SpaceName = "Pixel";
                graph.Tip = TranslateHelper.Translate("Atom.Calibration.RotationCenter", true, false);
                graph.Color = "#ffff7f00";
                graph.SelectedColor = "#ffff7f00";
                rotationCenterGraphics.Add(graph);

                lock (record)
                {
                    (record as VPRecord).AddResultGraphic(rotationCenterGraphics);
                }
            }
            catch
            {

            }
        }
        #region 参数配置

        /// <summary>
        /// 设置相机模式
        /// </summary>
        /// <param name="mode"></param>
        public void SetCameraMode(CameraMode mode)
        {
            // Single mode trims the stands down to one through SetCaptureSiteCount and gives the
            // main stand index 1. Multi mode resets the main target mode and makes sure there are
            // at least two stands.
            CameraMode = mode;
            if (mode == CameraMode.Single)
            {
                SetCaptureSiteCount(1);
                this.MainCameraStand.Index = 1;
            }
            else
            {
                this.MainCameraStand.SetCalibTargetMode(default(CalibTargetMode));
                if (_cameraStands.Count < 2)
                {
                    SetCaptureSiteCount(2);
                }
            }
            // Every stand's calibration file name is reset to its stand name when the mode
            // changes.
            foreach(var stand in this._cameraStands)
            {
                stand.CalibFileName = stand.Name;
            }
            UpdateParameterToCheckerboardTool();
            GenerateCommands();
            UpdateCalibResults();
        }

        /// <summary>
        /// Brings the stand count to exactly count, for count ≥ 1. Sub stands are removed from the
        /// end, and new sub stands are appended with the next 1-based index. Steps are rebuilt
        /// afterwards.
        /// </summary>
        public void SetCaptureSiteCount(int count)
        {
            if(count<1)
                return;
            while (_cameraStands.Count > count)
            {
                // Only sub stands are removed, so the main stand stays.
                var cameraStand= this._cameraStands.LastOrDefault(x => x is SubCameraStand);
                if (cameraStand!=null)
                {
                    this.Setting.RemoveReference(cameraStand.ImageSource as RefItemBase);
                    _cameraStands.Remove(cameraStand);
                    CameraStandChanged?.Invoke(this, new CalibrationEventArgs<ICameraStand>(cameraStand,
                        CalibrationItemChangeMode.Removed,
                        cameraStand, null));
                }
            }

            while (_cameraStands.Count < count)
            {
                SubCameraStand cameraStand = new SubCameraStand(GenerateCameraStandId(), _cameraStands.Count + 1, this, this._atom.Setting as AtomHandEyeSetting);
                _cameraStands.Add(cameraStand);
                CameraStandChanged?.Invoke(this, new CalibrationEventArgs<ICameraStand>(cameraStand, CalibrationItemChangeMode.Added,
                    null, cameraStand));
            }

            UpdateParameterToCheckerboardTool();
            GenerateCommands();
            UpdateCalibResults();
        }
        #endregion

        private const string RESULT_DATA_FILE_FOLDER_NAME = "HandEyeResultDataFolder";

        /// <summary>
        /// Reads the result folder from the "FactoryDebug" resource section, with CALIB_FILE_FOLDER
        /// as the fallback. SaveCalibFile treats the value as absolute when it contains ':'.
        /// </summary>
        static CalibManager()
        {
            _resultDataFileFolder = ResourceManager.GetValue("FactoryDebug", RESULT_DATA_FILE_FOLDER_NAME, CALIB_FILE_FOLDER);
        }

        public void UpdateSteps()
        {
            GenerateCommands();
        }

        public ICalibStep GetStep(ICalibCommand command)
        {
            // Returns the first matching step, or null when none matches.
            return _calibSteps.FirstOrDefault(x => x.IsMatchCommand(command));
        }

        /// <summary>
        /// 更新标定结果
        /// </summary>
        public void UpdateCalibResults()
        {
            // The main stand is updated before the sub stands.
            this.MainCameraStand.UpdateCalibResults();
            foreach (ISubCameraStand cameraStand in SubCameraStands)
            {
                cameraStand.UpdateCalibResults();
            }
        }

        /// <summary>
        /// Swaps the roles of the main stand and the given sub stand. Both are converted to their
        /// new role and replaced in their own slots, so the stand order stays the same. The new
        /// main stand inherits the old one's target mode, step counts and assembly mode. subStand
        /// must be in CameraStands, because its slot is found by IndexOf.
        /// </summary>
        public void SwitchToMainCameraStand(ISubCameraStand subStand)
        {
            IMainCameraStand mainStand = this.MainCameraStand;
            ISubCameraStand newSubStand = mainStand.SwitchToSubCameraStand();
            var newMainStand = subStand.SwitchToMainCameraStand();

            newMainStand.CalibTargetMode = mainStand.CalibTargetMode;
            newMainStand.TranslateStepCount = mainStand.TranslateStepCount;
            newMainStand.RotateStepCount = mainStand.RotateStepCount;
            newMainStand.AssemblyMode = mainStand.AssemblyMode;
            int index = this._cameraStands.IndexOf(mainStand);
            this._cameraStands[index] = newSubStand;
            index = this._cameraStands.IndexOf(subStand);
            this._cameraStands[index] = newMainStand;
            // MainCameraStand now resolves to the promoted stand, so every stand's checkerboard
            // need follows its distortion setting.
            foreach (var stand in this._cameraStands)
            {
                stand.CalibrationData.SetNeedCheckerboard(this.MainCameraStand.NeedDistortionCorrection);
            }
            UpdateParameterToCheckerboardTool();
            GenerateCommands();
            CameraStandChanged?.Invoke(this, new CalibrationEventArgs<ICameraStand>(null,
                        CalibrationItemChangeMode.Switched,
                        null, null));
        }

        public void UpdateParameterFromCheckerboardTool(ICameraStand cameraStand)
        {
            // The calibration service fills CheckerboardParameter from this stand's checkerboard
            // tool, given the full stand list.
            this.CalibrationService.UpdateParameterFromCheckerboardTool(cameraStand, this._cameraStands, this.CheckerboardParameter);
        }

        public void UpdateParameterToCheckerboardTool()
        {
            // Pushes the shared checkerboard parameters into each stand's calibration data.
            foreach (var cameraStand in this.CameraStands)
            {
                cameraStand.UpdateCheckerboardParameterToCalibData();
            }
        }

        /// <summary>
        /// The counter starts at 1 and only grows, so generated ids are unique among stands created
        /// or loaded by this instance.
        /// </summary>
        private int _cameraStandId = 1;
        private string GenerateCameraStandId()
        {
            // Pre-increment: with the counter at 3, the id returned is SegCameraStand + "_4".
            ++_cameraStandId;
            return string.Format("{0}_{1}", SegCameraStand, _cameraStandId);
        }

        private void UpdateCameraStandId(string cameraStandId)
        {
            // Parses the part after the first '_'. With the counter at 2 and a loaded id ending in
            // "_7", the counter becomes 7 and the next generated id ends in "_8". A non-numeric
            // suffix throws FormatException.
            int id = int.Parse(cameraStandId.Split('_')[1]);
            if (id > this._cameraStandId)
                this._cameraStandId = id;
        }
        private string Translate(string key)
        {
            // Every key is looked up under the "Atom.Calibration." prefix.
            return TranslateHelper.Translate("Atom.Calibration." + key, true, false);
        }

        /// <summary>
        /// Writes an analysis XML containing every step's command with its stand name, the main
        /// stand's transform, centre, tool and N-point pairs, and each sub stand's N-point pairs.
        /// It saves the file as DisplayName.xml in the GuidePoints folder.
        /// </summary>
        private void SaveGuidePoints()
        {
            var service = ServiceManager.Instance.GetService<IZalnovioService>();
            XElement analysisSegment = new XElement(SegAnalysisData, new XAttribute(SegAtomDisplayName, this.Atom.DisplayName),
                new XAttribute(SegCreateTime, DateTime.Now.ToString()));

            XElement commandsSegment = new XElement(SegCommands);
            analysisSegment.Add(commandsSegment);
            foreach (var step in this.CalibSteps)
            {
                commandsSegment.Add(new XElement(SegCommand,
                    new XAttribute(SegCameraStandName, step.CameraStand?.Name ?? string.Empty), step.ReceivedCommand.Command));
            }

            var mainStandXml = new XElement(SegMainCameraStand, new XAttribute(SegIndex, this.MainCameraStand.Index),
                new XAttribute(SegCameraStandName, this.MainCameraStand.Name));
            analysisSegment.Add(mainStandXml);

            var transformXml = new XElement(SegTransformToPixel);
            mainStandXml.Add(transformXml);
            // Adds the transform object as element content.
            transformXml.Add(this.MainCameraStand.CalibrationData.TransformToPixel);



            var npointsXml = new XElement(SegNPoints);
            mainStandXml.Add(npointsXml);
            mainStandXml.Add(new XElement(SegCenter, new XAttribute(SegX, this.MainCameraStand.CenterX),
                new XAttribute(SegY, this.MainCameraStand.CenterY)));
            mainStandXml.Add( new XElement(SegTool, new XAttribute(SegX, this.MainCameraStand.ToolX),
                new XAttribute(SegY, this.MainCameraStand.ToolY)));

            // Each NPoint element pairs the i-th source and target point, so both lists need at
            // least as many entries as there are source points.
            for (int i = 0; i < this.MainCameraStand.CalibrationData.NPoint.SourcePoints.Count; i++)
            {
                var nPointXml = new XElement(SegNPoint, new XAttribute(SegSourceX, this.MainCameraStand.CalibrationData.NPoint.SourcePoints[i].Item1),
                    new XAttribute(SegSourceY, this.MainCameraStand.CalibrationData.NPoint.SourcePoints[i].Item2),
                    new XAttribute(SegTargetX, this.MainCameraStand.CalibrationData.NPoint.TargetPoints[i].Item1),
                    new XAttribute(SegTargetY, this.MainCameraStand.CalibrationData.NPoint.TargetPoints[i].Item2));
                npointsXml.Add(nPointXml);
            }



            var subStandsXml = new XElement(SegSubCameraStands);
            analysisSegment.Add(subStandsXml);

            // The sub stand section records the main stand's TransformToPixel again, not a sub
            // stand transform.
            transformXml = new XElement(SegTransformToPixel);
            subStandsXml.Add(transformXml);
            transformXml.Add(this.MainCameraStand.CalibrationData.TransformToPixel);
            foreach (var subStand in this.SubCameraStands)
            {
                var subStandXml = new XElement(SegSubCameraStand, new XAttribute(SegIndex, subStand.Index),
                new XAttribute(SegCameraStandName, subStand.Name));

                subStandsXml.Add(subStandXml);
                INPointData nPointData = subStand.CalibrationData.NPoint;

                npointsXml = new XElement(SegNPoints);
                subStandXml.Add(npointsXml);
                for (int i = 0; i < nPointData.SourcePoints.Count; i++)
                {
                    var nPointXml = new XElement(SegNPoint, new XAttribute(SegSourceX, nPointData.SourcePoints[i].Item1),
                        new XAttribute(SegSourceY, nPointData.SourcePoints[i].Item2),
                        new XAttribute(SegTargetX, nPointData.TargetPoints[i].Item1),
                        new XAttribute(SegTargetY, nPointData.TargetPoints[i].Item2));
                    npointsXml.Add(nPointXml);
                }
            }

            DirectoryInfo folder = null;
            string path = service.ZalnovioFolder + @"\Config\FlowAndTool\Calibration\GuidePoints";
            //保存的xml命名规则时为控制标签_日期，通过文件名判断是否进行转移
            if (!Directory.Exists(path))
            {
                folder = Directory.CreateDirectory(path);
            }
            else
            {
                folder = new DirectoryInfo(path);
            }
            // A file with the same display name is overwritten.
            string fileName = System.IO.Path.Combine(folder.FullName, Atom.DisplayName + ".xml");
            analysisSegment.Save(fileName);

            string savedFileName = Path.GetFileName(fileName);
            try
            {
                string controlLabel = Atom.DisplayName.Split('_')[0] + "_";
                // Other XML files in the folder that match the control label pattern, except the
                // one just written, are moved to the temp backup. Errors in this step are
                // swallowed.
                var filelist = Directory.GetFiles(path, controlLabel + "_*.xml").Where(x => savedFileName != Path.GetFileName(x));
                //首先转移同一控制标签下的其他文件
                foreach (var i in filelist)
                {
                    if (File.Exists(i))
                    {
                        TempFileHelper.MoveToTempBackup(service.ZalnovioFolder, @"Config\FlowAndTool\Calibration\GuidePoints\" + Path.GetFileName(i));
                    }
                }
            }
            catch
            {

            }
        }
        #endregion
    }
}

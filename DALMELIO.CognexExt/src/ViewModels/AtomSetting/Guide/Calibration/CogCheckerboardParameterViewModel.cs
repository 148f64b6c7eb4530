/*
 * Exposes checkerboard calibration parameters and mirrors each change into the checkerboard tool
 * of every camera stand in the calibration manager. Three enum choice editors (computation mode,
 * feature finder, fiducial mark) and four properties (tile sizes, timeout and the timeout switch)
 * share one write-through pattern. Each one skips unchanged values, stores the new value in the
 * parameter object, then copies it to each stand tool's Calibration object. Update pushes stored
 * values back to the view when the parameter has been changed elsewhere.
 */
using Cognex.VisionPro.CalibFix;
using DALMELIO.CognexExt.Models.Atoms.Guide.Calibration;
using DALMELIO.Core.HandEye;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.CognexExt.ViewModels.AtomSetting.Guide.Calibration
{
    class CogCheckerboardParameterViewModel : CheckerboardParameterViewModel
    {
        public CogCheckerboardParameterViewModel(CalibManager calibManager) : base(calibManager)
        {
            // Each choice editor receives a translation key, the enum's values, a setter lambda
            // and a getter lambda that reads the current value from Parameter. The setter casts
            // the chosen object to the enum and returns early if nothing changed. Otherwise it
            // stores the value and copies it to every stand. Each stand's Checkerboard is expected
            // to be a CheckerboardData, since the as-cast result is used directly.
            CheckerboardComputationModeVM = new EnumSettableChoiceHeaderViewModel("Atom.Calibration.CheckerboardComputationMode",
                GetEnumValues(typeof(CogCalibFixComputationModeConstants)),
                x =>
                {
                    CogCalibFixComputationModeConstants val = (CogCalibFixComputationModeConstants)x;
                    if (Parameter.CheckerboardComputationMode == val) { return; }
                    Parameter.CheckerboardComputationMode = val;
                    foreach (ICameraStand camera in CalibManager.CameraStands)
                    {
                        var data = camera.Checkerboard as CheckerboardData;
                        data.Tool.Calibration.ComputationMode = val;
                    }
                },
                () => Parameter.CheckerboardComputationMode
            );
            // Same pattern, written to each tool's Calibration.FeatureFinder.
            CheckerboardFeatureFinderVM = new EnumSettableChoiceHeaderViewModel("Atom.Calibration.CheckerboardFeatureFinder",
                GetEnumValues(typeof(CogCalibCheckerboardFeatureFinderConstants)),
                x =>
                {
                    CogCalibCheckerboardFeatureFinderConstants val = (CogCalibCheckerboardFeatureFinderConstants)x;
                    if (Parameter.CheckerboardFeatureFinder == val) { return; }
                    Parameter.CheckerboardFeatureFinder = val;
                    foreach (ICameraStand camera in CalibManager.CameraStands)
                    {
                        var data = camera.Checkerboard as CheckerboardData;
                        data.Tool.Calibration.FeatureFinder = val;
                    }
                },
                () => Parameter.CheckerboardFeatureFinder
            );
            // Same pattern, written to Calibration.FiducialMark; this is the only choice editor
            // that Update reselects.
            CheckerboardFiducialMarkVM = new EnumSettableChoiceHeaderViewModel("Atom.Calibration.CheckerboardFiducialMark",
                GetEnumValues(typeof(CogCalibCheckerboardFiducialConstants)),
                x =>
                {
                    CogCalibCheckerboardFiducialConstants val = (CogCalibCheckerboardFiducialConstants)x;
                    if (Parameter.CheckerboardFiducialMark == val) { return; }
                    Parameter.CheckerboardFiducialMark = val;
                    foreach (ICameraStand camera in CalibManager.CameraStands)
                    {
                        var data = camera.Checkerboard as CheckerboardData;
                        data.Tool.Calibration.FiducialMark = val;
                    }
                },
                () => Parameter.CheckerboardFiducialMark
            );
        }

        /// <summary>
        /// Casts the base's CheckerboardParameter to this namespace's CheckerboardParameter type,
        /// which carries the Cognex enum fields. It is null if the base holds another type.
        /// </summary>
        public CheckerboardParameter Parameter { get => CheckerboardParameter as CheckerboardParameter; }

        public EnumSettableChoiceHeaderViewModel CheckerboardComputationModeVM { get; set; }

        public EnumSettableChoiceHeaderViewModel CheckerboardFeatureFinderVM { get; set; }

        public EnumSettableChoiceHeaderViewModel CheckerboardFiducialMarkVM { get; set; }

        public double PhysicalTileSizeX
        {
            get => Parameter.PhysicalTileSizeX;
            set
            {
                // Rejects zero and negative sizes as well as unchanged values. Setting 0 or -2.5
                // leaves both the parameter and every tool untouched and raises no notification.
                if (Parameter.PhysicalTileSizeX == value || value <= 0) { return; }
                Parameter.PhysicalTileSizeX = value;
                foreach (ICameraStand camera in CalibManager.CameraStands)
                {
                    var data = camera.Checkerboard as CheckerboardData;
                    data.Tool.Calibration.PhysicalTileSizeX = value;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Same guard and propagation as the X tile size, applied to the Y axis.
        /// </summary>
        public double PhysicalTileSizeY
        {
            get => Parameter.PhysicalTileSizeY;
            set
            {
                if (Parameter.PhysicalTileSizeY == value || value <= 0) { return; }
                Parameter.PhysicalTileSizeY = value;
                foreach (ICameraStand camera in CalibManager.CameraStands)
                {
                    var data = camera.Checkerboard as CheckerboardData;
                    data.Tool.Calibration.PhysicalTileSizeY = value;
                }
                RaisePropertyChanged();
            }
        }

        public double Timeout
        {
            get => Parameter.Timeout;
            set
            {
                // Same positivity guard. The value is stored as Parameter.Timeout but written to
                // each tool's DataMatrixTimeout.
                if (Parameter.Timeout == value || value <= 0) { return; }
                Parameter.Timeout = value;
                foreach (ICameraStand camera in CalibManager.CameraStands)
                {
                    var data = camera.Checkerboard as CheckerboardData;
                    data.Tool.Calibration.DataMatrixTimeout = value;
                }
                RaisePropertyChanged();
            }
        }

        public bool NeedTimeout
        {
            get => Parameter.NeedTimeout;
            set
            {
                // Only the unchanged-value check applies to this flag. It switches
                // DataMatrixTimeoutEnabled on every tool.
                if (Parameter.NeedTimeout == value) { return; }
                Parameter.NeedTimeout = value;
                foreach (ICameraStand camera in CalibManager.CameraStands)
                {
                    var data = camera.Checkerboard as CheckerboardData;
                    data.Tool.Calibration.DataMatrixTimeoutEnabled = value;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The base cleanup runs first, then the three choice editors are cleaned; their references
        /// stay set.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            CheckerboardComputationModeVM?.Clean();
            CheckerboardFeatureFinderVM?.Clean();
            CheckerboardFiducialMarkVM?.Clean();
        }

        /// <summary>
        /// Reselects only the fiducial mark choice. It then raises change notifications for the
        /// four plain properties so bound fields re-read them from Parameter.
        /// </summary>
        public override void Update()
        {
            CheckerboardFiducialMarkVM.SetCurrentSelection(Parameter.CheckerboardFiducialMark);
            RaisePropertyChanged(nameof(PhysicalTileSizeX));
            RaisePropertyChanged(nameof(PhysicalTileSizeY));
            RaisePropertyChanged(nameof(Timeout));
            RaisePropertyChanged(nameof(NeedTimeout));
        }
    }
}

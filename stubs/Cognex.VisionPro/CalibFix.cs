// Stand-in for the outside vision library (Cognex.VisionPro.CalibFix): the checkerboard
// calibration tool. Finding the checkerboard is the library's engine: here calibration finds no
// features and fails, and the tool's run gives no output image. Written from its callers.
using System;
using System.Runtime.Serialization;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace Cognex.VisionPro.CalibFix
{
    public enum CogCalibFixComputationModeConstants
    {
        Linear,
        PerspectiveAndRadialWarp
    }

    public enum CogCalibCheckerboardFiducialConstants
    {
        None,
        TopLeftBlack
    }

    /// <summary>Calibration from an image of a checkerboard.</summary>
    [Serializable]
    public class CogCalibCheckerboard
    {
        public ICogImage CalibrationImage { get; set; }
        public CogCalibFixComputationModeConstants ComputationMode { get; set; }
        public CogCalibCheckerboardFiducialConstants FiducialMark { get; set; }

        /// <summary>Looks for the checkerboard in CalibrationImage; this stand-in finds none.</summary>
        public void Calibrate()
        {
            if (CalibrationImage == null) throw new CogImageNullException();
            throw new CogException("No checkerboard features were found in the calibration image.");
        }

        public ICogTransform2D GetComputedUncalibratedFromCalibratedTransform()
        {
            throw new CogException("Not calibrated.");
        }
    }

    /// <summary>Calibrates its input image; as calibration never succeeds here, a run reports an error.</summary>
    [Serializable]
    public class CogCalibCheckerboardTool : CogToolBase
    {
        public CogCalibCheckerboardTool() { }
        protected CogCalibCheckerboardTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public ICogImage InputImage { get; set; }
        public ICogImage OutputImage { get; private set; }
        public CogCalibCheckerboard Calibration { get; } = new CogCalibCheckerboard();

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            OutputImage = null;
            if (InputImage == null) throw new CogOperatorNoInputImageException();
            message = "Not calibrated.";
            return CogToolResultConstants.Error;
        }

        protected override object Clone() => CogSerializer.DeepCopyObject(this);
    }
}

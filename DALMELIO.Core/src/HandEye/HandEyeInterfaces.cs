using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Core.HandEye
{
    // The parts of a hand-eye calibration as the engine, the calibration tools and the views see
    // them: camera stands calibrated step by step from robot commands, with the checkerboard and
    // N-point data they produce.

    /// <summary>
    /// A robot command of the form "Head,Station,Control,Index,P,X,Y,R".
    /// </summary>
    public interface ICalibCommand
    {
        string Command { get; }
        string Head { get; }
        string Control { get; }
        string Index { get; }
        string P { get; }
        string X { get; set; }
        string Y { get; set; }
        string R { get; set; }
        bool NeedMirrorX { get; }
        bool NeedMirrorY { get; }
        bool NeedMirrorR { get; }
        bool IsNPointCommand { get; }
        bool IsCheckerboardCommand { get; }

        /// <summary>
        /// The reply to send back, ending in OK or NG.
        /// </summary>
        string ToReturnCommand(bool isSucceed = false);
    }

    public interface ICheckerboardParameter
    {
        /// <summary>
        /// The size of one checkerboard tile in physical units.
        /// </summary>
        double PhysicalTitleSize { get; }

        XElement Serialize();

        void Deserialize(XElement xml);
    }

    /// <summary>
    /// The checkerboard calibration of one image: image to checkerboard space.
    /// </summary>
    public interface ICheckerboardData
    {
        IVPImage Image { get; }

        VPTransform TransformToParent { get; }

        XElement Serialize();

        void Deserialize(XElement xml);
    }

    /// <summary>
    /// The N-point calibration: matched image and robot points and the transform between them.
    /// </summary>
    public interface INPointData
    {
        IVPImage Image { get; }

        double RMS { get; }

        List<(double X, double Y)> SourcePoints { get; }

        List<(double X, double Y)> TargetPoints { get; }

        VPTransform TransformToParent { get; }

        IVPRecord CreateRecord();

        /// <summary>
        /// The matched points, both in the N-point space.
        /// </summary>
        void GetPointsInNPointSpace(out List<(double X, double Y)> imagePoints, out List<(double X, double Y)> robotPoints);
    }

    /// <summary>
    /// A stand's calibration: checkerboard and N-point data and the result transform.
    /// </summary>
    public interface ICalibData : IDisposable
    {
        ICheckerboardData Checkerboard { get; }

        INPointData NPoint { get; }

        bool Calibrated { get; }

        bool UseCheckerboard { get; set; }

        VPTransform TransformToPixel { get; }

        int ImageWidth { get; }

        int ImageHeight { get; }

        void SetNeedCheckerboard(bool needCheckerboard);

        XElement Serialize();

        void Deserialize(XElement xml);
    }

    /// <summary>
    /// Runs the calibration steps with a vision library.
    /// </summary>
    public interface ICalibProcessor
    {
        void CalibCheckerboard(ICalibCommand command, ICalibData calibData, IVPImage image, out IVPRecord record,
            out string returnCommand, out string errorMessage);

        void CalibNPoint(ICalibCommand command, ref ICheckerboardData firstCheckerboardData,
            ICalibData calibData, IVPImage image, int translateCount, double firstImageX, double firstImageY, double firstRobotX,
            double firstRobotY, double firstRobotR, out double pixelX, out double pixelY, out double imageX, out double imageY,
            out double robotX, out double robotY, out double robotR, out IVPRecord record, out string returnCommand,
            out string errorMessage);

        void CalibNPointEnd(ICalibCommand command, ICheckerboardData checkerboard, ICalibData calibData,
            IVPImage image, bool needDistortionCorrection, ToolCalculateModelConstants toolMode, bool needCompensation, double compensationX, double compensationY,
            Dictionary<int, PointPair> nPoints, Dictionary<int, PointData> toolPoints, bool singleAxis,
            out double centerX, out double centerY, out double toolX, out double toolY, out RotatingModeConstants rotationMode, out string returnCommand,
            out string errorMessage);
    }

    /// <summary>
    /// One result figure of a calibration, with its limits.
    /// </summary>
    public interface ICalibResultItem
    {
        string Property { get; }
        string Value { get; set; }
        double Min { get; set; }
        double Max { get; set; }
        bool NeedLimit { get; set; }

        /// <summary>
        /// True when the value is within the limits, or no limit applies.
        /// </summary>
        bool Result { get; }

        bool IsToolData { get; }
        CalibResultConstants Tag { get; }
        bool HasUnit { get; }
        string Unit { get; }

        XElement Serialize();
    }

    /// <summary>
    /// What a stand's calibration was computed from.
    /// </summary>
    public interface ICalibOriginData
    {
        double ToolX { get; }
        double ToolY { get; }
        List<ICalibCommand> Commands { get; }
        List<(double, double)> ImagePoints { get; }
        List<(double, double)> RobotPoints { get; }
    }

    /// <summary>
    /// How far the calibrated points lie from where the robot put them.
    /// </summary>
    public interface IDeviationAnalysisData
    {
        double TranslateAxisIntervalX { get; set; }
        double TranslateAxisIntervalY { get; set; }
        double RotateAxisIntervalX { get; set; }
        double RotateAxisIntervalY { get; set; }
        double TranslateDisplayRatio { get; set; }
        double RotateDisplayRatio { get; set; }
        double TranslateRMS { get; }
        double MaxTranslateDeviation { get; }
        double TranslateTolerance { get; set; }
        double RotateRMS { get; }
        double MaxRotateDeviation { get; }
        double RotateTolerance { get; set; }

        IRecord CreateTranslateRecord();

        IRecord CreateRotateRecord();

        /// <summary>
        /// Redraws the axis intervals on a record made by CreateTranslateRecord.
        /// </summary>
        void UpdateTranslateIntervals(IRecord record);

        /// <summary>
        /// Redraws the axis intervals on a record made by CreateRotateRecord.
        /// </summary>
        void UpdateRotateIntervals(IRecord record);
    }

    /// <summary>
    /// A camera position that is calibrated against the robot.
    /// </summary>
    public interface ICameraStand : IDisposable
    {
        int Index { get; set; }
        string Name { get; }
        string CameraId { get; set; }
        double Exposure { get; set; }
        double Gain { get; set; }
        ICalibData CalibrationData { get; }
        INPointData NPoint { get; }
        ICheckerboardData Checkerboard { get; }
        ObservableCollection<ICalibResultItem> Results { get; }
        double Score { get; }
        IRefItem ImageSource { get; }
        double StandX { get; set; }
        double StandY { get; set; }
        double StandR { get; set; }
        double ManualStandX { get; set; }
        double ManualStandY { get; set; }
        double ManualStandR { get; set; }
        string CalibFileName { get; set; }
        string CalibFileFullName { get; }

        /// <summary>
        /// Takes an image for the command; returns the image, the command to go on with, and
        /// whether the step is to be skipped.
        /// </summary>
        (IVPImage image, ICalibCommand command, bool ignore) Snap(ICalibCommand command = null);

        void Calibrate(ICalibCommand command, IVPImage image, bool needIgnore,
            ref IVPRecord record, ref double x, ref double y, ref double pixelX, ref double pixelY, out string returnCommand, out string errorMessage);

        void UpdateCalibResults();

        void UpdateCheckerboardParameterToCalibData();

        void SaveCalibData(string fileName, bool needDistortionCorrection);

        void ClearCalibData();

        IDeviationAnalysisData GetDeviationAnalysisData(IMainCameraStand mainStand);

        XElement Serialize();
    }

    /// <summary>
    /// The stand that the robot's N-point calibration is made on.
    /// </summary>
    public interface IMainCameraStand : ICameraStand
    {
        CameraAssemblyMode AssemblyMode { get; set; }
        CalibTargetMode CalibTargetMode { get; set; }
        bool NeedDistortionCorrection { get; set; }
        int TranslateStepCount { get; set; }
        int RotateStepCount { get; set; }
        RotatingModeConstants RotationMode { get; }
        double CenterX { get; }
        double CenterY { get; }
        double ToolX { get; }
        double ToolY { get; }
        IRefItem CustomX { get; }
        IRefItem CustomY { get; }
        IRefItem CustomRecord { get; }

        void SetCalibTargetMode(CalibTargetMode mode);

        void ResetPoint();

        ISubCameraStand SwitchToSubCameraStand();
    }

    /// <summary>
    /// A further stand calibrated against the main stand.
    /// </summary>
    public interface ISubCameraStand : ICameraStand
    {
        IMainCameraStand SwitchToMainCameraStand();
    }

    /// <summary>
    /// One step of a calibration run: the command it expects, what was received and what came of
    /// it.
    /// </summary>
    public interface ICalibStep
    {
        int Index { get; }
        ICalibCommand CommandFormat { get; }
        ICalibCommand ReceivedCommand { get; }
        DateTime ReceivedCommandTime { get; }
        string ReturnCommand { get; }
        DateTime ReturnCommandTime { get; }
        string Info { get; }
        string ExecutingInfoTip { get; }
        CommandStatus SnapStatus { get; }
        CommandStatus CalculateStatus { get; }
        IVPRecord Record { get; }
        IVPImage Image { get; }
        bool NeedIgnore { get; set; }
        bool CanIgnore { get; }
        double X { get; }
        double Y { get; }
        double PixelX { get; }
        double PixelY { get; }
        string ErrorMessage { get; }
        bool IsNPointRotateStep { get; }
        ICameraStand CameraStand { get; }

        event EventHandler Changed;
        event EventHandler RecordChanged;

        bool Snap(ICalibCommand command);
        void Calibrate(ICalibCommand command);
        bool IsMatchCommand(ICalibCommand command);
        void ResetTempData();
        void SetReceivedCommand(ICalibCommand command);
        void SetReturnCommand(string returnCommand);
        void SetErrorMessage(string errorMessage);
        void SetSnapStatus(CommandStatus status);
        void SetCalculateStatus(CommandStatus status);
        void SetRecord(IVPRecord record);
        void SetImage(IVPImage image);

        XElement Serialize();

        void Deserialize(XElement xml);
    }

    /// <summary>
    /// Runs a hand-eye calibration: its stands, steps and commands.
    /// </summary>
    public interface ICalibManager
    {
    }
}

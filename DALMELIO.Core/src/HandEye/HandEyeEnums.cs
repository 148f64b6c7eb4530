namespace DALMELIO.Core.HandEye
{
    // The kinds of choice a hand-eye calibration is set up with; each holds the names its
    // callers use.

    /// <summary>
    /// What the calibration looks at to find its points.
    /// </summary>
    public enum CalibTargetMode
    {
        真实图像,
        NPoint,
        CheckerBoard,
        Pixel,
        Feature,
        CustomXY,
        CustomGraphic,
        TargetMode1
    }

    /// <summary>
    /// How the camera is mounted relative to the moving axes.
    /// </summary>
    public enum CameraAssemblyMode
    {
        None,
        Default,
        Fixed,
        Hand,
        Motion,
        Predefined,
        SeparateX,
        SeparateY,
        CustomXY,
        MultiCustomX,
        MultiCustomY,
        MultiCustomXY,
        LocationFix_X,
        LocationFix_Y,
        LocationFix_R,
        LocationFix_XR,
        LocationFix_YR,
        LocationFix_XY,
        PorterRobotPorter,
        PorterRobotPorterRobot,
        GantryRobotGantry,

        // The custom mounting along the axes ticked, as the hand-eye assembly step sets it (x, y,
        // xy) and reads it back (MultiCustomX, MultiCustomY, MultiCustomXY).
        x = MultiCustomX,
        y = MultiCustomY,
        xy = MultiCustomXY,

        // The name a new camera stand starts with: the default mounting, whose N-point steps the
        // command builder makes.
        订正模式 = Default,
    }

    /// <summary>
    /// Direction of the rotation steps.
    /// </summary>
    public enum RotatingModeConstants
    {
        CW,
        CCW,
        CounterRotating,
        Grind
    }

    /// <summary>
    /// How the rotation centre (tool point) is computed.
    /// </summary>
    public enum ToolCalculateModelConstants
    {
        正负二次方程近似,
        二元三次近似,
        LeastSquares,
        MultiCircle
    }

    /// <summary>
    /// Where calibration commands come from.
    /// </summary>
    public enum CommandSourceMode
    {
        None,
        CommandInput,
        TcpClient,
        XYUPH
    }

    /// <summary>
    /// One camera or several, or a camera on the moving axis.
    /// </summary>
    public enum CameraMode
    {
        Single,
        Multi,
        EyeInHand
    }

    /// <summary>
    /// The kind of motion device that moves the camera or the part.
    /// </summary>
    public enum MotionDeviceMode
    {
        Single,
        RobotXY,
        GantrySeparateAxis
    }

    /// <summary>
    /// Where the calibration images come from.
    /// </summary>
    public enum CalibImageSourceMode
    {
        Camera,
        File,
        Zip,
        Image,
        Database,
        ImageSource,
        Input
    }

    /// <summary>
    /// The state of a step's snap or calculation.
    /// </summary>
    public enum CommandStatus
    {
        None,
        NoExecute,
        Executing,
        Success,
        Succeeded,
        OK,
        NG,
        Fail,
        Failed
    }

    /// <summary>
    /// Which vision library does the calibration work.
    /// </summary>
    public enum VisionLibMode
    {
        VpAlgorithmLib,
        Cognex,
        GenICam,

        // Names callers use for the same libraries: the platform's algorithm library (whose
        // calibration service is IVPAlgorithmService), and the outside vision library.
        VPAlgorithmService = VpAlgorithmLib,
        VP = VpAlgorithmLib,
        Algorithm = VpAlgorithmLib,
        VisionPro = Cognex,
    }

    /// <summary>
    /// Names of the calibration results, used as tags of result items.
    /// </summary>
    public enum CalibResultConstants
    {
        NoTag,
        ToolX,
        ToolY,
        ToolDataXResult,
        ToolDataYResult,
        ImageSizeX,
        ImageSizeY,
        PixelSizeX,
        PixelSizeY,
        PixelAspectRatio,
        PhyCenterX,
        PhyCenterY,
        CameraRotationX,
        CameraRotationY,
        FovX,
        FovY,
        CameraRMSError,
        MotionScalingX,
        MotionScalingY,
        MotionAspect,
        MotionSkew,
        MotionCapability,
        TrainedSteps,
        CalPlatePitchX,
        CalPlatePitchY
    }
}
